using System;
using Newtonsoft.Json;

namespace Lorredex.Consumer.Mobile.Model.SendReceive
{
    /// <summary>
    /// Bank payment code for an order; the order holds several of these.
    /// </summary>
    public class PaymentCode
    {
        /// <summary>
        /// Payment code.
        /// </summary>
		public string Code { get; set; }

        /// <summary>
        /// Expiration date of payment code.
        /// </summary>
		public DateTime? ExpiryDate { get; set; }
	}
}
