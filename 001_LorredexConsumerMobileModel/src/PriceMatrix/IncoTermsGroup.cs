/*
 * Groups the Pricing entries that share one IncoTermsId into a list.
 */
using System.Collections.Generic;

namespace Lorredex.Consumer.Mobile.Model.PriceMatrix
{
    public class IncoTermsGroup
    {
        public int IncoTermsId { get; set; }
        public List<Pricing> IncoTerms { get; set; }
    }
}
