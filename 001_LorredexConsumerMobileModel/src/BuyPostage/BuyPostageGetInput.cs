/*
 * Identifies a postage order to fetch by its reference and a creator id.
 */
using System;

namespace Lorredex.Consumer.Mobile.Model.BuyPostage
{
    public class BuyPostageGetInput
    {
        /// <summary>
        /// Leaving out creatorGuid sets CreatorGuid to Guid.Empty, because the property is not
        /// nullable.
        /// </summary>
        public BuyPostageGetInput(string orderReference, Guid creatorGuid = default)
        {
            OrderReference = orderReference;
            CreatorGuid = creatorGuid;
        }

        public string OrderReference { get; set; }
        public Guid CreatorGuid { get; set; }
    }
}
