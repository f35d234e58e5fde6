/*
 * Acts as the app's single navigation host: the constructor builds the MainViewModel and hands
 * this page to it as its INavigationHelper, so view models drive navigation through the methods
 * here. Screens are requested by ScreenType or by a ready ScreenViewModel, mapped to a newly
 * created page, bound to that view model and pushed. The isNavigating flag is shared by NavigateTo
 * and NavigateBack so a second request made while one is running is refused instead of queued.
 * Screens that require login push a LoginPage first and wait on its outcome. Popups, dropdowns, AR
 * measuring and barcode scanning are exposed as awaitable tasks that complete when their page or
 * view model sets a TaskCompletionSource.
 */
using Lorredex.Consumer.Mobile.Model;
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.UI;
using Lorredex.Consumer.Mobile.View.Controls.Form;
using Lorredex.Consumer.Mobile.View.Screens.BuyPostage;
using Lorredex.Consumer.Mobile.View.Screens.BuyPostage.Shared;
using Lorredex.Consumer.Mobile.View.Screens.Customs;
using Lorredex.Consumer.Mobile.View.Screens.Customs.Shared;
using Lorredex.Consumer.Mobile.View.Screens.FindPrices;
using Lorredex.Consumer.Mobile.View.Screens.HelperScreens;
using Lorredex.Consumer.Mobile.View.Screens.MyActivity;
using Lorredex.Consumer.Mobile.View.Screens.MyLorredex;
using Lorredex.Consumer.Mobile.View.Screens.Orders.MyOrders;
using Lorredex.Consumer.Mobile.View.Screens.Orders.PayInvoice;
using Lorredex.Consumer.Mobile.View.Screens.Orders.UploadMissingDocuments;
using Lorredex.Consumer.Mobile.View.Screens.PaymentsReceipts;
using Lorredex.Consumer.Mobile.View.Screens.Security;
using Lorredex.Consumer.Mobile.View.Screens.Security.Registration;
using Lorredex.Consumer.Mobile.View.Screens.SendReceive;
using Lorredex.Consumer.Mobile.View.Screens.SendReceive.Shared;
using Lorredex.Consumer.Mobile.View.Screens.TrackTrace;
using Lorredex.Consumer.Mobile.View.Screens.Utility;
using Lorredex.Consumer.Mobile.View.Screens.Orders.Waybills;
using Lorredex.Consumer.Mobile.ViewModel;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Lorredex.Consumer.Mobile.ViewModel.Interface;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Controls;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.MyActivity;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Security;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Security.Registration;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.TrackTrace;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage: NavigationPage, INavigationHelper
    {
        /// <summary>
        /// Handles the hardware back button. Before the default handling pops the top page, the
        /// page about to be revealed gets OnResume so it can refresh. A failure there is only
        /// logged and the back navigation still goes ahead. This path neither checks nor sets
        /// isNavigating.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                // Count > 1 makes index Count - 2 valid. With a stack of three pages it selects
                // index 1, the page directly under the current one.
                if (Navigation.NavigationStack.Count > 1
                    && Navigation.NavigationStack[Navigation.NavigationStack.Count - 2].BindingContext is ScreenViewModel screenVm)
                {
                    screenVm.OnResume();
                }
            }
            catch (Exception ex)
            {
                LoggingHelper.LogError(ex, $"MainPage.NavigateBack");
            }

            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// Starts NavigateBack without waiting for it from the caller's side, and the resulting
        /// screen type is dropped.
        /// </summary>
        private async void goBack()
        {
            await NavigateBack();
        }

        public MainPage()
        {
            InitializeComponent();

            INotificationManager notificationManager = DependencyService.Get<INotificationManager>();
            // Passing this lets MainViewModel call back into the navigation methods of this page.
            // Each helper is a new instance created only here.
            BindingContext = new MainViewModel(new Helpers.StorageHelper(), new Helpers.SystemInfo(), this, new Helpers.AuthenticationManager(), new Helpers.TranslationHelper(), new Helpers.ShareHelper(), notificationManager);
            // Must run after the assignment above, because the typed BindingContext getter reads
            // the base value back.
            BindingContext.Initialise();
        }

        /// <summary>
        /// Hides the base BindingContext with a typed view. The as cast returns null if the base
        /// context has been replaced by anything other than a MainViewModel.
        /// </summary>
        public MainViewModel BindingContext
        {
            get => base.BindingContext as MainViewModel;
            set => base.BindingContext = value;
        }

        /// <summary>
        /// Creates a new, unbound page on every call; callers set its BindingContext. Any
        /// ScreenType without a case, such as an unknown value, falls through to null, which
        /// callers treat as a failed navigation.
        /// </summary>
        private ContentPage GetPageFromScreenType(ScreenType screenType)
        {
            switch (screenType)
            {
                case ScreenType.Loading:
                    return new LoadingPage();

                case ScreenType.Test:
                    return new Screens.Testing.TestPage();

                case ScreenType.UserActivityTest:
                    return new Screens.Testing.UserActivityTest();

                case ScreenType.Home:
                    return new Screens.HomePage();

                #region MENU

                case ScreenType.SendReceive:
                    return new SendReceivePage();

                case ScreenType.BuyPostage:
                    return new BuyPostagePage();

                case ScreenType.TrackTraceList:
                    return new TrackTraceListPage();

                case ScreenType.TrackTraceResults:
                    return new TrackTraceResultsPage();

                case ScreenType.FindPrices:
                    return new FindPricesPage();

                case ScreenType.PayInvoices:
                // Both payment types open the same page, so what it shows depends on the view
                // model bound to it.
                case ScreenType.PayCustoms:
                    return new PayInvoicePage();

                #endregion MENU

                #region REGISTRATION & LOGIN

                case ScreenType.Login:
                    return new LoginPage();

                case ScreenType.Register:
                    return new RegisterPage();

                case ScreenType.Profile:
                    // The profile variant is fixed when the page is created, using IsBusinessUser
                    // at that moment.
                    return MainViewModel.Instance.IsBusinessUser ? new BusinessProfilePage() : new ProfilePage();

                #endregion REGISTRATION & LOGIN

                #region HELPER SCREENS

                case ScreenType.PdfViewer:
                    return new PDFViewerPage();

                case ScreenType.ImageViewer:
                    return new ImagePage();

                case ScreenType.HtmlViewer:
                    return new HTMLPage();

                #endregion HELPER SCREENS

                case ScreenType.MyActivity:
                    return new MyActivityPage();

                case ScreenType.GenericPayment:
                    return new WebViewPage();

                case ScreenType.SendReceivePaymentConfirmation:
                    return new SendReceivePaymentConfirmationPage();

                case ScreenType.BuyPostagePaymentConfirmation:
                    return new BuyPostagePaymentConfirmationPage();

                case ScreenType.CustomsPaymentConfirmation:
                    return new CustomsPaymentConfirmationPage();

                case ScreenType.MyAddresses:
                    return new MyAddressesPage();

                case ScreenType.AddressDetail:
                    return new AddressDetailPage();

                case ScreenType.MyOrders:
                    return new MyOrdersPage();

                case ScreenType.OrderDetail:
                    return new OrderDetailPage();

                case ScreenType.ViewCCS:
                    return new ViewCCSPage();

                case ScreenType.WaybillList:
                    return new WaybillListPage();

                case ScreenType.WaybillDetail:
                    return new WaybillDetailPage();

                case ScreenType.PaymentsReceipts:
                    return new PaymentsReceiptsPage();

                case ScreenType.AccountStatement:
                    return new AccountStatementPage();

                case ScreenType.SubmitFeedback:
                    return new SubmitFeedbackPage();

                case ScreenType.ForgottenPassword:
                    return new ForgottenPasswordPage();

                case ScreenType.ChangePassword:
                    return new ChangePasswordPage();

                case ScreenType.PromotionsMenu:
                    return new Screens.Velverel.PromotionsMenuPage();

                case ScreenType.BrochureList:
                    return new Screens.Velverel.BrochuresListPage();

                case ScreenType.ViewBrochure:
                    return new Screens.Velverel.ViewBrochurePage();

                case ScreenType.CreateShoppingList:
                    return new Screens.Velverel.CreateShoppingListPage();

                case ScreenType.ProductList:
                    return new Screens.Velverel.ProductsListPage();

                case ScreenType.ShoppingListList:
                    return new Screens.Velverel.EditShoppingListsPage();

                case ScreenType.ShoppingListDetails:
                    return new Screens.Velverel.ShoppingListDetailsPage();

                case ScreenType.UploadMissingDocuments:
                    return new UploadMissingDocumentsPage();

                case ScreenType.Scan:
                    return new ScanPage();
            }

            return null;
        }

        /// <summary>
        /// Null when there is no current page or the top page's context is not a ScreenViewModel,
        /// for example a page bound to something else.
        /// </summary>
        public ScreenViewModel CurrentScreenViewModel
        {
            get
            {
                return CurrentPage?.BindingContext as ScreenViewModel;
            }
        }

        /// <summary>
        /// Pops one page and reports the ScreenType of the page that is then on top, or null if
        /// that page has no ScreenViewModel. The task completes only after the pop has finished on
        /// the main thread.
        /// </summary>
        public Task<ScreenType?> NavigateBack()
        {
            if (isNavigating)
            {
                // A request made during another navigation is dropped. Callers see null, the same
                // value as landing on a page without a ScreenViewModel.
                return Task.FromResult<ScreenType?>(null);
            }

            isNavigating = true;

            try
            {
                if (Navigation.NavigationStack.Count > 1
                    && Navigation.NavigationStack[Navigation.NavigationStack.Count - 2].BindingContext is ScreenViewModel screenVm)
                {
                    screenVm.OnResume();
                }
            }
            catch (Exception ex)
            {
                LoggingHelper.LogError(ex, $"MainPage.NavigateBack");
            }

            // BeginInvokeOnMainThread returns nothing awaitable, so this source carries the result
            // of the posted work back to the caller.
            TaskCompletionSource<ScreenType?> tcs = new TaskCompletionSource<ScreenType?>();
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PopAsync();
                // Cleared only after the pop completes, so a second back request during the pop
                // animation is rejected.
                isNavigating = false;
                if (CurrentPage.BindingContext is ScreenViewModel screenViewModel1)
                {
                    tcs.SetResult(screenViewModel1.ScreenType);
                }
                else
                {
                    tcs.SetResult(null);
                }
            });

            return tcs.Task;
        }

        /// <summary>
        /// Returns to the first page of the stack and always reports true. A home root has its
        /// menus, pay and send panels closed and is resumed before the pop, so it appears in its
        /// default state.
        /// </summary>
        public async Task<bool> NavigateToRoot(bool closeMenusOnReturn)
        {
            // The banner is closed on the current page when it is a home screen, which can be the
            // root itself when nothing is above it.
            if (CurrentScreenViewModel is HomeViewModel homeVmCurrent)
            {
                homeVmCurrent.IsBannerOpen = false;
            }

            // First() requires a non-empty stack; on an empty stack it throws.
            if (Navigation.NavigationStack.First().BindingContext is HomeViewModel homeViewModel)
            {
                homeViewModel.IsMenuActive = false;
                homeViewModel.IsMyLorredexMenuActive = false;
                homeViewModel.ShowPayMenu = false;
                homeViewModel.ShowSendMenu = false;
                homeViewModel.OnResume();
                await Navigation.PopToRootAsync();
                return true;
            }
            else if (Navigation.NavigationStack.First().BindingContext is ScreenViewModel screenViewModel)
            {
                screenViewModel.OnResume();
                await Navigation.PopToRootAsync();
                return true;
            }

            await Navigation.PopToRootAsync();
            return true;
        }

        /// <summary>
        /// Shared guard for NavigateBack and the private NavigateTo. While it is true, NavigateTo
        /// returns false and NavigateBack returns null. SetNavigationRoot, GetARMeasurement and the
        /// back button ignore it.
        /// </summary>
        private bool isNavigating { get; set; }

        /// <summary>
        /// Builds the view model for the requested type and returns false when ViewModelHelper
        /// yields none. Exceptions are logged and also reported as false.
        /// </summary>
        public async Task<bool> NavigateTo(ScreenType screenType)
        {
            try
            {
                var watch = System.Diagnostics.Stopwatch.StartNew();
                var screenViewModel = ViewModelHelper.GetScreenViewModel(screenType);
                watch.Stop();
                var x = watch.ElapsedMilliseconds;
                if (screenViewModel == null)
                {
                    return false;
                }

                // The lambda asks ViewModelHelper for a second, fresh instance of the same type.
                // It is used only if a login happens first.
                return await NavigateTo(screenViewModel, () => ViewModelHelper.GetScreenViewModel(screenType));
            }
            catch (Exception ex)
            {
                LoggingHelper.LogError(ex, $"NavigateTo");
            }

            return false;
        }

        /// <summary>
        /// No builder is given, so after a login the same view model instance is shown as it was
        /// built.
        /// </summary>
        public Task<bool> NavigateTo(ScreenViewModel screenViewModel) => NavigateTo(screenViewModel, null);

        /// <summary>
        /// A view model loads as it is built, so one built before the login gate (build given) is
        /// built again once the user has logged in.
        /// </summary>
        private async Task<bool> NavigateTo(ScreenViewModel screenViewModel, Func<ScreenViewModel> build)
        {
            // A request made while another navigation runs is rejected rather than queued.
            if (isNavigating)
            {
                return false;
            }

            isNavigating = true;

            // The whole sequence runs on the main thread and is awaited, so the bool tells the
            // caller whether the screen was actually pushed.
            return await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                try
                {
                    var watch = System.Diagnostics.Stopwatch.StartNew();
                    LoginPage loginPage = null;

                    // A screen flagged UserLoggedOut is refused with false when the user is already logged
                    // in. Nothing is pushed in that case.
                    if (screenViewModel.ScreenRequirements.HasFlag(ScreenRequirements.UserLoggedOut)
                        && await MainViewModel.GetIsLoggedIn())
                    {
                        isNavigating = false;
                        return false;
                    }

                    // If screen requires login and user isn't already logged in then navigate to login page
                    if (screenViewModel.ScreenRequirements.HasFlag(ScreenRequirements.UserLoggedIn)
                        && !await MainViewModel.GetIsLoggedIn())
                    {
                        // LoginViewModel receives this source and whether a business login is
                        // required. The navigation resumes only when LoginViewModel sets the bool.
                        TaskCompletionSource<bool> loginTask = new TaskCompletionSource<bool>();

                        LoginViewModel loginViewModel =
                        new LoginViewModel(screenViewModel.ScreenRequirements.HasFlag(ScreenRequirements.BusinessUser), loginTask);
                        loginPage = new LoginPage();
                        loginPage.BindingContext = loginViewModel;
                        await Navigation.PushAsync(loginPage);
                        // The flag is cleared while the login page is shown, so navigation started
                        // from the login page is not blocked while this method waits.
                        isNavigating = false;

                        // If we logged in correctly then keep going with navigation, otherwise stop here

                        if (!await loginTask.Task)
                        {
                            isNavigating = false;
                            return false;
                        }
                        // Uses the rebuilt model when a builder exists and returns non-null. For
                        // example, NavigateTo(ScreenType) supplies one, so the screen loads again
                        // with the user logged in; otherwise the original instance is kept.
                        screenViewModel = build?.Invoke() ?? screenViewModel;
                    }

                    // An unmapped ScreenType yields null here and the navigation reports false.
                    ContentPage pageToView = GetPageFromScreenType(screenViewModel.ScreenType);
                    if (pageToView == null)
                    {
                        isNavigating = false;
                        return false;
                    }

                    // Set before the push so bindings resolve when the page first appears.
                    pageToView.BindingContext = screenViewModel;

                    await Navigation.PushAsync(pageToView);
                    // After the push, CurrentPage is the page just shown, so OnStart goes to the
                    // view model that was just bound.
                    CurrentScreenViewModel.OnStart();

                    // Remove login page from the stack
                    if (loginPage != null)
                    {
                        try
                        {
                            // Done only after the target is pushed, so Back from the target
                            // returns to the page that was under the login page. A failure here is
                            // logged and does not change the result.
                            Navigation.RemovePage(loginPage);
                        }
                        catch (Exception ex)
                        {
                            LoggingHelper.LogError(ex, $"NavigateToLoginGate");
                        }
                    }

                    isNavigating = false;
                    watch.Stop();
                    var x = watch.ElapsedMilliseconds;

                    return true;
                }
                catch (Exception ex)
                {
                    LoggingHelper.LogError(ex, $"MainPage.NavigateTo");
                    isNavigating = false;
                    return false;
                }
            });
        }

        /// <summary>
        /// Only exceptions thrown while starting the alert are caught and logged. A fault inside
        /// the returned task reaches the awaiting caller.
        /// </summary>
        public Task ShowAlert(string title, string message, string cancel)
        {
            try
            {
                return DisplayAlert(title, message, cancel);
            }
            catch (Exception ex)
            {
                LoggingHelper.LogError(ex, $"ShowAlert");
                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// True when the accept button is chosen, false for cancel.
        /// </summary>
        public async Task<bool> ShowAlert(string title, string message, string accept, string cancel)
        {
            return await DisplayAlert(title, message, accept, cancel);
        }

        public bool SetNavigationRoot(ScreenType screenType, bool isAnimated)
        {
            // Loading is not produced by ViewModelHelper. It is replaced just below by a directly
            // created LoadingViewModel.
            ScreenViewModel viewModel = ViewModelHelper.GetScreenViewModel(screenType);

            // Loading page is a special case as its not a common screen type
            if (screenType == ScreenType.Loading)
            {
                viewModel = new LoadingViewModel();
            }

            // Null for a type that ViewModelHelper does not produce and that is not Loading;
            // nothing changes and false is returned.
            if (viewModel == null)
            {
                return false;
            }

            return SetNavigationRoot(viewModel, isAnimated);
        }

        /// <summary>
        /// Replaces the whole stack with one page for the given view model. With an existing stack
        /// [Home, A, B], once each call has run: pop to root gives [Home], insert gives [New,
        /// Home], and the final pop leaves [New]. The async calls are not awaited, so true is
        /// returned before they finish.
        /// </summary>
        public bool SetNavigationRoot(ScreenViewModel screenViewModel, bool isAnimated)
        {
            try
            {
                ContentPage pageToView = GetPageFromScreenType(screenViewModel.ScreenType);
                if (pageToView == null)
                {
                    return false;
                }

                pageToView.BindingContext = screenViewModel;

                // With pages present the new page is slotted under the current one and revealed by
                // popping. An empty stack simply gets a push.
                if (Navigation.NavigationStack.Count > 0)
                    {
                    Navigation.PopToRootAsync();
                    Navigation.InsertPageBefore(pageToView, CurrentPage);

                    Navigation.PopAsync();
                }
                else
                {
                    Navigation.PushAsync(pageToView);

                    // OnStart is called only on this empty-stack path.
                    CurrentScreenViewModel.OnStart();
                }

                return true;
            }
            catch (Exception ex)
            {
                LoggingHelper.LogError(ex, $"MainPage.NavigateTo");
                return false;
            }
        }

        /// <summary>
        /// Closes the topmost popup with animation; callers use this to dismiss popups opened by
        /// the methods below.
        /// </summary>
        public Task ClosePopup()
        {
            return Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

        /// <summary>
        /// Shows the items in a popup and waits for DropdownPopupViewModel to set the chosen item.
        /// This method does not close the popup, and a null result from the view model is returned
        /// as null.
        /// </summary>
        public async Task<PickerItem> OpenDropdownAsync(IEnumerable<PickerItem> pickerItemsSource, string title)
        {
            // Create taskcompletionsource that will return the selected item
            TaskCompletionSource<PickerItem> tsc = new TaskCompletionSource<PickerItem>();

            // The items are copied into an ObservableCollection, so the popup works on its own
            // list rather than the caller's sequence.
            DropdownPopupViewModel dropdownPopupViewModel = new DropdownPopupViewModel(new System.Collections.ObjectModel.ObservableCollection<PickerItem>(pickerItemsSource), title, tsc);
            DropdownPopup dropdownPopup = new DropdownPopup();
            dropdownPopup.BindingContext = dropdownPopupViewModel;

            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(dropdownPopup, true);

            PickerItem pickerItem = await tsc.Task;
            if (pickerItem == null)
            {
                return null;
            }
            else
            {
                return pickerItem;
            }
        }

        /// <summary>
        /// Opens the AR page and waits for it to set a measurement, which may be null. The page is
        /// then popped here, so the caller gets the value with the previous screen back on top.
        /// </summary>
        public async Task<Vector3?> GetARMeasurement()
        {
            TaskCompletionSource<Vector3?> tsc = new TaskCompletionSource<Vector3?>();
            AugmentedRealityPage augmentedRealityPage = new AugmentedRealityPage(tsc);
            // The AR page shares the calling screen's view model instead of getting its own.
            augmentedRealityPage.BindingContext = this.CurrentScreenViewModel;

            await Navigation.PushAsync(augmentedRealityPage);

            // After the push the current page is the AR page. Because it shares the view model,
            // this call runs the calling screen's OnStart a second time.
            this.CurrentScreenViewModel.OnStart();

            Vector3? measurements = await tsc.Task;
            await this.Navigation.PopAsync();

            return measurements;
        }

        /// <summary>
        /// The popup is bound directly to the text string. async void means callers cannot wait for
        /// it to open or observe its errors.
        /// </summary>
        public async void OpenTooltip(string text)
        {
            TooltipPopup tooltipPopup = new TooltipPopup();
            tooltipPopup.BindingContext = text;

            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(tooltipPopup, true);
        }

        /// <summary>
        /// Opens the url in the system-preferred browser, and a failure to open is only logged. The
        /// check happens outside the try, so a null url throws to the caller.
        /// </summary>
        public async void OpenWebPage(string url)
        {
            if(!url.StartsWith("http"))
            {
                url = "http://" + url;
            }

            try
            {
                await Browser.OpenAsync(url, BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception ex)
            {
                LoggingHelper.LogError(ex, $"MainPage.OpenWebPage");
            }
        }

        /// <summary>
        /// Removes the first stack page bound to this exact view model; BindingContext is typed as
        /// object, so == compares references. With no match the stack is unchanged, and errors from
        /// RemovePage are logged.
        /// </summary>
        public void RemoveFromNavigationStack(ScreenViewModel screenViewModel)
        {
            try
            {
                Page page = this.Navigation.NavigationStack.FirstOrDefault((page) => page.BindingContext == screenViewModel);
                if (page != null)
                {
                    this.Navigation.RemovePage(page);
                }
            }
            catch (Exception ex)
            {
                LoggingHelper.LogError(ex, $"MainPage.RemoveFromNavigationStack");
            }
        }

        /// <summary>
        /// Registers the four home-screen shortcuts with translated titles, so TranslationManager
        /// must already be available. Their ids must match the cases in HandleAppAction.
        /// </summary>
        public async void SetupAppActions()
        {
            // Set all of the app actions.
            await AppActions.SetAsync(
                // Will launch into Track and Trace
                new AppAction("track", MainViewModel.TranslationManager.GetTranslation("menu.track")),
                // Will launch into Send and Receive
                new AppAction("send", MainViewModel.TranslationManager.GetTranslation("menu.send")),
                // Will launch into Buy Postage
                new AppAction("postage", MainViewModel.TranslationManager.GetTranslation("menu.postage")),
                // Will launch into Special Offers
                new AppAction("offers", MainViewModel.TranslationManager.GetTranslation("menu.offers"))
                );
        }

        /// <summary>
        /// Routes a shortcut to its screen through NavigateTo. Ids without a case are ignored.
        /// </summary>
        internal async void HandleAppAction(AppAction appAction)
        {
            // The null-conditional makes a missing Instance count as not ready.
            if(MainViewModel.Instance?.IsReady == true)
            {
                switch (appAction.Id)
                {
                    case "track":
                        await NavigateTo(ScreenType.TrackTraceList);
                        break;
                    case "send":
                        await NavigateTo(ScreenType.SendReceive);
                        break;
                    case "postage":
                        await NavigateTo(ScreenType.BuyPostage);
                        break;
                    case "offers":
                        await NavigateTo(ScreenType.PromotionsMenu);
                        break;
                }
            }
            else
            {
                // Before startup finishes, the same action is replayed when MainViewModel raises
                // OnReadyAction, and the check above runs again.
                MainViewModel.OnReadyAction += (s, e) => { HandleAppAction(appAction); };
            }
        }

        /// <summary>
        /// Each ScreenViewModel in the stack, including pages hidden under the top, raises a change
        /// for UnreadNotificationCount. Their bindings then refresh without those pages being
        /// revisited. The string must match the property name.
        /// </summary>
        public void RefreshNotificationCount()
        {
            foreach (Page page in this.Navigation.NavigationStack)
            {
                if (page.BindingContext is ScreenViewModel screenViewModel)
                {
                    screenViewModel.OnPropertyChanged("UnreadNotificationCount");
                }
            }
        }

        public Task<string> ScanBarcodeAsync(string title)
        {
            // Create taskcompletionsource that will return the scanned string
            TaskCompletionSource<string> tsc = new TaskCompletionSource<string>();

            // The scan view model holds the source and fills it with the scanned text.
            ScanViewModel vM = new ScanViewModel(tsc, title);
            // Navigation is started on the main thread and is not awaited here. The returned
            // task completes when ScanViewModel sets the scanned string, or with null when the
            // scan page could not be shown.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                if (!await NavigateTo(vM))
                {
                    // NavigateTo returns false during another navigation, for an unmapped page, or
                    // after an error. TrySetResult leaves any result that is already set unchanged
                    // instead of throwing.
                    tsc.TrySetResult(null);
                }
            });

            return tsc.Task;
        }
    }
}
