namespace Lorredex.Consumer.Mobile.ViewModel.Enum
{
    /// <summary>
    /// Every screen the app can open. Deep links and notifications cast an int to this enum, so
    /// members keep their order and new ones are added at the end.
    /// </summary>
    public enum ScreenType
    {
        Loading = 0,
        Test,
        UserActivityTest,
        Home,
        SendReceive,
        BuyPostage,
        TrackTraceList,
        TrackTraceResults,
        FindPrices,
        PayInvoices,
        PayCustoms,
        Login,
        Register,
        Profile,
        PdfViewer,
        ImageViewer,
        HtmlViewer,
        MyActivity,
        GenericPayment,
        SendReceivePaymentConfirmation,
        BuyPostagePaymentConfirmation,
        CustomsPaymentConfirmation,
        MyAddresses,
        AddressDetail,
        MyOrders,
        OrderDetail,
        ViewCCS,
        WaybillList,
        WaybillDetail,
        PaymentsReceipts,
        AccountStatement,
        SubmitFeedback,
        ForgottenPassword,
        ChangePassword,
        PromotionsMenu,
        BrochureList,
        ViewBrochure,
        CreateShoppingList,
        ProductList,
        ShoppingListList,
        ShoppingListDetails,
        UploadMissingDocuments,
        Scan
    }
}
