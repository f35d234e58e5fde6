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

        /// <summary>
        /// A radio button group matches a radio's value to the selected one by its text, so each
        /// group is told apart by its Key.
        /// </summary>
        public override string ToString() => Key.ToString();
    }
}
