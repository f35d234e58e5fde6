/*
 * Holds the result of a postage purchase: order and transaction references, creation and expiry
 * times, the bought items and an optional anonymous user id.
 */
using System;
using System.Collections.Generic;

namespace Lorredex.Consumer.Mobile.Model.BuyPostage
{
    public class BuyPostageConfirmation
    {
        public string OrderReference { get; set; }
        public string TransactionReference { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public DateTime ExpiryDate { get; set; }
        public List<BuyPostageItemBase> PostageItems { get; set; }
        public Guid? AnonymousUserGuid { get; set; }
    }
}
