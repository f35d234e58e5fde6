using System;
using System.Collections.Generic;
using System.Linq;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.BuyPostage;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.BuyPostage.Model;

namespace Lorredex.Consumer.Mobile.ViewModel.Extensions
{
    /// <summary>
    /// Extensions for building the weight bands shown when buying postage.
    /// </summary>
    public static class BuyPostageExtensions
    {
        /// <summary>
        /// Utility function to convert a set of weight boundaries from a service call into lower/upper boundaries we use in the apps
        /// </summary>
        /// <param name="boundaries"></param>
        /// <returns></returns>
        public static List<BuyPostageWeightBoundary> GetBuyPostageWeightBoundaries(this List<decimal> boundaries)
        {
            // Null or empty input gives no bands, not a single open-ended band.
            if (boundaries == null || boundaries.Count == 0)
            {
                return new List<BuyPostageWeightBoundary>();
            }

            var valuesList = new List<BuyPostageWeightBoundary>();

            //First value is 0 to whatever the first boundary defines, so add that first
            for (var v = 0; v <= boundaries.Count; v++)
            {
                if (v == 0)
                {
                    valuesList.Add(new BuyPostageWeightBoundary(
                        0,
                        boundaries[v]));
                    continue;
                }

                if (v == boundaries.Count)
                {
                    // The last band is open-ended; -1 as the upper limit marks "no maximum".
                    valuesList.Add(new BuyPostageWeightBoundary(
                        (boundaries[v - 1]) + 1,
                        -1));
                    continue;
                }

                valuesList.Add(new BuyPostageWeightBoundary(
                    (boundaries[v - 1]) + 1,
                    boundaries[v]));
            }

            return valuesList;
        }
    }
}
