/*
 * User roles numbered 0 to 2; Guest is zero and therefore the default.
 */
namespace Lorredex.Consumer.Mobile.Model.Enum
{
    public enum RoleType
    {
        Guest,
        Private,
        Business
    }
}
