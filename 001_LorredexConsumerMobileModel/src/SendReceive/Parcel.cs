namespace Lorredex.Consumer.Mobile.Model.SendReceive
{
    /// <summary>
    /// One parcel in an order; all fields are nullable so a size may be omitted.
    /// </summary>
    public class Parcel
    {
        /// <summary>
        /// Parcel length in millimeters
        /// </summary>
        public int? Length { get; set; }

        /// <summary>
        /// Parcel width in millimeters
        /// </summary>
        public int? Width { get; set; }

        /// <summary>
        /// Parcel height in millimeters
        /// </summary>
        public int? Height { get; set; }

        /// <summary>
        /// Parcel order number.
        /// </summary>
        public int? ParcelNo { get; set; }
    }
}
