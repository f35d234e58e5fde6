using Lorredex.Consumer.Mobile.Model.Enum.SendReceive;

namespace Lorredex.Consumer.Mobile.Model.SendReceive
{
    /// <summary>
    /// Find service option details input.
    /// </summary>
    public class FindServiceOptionDetails
    {
        /// <summary>
        /// Country code of 'From' location.
        /// </summary>
        public string FromCountry { get; set; }

        /// <summary>
        /// Country code of 'To' location.
        /// </summary>
        public string ToCountry { get; set; }

        /// <summary>
        /// Postcode of 'From' location.
        /// </summary>
        public string FromPostcode { get; set; }

        /// <summary>
        /// Postcode of 'To' location.
        /// </summary>
        public string ToPostcode { get; set; }

        /// <summary>
        /// Volume of item.
        /// Used to calculate price.
        /// </summary>
        public decimal Volume { get; set; }

        /// <summary>
        /// Weight of item.
        /// Used to calculate price.
        /// </summary>
        public decimal Weight { get; set; }

        /// <summary>
        /// Value of item.
        /// Used to calculate extra accessory price.
        /// </summary>
        public decimal Value { get; set; }

        /// <summary>
        /// True if includes insurance.
        /// Used to calculate extra accessory price.
        /// </summary>
        public bool IsInsurance { get; set; }

        /// <summary>
        /// Defines type of item to send
        /// (Service/Letter).
        /// </summary>
        public ProductType ProductType { get; set; }

        /// <summary>
        /// Letter transport type id.
        /// When letter is chosen in 'ProductType'.
        /// </summary>
        public object LetterSizeTransportTypeId { get; set; }

        /// <summary>
        /// Flag whether desired package is one.
        /// </summary>
        public bool IsOneParcel { get; set; }

        /// <summary>
        /// Defines declared IncoTerms code.
        /// Used only for CITO service.
        /// Possible values are RQ for price with/without VAT
        /// or DD for price including VAT.
        /// </summary>
        public string IncoTerms { get; set; }

        /// <summary>
        /// Quantity of items.
        /// </summary>
        public int Quantity { get; set; }

        /// <summary>
        /// User type.
        /// </summary>
        public string Role { get; set; }
    }
}
