namespace Lorredex.Consumer.Mobile.Model.SendReceive
{
    /// <summary>
    /// Customs shipment type.
    /// </summary>
    public class CustomsShipmentType
    {
        /// <summary>
        /// Customs shipment type id.
        /// </summary>
        public int CustomsShipmentTypeId { get; set; }

        /// <summary>
        /// Customs shipment type name in English.
        /// </summary>
        public string CustomsShipmentTypeNameEN { get; set; }

        /// <summary>
        /// Customs shipment type name in Faroese.
        /// </summary>
        public string CustomsShipmentTypeNameFO { get; set; }

		/// <summary>
		/// Customs shipment type name in Danish.
		/// </summary>
		public string CustomsShipmentTypeNameDA { get; set; }

		/// <summary>
		/// Customs shipment type name in Icelandic.
		/// </summary>
		public string CustomsShipmentTypeNameIS { get; set; }

		/// <summary>
		/// A radio button group matches a radio's value to the selected one by its text, so each
		/// shipment type is told apart by its id.
		/// </summary>
		public override string ToString() => CustomsShipmentTypeId.ToString();
	}
}
