namespace Lorredex.Consumer.Mobile.Model.SendReceive
{
    /// <summary>
    /// One line of a customs declaration: what the item is, how many, its weight, value and origin.
    /// </summary>
    public class CustomsItemType
    {
        public int ItemId { get; set; }
        public int ItemTypeId { get; set; }
        public string Description { get; set; }
        public int Quantity { get; set; }
        /// <summary>
        /// Net weight in kg.
        /// </summary>
        public decimal NetWeight { get; set; }
        public decimal Value { get; set; }
        public string CountryOfOrigin { get; set; }
        public string HsTariffNo { get; set; }
        public bool IsKg { get; set; }
    }
}
