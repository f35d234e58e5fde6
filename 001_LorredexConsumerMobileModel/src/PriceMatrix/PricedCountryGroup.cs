/*
 * Holds price settings for one group of countries: base prices by weight and volume, VAT and
 * domestic flags, a freight pivot point, overrides for incoterms and extras, excluded countries,
 * parcel ranges, delivery days and role.
 */
using System.Collections.Generic;

namespace Lorredex.Consumer.Mobile.Model.PriceMatrix
{
    public class PricedCountryGroup
    {
        public int LinkedGroupKey { get; set; }
        public decimal BasePriceWeight { get; set; }
        public decimal BasePriceVolume { get; set; }
        public bool AllowedForDomesticOverride { get; set; }
        public bool IncludeVAT { get; set; }
        public decimal FreightPivotPoint { get; set; }
        /// <summary>
        /// None of these lists are initialised, so each is null until assigned.
        /// </summary>
        public List<IncoTermsGroup> IncoTermsOverrides { get; set; }
        public List<Pricing> SpecialExtrasOverrides { get; set; }
        public List<Extra> CountryGroupSpecificExtras { get; set; }
        public List<string> ExcludedCountries { get; set; }
        public List<ParcelRange> ParcelRanges { get; set; }
        /// <summary>
        /// Delivery days and Role are nullable, so a group may leave them unset.
        /// </summary>
        public int? MinimumDeliveryDays { get; set; }
        public int? MaximumDeliveryDays { get; set; }
        public PriceMatrixRole? Role { get; set; }
    }
}
