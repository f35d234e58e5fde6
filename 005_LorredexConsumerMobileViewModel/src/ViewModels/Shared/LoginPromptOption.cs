/*
 * Choice offered by a login prompt; Unset is the zero value held before Login or Guest is picked.
 */
namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Shared
{
    public enum LoginPromptOption
    {
        Unset,
        Login,
        Guest
    }
}
