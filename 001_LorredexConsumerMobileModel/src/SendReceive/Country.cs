namespace Lorredex.Consumer.Mobile.Model.SendReceive
{
    /// <summary>
    /// Country
    /// </summary>
    public class Country
    {
        /// <summary>
        /// Country code
        /// </summary>
        public string CountryCode { get; set; }

        /// <summary>
        /// Country name in English.
        /// </summary>
        public string CountryNameEN { get; set; }

        /// <summary>
        /// Country name in Faroese.
        /// </summary>
        public string CountryNameFO { get; set; }

		/// <summary>
		/// Country name in Danish.
		/// </summary>
		public string CountryNameDA { get; set; }

		/// <summary>
		/// Country name in Icelandic.
		/// </summary>
		public string CountryNameIS { get; set; }
    }
}
