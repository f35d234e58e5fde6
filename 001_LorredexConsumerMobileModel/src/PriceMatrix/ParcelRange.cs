namespace Lorredex.Consumer.Mobile.Model.PriceMatrix
{
    /// <summary>
    /// A weight and volume band with its own costs. A MaxVolume of 0 means no upper volume limit.
    /// </summary>
    public class ParcelRange
    {
        public decimal MinWeight { get; set; }
        public decimal MaxWeight { get; set; }
        public decimal MinVolume { get; set; }
        public decimal MaxVolume { get; set; }
        public decimal BaseCostOverride { get; set; }
        public decimal CostPerUnitWeight { get; set; }
        public decimal CostPerUnitVolume { get; set; }
        /// <summary>
        /// Fragmented ranges charge the exact weight and volume rather than whole units.
        /// </summary>
        public bool Fragmented { get; set; }
    }
}
