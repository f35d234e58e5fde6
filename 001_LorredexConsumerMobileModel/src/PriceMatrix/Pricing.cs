/*
 * Describes one priced extra or charge: a translated name, a key, a base price, starting values
 * and per-interval prices for weight, value and volume, and flags for fragmentation,
 * base-price-only, VAT and whether it is required.
 */
using Lorredex.Consumer.Mobile.Model.Platform;

namespace Lorredex.Consumer.Mobile.Model.PriceMatrix
{
    public class Pricing
    {
        public TranslationString Name { get; set; }
        public string Key { get; set; }
        /// <summary>
        /// Every decimal here defaults to -1 rather than 0, so a field never assigned can be told
        /// from one set to zero; a -1 left in place would enter any price sum as a negative amount.
        /// </summary>
        public decimal BasePrice { get; set; } = decimal.MinusOne;        
        public decimal StartValue { get; set; } = decimal.MinusOne;        
        public decimal StartWeight { get; set; } = decimal.MinusOne;        
        public decimal StartVolume { get; set; } = decimal.MinusOne;        
        public decimal PricePerWeightInterval { get; set; } = decimal.MinusOne;        
        public decimal WeightInterval { get; set; } = decimal.MinusOne;        
        public decimal PricePerValueInterval { get; set; } = decimal.MinusOne;        
        public decimal ValueInterval { get; set; } = decimal.MinusOne;        
        public decimal PricePerVolumeInterval { get; set; } = decimal.MinusOne;        
        public decimal VolumeInterval { get; set; } = decimal.MinusOne;
        /// <summary>
        /// The four flags default to false, unlike the decimals above.
        /// </summary>
        public bool Fragmented { get; set; }
        public bool BasePriceOnly { get; set; }
        public bool IncludeVAT { get; set; }
        public bool IsRequired { get; set; }
    }

}
