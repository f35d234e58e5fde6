namespace Lorredex.Consumer.Mobile.Model.Enum
{
    public enum DeviceType
    {
        /// <summary>
        /// Zero is the default, used when the form factor is not recognised.
        /// </summary>
        Unknown = 0,
        Phone,
        Tablet,
        Browser,
        Desktop,
        TV, // television and set-top box
        Watch // wearable
    }
}
