// Stand-in for the Lorredex back end's price matrix and reference data: countries, postcodes,
// customs shipment types, incoterms, weight boundaries, size options, country groups, letter
// sizes and send & receive service options, all computed from the price data in data.json.
using Lorredex.Consumer.Mobile.Model.PriceMatrix;
using Lorredex.Consumer.Mobile.Model.SendReceive;
using Newtonsoft.Json;
using System.Globalization;

namespace LorredexApi
{
    public static class PriceEndpoints
    {
        public static void Map(WebApplication app)
        {
            app.On("GET", "/api/AddressBook/Postcodes", Auth.None, c => c.Store.Data.Postcodes);
            app.On("POST", "/api/AddressBook/m_countries", Auth.None, c => c.Store.Data.Countries);
            app.On("POST", "/api/SendReceiveOrder/m_CustomsShipmentTypes", Auth.Optional, c => c.Store.Data.CustomsShipmentTypes);
            app.On("GET", "/api/PriceMatrix/DefaultWeightIntervals", Auth.None, c => c.Store.Data.Prices.DefaultWeightIntervals.OrderBy(w => w.To));
            app.On("GET", "/api/FindPrices", Auth.None, c => c.Store.Data.Prices.FindPricesWeights);
            app.On("GET", "/api/PriceMatrix/BuyPostageWeights", Auth.None, c => c.Store.Data.Prices.BuyPostageWeights);
            app.On("GET", "/api/PriceMatrix/BuyPostageCountrySchemes", Auth.None, c => Api.JsonText(c.Store.Data.Prices.CountryGroups));
            app.On("GET", "/api/PriceMatrix/LetterSizes", Auth.None, c => Api.JsonText(c.Store.Data.Prices.LetterSizes));

            app.On("GET", "/api/PriceMatrix/BuyPostageSizeOptions", Auth.None, c =>
            {
                if (!int.TryParse(c.Query("countrySchemeId"), out int scheme) || !decimal.TryParse(c.Query("weight"), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal weight))
                    return Api.Bad();
                return Api.JsonText(Prices.SizeOptions(c.Store, scheme, weight));
            });

            app.On("POST", "/api/PriceMatrix/m_ServiceOptions", Auth.Optional, c =>
            {
                var d = c.Input<FindServiceOptionDetails>();
                return d == null ? Api.Bad() : Api.JsonText(Prices.ServiceOptions(c.Store, d, c.User));
            });

            // Goods from a Lorredex depot are handed over there (EXW); goods into the Faroe Islands
            // arrive duty paid (DDP); everything else is delivered at place (DAP).
            app.On("POST", "/api/SendReceiveOrder/m_IncoTerms", Auth.Optional, c =>
            {
                var i = c.Input<IncoTermsInput>();
                if (i == null) return Api.Bad();
                string code = i.IsFromLorredexDepot ? "EXW" : i.IsToCountryFO && !i.IsFromCountryFO ? "DDP" : "DAP";
                return c.Store.Data.Prices.IncoTerms.FirstOrDefault(t => t.IncoTermsTypeCode == code);
            });
        }
    }

    public static class Prices
    {
        public const string Home = "FO";

        /// <summary>The country group that holds a country code; domestic (key 0) is the Faroe Islands.</summary>
        public static CountryGroup GroupOf(Store store, string countryCode) =>
            store.Data.Prices.CountryGroups.FirstOrDefault(g => g.CountryCodes.Any(cc => string.Equals(cc, countryCode, StringComparison.OrdinalIgnoreCase)));

        /// <summary>Buy-postage sizes priced for the scheme whose parcel ranges hold the weight (min exclusive, max inclusive).</summary>
        public static List<TransportType> SizeOptions(Store store, int scheme, decimal weight) =>
            store.Data.Prices.BuyPostageSizes
                .Select(t => WithGroup(t, t.CountryGroups?.FirstOrDefault(g => g.LinkedGroupKey == scheme)))
                .Where(t => t != null && t.CountryGroups[0].ParcelRanges.Any(r => r.MinWeight < weight && r.MaxWeight >= weight))
                .ToList();

        /// <summary>Unit price of one postage item: the range's override, else the group's base price.</summary>
        public static decimal? PostagePrice(Store store, int sizeKey, int scheme, decimal weight)
        {
            var group = store.Data.Prices.BuyPostageSizes.FirstOrDefault(t => t.Key == sizeKey)?.CountryGroups?.FirstOrDefault(g => g.LinkedGroupKey == scheme);
            if (group == null) return null;
            var range = group.ParcelRanges?.FirstOrDefault(r => r.MinWeight < weight && r.MaxWeight >= weight);
            return range != null && range.BaseCostOverride > 0 ? range.BaseCostOverride : group.BasePriceWeight;
        }

        /// <summary>
        /// Send &amp; receive options: transport types with a priced group for the foreign country
        /// (the destination when sending from the Faroe Islands, else the origin), allowed for the
        /// caller's role, whose parcel ranges take the weight and volume; for a letter size
        /// (LetterSizeTransportTypeId) that size alone. Each carries only that group.
        /// </summary>
        public static List<TransportType> ServiceOptions(Store store, FindServiceOptionDetails d, UserRec user)
        {
            bool domestic = string.Equals(d.FromCountry, Home, StringComparison.OrdinalIgnoreCase) && string.Equals(d.ToCountry, Home, StringComparison.OrdinalIgnoreCase);
            string foreign = string.Equals(d.FromCountry, Home, StringComparison.OrdinalIgnoreCase) ? d.ToCountry : d.FromCountry;
            var group = GroupOf(store, domestic ? Home : foreign);
            bool business = user?.IsBusiness ?? string.Equals(d.Role, "business", StringComparison.OrdinalIgnoreCase);
            var result = new List<TransportType>();
            if (group == null) return result;
            var letterSize = d.LetterSizeTransportTypeId == null ? (int?)null : Convert.ToInt32(d.LetterSizeTransportTypeId);
            foreach (var t in letterSize == null ? store.Data.Prices.TransportTypes : store.Data.Prices.LetterSizes.Where(l => l.Key == letterSize))
            {
                if (domestic && !t.AllowedForDomestic) continue;
                if (d.ProductType != 0 && (int)t.ProductTypeId != (int)d.ProductType) continue;
                if (!RoleAllows(t.Role, business)) continue;
                var g = t.CountryGroups?.FirstOrDefault(x => x.LinkedGroupKey == group.Key && RoleAllows(x.Role, business)
                    && !(x.ExcludedCountries?.Contains(foreign, StringComparer.OrdinalIgnoreCase) ?? false));
                if (g == null) continue;
                if (g.ParcelRanges != null && g.ParcelRanges.Count > 0
                    && !g.ParcelRanges.Any(r => d.Weight >= r.MinWeight && d.Weight <= r.MaxWeight && d.Volume >= r.MinVolume && (r.MaxVolume == 0 || d.Volume <= r.MaxVolume)))
                    continue;
                var option = WithGroup(t, g);
                option.VATPercentage = store.Data.Prices.VATPercentage;
                result.Add(option);
            }
            return result;
        }

        /// <summary>
        /// The price of a send &amp; receive option for a weight (kg) and volume (m³), the way the
        /// app prices it: the group's base price by weight or volume, the first range that holds
        /// the parcel adding its per-unit cost, and VAT where the group or type includes it.
        /// </summary>
        public static (decimal cost, decimal vat) Cost(TransportType t, decimal weight, decimal volume)
        {
            var g = t.CountryGroups?.FirstOrDefault();
            if (g == null) return (0, 0);
            decimal w = t.BoundedWeightValue ?? weight;
            bool byWeight = volume == 0 || (w / volume / 1000) > g.FreightPivotPoint;
            decimal cost = g.BasePriceWeight != 0 && byWeight ? g.BasePriceWeight : g.BasePriceVolume;
            var r = g.ParcelRanges?.FirstOrDefault(x => w >= x.MinWeight && w <= x.MaxWeight && volume >= x.MinVolume && (volume <= x.MaxVolume || x.MaxVolume == 0));
            if (r != null)
            {
                if (r.BaseCostOverride > 0) cost = r.BaseCostOverride;
                decimal units = byWeight ? (r.Fragmented ? w : Math.Ceiling(w)) : (r.Fragmented ? volume : Math.Ceiling(volume));
                cost += units * (byWeight ? r.CostPerUnitWeight : r.CostPerUnitVolume);
            }
            decimal vat = 0;
            if (g.IncludeVAT || t.IncludeVAT)
            {
                vat = cost * t.VATPercentage;
                cost += vat;
            }
            if (t.IsDHL) cost = Math.Ceiling(cost);
            return (Math.Round(cost, 2), Math.Round(vat, 2));
        }

        /// <summary>
        /// The managed customs clearance extra (key "1") of an option: its group's override, else the
        /// type's own; a base-price-only fee, with VAT where the extra includes it.
        /// </summary>
        public static (decimal cost, decimal vat) ManagedCustoms(TransportType t)
        {
            var pr = t.CountryGroups?.FirstOrDefault()?.SpecialExtrasOverrides?.FirstOrDefault(x => x.Key == "1") ?? t.SpecialExtras?.FirstOrDefault(x => x.Key == "1");
            if (pr?.BasePriceOnly != true) return (0, 0);
            decimal vat = pr.IncludeVAT ? Math.Round(pr.BasePrice * t.VATPercentage, 2) : 0;
            return (pr.BasePrice + vat, vat);
        }

        private static bool RoleAllows(PriceMatrixRole? role, bool business) =>
            role == null || role == PriceMatrixRole.All || role == (business ? PriceMatrixRole.Business : PriceMatrixRole.Private);

        private static TransportType WithGroup(TransportType t, PricedCountryGroup g)
        {
            if (g == null) return null;
            var copy = JsonConvert.DeserializeObject<TransportType>(JsonConvert.SerializeObject(t));
            copy.CountryGroups = new List<PricedCountryGroup> { JsonConvert.DeserializeObject<PricedCountryGroup>(JsonConvert.SerializeObject(g)) };
            return copy;
        }
    }
}
