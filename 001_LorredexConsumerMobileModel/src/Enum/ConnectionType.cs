/*
 * Kinds of network connection, with Unknown at zero as the default value.
 */
namespace Lorredex.Consumer.Mobile.Model.Enum
{
    public enum ConnectionType
    {
        Unknown = 0,
        None,
        Cellular,
        Ethernet,
        WiFi // wifi, hotspot, ad-hoc
    }
}
