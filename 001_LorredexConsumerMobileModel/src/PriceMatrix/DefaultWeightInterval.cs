namespace Lorredex.Consumer.Mobile.Model.PriceMatrix
{
    /// <summary>
    /// Default parcel dimensions for weights up to To (kg).
    /// </summary>
    public class DefaultWeightInterval
    {
        public decimal To { get; set; }
        public int? Length { get; set; }
        public int? Width { get; set; }
        public int? Height { get; set; }
    }
}
