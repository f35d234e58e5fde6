/*
 * Holds one piece of text in four variants, EN, GL, FO and DA, all set through the constructor and
 * changeable afterwards.
 */
using System.ComponentModel.DataAnnotations;

namespace Lorredex.Consumer.Mobile.Model.Platform
{
    public class TranslationString
    {
        /// <summary>
        /// The arguments are assigned in order, so swapping two of them silently swaps the stored
        /// texts.
        /// </summary>
        public TranslationString(string eN, string gL, string fO, string dA)
        {
            EN = eN;
            GL = gL;
            FO = fO;
            DA = dA;
        }

        public string EN { get; set; }
        public string GL { get; set; }
        public string FO { get; set; }
        public string DA { get; set; }
    }
}
