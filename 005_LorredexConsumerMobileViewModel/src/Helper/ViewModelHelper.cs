/*
 * Creates a screen view model for a ScreenType through a single switch expression. Each call
 * constructs a new instance, so nothing is shared between calls or carried over from a previous
 * screen. A ScreenType without an arm gives null instead of throwing, so a caller must check the
 * result before using it.
 */
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Velverel;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.BuyPostage;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.FindPrices;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.MyActivity;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.MyLorredex;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Orders.MyOrders;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Orders.Pay_Invoice;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Orders.UploadMissingDocuments;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Orders.Waybills;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.PaymentsReceipts;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Security;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Security.Registration;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.TrackTrace;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Utility;

namespace Lorredex.Consumer.Mobile.ViewModel.Helper
{
    /// <summary>
    /// Holds no state. A ScreenType gets a view model here only if it has an arm below; any other
    /// value falls through to null.
    /// </summary>
    public static class ViewModelHelper
    {
        /// <summary>
        /// Every arm calls a parameterless constructor except MyActivity, which passes true. For
        /// example, ScreenType.Login returns a new LoginViewModel on each call, and the Test and
        /// UserActivityTest types map to view models in the same way as the other screens.
        /// </summary>
        public static ScreenViewModel? GetScreenViewModel(ScreenType screenType) => screenType switch
        {
            ScreenType.Home => new HomeViewModel(),
            ScreenType.Login => new LoginViewModel(),
            ScreenType.SendReceive => new SendReceiveViewModel(),
            ScreenType.BuyPostage => new BuyPostageViewModel(),
            ScreenType.Register => new RegisterViewModel(),
            ScreenType.UploadMissingDocuments => new UploadMissingDocumentsViewModel(),
            ScreenType.FindPrices => new FindPricesViewModel(),
            ScreenType.PayInvoices => new PayInvoiceViewModel(),
            ScreenType.PayCustoms => new PayCustomsViewModel(),
            ScreenType.Profile => new UpdateProfileViewModel(),
            ScreenType.TrackTraceList => new TrackTraceListViewModel(),
            ScreenType.MyActivity => new MyActivityViewModel(true),
            ScreenType.MyAddresses => new MyAddressesViewModel(),
            ScreenType.AddressDetail => new AddressDetailViewModel(),
            ScreenType.MyOrders => new MyOrdersViewModel(),
            ScreenType.WaybillList => new WaybillListViewModel(),
            ScreenType.PaymentsReceipts => new PaymentsReceiptsViewModel(),
            ScreenType.AccountStatement => new AccountStatementViewModel(),
            ScreenType.SubmitFeedback => new SubmitFeedbackViewModel(),
            ScreenType.ChangePassword => new ChangePasswordViewModel(),
            ScreenType.PromotionsMenu => new PromotionsMenuViewModel(),
            ScreenType.BrochureList => new BrochuresListViewModel(),
            ScreenType.ProductList => new ProductsListViewModel(),
            ScreenType.CreateShoppingList => new CreateShoppingListViewModel(),
            ScreenType.ShoppingListList => new EditShoppingListsViewModel(),
            ScreenType.ShoppingListDetails => new ShoppingListDetailsViewModel(),
            ScreenType.Test => new TestViewModel(),
            ScreenType.UserActivityTest => new UserActivityTestViewModel(),
            _ => null,
        };
    }
}
