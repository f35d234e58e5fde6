namespace Lorredex.Consumer.Mobile.Model.Metrics
{
    public enum MetricAppFeatureSection
    {
        /// <summary>
        /// Values follow one after another from Launch = 1 across all the groups below.
        /// </summary>
        Launch = 1, ChangeLanguage, About, ChangeRole, StaticContentPage, PDFViewer, ImageViewer, SubmitFeedback,

        /// <summary>
        /// Adding or moving a name in any group changes the number of every name after it.
        /// </summary>
        Login, Logout, ChangePassword, ResetPassword, Register,

        AccountStatement, AddressBook, AddressDetail, Addresses, Specification, OrderDetails, BasketConfirmation, Payment, // SendReceive

        List, Detail, // TrackTrace

        UploadMissingDocuments, PayCustoms, PayInvoice, CustomsCalculator, // Customs

        MyOrders, CompletedOrders, ActiveOrders, NewOrder, // MyOrders

        MyActivity, Notifications, // MyLorredex

        /// <summary>
        /// Menu sits between the MyLorredex group and the brochure sections, so it takes the next
        /// value.
        /// </summary>
        Menu, // Website Menu
        Brochures, Products, PublisherDetail, ViewBrochure, ShoppingLists, ViewShoppingList, AddShoppingList,

        ViewOrder, PaymentConfirmation, // Payments/Receipts

        LoginPrompt, ExternalUrl,


        /// <summary>
        /// Scan is last, so it gets the highest value.
        /// </summary>
        Scan

    }
}
