/*
 * Names a device's operating system, with Unknown at zero as the default.
 */
namespace Lorredex.Consumer.Mobile.Model.Enum
{
    public enum DeviceOSType
    {
        Unknown = 0,
        Android,
        iOS,
        UWP,
        Windows,
        Mac,
        Linux
    }
}
