/*
 * Describes one transport option used for pricing: translated name and description, key, default
 * extras, incoterms groups, priced country groups, properties, special extras, parcel ranges,
 * delivery day range, VAT settings, icons, barcode prefixes and role. Each PricedCountryGroup
 * carries its own overrides, parcel ranges and delivery days next to the ones set here.
 */
using Lorredex.Consumer.Mobile.Model.Enum.SendReceive;
using Lorredex.Consumer.Mobile.Model.Platform;
using Lorredex.Consumer.Mobile.Model.SendReceive;
using System.Collections.Generic;

namespace Lorredex.Consumer.Mobile.Model.PriceMatrix
{
    public class TransportType
    {
        public TranslationString Name { get; set; }
        public TranslationString Description { get; set; }        
        /// <summary>
        /// Changing Key changes the text ToString produces for this transport type.
        /// </summary>
        public int Key { get; set; }
        public bool AllowedForDomestic { get; set; }
        /// <summary>
        /// None of the lists in this class are initialised, so each is null until assigned.
        /// </summary>
        public List<Extra> DefaultExtras { get; set; }
        public List<IncoTermsGroup> IncoTermsGroups { get; set; }
        public List<PricedCountryGroup> CountryGroups { get; set; }
        public string Tag { get; set; }
        public string IconPath { get; set; }
        public string BuyPostageIconPath { get; set; }

        public List<Property> Properties { get; set; }
        /// <summary>
        /// Both delivery day bounds are nullable, so either may be left unset.
        /// </summary>
        public int? MinimumDeliveryDays { get; set; }
        public int? MaximumDeliveryDays { get; set; }
        public List<Pricing> SpecialExtras { get; set; }
        public bool IsAvailableForBulk { get; set; }
        public ProductType ProductTypeId { get; set; }
        public IncoTerm IncoTerm { get; set; }
        /// <summary>
        /// BarcodePrefix and BarcodePrefixOverride are stored side by side; choosing between them
        /// is left to the code that reads them.
        /// </summary>
        public string BarcodePrefix { get; set; }
        public string BarcodePrefixOverride { get; set; }

        public List<ParcelRange> ParcelRanges { get; set; }
        public bool IncludeVAT { get; set; }
        /// <summary>
        /// Nullable, so a transport type may leave it unset.
        /// </summary>
        public decimal? BoundedWeightValue { get; set; }
        public bool IsDHL { get; set; }

        /// <summary>
        /// A plain decimal with no range check on the percentage.
        /// </summary>
        public decimal VATPercentage { get; set; }
        public PriceMatrixRole? Role { get; set; }

        /// <summary>
        /// A radio button group matches a radio's value to the selected one by its text, so each
        /// transport type is told apart by its Key.
        /// </summary>
        public override string ToString() => Key.ToString();
    }
}
