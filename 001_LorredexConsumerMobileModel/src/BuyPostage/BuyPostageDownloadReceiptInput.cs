/*
 * Carries the order reference, language code and optional creator id used to ask for a purchase
 * receipt.
 */
using System;

namespace Lorredex.Consumer.Mobile.Model.BuyPostage
{
    public class BuyPostageDownloadReceiptInput
    {
        public string OrderReference { get; set; }
        public string LanguageCode { get; set; }
        public Guid? CreatorGuid { get; set; }
    }
}
