/*
 * Pairs a customer reference with a postage code for one purchased postage item.
 */
namespace Lorredex.Consumer.Mobile.Model.BuyPostage
{
    public class BuyPostageItemBase
    {
        public string CustomerReference { get; set; }
        public string PostageCode { get; set; }
    }
}
