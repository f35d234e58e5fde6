using Newtonsoft.Json;

namespace Lorredex.Consumer.Mobile.Model.SendReceive
{
    /// <summary>
    /// SendReceive Order letter data.
    /// </summary>
    public class OrderLetter
    {
        /// <summary>
        /// Transport type id.
        /// </summary>
        public int TransportTypeId { get; set; }

        /// <summary>
        /// Letter transport type string value.
        /// </summary>
        public string TransportTypeJson { get; set; }

        /// <summary>
        /// Letter transport type name.
        /// </summary>
        public string TransportTypeName { get; set; }
    }
}
