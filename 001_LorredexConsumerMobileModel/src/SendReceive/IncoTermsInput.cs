using Lorredex.Consumer.Mobile.Model.TrackTrace;
using System.ComponentModel.DataAnnotations;

namespace Lorredex.Consumer.Mobile.Model.SendReceive
{
    /// <summary>
    /// Flags passed to choose the IncoTerms that apply to an order.
    /// </summary>
    public class IncoTermsInput
    {
        /// <summary>
        /// Order is placed from a post depot. 
        /// </summary>
        public bool IsFromLorredexDepot { get; set; }

        /// <summary>
        /// FO flags mark which end of the route lies in the Faroe Islands.
        /// </summary>
        public bool IsToCountryFO { get; set; }

        public bool IsFromCountryFO { get; set; }
    }
}
