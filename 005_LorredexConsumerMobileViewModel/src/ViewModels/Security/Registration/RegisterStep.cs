/*
 * Registration steps are numbered 1 to 4, so a default zero names no step.
 */
namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Security.Registration
{
    public enum RegisterStep
    {
        PersonalDetail = 1,
        Addresses = 2,
        VerifyMobile = 3,
        VerifyEmail = 4
    }
}
