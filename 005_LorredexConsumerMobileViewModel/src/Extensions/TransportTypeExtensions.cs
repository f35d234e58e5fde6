/*
 * Prices a transport type for a parcel described by FindServiceOptionDetails (weight, volume and
 * value) and turns the result into a ServiceOption. ToServiceOption first prices the insurance and
 * managed-customs extras through GetPricing, then calls GetCost. GetCost builds the base freight
 * cost from the first country group's prices and parcel ranges, or from the transport type's own
 * parcel ranges when there are no country groups, then adds VAT, inco-terms charges and the
 * insurance cost. GetPricing is the shared calculator for interval-based tariffs. GetCost and
 * GetPricing each return a (cost, VAT) pair, and ToServiceOption sums the VAT parts into the
 * option's VATCost.
 */
using Lorredex.Consumer.Mobile.Model.PriceMatrix;
using Lorredex.Consumer.Mobile.Model.SendReceive;

using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

namespace Lorredex.Consumer.Mobile.ViewModel.Extensions
{
    public static class TransportTypeExtensions
    {
        /// <summary>
        /// When a first country group exists it takes priority: its special-extras overrides
        /// replace the transport type's own extras, and its VAT flag and delivery days replace the
        /// transport-level values.
        /// </summary>
        public static ServiceOption ToServiceOption(this TransportType transportType, FindServiceOptionDetails specifications)
        {
            decimal? insuranceCost = null;
            string managedCustomsJson = null;
            decimal? managedCustomCost = null;

            Pricing yes = null;
            Pricing no = null;

            IEnumerable<Pricing> specialExtrasOverride = null;

            decimal totalVAT = 0;

            if (transportType.CountryGroups != null && transportType.CountryGroups.Count > 0)
            {
                specialExtrasOverride = transportType.CountryGroups.First().SpecialExtrasOverrides;
            }

            if (transportType.SpecialExtras != null && transportType.SpecialExtras.Count > 0)
            {
                // Extras are keyed by strings: the key "0" entry is priced below as insurance, and
                // the key "1" entry as the managed customs cost.
                yes = transportType.SpecialExtras.FirstOrDefault(ex => ex.Key == "0");
                no = transportType.SpecialExtras.FirstOrDefault(ex => ex.Key == "1");
            }

            bool includeVAT = transportType.CountryGroups?.FirstOrDefault()?.IncludeVAT ?? transportType.IncludeVAT;

            // An override with a given key wins over the transport type's extra with the same key.
            // A missing override falls back to yes or no, and if neither exists the cost stays
            // null and later reads as 0.
            if (transportType.SpecialExtras != null || specialExtrasOverride != null)
            {
                Pricing insurance = specialExtrasOverride?.FirstOrDefault(ex => ex.Key == "0");

                if (insurance != null)
                {
                    // Insurance is priced with addVatCost true, so any VAT on it is both added to
                    // its cost and reported in totalVAT. The resulting cost is then passed to
                    // GetCost, which adds it to the total.
                    var x = new List<Pricing> { insurance }.GetPricing(false, transportType.VATPercentage, true, specifications);
                    insuranceCost = x.Item1;
                    totalVAT += x.Item2;
                }
                else if (yes != null)
                {
                    var x = new List<Pricing> { yes }.GetPricing(false, transportType.VATPercentage, true, specifications);
                    insuranceCost = x.Item1;
                    totalVAT += x.Item2;
                }

                Pricing managedCustom = specialExtrasOverride?.FirstOrDefault(ex => ex.Key.Equals("1"));

                if (managedCustom != null)
                {
                    // Managed customs is priced with addVatCost false, so VAT on an IncludeVAT
                    // tier still raises its cost but is not added to totalVAT. This cost is stored
                    // separately on the option and is not passed to GetCost.
                    var x = new List<Pricing> { managedCustom }.GetPricing(false, transportType.VATPercentage, false, specifications);
                    managedCustomCost = x.Item1;
                    totalVAT += x.Item2;

                }
                else if (no != null)
                {
                    var x = new List<Pricing> { no }.GetPricing(false, transportType.VATPercentage, false, specifications);
                    managedCustomCost = x.Item1;
                    totalVAT += x.Item2;
                }
            }

            // Takes the first country group's value when that group exists and yields one,
            // otherwise the transport type's own. For example, 2 and 5 give DeliveryDays "2 - 5",
            // and a null end is printed as empty text.
            int? minDeliveryDays = transportType.CountryGroups?.FirstOrDefault()?.MinimumDeliveryDays ?? transportType.MinimumDeliveryDays;
            int? maxDeliveryDays = transportType.CountryGroups?.FirstOrDefault()?.MaximumDeliveryDays ?? transportType.MaximumDeliveryDays;

            (decimal, decimal) costData = transportType.GetCost(insuranceCost, specifications);

            // Adds the VAT from the base cost and the inco terms to the VAT already collected from
            // the extras.
            totalVAT += costData.Item2;

            // Absent nullable costs become 0 on the option, and MinDeliveryDays likewise becomes 0
            // when no value was found.
            return new ServiceOption
            {
                IconPath = transportType.IconPath,
                Name = transportType.Name,
                Cost = costData.Item1,
                DeliveryDays = $"{minDeliveryDays} - {maxDeliveryDays}",
                Description = transportType.Description,
                Properties = transportType.Properties,
                Key = transportType.Key,
                MinDeliveryDays = minDeliveryDays.GetValueOrDefault(),
                ProductType = transportType.ProductTypeId,
                InsuranceCost = insuranceCost.GetValueOrDefault(),
                ManagedCustomCost = managedCustomCost.GetValueOrDefault(),
                ManagedCustomCostJson = managedCustomsJson,
                BarcodePrefix = transportType.BarcodePrefix,
                isVatIncluded = includeVAT,
                VATCost = totalVAT
            };
        }

        /// <summary>
        /// Returns (total cost, VAT contained in it). Only the first country group is used; when
        /// there is no country group, the transport type's own parcel ranges price the parcel by
        /// weight alone.
        /// </summary>
        public static (decimal, decimal) GetCost(this TransportType transportType, decimal? insuranceCost, FindServiceOptionDetails specifications)
        {
            decimal cost = 0.0m;
            bool vatOverride = false;
            decimal totalVAT = 0.0m;

            // BoundedWeightValue replaces the parcel weight only on the country-group path; the
            // transport-level parcel-range path uses the declared weight.
            decimal initialWeight = specifications.Weight;

            if (transportType.CountryGroups != null && transportType.CountryGroups.Count > 0)
            {
                PricedCountryGroup priceCountryDestination = transportType.CountryGroups.First();

                if (transportType.BoundedWeightValue.HasValue)
                {
                    initialWeight = transportType.BoundedWeightValue.Value;
                }

                // A volume of 0 counts as freight and short-circuits before the division.
                // Otherwise density is weight / volume / 1000, compared with FreightPivotPoint.
                // For example, weight 20 and volume 0.01 give 20 / 0.01 / 1000 = 2, which is
                // freight when the pivot is below 2.
                bool isFreight = specifications.Volume == 0 || (initialWeight / specifications.Volume / 1000) > priceCountryDestination.FreightPivotPoint;

                // The weight-based base price is used only for freight. When that price is zero,
                // or the parcel is not freight, the volume base price is used if it is nonzero;
                // otherwise the base stays 0.
                if (priceCountryDestination.BasePriceWeight != decimal.Zero && isFreight)
                {
                    cost = priceCountryDestination.BasePriceWeight;
                }
                else if (priceCountryDestination.BasePriceVolume != decimal.Zero)
                {
                    cost = priceCountryDestination.BasePriceVolume;
                }

                if (priceCountryDestination.ParcelRanges != null)
                {
                    // Only the first range containing both the weight and the volume is applied,
                    // because the loop breaks on it. Bounds are inclusive, and a MaxVolume of 0
                    // leaves volume unbounded above. If no range matches, the cost is just the
                    // base price.
                    for (int i = 0; i < priceCountryDestination.ParcelRanges.Count; i++)
                    {
                        ParcelRange range = priceCountryDestination.ParcelRanges[i];
                        if (initialWeight >= range.MinWeight && initialWeight <= range.MaxWeight)
                        {
                            if (specifications.Volume >= range.MinVolume && ((specifications.Volume <= range.MaxVolume) || range.MaxVolume == 0))
                            {
                                // A positive override replaces the base price chosen above rather
                                // than adding to it.
                                if (range.BaseCostOverride > decimal.Zero)
                                {
                                    cost = range.BaseCostOverride;
                                }

                                // Non-fragmented ranges charge whole units: weight 2.3 with
                                // CostPerUnitWeight 10 adds ceiling(2.3) * 10 = 30. Freight
                                // parcels are charged by weight and all others by volume.
                                if (!range.Fragmented)
                                {
                                    if (isFreight)
                                    {
                                        decimal prevCost = cost;
                                        decimal calculatedWeight = System.Math.Ceiling(initialWeight) * range.CostPerUnitWeight;
                                        cost = prevCost + calculatedWeight;
                                    }
                                    else
                                    {
                                        decimal prevCost = cost;
                                        decimal calculatedVolume = System.Math.Ceiling(specifications.Volume) * range.CostPerUnitVolume;
                                        cost = prevCost + calculatedVolume;
                                    }
                                }
                                else
                                {
                                    // Fragmented ranges charge the exact amount, so weight 2.3 at
                                    // 10 per unit adds 23.
                                    if (isFreight)
                                    {
                                        decimal prevCost = cost;
                                        decimal calculatedWeight = initialWeight * range.CostPerUnitWeight;
                                        cost = prevCost + calculatedWeight;
                                    }
                                    else
                                    {
                                        decimal prevCost = cost;
                                        decimal calculatedVolume = specifications.Volume * range.CostPerUnitVolume;
                                        cost = prevCost + calculatedVolume;
                                    }
                                }
                                break;
                            }
                        }
                    }
                }

                // When the transport type also includes VAT, the check further down skips the
                // country-group case, so this cost is taxed once.
                if (priceCountryDestination.IncludeVAT || transportType.IncludeVAT)
                {
                    decimal prevCost = cost;
                    // VATPercentage is a fraction: a cost of 100 at 0.25 records 25 as VAT and
                    // becomes 125.
                    decimal vatCost = prevCost * transportType.VATPercentage;
                    totalVAT += vatCost;
                    cost = prevCost * (1 + transportType.VATPercentage);
                }

                // Setting vatOverride makes the country group's inco terms replace the transport
                // type's IncoTermsGroups, which are skipped further down. The inco-terms charge is
                // added after VAT, so it is taxed only through its own pricing tiers.
                if (priceCountryDestination.IncoTermsOverrides != null && priceCountryDestination.IncoTermsOverrides.Count > 0)
                {
                    vatOverride = true;

                    var foundOverride = priceCountryDestination.IncoTermsOverrides.FirstOrDefault();
                    if (foundOverride != null)
                    {
                        // Prices the first override's inco terms with isIncoTerms true, which
                        // makes GetPricing count each span one unit longer.
                        var incoTermsPricing = priceCountryDestination.IncoTermsOverrides[0].IncoTerms.GetPricing(true, transportType.VATPercentage, true, specifications);
                        cost = cost + incoTermsPricing.Item1;
                        totalVAT += incoTermsPricing.Item2;
                    }

                }
            }
            else if (transportType.ParcelRanges != null)
            {
                // Unlike the country-group path, this loop has no break: every range whose weight
                // bounds contain the parcel adds ceiling(weight) * CostPerUnitWeight, and volume
                // is ignored. BaseCostOverride is taken only while the running cost is still zero,
                // normally from the first matching range.
                for (int i = 0; i < transportType.ParcelRanges.Count; i++)
                {
                    ParcelRange range = transportType.ParcelRanges[i];
                    if (initialWeight >= range.MinWeight && initialWeight <= range.MaxWeight)
                    {
                        if (cost == decimal.Zero)
                        {
                            cost = range.BaseCostOverride;
                        }
                        decimal prevCost = cost;
                        decimal calculatedWeight = System.Math.Ceiling(initialWeight) * range.CostPerUnitWeight;
                        cost = prevCost + calculatedWeight;
                    }
                }
            }

            // Applies only on the path without country groups, once every matching range has been
            // summed.
            if (transportType.IncludeVAT && (transportType.CountryGroups == null || transportType.CountryGroups.Count == 0))
            {
                decimal vatCost = transportType.VATPercentage * cost;
                totalVAT += vatCost;
                cost = cost * (1 + transportType.VATPercentage);
            }

            // Transport-level inco terms are added only when no country-group override was used,
            // and only the first group is priced.
            if (!vatOverride && transportType.IncoTermsGroups != null && transportType.IncoTermsGroups.Count > 0 && transportType.IncoTermsGroups[0] != null)
            {
                (decimal, decimal) incoTermsPricing = transportType.IncoTermsGroups[0].IncoTerms.GetPricing(true, transportType.VATPercentage, true, specifications);
                cost = cost + incoTermsPricing.Item1;
                totalVAT += incoTermsPricing.Item2;
            }

            // Insurance is added after every VAT step, so its VAT comes only from its own pricing
            // in ToServiceOption.
            if (insuranceCost.HasValue)
            {
                cost = cost + insuranceCost.Value;
            }

            // DHL totals are rounded up to a whole unit, e.g. 12.10 becomes 13; the reported VAT
            // is not rounded.
            if (transportType.IsDHL)
            {
                cost = System.Math.Ceiling(cost);
            }

            return (cost, totalVAT);
        }

        /// <summary>
        /// Sums every pricing tier and returns (total price, VAT), where vat is a fraction.
        /// addVatCost decides whether VAT on IncludeVAT tiers is reported in the second value, but
        /// that VAT is added to the price either way. A null or empty list costs nothing.
        /// </summary>
        public static (decimal, decimal) GetPricing(this List<Pricing> pricings, bool isIncoTerms, decimal vat, bool addVatCost, FindServiceOptionDetails specifications)
        {
            if (pricings == null || pricings.Count == 0)
            {
                return (decimal.Zero, decimal.Zero);
            }

            decimal weight = specifications.Weight;
            decimal volume = specifications.Volume;
            decimal value = specifications.Value;

            decimal totalVAT = decimal.Zero;

            decimal pricingTotal = decimal.Zero;

            for (int i = 0; i < pricings.Count; i++)
            {
                decimal wCost = decimal.Zero;
                decimal vCost = decimal.Zero;
                decimal priCost = decimal.Zero;

                var pr = pricings[i];

                // Base-only tiers ignore weight, volume and value and charge just BasePrice, plus
                // VAT when the tier is flagged.
                if (pr.BasePriceOnly)
                {
                    if (pr.IncludeVAT)
                    {
                        var vatCost = pr.BasePrice * vat;
                        if (addVatCost)
                        {
                            totalVAT += vatCost;
                        }

                        pricingTotal += pr.BasePrice + vatCost;
                    }
                    else
                    {
                        pricingTotal += pr.BasePrice;
                    }
                    continue;
                }

                // Fragmented tiers charge per started interval above the start point. For example,
                // weight 5, StartWeight 2, WeightInterval 2 and PricePerWeightInterval 10 give
                // ceiling(3 / 2) * 10 = 20. A dimension adds nothing unless it reaches its start
                // and both its interval and its price are positive.
                if (pr.Fragmented)
                {
                    if (weight >= pr.StartWeight && pr.WeightInterval > 0 && pr.PricePerWeightInterval > 0)
                    {
                        decimal startWeight = weight - pr.StartWeight;
                        // At exactly the start point the span would be 0 and charge nothing, so it
                        // is set to 1, which charges one interval when the interval is at least 1.
                        if (weight == pr.StartWeight)
                        {
                            startWeight = 1;
                        }

                        wCost = System.Math.Ceiling(startWeight / pr.WeightInterval) * pr.PricePerWeightInterval;
                    }

                    if (volume >= pr.StartVolume && pr.VolumeInterval > 0 && pr.PricePerVolumeInterval > 0)
                    {
                        decimal startVolume = volume - pr.StartVolume;
                        if (volume == pr.StartVolume)
                        {
                            startVolume = 1;
                        }

                        vCost = System.Math.Ceiling(startVolume / pr.VolumeInterval) * pr.PricePerVolumeInterval;
                    }

                    if (value >= pr.StartValue && pr.ValueInterval > 0 && pr.PricePerValueInterval > 0)
                    {
                        decimal startValue = value - pr.StartValue;
                        if (value == pr.StartValue)
                        {
                            startValue = 1;
                        }

                        priCost = System.Math.Ceiling(startValue / pr.ValueInterval) * pr.PricePerValueInterval;
                    }

                    // BasePrice is charged even when no dimension produced a cost.
                    decimal currentPricingTotal = pr.BasePrice + wCost + priCost + vCost;

                    if (pr.IncludeVAT)
                    {
                        if (addVatCost)
                        {
                            totalVAT += (currentPricingTotal * vat);
                        }
                        currentPricingTotal = currentPricingTotal * (1 + vat);
                    }

                    pricingTotal += currentPricingTotal;
                    continue;
                }

                // Non-fragmented tiers use the same formula without the start-point adjustment, so
                // at the start point the span is 0 and nothing is charged unless isIncoTerms is
                // set.
                if (weight >= pr.StartWeight && pr.WeightInterval > 0 && pr.PricePerWeightInterval > 0)
                {
                    decimal startWeight = weight - pr.StartWeight;
                    // For inco terms the span grows by one, so weight 4 with StartWeight 2 and
                    // WeightInterval 2 counts ceiling(3 / 2) = 2 intervals instead of 1.
                    if (isIncoTerms)
                    {
                        startWeight++;
                    }

                    wCost = System.Math.Ceiling(startWeight / pr.WeightInterval) * pr.PricePerWeightInterval;
                }

                if (volume >= pr.StartVolume && pr.VolumeInterval > 0 && pr.PricePerVolumeInterval > 0)
                {
                    decimal startVolume = volume - pr.StartVolume;
                    if (isIncoTerms)
                    {
                        startVolume++;
                    }

                    vCost = System.Math.Ceiling(startVolume / pr.VolumeInterval) * pr.PricePerVolumeInterval;
                }

                if (value >= pr.StartValue && pr.ValueInterval > 0 && pr.PricePerValueInterval > 0)
                {
                    decimal startValue = value - pr.StartValue;
                    if (isIncoTerms)
                    {
                        startValue++;
                    }

                    priCost = System.Math.Ceiling(startValue / pr.ValueInterval) * pr.PricePerValueInterval;
                }

                decimal pricingCost = pr.BasePrice + wCost + priCost + vCost;

                // For example, a tier cost of 40 at vat 0.25 adds 10 to the reported VAT only when
                // addVatCost is true, and becomes 50 either way.
                if (pr.IncludeVAT)
                {
                    if (addVatCost)
                    {
                        totalVAT += (pricingCost * vat);
                    }
                    pricingCost = pricingCost * (1 + vat);
                }

                pricingTotal += pricingCost;
            }

            return (pricingTotal, totalVAT);
        }
    }
}
