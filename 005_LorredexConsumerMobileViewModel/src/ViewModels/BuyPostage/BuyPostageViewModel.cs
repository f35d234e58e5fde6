/*
 * Runs a multi-step postage purchase: the user picks a specification, then either addresses and
 * customs details (international goods) or a login prompt and a basket (every other choice), after
 * which an order is created, paid and confirmed. CurrentStage is the shared state that almost
 * every member switches on, and each step has its own child view model, which Proceed builds as
 * the flow advances. Proceed validates the current child before moving on; at the basket or
 * customs step it calls CreateOrder, which uses PopulateOrder and GetPricePerItem to build and
 * price the order lines. CreateOrder then starts the startPolling loop, which calls poll until the
 * order is paid or the payment fails. After payment the screen shows postage codes and offers
 * receipt and CN22 downloads.
 */
using Lorredex.Consumer.Mobile.Model.BuyPostage;
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.Platform;
using Lorredex.Consumer.Mobile.Model.StaticContent;
using Lorredex.Consumer.Mobile.Service.Service;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Extensions;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Shared;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.PaymentConfirmation;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Command = Lorredex.Consumer.Mobile.ViewModel.Base.Command;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.BuyPostage
{
    /// <summary>
    /// Holds one child view model per step, and each stays null until Proceed first reaches its
    /// stage, except Specification, which the constructor builds. Members that read a child
    /// therefore assume its stage has already been passed.
    /// </summary>
    public class BuyPostageViewModel : ScreenViewModel, IBuyPostagePaymentConfirmation
    {
        public override ScreenType ScreenType => ScreenType.BuyPostage;
        public override MetricAppFeature AppFeature => MetricAppFeature.BuyPostage;
        /// <summary>
        /// Follows CurrentStage, so metrics record whichever step is active.
        /// </summary>
        public override MetricAppFeatureSection? AppFeatureSection => this.CurrentStage;
        public override ScreenRequirements ScreenRequirements => ScreenRequirements.NoRequirements;

        /// <summary>
        /// Every step-dependent property derives from this value, so the setter raises change
        /// events for all of them. The setter returns early when the value is unchanged, which is
        /// why Proceed and NavigateBackwards raise some of these events again themselves.
        /// </summary>
        public MetricAppFeatureSection CurrentStage
        {
            get { return _currentStage; }
            set
            {
                if (this._currentStage == value) return;

                this._currentStage = value;

                this.OnPropertyChanged(nameof(this.AppFeatureSection));
                this.OnPropertyChanged(nameof(this.CurrentStep));
                this.OnPropertyChanged(nameof(this.StepTitle));
                this.OnPropertyChanged(nameof(this.CurrentStage));
            }
        }
        private MetricAppFeatureSection _currentStage;

        /// <summary>
        /// Addresses and BasketConfirmation share step 2 because the routes split after the
        /// specification step: domestic and non-goods go specification (1) to basket (2);
        /// international goods go specification (1) to addresses (2) to order details (3).
        /// LoginPrompt, Payment and PaymentConfirmation fall through to 1.
        /// </summary>
        public int CurrentStep
        {
            get
            {
                switch (CurrentStage)
                {
                    case MetricAppFeatureSection.Specification:
                        return 1;
                    case MetricAppFeatureSection.Addresses:
                    case MetricAppFeatureSection.BasketConfirmation:
                        return 2;
                    case MetricAppFeatureSection.OrderDetails:
                        return 3;
                    default:
                        return 1;
                }
            }
        }
        /// <summary>
        /// Returns translation keys, not display text; Payment, PaymentConfirmation and any other
        /// stage give null.
        /// </summary>
        public string StepTitle
        {
            get
            {
                switch (CurrentStage)
                {
                    case MetricAppFeatureSection.Addresses:
                        return "buy_postage.addresses_title";
                    case MetricAppFeatureSection.Specification:
                        return "buy_postage.specification_title";
                    case MetricAppFeatureSection.OrderDetails:
                        return "buy_postage.order_details_title";
                    case MetricAppFeatureSection.BasketConfirmation:
                        return "buy_postage.basket_title";
                    case MetricAppFeatureSection.LoginPrompt:
                        return "buy_postage.login_title";

                    default:
                        return null;
                }
            }
        }
        /// <summary>
        /// Total number of steps shown alongside CurrentStep.
        /// </summary>
        public int StepCount
        {
            get { return _stepCount; }
            set
            {
                if (this._stepCount == value) return;

                this._stepCount = value;
                this.OnPropertyChanged(nameof(this.StepCount));
            }
        }
        /// <summary>
        /// Starts at 2 for the basket route; Proceed sets it to 3 when the international-goods
        /// route is chosen.
        /// </summary>
        private int _stepCount = 2;

        public Command ProceedCommand
        {
            get { return _proceedCommand; }
            set
            {
                if (object.Equals(this._proceedCommand, value)) return;

                this._proceedCommand = value;
                this.OnPropertyChanged(nameof(this.ProceedCommand));
            }
        }
        private Command _proceedCommand;

        public Command ClearCommand
        {
            get { return _clearCommand; }
            set
            {
                if (object.Equals(this._clearCommand, value)) return;

                this._clearCommand = value;
                this.OnPropertyChanged(nameof(this.ClearCommand));
            }
        }
        private Command _clearCommand;

        /// <summary>
        /// Bound to DownloadReceipt in the constructor.
        /// </summary>
        public Command ViewOrderCommand
        {
            get { return _viewOrderCommand; }
            set
            {
                if (object.Equals(this._viewOrderCommand, value)) return;

                this._viewOrderCommand = value;
                this.OnPropertyChanged(nameof(this.ViewOrderCommand));
            }
        }
        private Command _viewOrderCommand;

        public Command ViewFAQsCommand
        {
            get { return _viewFAQsCommand; }
            set
            {
                if (object.Equals(this._viewFAQsCommand, value)) return;

                this._viewFAQsCommand = value;
                this.OnPropertyChanged(nameof(this.ViewFAQsCommand));
            }
        }
        private Command _viewFAQsCommand;

        public Command DownloadCN22Command
        {
            get { return _downloadCN22Command; }
            set
            {
                if (object.Equals(this._downloadCN22Command, value)) return;

                this._downloadCN22Command = value;
                this.OnPropertyChanged(nameof(this.DownloadCN22Command));
            }
        }
        private Command _downloadCN22Command;


        /// <summary>
        /// Stays null when the static content for this page has no first link; see the constructor.
        /// </summary>
        public Command FindPostOfficeCommand
        {
            get { return _findPostOfficeCommand; }
            set
            {
                if (object.Equals(this._findPostOfficeCommand, value)) return;

                this._findPostOfficeCommand = value;
                this.OnPropertyChanged(nameof(this.FindPostOfficeCommand));
            }
        }
        private Command _findPostOfficeCommand;

        /// <summary>
        /// Stays null when the static content has no second link.
        /// </summary>
        public Command PrivacyPolicyCommand
        {
            get { return _privacyPolicyCommand; }
            set
            {
                if (object.Equals(this._privacyPolicyCommand, value)) return;

                this._privacyPolicyCommand = value;
                this.OnPropertyChanged(nameof(this.PrivacyPolicyCommand));
            }
        }
        private Command _privacyPolicyCommand;

        /// <summary>
        /// The one child that always exists, because the constructor creates it and every route
        /// starts and prices from its selections.
        /// </summary>
        public BuyPostageSpecificationViewModel Specification
        {
            get { return _specification; }
            set
            {
                if (object.Equals(this._specification, value)) return;

                this._specification = value;
                this.OnPropertyChanged(nameof(this.Specification));
            }
        }
        private BuyPostageSpecificationViewModel _specification;

        /// <summary>
        /// Created when the flow first enters the login stage from the specification step.
        /// </summary>
        public LoginPromptStepViewModel LoginPrompt
        {
            get { return _loginPrompt; }
            set
            {
                if (object.Equals(this._loginPrompt, value)) return;

                this._loginPrompt = value;
                this.OnPropertyChanged(nameof(this.LoginPrompt));
            }
        }
        private LoginPromptStepViewModel _loginPrompt;

        /// <summary>
        /// Rebuilt every time the specification or login step passes on the basket route, so
        /// quantity and per-item references start fresh after going back.
        /// </summary>
        public BuyPostageBasketViewModel Basket
        {
            get { return _basket; }
            set
            {
                if (object.Equals(this._basket, value)) return;

                this._basket = value;
                this.OnPropertyChanged(nameof(this.Basket));
            }
        }
        private BuyPostageBasketViewModel _basket;

        /// <summary>
        /// Kept once created, so entered addresses survive a trip back to the specification step.
        /// </summary>
        public BuyPostageAddressesViewModel Addresses
        {
            get { return _addresses; }
            set
            {
                if (object.Equals(this._addresses, value)) return;

                this._addresses = value;
                this.OnPropertyChanged(nameof(this.Addresses));
            }
        }
        private BuyPostageAddressesViewModel _addresses;

        /// <summary>
        /// Rebuilt each time the addresses step passes, using the current specification, the
        /// addresses and the unit price.
        /// </summary>
        public BuyPostageCustomsViewModel Customs
        {
            get { return _customs; }
            set
            {
                if (object.Equals(this._customs, value)) return;

                this._customs = value;
                this.OnPropertyChanged(nameof(this.Customs));
            }
        }
        private BuyPostageCustomsViewModel _customs;

        /// <summary>
        /// Set after CreateOrder reports success.
        /// </summary>
        public bool HasSubmittedOrder
        {
            get { return _hasSubmittedOrder; }
            set
            {
                if (this._hasSubmittedOrder == value) return;

                this._hasSubmittedOrder = value;
                this.OnPropertyChanged(nameof(this.HasSubmittedOrder));
            }
        }
        private bool _hasSubmittedOrder;

        /// <summary>
        /// Filled only on the path that pays through the payment service, which excludes logged-in
        /// business users.
        /// </summary>
        public string PaymentUrl
        {
            get { return _paymentUrl; }
            set
            {
                if (string.Equals(this._paymentUrl, value, StringComparison.Ordinal)) return;

                this._paymentUrl = value;
                this.OnPropertyChanged(nameof(this.PaymentUrl));
            }
        }
        private string _paymentUrl;

        /// <summary>
        /// Set when a paid order is international goods, the case that gets a CN22 download.
        /// </summary>
        public bool HasCN22
        {
            get { return _hasCN22; }
            set
            {
                if (this._hasCN22 == value) return;

                this._hasCN22 = value;
                this.OnPropertyChanged(nameof(this.HasCN22));
            }
        }
        private bool _hasCN22;

        /// <summary>
        /// Fetched from the service once poll sees the order as paid.
        /// </summary>
        public BuyPostageConfirmation PostageConfirmation
        {
            get { return _postageConfirmation; }
            set
            {
                if (object.Equals(this._postageConfirmation, value)) return;

                this._postageConfirmation = value;
                this.OnPropertyChanged(nameof(this.PostageConfirmation));
            }
        }
        private BuyPostageConfirmation _postageConfirmation;

        /// <summary>
        /// Refreshes this screen's own texts, then passes the change on to each child step.
        /// </summary>
        public override void HandleLocaleChange()
        {
            handleLocaleChange();
            handleLocaleChange(Specification);
            handleLocaleChange(LoginPrompt);
            handleLocaleChange(Basket);
            handleLocaleChange(Addresses);
            handleLocaleChange(Customs);
        }

        /// <summary>
        /// New for each order an anonymous user creates and sent with every later lookup of that
        /// order. Logged-in users leave it null, so poll sends Guid.Empty and DownloadReceipt sends
        /// null.
        /// </summary>
        private Guid? anonUserGuid;
        /// <summary>
        /// Loop flag for startPolling; poll clears it on a paid or failed outcome, and
        /// NavigateBackwards clears it when leaving from a payment stage.
        /// </summary>
        private bool shouldPoll;

        /// <summary>
        /// Builds the order, submits it, and returns true once the service returns a reference.
        /// Logged-in business users go straight to polling with the stage unchanged. Everyone else
        /// gets a payment URL, moves to the Payment stage and then starts polling.
        /// </summary>
        private async Task<bool> CreateOrder()
        {
            // On the business path IsBusy stays true after this method returns, until poll sees a
            // paid or failed order.
            IsBusy = true;
            var request = await PopulateOrder();
            if (!IsLoggedIn)
            {
                // A fresh GUID on every call, so a retried submission uses a new anonymous
                // identity.
                anonUserGuid = Guid.NewGuid();
                request.AnanymousUserGuid = anonUserGuid;
            }
            if (request == null) return false;
            var container = await MainViewModel.GetAppRequestHeader(request);
            var authToken = await MainViewModel.GetAuthToken();
            string result = await BuyPostageService.CreateOrder(container, authToken);
            // An empty or null reference from the service means the order was not created, and the
            // user stays on the step.
            if (string.IsNullOrEmpty(result))
            {
                IsBusy = false;
                return false;
            }
            // The reference is the key for poll, the payment URL, the failure report and the
            // receipt download.
            OrderReferenceCallbackId = result;
            // Business users are not sent to the payment page; polling alone waits for the order
            // to show as paid.
            if (IsBusinessUser && IsLoggedIn)
            {
                startPolling();
            }
            else
            {
                // The payment amount is the single-item price times the basket quantity; for
                // example 1.85 per item with 4 items gives 7.40. The customs route orders one item,
                // even when a basket is left from an earlier domestic choice.
                decimal price = GetPricePerItem();
                if (Basket != null && !request.IsGoodsInternational)
                {
                    price *= Basket.Quantity;
                }
                string guestEmail = null;
                // International goods ask for the guest's e-mail on the addresses step, the
                // other routes on the login prompt.
                if (!Specification.IsDomestic && Specification.IsGoods == true)
                {
                    if (Addresses?.State == LoginPromptOption.Guest)
                    {
                        guestEmail = Addresses.GuestEmail;
                    }
                }
                else if (LoginPrompt?.State == LoginPromptOption.Guest)
                {
                    guestEmail = LoginPrompt.GuestEmail;
                }
                authToken = await MainViewModel.GetAuthToken();
                var deviceId = await MainViewModel.GetScrambledDeviceID();
                // A user who logged in after choosing the guest option pays as himself.
                PaymentUrl = await Service.Service.PaymentService.GetPaymentURL(Locale, (int)ServiceType.BuyPostage, OrderReferenceCallbackId, price, IsLoggedIn ? null : guestEmail, null, authToken, deviceId);
                // Clearing busy before the stage change lets the Payment view show without the
                // busy indicator.
                IsBusy = false;
                CurrentStage = MetricAppFeatureSection.Payment;
                startPolling();
            }
            return true;
        }
        /// <summary>
        /// Only poll sets this, when the service reports a payment attempt that did not succeed.
        /// </summary>
        public bool PaymentFailed
        {
            get { return _paymentFailed; }
            private set
            {
                if (this._paymentFailed == value) return;

                this._paymentFailed = value;
                this.OnPropertyChanged(nameof(this.PaymentFailed));
            }
        }
        private bool _paymentFailed;

        /// <summary>
        /// Only poll sets this, when the service reports the order as paid.
        /// </summary>
        public bool HasPaidOrder
        {
            get { return _hasPaidOrder; }
            private set
            {
                if (this._hasPaidOrder == value) return;

                this._hasPaidOrder = value;
                this.OnPropertyChanged(nameof(this.HasPaidOrder));
            }
        }
        private bool _hasPaidOrder;

        /// <summary>
        /// Taken from the paid order; DownloadCN22 sends it as the whole request.
        /// </summary>
        public string OrderBarcode
        {
            get { return _orderBarcode; }
            set
            {
                if (string.Equals(this._orderBarcode, value, StringComparison.Ordinal)) return;

                this._orderBarcode = value;
                this.OnPropertyChanged(nameof(this.OrderBarcode));
            }
        }
        private string _orderBarcode;

        /// <summary>
        /// Runs fire-and-forget from CreateOrder. It polls every five seconds and stops when poll()
        /// sees a paid or an attempted-and-failed order, or when the user leaves the screen; a null
        /// order from the service keeps the loop going until then.
        /// </summary>
        private async void startPolling()
        {
            // Because the loop is do-while, at least one poll and one five-second delay run even
            // if the flag is cleared at once. The flag is checked only after each delay, so a stop
            // takes effect at the end of the current wait.
            shouldPoll = true;
            do
            {
                try
                {
                    await poll();
                }
                catch (Exception e)
                {
                    LoggingHelper.LogError(e, "BuyPostage.Poll");
                }
                await Task.Delay(5000);
            }
            while (shouldPoll);
        }

        /// <summary>
        /// Looks up the order and handles three outcomes. A null order changes nothing. A paid
        /// order fills the confirmation data. An order with a failed payment attempt reports the
        /// failure and leaves the screen. An order that is neither paid nor attempted also changes
        /// nothing, so polling goes on.
        /// </summary>
        private async Task poll()
        {
            // For logged-in users anonUserGuid is null, and GetValueOrDefault sends Guid.Empty.
            var request = await MainViewModel.GetAppRequestHeader(new BuyPostageGetInput(OrderReferenceCallbackId, anonUserGuid.GetValueOrDefault()));
            var authToken = await MainViewModel.GetAuthToken();
            var order = await BuyPostageService.GetOrder(request, authToken);
            if (order == null) return;
            if (order.IsPaid)
            {
                shouldPoll = false;
                this.HasPaidOrder = true;
                this.OrderBarcode = order.Barcode;

                this.HasCN22 = !Specification.IsDomestic && Specification.IsGoods == true;

                // A second header is built for the confirmation request rather than reusing the
                // first.
                var request2 = await MainViewModel.GetAppRequestHeader(new BuyPostageGetInput(OrderReferenceCallbackId, anonUserGuid.GetValueOrDefault()));
                authToken = await MainViewModel.GetAuthToken();
                PostageConfirmation = await BuyPostageService.GetOrderConfirmation(request2, authToken);
                // One code row per order line, numbered from 1: three lines give rows 1, 2 and 3.
                // Every row shares the size and weight of the current specification. MaxWeight
                // falls back to 0 when the weight boundary ID is not a decimal.
                PostageCodes = new ObservableCollection<PaymentCode>();
                for (int index = 0; index < order.OrderDetail.Count; index++)
                {
                    var code = order.OrderDetail[index];
                    PostageCodes.Add(new PaymentCode()
                    {
                        Code = code.PostageCode,
                        Index = index + 1,
                        SizeDescription = Specification.SelectedTransportType.Description.GetTranslation(),
                        MaxWeight = (Specification.SelectedWeightBoundary.ID as decimal?).GetValueOrDefault(),
                        WeightUnit = "g"
                    });
                }

                // The stage changes before busy is cleared, so the confirmation view replaces the
                // payment step directly.
                CurrentStage = MetricAppFeatureSection.PaymentConfirmation;
                IsBusy = false;
            }
            else if (order.AttemptedPaymentYN)
            {
                // Polling stops, the failure is reported to the payment service with a false
                // status, and after the alert the user is taken off the screen.
                IsBusy = false;
                shouldPoll = false;
                this.PaymentFailed = true;

                string orderReferenceCallbackId = OrderReferenceCallbackId;
                authToken = await MainViewModel.GetAuthToken();
                await Service.Service.PaymentService.UpdatePaymentStatus(ServiceType.BuyPostage, orderReferenceCallbackId, authToken, false);

                await MainViewModel.Navigation.ShowAlert(
                    MainViewModel.TranslationManager.GetTranslation("buy_postage.payment_failed") + ": " + this.OrderReferenceCallbackId,
                    MainViewModel.TranslationManager.GetTranslation("buy_postage.payment_failed_body"),
                    MainViewModel.TranslationManager.GetTranslation("alert.ok"));
                await MainViewModel.Navigation.NavigateBack();
            }
        }

        /// <summary>
        /// Lets Specification fill the base fields, then adds order lines. International goods also
        /// take addresses and customs data and get a single line carrying the customs reference.
        /// Every other order gets one line per basket item, each with that item's own reference.
        /// </summary>
        private async Task<BuyPostageOrder> PopulateOrder()
        {
            var order = new BuyPostageOrder();
            // Priced once, and that price is used for every line's unit, net and gross amounts.
            var pricePerItem = GetPricePerItem();

            order.LanguageCode = Locale;
            order = this.Specification.PopulateOrder(order);

            // The branch depends on the order returned by Specification.PopulateOrder, not on the
            // view model's IsDomestic or IsGoods flags.
            if (order.IsGoodsInternational)
            {
                order = this.Addresses.PopulateOrder(order);
                order = this.Customs.PopulateOrder(order);

                var boundaries = await Specification.WeightBoundariesAsync;

                var weightBoundaryID = Specification.SelectedWeightBoundary.ID;
                // WeightId is the position of the selected boundary in the list, not its ID: with
                // IDs 100, 250 and 500 and 250 selected it is 1. IndexOf gives -1 if the selected
                // ID is not in the list.
                var index = boundaries.Select(w => w.ID).ToList().IndexOf(weightBoundaryID);

                order.OrderDetail = new System.Collections.Generic.List<BuyPostageItem>
                    {
                        new BuyPostageItem
                        {
                            ZoneId = Specification.SelectedCountryGroup.Key,
                            ZoneText = Specification.SelectedCountryGroup.Name.GetTranslation(),
                            WeightId = index,
                            WeightText = Specification.SelectedWeightBoundary.Title,
                            SizeCategoryId = Specification.SelectedTransportType.Key,
                            SizeCategoryText = Specification.SelectedTransportType.Name.GetTranslation(),
                            Quantity = 1,
                            UnitPrice = pricePerItem,
                            NetAmount = pricePerItem,
                            GrossAmount = pricePerItem,
                            CustomerReference = this.Customs.UserReference
                        }
                    };
            }
            else
            {
                order.OrderDetail = new System.Collections.Generic.List<BuyPostageItem>();
                var boundaries = await Specification.WeightBoundariesAsync;

                var weightBoundaryID = Specification.SelectedWeightBoundary.ID;
                var index = boundaries.Select(w => w.ID).ToList().IndexOf(weightBoundaryID);

                // Reads Basket.Items by position, so Items must hold at least Quantity entries.
                for (int i = 0; i < Basket.Quantity; i++)
                {
                    order.OrderDetail.Add(new BuyPostageItem
                    {
                        ZoneId = Specification.SelectedCountryGroup.Key,
                        ZoneText = Specification.SelectedCountryGroup.Name.GetTranslation(),
                        WeightId = index,
                        WeightText = Specification.SelectedWeightBoundary.Title,
                        SizeCategoryId = Specification.SelectedTransportType.Key,
                        SizeCategoryText = Specification.SelectedTransportType.Name.GetTranslation(),
                        Quantity = 1,
                        UnitPrice = pricePerItem,
                        NetAmount = pricePerItem,
                        GrossAmount = pricePerItem,
                        CustomerReference = Basket.Items[i].UserReference
                    });
                }
            }

            return order;
        }

        /// <summary>
        /// Finds the pricing for the selected country group within the selected transport type and
        /// starts from its base price. A parcel range matches when MinWeight is below the boundary
        /// and MaxWeight is at or above it, and a positive override in that range wins. With ranges
        /// 0–250 (override 0) and 250–500 (override 3.20), a 500 boundary gives 3.20 and a 250
        /// boundary gives the base price. A non-decimal boundary ID makes weightMax null, so no
        /// range matches.
        /// </summary>
        private decimal GetPricePerItem()
        {
            var countryPricing = Specification.SelectedTransportType.CountryGroups.FirstOrDefault(g => g.LinkedGroupKey == Specification.SelectedCountryGroup.Key);
            var basePrice = countryPricing.BasePriceWeight;
            var weightMax = Specification.SelectedWeightBoundary.ID as decimal?;
            var parcelRate = countryPricing.ParcelRanges.FirstOrDefault(r => r.MinWeight < weightMax && r.MaxWeight >= weightMax);

            if (parcelRate != null && parcelRate.BaseCostOverride > 0) return parcelRate.BaseCostOverride;
            return basePrice;
        }

        /// <summary>
        /// Requests the receipt by locale, order reference and anonymous GUID. The returned content
        /// is base64-decoded, saved and opened in the file viewer. A null result or an exception
        /// leaves the screen as it is, and each path clears IsBusy.
        /// </summary>
        private async void DownloadReceipt()
        {
            IsBusy = true;
            var container = new BuyPostageDownloadReceiptInput { LanguageCode = Locale, OrderReference = this.OrderReferenceCallbackId, CreatorGuid = this.anonUserGuid };
            try
            {
                var request = await MainViewModel.GetAppRequestHeader(container);


                DownloadOutput result;

                var authToken = await MainViewModel.GetAuthToken();
                result = await BuyPostageService.DownloadReceipt(request, authToken);

                if (result == null)
                {
                    IsBusy = false;
                    return; // There was an error, so do nothing.
                }

                var uri = MainViewModel.StorageHelper.SaveFile(Convert.FromBase64String(result.Content), result.FileName);

                await MainViewModel.Navigation.NavigateTo(FileViewerHelper.OpenFile(this.OrderReferenceCallbackId, uri));
                IsBusy = false;
            }
            catch (Exception e)
            {
                LoggingHelper.LogError(e, "SendReceive.DownloadReceipt");
                IsBusy = false;
            }
        }

        /// <summary>
        /// Same save-and-open steps as DownloadReceipt, but the request header wraps only the order
        /// barcode, so it relies on poll having set OrderBarcode.
        /// </summary>
        private async void DownloadCN22()
        {
            IsBusy = true;
            try
            {
                var request = await MainViewModel.GetAppRequestHeader(OrderBarcode);

                DownloadOutput result;

                var authToken = await MainViewModel.GetAuthToken();
                result = await BuyPostageService.DownloadCN22(request, authToken);

                if (result == null)
                {
                    IsBusy = false;
                    return; // There was an error, so do nothing.
                }

                var uri = MainViewModel.StorageHelper.SaveFile(Convert.FromBase64String(result.Content), result.FileName);

                await MainViewModel.Navigation.NavigateTo(FileViewerHelper.OpenFile(this.OrderReferenceCallbackId, uri));
                IsBusy = false;
            }
            catch (Exception e)
            {
                LoggingHelper.LogError(e, "SendReceive.DownloadReceipt");
                IsBusy = false;
            }
        }

        /// <summary>
        /// Set by CreateOrder from the service's reply.
        /// </summary>
        public string OrderReferenceCallbackId
        {
            get { return _orderReferenceCallbackId; }
            set
            {
                if (string.Equals(this._orderReferenceCallbackId, value, StringComparison.Ordinal)) return;

                this._orderReferenceCallbackId = value;
                this.OnPropertyChanged(nameof(this.OrderReferenceCallbackId));
            }
        }
        private string _orderReferenceCallbackId;

        public string TransactionReference
        {
            get { return _transactionReference; }
            set
            {
                if (string.Equals(this._transactionReference, value, StringComparison.Ordinal)) return;

                this._transactionReference = value;
                this.OnPropertyChanged(nameof(this.TransactionReference));
            }
        }
        private string _transactionReference;

        public bool RequiresCustomsInstructions
        {
            get { return _requiresCustomsInstructions; }
            set
            {
                if (this._requiresCustomsInstructions == value) return;

                this._requiresCustomsInstructions = value;
                this.OnPropertyChanged(nameof(this.RequiresCustomsInstructions));
            }
        }
        private bool _requiresCustomsInstructions;

        public ObservableCollection<PaymentCode> PostageCodes
        {
            get { return _postageCodes; }
            set
            {
                if (object.Equals(this._postageCodes, value)) return;

                this._postageCodes = value;
                this.OnPropertyChanged(nameof(this.PostageCodes));
            }
        }
        private ObservableCollection<PaymentCode> _postageCodes;

        /// <summary>
        /// Set through the callback the constructor passes to Specification.
        /// </summary>
        public bool ShowXLError
        {
            get { return _showXLError; }
            set
            {
                if (this._showXLError == value) return;

                this._showXLError = value;
                this.OnPropertyChanged(nameof(this.ShowXLError));
            }
        }
        private bool _showXLError;

        public Command FindPricesCommand
        {
            get { return _findPricesCommand; }
            set
            {
                if (object.Equals(this._findPricesCommand, value)) return;

                this._findPricesCommand = value;
                this.OnPropertyChanged(nameof(this.FindPricesCommand));
            }
        }
        private Command _findPricesCommand;

        /// <summary>
        /// Binds the commands, creates the specification step and starts at Specification. Links
        /// come from the static content for this page: the first becomes the post office command
        /// and the second the privacy policy command. Each command reads its URL when it runs.
        /// </summary>
        public BuyPostageViewModel()
        {
            FindPricesCommand = new Command(async () => await MainViewModel.Navigation.NavigateTo(ScreenType.FindPrices));

            ProceedCommand = new Command(Proceed);
            ClearCommand = new Command(Clear);
            ViewOrderCommand = new Command(DownloadReceipt);
            DownloadCN22Command = new Command(DownloadCN22);

            // The callback lets the specification step toggle ShowXLError on this screen.
            Specification = new BuyPostageSpecificationViewModel((state) => ShowXLError = state);

            CurrentStage = MetricAppFeatureSection.Specification;

            var findPostOfficeLinks = MainViewModel.GetLinksForPage(StaticContentLinkType.BuyPostage);
            if (findPostOfficeLinks != null)
            {
                var postOfficeModule = findPostOfficeLinks.GetLink(StaticContentExtensions.Item1Link);
                if (postOfficeModule != null)
                {
                    FindPostOfficeCommand = new Command(() =>
                        MainViewModel.Instance.OpenExternalLink(postOfficeModule.Content.Link.Url));
                }
                var privacyPolicyLink = findPostOfficeLinks.GetLink(StaticContentExtensions.Item2Link);
                if (privacyPolicyLink != null)
                {
                    PrivacyPolicyCommand = new Command(() =>
                        MainViewModel.Instance.OpenExternalLink(privacyPolicyLink.Content.Link.Url));
                }
            }
        }

        /// <summary>
        /// Forwards the resume to the child of the current stage. At the login stage, a user who
        /// has logged in meanwhile is moved on through Proceed; otherwise the prompt itself
        /// resumes.
        /// </summary>
        public override async void OnResume()
        {
            base.onResume();
            switch (this.CurrentStage)
            {
                case MetricAppFeatureSection.Specification:
                    this.Specification.OnResume();
                    break;
                case MetricAppFeatureSection.LoginPrompt:
                    var isLoggedIn = await MainViewModel.GetIsLoggedIn();
                    if (isLoggedIn)
                    {
                        this.Proceed();
                    }
                    else
                    {
                        LoginPrompt.OnResume();
                    }
                    break;
                case MetricAppFeatureSection.BasketConfirmation:
                    this.Basket.OnResume();
                    break;
                case MetricAppFeatureSection.Addresses:
                    this.Addresses.OnResume();
                    break;
                case MetricAppFeatureSection.OrderDetails:
                    this.Customs.OnResume();
                    break;
                case MetricAppFeatureSection.Payment:
                default:
                    break;
            }
        }

        /// <summary>
        /// Clears only the current step's child; the payment stages and any others do nothing.
        /// </summary>
        public void Clear()
        {
            switch (this.CurrentStage)
            {
                case MetricAppFeatureSection.Specification:
                    this.Specification.Clear();
                    return;
                case MetricAppFeatureSection.LoginPrompt:
                    this.LoginPrompt.Clear();
                    return;
                case MetricAppFeatureSection.BasketConfirmation:
                    this.Basket.Clear();
                    return;
                case MetricAppFeatureSection.Addresses:
                    this.Addresses.Clear();
                    return;
                case MetricAppFeatureSection.OrderDetails:
                    this.Customs.Clear();
                    return;

                case MetricAppFeatureSection.Payment:
                default:
                    break;
            }
        }

        /// <summary>
        /// Advances the stage machine after validating the current step, and shows an invalid-form
        /// alert when the step is not valid. The specification and login cases share the same
        /// logic. International goods go to Addresses. Otherwise a logged-in user, or one who has
        /// satisfied the login prompt, gets a new basket; anyone else is sent to the login prompt.
        /// </summary>
        public async void Proceed()
        {
            // Kept so metrics log a new activity group only when the stage actually changed.
            var startStage = CurrentStage;
            switch (this.CurrentStage)
            {
                case MetricAppFeatureSection.Specification:
                    if (this.Specification.CanProceedToNextStep())
                    {
                        if (!this.Specification.IsDomestic && this.Specification.IsGoods == true)
                        {
                            if (Addresses == null)
                            {
                                Addresses = new BuyPostageAddressesViewModel();
                            }
                            this.CurrentStage = MetricAppFeatureSection.Addresses;
                            this.StepCount = 3;
                        }
                        else
                        {
                            var isLoggedIn = await MainViewModel.GetIsLoggedIn();
                            if (isLoggedIn || (LoginPrompt?.CanProceedToNextStep() ?? false))
                            {
                                Basket = new BuyPostageBasketViewModel(Specification.SelectedCountryGroup, Specification.SelectedWeightBoundary, Specification.SelectedTransportType, GetPricePerItem(), Specification.IsGoods);
                                this.CurrentStage = MetricAppFeatureSection.BasketConfirmation;
                            }
                            else
                            {
                                // From the specification step this test always holds, so a fresh
                                // login prompt is made each time. From the login step it holds
                                // only when the prompt is null, so an unfinished prompt stays put
                                // with no alert.
                                if (LoginPrompt == null || CurrentStage != MetricAppFeatureSection.LoginPrompt)
                                {
                                    LoginPrompt = new LoginPromptStepViewModel();
                                    this.CurrentStage = MetricAppFeatureSection.LoginPrompt;
                                }
                            }
                        }
                    }
                    else
                    {
                        await MainViewModel.Navigation.ShowAlert(
                            MainViewModel.TranslationManager.GetTranslation("alert.invalid_form"),
                            MainViewModel.TranslationManager.GetTranslation("alert.invalid_form_body"),
                            MainViewModel.TranslationManager.GetTranslation("alert.ok"));
                    }
                    break;
                case MetricAppFeatureSection.LoginPrompt:
                    if (this.Specification.CanProceedToNextStep())
                    {
                        if (!this.Specification.IsDomestic && this.Specification.IsGoods == true)
                        {
                            if (Addresses == null)
                            {
                                Addresses = new BuyPostageAddressesViewModel();
                            }
                            this.CurrentStage = MetricAppFeatureSection.Addresses;
                            this.StepCount = 3;
                        }
                        else
                        {
                            var isLoggedIn = await MainViewModel.GetIsLoggedIn();
                            if (isLoggedIn || (LoginPrompt?.CanProceedToNextStep() ?? false))
                            {
                                Basket = new BuyPostageBasketViewModel(Specification.SelectedCountryGroup, Specification.SelectedWeightBoundary, Specification.SelectedTransportType, GetPricePerItem(), Specification.IsGoods);
                                this.CurrentStage = MetricAppFeatureSection.BasketConfirmation;
                            }
                            else
                            {
                                if (LoginPrompt == null || CurrentStage != MetricAppFeatureSection.LoginPrompt)
                                {
                                    LoginPrompt = new LoginPromptStepViewModel();
                                    this.CurrentStage = MetricAppFeatureSection.LoginPrompt;
                                }
                            }
                        }
                    }
                    else
                    {
                        await MainViewModel.Navigation.ShowAlert(
                            MainViewModel.TranslationManager.GetTranslation("alert.invalid_form"),
                            MainViewModel.TranslationManager.GetTranslation("alert.invalid_form_body"),
                            MainViewModel.TranslationManager.GetTranslation("alert.ok"));
                    }
                    break;
                case MetricAppFeatureSection.BasketConfirmation:
                    if (this.Basket.CanProceedToNextStep())
                    {
                        // Order creation runs only after the basket is valid; a failed creation
                        // leaves the user on this step.
                        if (await CreateOrder())
                        {
                            HasSubmittedOrder = true;
                            OnPropertyChanged(nameof(HasSubmittedOrder));
                        }
                    }
                    else
                    {
                        await MainViewModel.Navigation.ShowAlert(
                            MainViewModel.TranslationManager.GetTranslation("alert.invalid_form"),
                            MainViewModel.TranslationManager.GetTranslation("alert.invalid_form_body"),
                            MainViewModel.TranslationManager.GetTranslation("alert.ok"));
                    }
                    break;
                case MetricAppFeatureSection.Addresses:
                    if (this.Addresses.CanProceedToNextStep())
                    {
                        this.Customs = new BuyPostageCustomsViewModel(this.Specification, this.Addresses, GetPricePerItem());
                        this.CurrentStage = MetricAppFeatureSection.OrderDetails;
                    }
                    else
                    {
                        await MainViewModel.Navigation.ShowAlert(
                            MainViewModel.TranslationManager.GetTranslation("alert.invalid_form"),
                            MainViewModel.TranslationManager.GetTranslation("alert.invalid_form_body"),
                            MainViewModel.TranslationManager.GetTranslation("alert.ok"));
                    }
                    break;
                case MetricAppFeatureSection.OrderDetails:
                    if (this.Customs.CanProceedToNextStep())
                    {
                        if (await CreateOrder())
                        {
                            HasSubmittedOrder = true;
                            OnPropertyChanged(nameof(HasSubmittedOrder));
                        }
                    }
                    else
                    {
                        // Tells an overweight parcel apart from other invalid input: with a 500
                        // boundary and 620 g of declared contents the user gets the
                        // exceeded-weight alert instead.
                        if (this.Specification.SelectedWeightBoundary.ID is decimal weightBoundara && this.Customs.TotalWeightInGrams > weightBoundara)
                        {
                            await MainViewModel.Navigation.ShowAlert(
                                MainViewModel.TranslationManager.GetTranslation("buy_postage.exceeded_weight"),
                                MainViewModel.TranslationManager.GetTranslation("buy_postage.exceeded_weight_body"),
                                MainViewModel.TranslationManager.GetTranslation("alert.ok"));
                        }
                        else
                        {
                            await MainViewModel.Navigation.ShowAlert(
                                MainViewModel.TranslationManager.GetTranslation("alert.invalid_form"),
                                MainViewModel.TranslationManager.GetTranslation("alert.invalid_form_body"),
                                MainViewModel.TranslationManager.GetTranslation("alert.ok"));
                        }
                    }
                    break;
                case MetricAppFeatureSection.Payment:
                    // Payment moves on by hand here, apart from poll moving it when the order is
                    // paid.
                    CurrentStage = MetricAppFeatureSection.PaymentConfirmation;
                    break;
                case MetricAppFeatureSection.PaymentConfirmation:
                default:
                    return;
            }
            // Raised even when the stage did not change, so bindings refresh after every attempt.
            OnPropertyChanged(nameof(CurrentStage));
            OnPropertyChanged(nameof(CurrentStep));

            if (startStage != this.CurrentStage)
            {
                MainViewModel.AddNewUserActivityGroup(AppFeature, AppFeatureSection);
            }
        }

        /// <summary>
        /// Steps back one stage. The basket, login and addresses steps return to the specification
        /// step, and the order details step returns to addresses. Leaving from the first step or
        /// from either payment stage leaves the screen instead, and leaving from a payment stage
        /// also stops polling.
        /// </summary>
        public async void NavigateBackwards()
        {
            var startStage = CurrentStage;
            switch (this.CurrentStage)
            {
                case MetricAppFeatureSection.Specification:
                    await MainViewModel.Navigation.NavigateBack();
                    return;
                case MetricAppFeatureSection.BasketConfirmation:
                case MetricAppFeatureSection.LoginPrompt:
                case MetricAppFeatureSection.Addresses:
                    this.CurrentStage = MetricAppFeatureSection.Specification;
                    break;
                case MetricAppFeatureSection.OrderDetails:
                    this.CurrentStage = MetricAppFeatureSection.Addresses;
                    break;
                case MetricAppFeatureSection.Payment:
                case MetricAppFeatureSection.PaymentConfirmation:
                    shouldPoll = false;
                    await MainViewModel.Navigation.NavigateBack();
                    return;
                default:
                    return;
            }
            OnPropertyChanged(nameof(CurrentStage));
            OnPropertyChanged(nameof(CurrentStep));
            OnPropertyChanged(nameof(StepTitle));

            if (startStage != this.CurrentStage)
            {
                MainViewModel.AddNewUserActivityGroup(AppFeature, AppFeatureSection);
            }
        }

        /// <summary>
        /// Adds nothing to the base start behaviour.
        /// </summary>
        public override void OnStart()
        {
            base.onStart();
        }


    }
}
