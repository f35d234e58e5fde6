namespace Lorredex.Consumer.Mobile.ViewModel.Extensions
{
    /// <summary>
    /// The screens that have a module of links in the static content "links-collection" category.
    /// StaticContentExtensions.GetLinksForPage maps each one to its module title.
    /// </summary>
    public enum StaticContentLinkType
    {
        ViewOrder,
        UploadMissingDocuments,
        Customs,
        SendReceive,
        FindPrices,
        BuyPostage,
        Homepage,
        Velverel,
        Addresses
    }
}
