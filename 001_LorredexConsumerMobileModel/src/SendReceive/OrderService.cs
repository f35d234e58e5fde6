using System.ComponentModel.DataAnnotations;

namespace Lorredex.Consumer.Mobile.Model.SendReceive
{
    /// <summary>
    /// SendReceive order service data.
    /// </summary>
    public class OrderService
    {
        /// <summary>
        /// Transport type id.
        /// </summary>
        public int TransportTypeId { get; set; }

        /// <summary>
        /// Service transport type string value.
        /// </summary>
        public string TransportTypeJson { get; set; }
    }
}
