/*
 * Describes the app and device behind a request and wraps it with the request's input.
 * AppRequestHeaderContainer<T> pairs a header with one typed input, EmptyAppRequestHeaderContainer
 * carries a header alone, and AppRequestHeader holds app version, device and OS, languages, role
 * and location, with separate mobile and web sub-headers.
 */
using System;
using Lorredex.Consumer.Mobile.Model.Enum;

namespace Lorredex.Consumer.Mobile.Model.Platform
{
    public class AppRequestHeaderContainer<T>
    {
        /// <summary>
        /// Both values are stored as given; nothing here rejects a null header or input.
        /// </summary>
        public AppRequestHeaderContainer(AppRequestHeader header, T input)
        {
            this.Header = header;
            this.Input = input;
        }

        public AppRequestHeader Header { get; set; }
        public T Input { get; set; }
    }

    public class EmptyAppRequestHeaderContainer
    {
        public EmptyAppRequestHeaderContainer(AppRequestHeader header)
        {
            this.Header = header;
        }

        public AppRequestHeader Header { get; set; }
    }

    public class AppRequestHeader
    {
        /// <summary>
        /// The mobile and web parts are separate objects; either may be null, and nothing here
        /// requires exactly one of them to be set.
        /// </summary>
        public MobileAppRequestHeader MobileAppRequestHeader { get; set; }
        public WebAppRequestHeader WebAppRequestHeader { get; set; }
        public string AppVersion { get; set; }
        public DeviceType DeviceTypeId { get; set; }
        public DeviceOSType DeviceOSTypeId { get; set; }
        public string DeviceOSVersion { get; set; }
        public DateTime DeviceDateTime { get; set; }
        public string MessagingToken { get; set; }
        /// <summary>
        /// AppLanguage and DeviceLanguage are kept apart, so the app's chosen language can differ
        /// from the device setting.
        /// </summary>
        public string AppLanguage { get; set; }
        public string DeviceLanguage { get; set; }
        public RoleType Role { get; set; }
        public GeoLocation GeoLocation { get; set; }
    }

    public class MobileAppRequestHeader
    {
        public string DeviceId { get; set; }
        public string DeviceModel { get; set; }
        public string DeviceManufacturer { get; set; }
    }

    public class WebAppRequestHeader
    {
        public string IPAddress { get; set; }
        public string Resolution { get; set; }

    }
}
