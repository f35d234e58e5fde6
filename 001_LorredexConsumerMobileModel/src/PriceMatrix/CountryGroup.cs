using System.Collections.Generic;

namespace Lorredex.Consumer.Mobile.Model.PriceMatrix
{
    /// <summary>
    /// Class wraps RDD matrix data selected based on the required countries.
    /// </summary>
    public class CountryGroup
    {
        /// <summary>
        /// Named group of countries sharing a price row; Key identifies the group.
        /// </summary>
        public Platform.TranslationString Name { get; set; }
        public int Key { get; set; }
        public List<string> CountryCodes { get; set; }
    }
}
