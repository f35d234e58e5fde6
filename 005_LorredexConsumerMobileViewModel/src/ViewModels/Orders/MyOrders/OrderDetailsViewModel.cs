/*
 * Builds the details screen for one order by filling bindable properties from the order service
 * that matches the order's service type, and from the tracking service. Each constructor copies
 * the basic order fields and then calls initialise, which creates the link, label, customs and pay
 * commands. It then starts setupSendReceive for send-and-receive, Plus and LMD orders, or
 * setupBuyPostage for buy-postage orders; any other type id loads nothing. These setup methods and
 * getTrackingDetails are async void, so the constructor returns before their awaited calls finish,
 * and properties raise change notifications as results arrive. The commands read the shared fields
 * orderReference, orderBarcode, trackingCode and serviceTypeId when they run, not when they are
 * created, so they see whatever the setup methods have stored by then.
 */
using System;
using System.Threading.Tasks;
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.Order;
using Lorredex.Consumer.Mobile.Model.Platform;
using Lorredex.Consumer.Mobile.Model.StaticContent;
using Lorredex.Consumer.Mobile.Service.Service;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Extensions;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.BuyPostage;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.PaymentConfirmation;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Shared;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.TrackTrace;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Orders.UploadMissingDocuments;
using System.Collections.ObjectModel;
using Lorredex.Consumer.Mobile.Model.SendReceive;
using Lorredex.Consumer.Mobile.Model.TrackTrace;
using Lorredex.Consumer.Mobile.Model.BuyPostage;
using Newtonsoft.Json;
using System.Linq;
using PaymentCode = Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.PaymentConfirmation.PaymentCode;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Orders.MyOrders
{
    /// <summary>
    /// Screen view model for one order. Paying hands this class's poll and success callbacks to a
    /// GenericPaymentViewModel, which moves control back here while a payment is checked.
    /// </summary>
    public class OrderDetailsViewModel : ScreenViewModel
    {
        /// <summary>
        /// Fixed identifiers for the screen and for metrics. The feature is MyLorredex and the
        /// section OrderDetails for every order type, and the screen declares no requirements.
        /// </summary>
        public override ScreenType ScreenType => ScreenType.OrderDetail;
        public override MetricAppFeature AppFeature => MetricAppFeature.MyLorredex;
        public override MetricAppFeatureSection? AppFeatureSection => MetricAppFeatureSection.OrderDetails;
        public override ScreenRequirements ScreenRequirements => ScreenRequirements.NoRequirements;

        /// <summary>
        /// Set only in initialise and only when the ViewOrder page has static content, so a binding
        /// can find it null.
        /// </summary>
        private Command viewInstructionsCommand;
        public Command ViewInstructionsCommand
        {
            get => viewInstructionsCommand;
            set
            {
                if (Equals(viewInstructionsCommand, value)) return;
                viewInstructionsCommand = value;
                OnPropertyChanged(nameof(ViewInstructionsCommand));
            }
        }

        /// <summary>
        /// Set only when the ViewOrder content has the Item1Link entry; otherwise it stays null.
        /// </summary>
        private Command viewTermsCommand;
        public Command ViewTermsCommand
        {
            get => viewTermsCommand;
            set
            {
                if (Equals(viewTermsCommand, value)) return;
                viewTermsCommand = value;
                OnPropertyChanged(nameof(ViewTermsCommand));
            }
        }

        /// <summary>
        /// Set only when the ViewOrder content has the Item2Link entry; otherwise it stays null.
        /// </summary>
        private Command viewCoverCommand;
        public Command ViewCoverCommand
        {
            get => viewCoverCommand;
            set
            {
                if (Equals(viewCoverCommand, value)) return;
                viewCoverCommand = value;
                OnPropertyChanged(nameof(ViewCoverCommand));
            }
        }

        /// <summary>
        /// Created once in initialise. What it runs depends on serviceTypeId at the moment it is
        /// executed.
        /// </summary>
        private Command payCommand;
        public Command PayCommand
        {
            get => payCommand;
            set
            {
                if (Equals(payCommand, value)) return;
                payCommand = value;
                OnPropertyChanged(nameof(PayCommand));
            }
        }

        /// <summary>
        /// Fixed by the constructor. PayCommand and HandleLocaleChange both branch on it.
        /// </summary>
        private int serviceTypeId;
        /// <summary>
        /// The reference used for the label download, the payment URL, payment polling and both
        /// confirmation screens. It is also the name under which downloaded files are opened.
        /// </summary>
        private string orderReference;
        /// <summary>
        /// Stays null until a setup method loads the order and copies its Barcode. Both setup
        /// methods also replace the customs command that reads this field.
        /// </summary>
        private string orderBarcode;
        /// <summary>
        /// The first constructor takes it from the order, and setupSendReceive overwrites it from
        /// the loaded order. UploadMissingCommand reads it at run time, so it uses the latest
        /// value.
        /// </summary>
        private string trackingCode;

        /// <summary>
        /// The first constructor derives it as the opposite of IsCompleted; the second takes it as
        /// given.
        /// </summary>
        private bool isLiveOrder;
        public bool IsLiveOrder
        {
            get => isLiveOrder;
            set
            {
                if (isLiveOrder == value) return;
                isLiveOrder = value;
                OnPropertyChanged(nameof(IsLiveOrder));
            }
        }

        /// <summary>
        /// Set by the constructors and set true by either poll method once the service reports the
        /// order paid. The setup methods read it to decide whether AmountToPay should take the
        /// order total.
        /// </summary>
        private bool isPaid;
        public bool IsPaid
        {
            get => isPaid;
            set
            {
                if (isPaid == value) return;
                isPaid = value;
                OnPropertyChanged(nameof(IsPaid));
            }
        }

        /// <summary>
        /// True for send-and-receive orders whose product type is neither Package nor Document.
        /// setupBuyPostage always sets it false.
        /// </summary>
        private bool showCustoms;
        public bool ShowCustoms
        {
            get => showCustoms;
            set
            {
                if (showCustoms == value) return;
                showCustoms = value;
                OnPropertyChanged(nameof(ShowCustoms));
            }
        }

        /// <summary>
        /// Recomputed by each setup method as HasLabel or HasCustoms, after both of those are set.
        /// </summary>
        private bool hasSecondDownload;
        public bool HasSecondDownload
        {
            get => hasSecondDownload;
            set
            {
                if (hasSecondDownload == value) return;
                hasSecondDownload = value;
                OnPropertyChanged(nameof(HasSecondDownload));
            }
        }

        /// <summary>
        /// Only setupSendReceive can make it true; setupBuyPostage sets it false.
        /// </summary>
        private bool hasLabel;
        public bool HasLabel
        {
            get => hasLabel;
            set
            {
                if (hasLabel == value) return;
                hasLabel = value;
                OnPropertyChanged(nameof(HasLabel));
            }
        }

        private bool hasCDS;
        public bool HasCDS
        {
            get => hasCDS;
            set
            {
                if (hasCDS == value) return;
                hasCDS = value;
                OnPropertyChanged(nameof(HasCDS));
            }
        }

        /// <summary>
        /// The sum passed to the payment URL. Zero means nothing is owed, and each poll resets it
        /// to zero once the order is paid. A setup method fills it from the order total only while
        /// the order is unpaid and it is still zero.
        /// </summary>
        private decimal amountToPay;
        public decimal AmountToPay
        {
            get => amountToPay;
            set
            {
                if (decimal.Equals(amountToPay, value)) return;
                amountToPay = value;
                OnPropertyChanged(nameof(AmountToPay));
            }
        }

        /// <summary>
        /// Stays false unless a setup method adds at least one payment code.
        /// </summary>
        private bool hasPostageCodes;
        public bool HasPostageCodes
        {
            get => hasPostageCodes;
            set
            {
                if (hasPostageCodes == value) return;
                hasPostageCodes = value;
                OnPropertyChanged(nameof(HasPostageCodes));
            }
        }

        /// <summary>
        /// Builds the screen from a UserOrder list item. Tracking is requested here from the item's
        /// own code, so setupSendReceive is called without fetchTracking and no second request is
        /// made. AmountToPay stays zero here, so an unpaid order later takes its amount from the
        /// loaded order's total.
        /// </summary>
        public OrderDetailsViewModel(UserOrder order)
        {
            OrderDate = order.CreatedDateTime;
            serviceTypeId = order.ServiceTypeId;
            orderReference = order.OrderReference;
            trackingCode = order.TrackingCode;

            IsLiveOrder = !order.IsCompleted;
            IsPaid = order.IsPaid;

            // initialise runs before the setup methods, so the pay and download commands exist
            // even when the order load fails. The setup methods later replace
            // DownloadCustomsCommand with versions bound to the loaded order.
            initialise();

            getTrackingDetails(order.TrackingCode);

            // Service type ids outside these four cases load no order, which leaves the address,
            // code and total properties unset.
            switch (order.ServiceTypeId)
            {
                case (int)ServiceType.SendAndReceive:
                case (int)ServiceType.Plus:
                case (int)ServiceType.LMD:
                    setupSendReceive(order.OrderReference);
                    break;

                case (int)ServiceType.BuyPostage:
                    setupBuyPostage(order.OrderReference);
                    break;
            }
        }

        /// <summary>
        /// Builds the screen from separate values. No tracking code is passed in, so
        /// setupSendReceive is asked to fetch tracking from the loaded order, and trackingCode
        /// stays null until then. Buy-postage orders built this way get no tracking.
        /// </summary>
        public OrderDetailsViewModel(DateTime orderDate, int serviceTypeId, string orderReference, bool isLiveOrder, bool isPaid = true, decimal? amount = null)
        {
            OrderDate = orderDate;
            this.serviceTypeId = serviceTypeId;
            this.orderReference = orderReference;
            IsLiveOrder = isLiveOrder;
            // An amount of exactly zero counts as paid even when isPaid is false. For example,
            // isPaid false with amount 0 gives IsPaid true and AmountToPay 0. A null amount
            // compares unequal to zero, so isPaid false with amount null keeps IsPaid false with
            // AmountToPay 0, and the setup method then fills in the total.
            IsPaid = isPaid || amount == 0;
            AmountToPay = amount ?? 0.0m;

            initialise();

            switch (serviceTypeId)
            {
                case (int)ServiceType.SendAndReceive:
                case (int)ServiceType.Plus:
                case (int)ServiceType.LMD:
                    setupSendReceive(orderReference, true);
                    break;

                case (int)ServiceType.BuyPostage:
                    setupBuyPostage(orderReference);
                    break;
            }
        }

        /// <summary>
        /// Creates the commands that do not depend on the loaded order. The link commands capture
        /// the looked-up link objects. The upload, label, customs and pay commands read the shared
        /// fields only when executed.
        /// </summary>
        void initialise()
        {
            var contentContainer = MainViewModel.GetLinksForPage(StaticContentLinkType.ViewOrder);

            if (contentContainer != null)
            {
                // Instructions
                var instructionsLink = contentContainer.GetLink(StaticContentExtensions.FAQ1Link);
                // Unlike the terms and cover commands, this one is created even when FAQ1Link is
                // missing. The null-conditional chain then passes a null URL to OpenFAQLink.
                ViewInstructionsCommand = new Command(() => { MainViewModel.Instance.OpenFAQLink(instructionsLink?.Content?.Link?.Url); });

                // Terms
                var termsLink = contentContainer.GetLink(StaticContentExtensions.Item1Link);
                if (termsLink != null)
                {
                    // The URL is read from termsLink when the command runs, not when it is
                    // created.
                    ViewTermsCommand = new Command(() => { MainViewModel.Instance.OpenExternalLink(termsLink.Content.Link.Url); });
                }

                // Cover
                var coverLink = contentContainer.GetLink(StaticContentExtensions.Item2Link);
                if (coverLink != null)
                {
                    ViewCoverCommand = new Command(() => { MainViewModel.Instance.OpenExternalLink(coverLink.Content.Link.Url); });
                }
            }

            // trackingCode is read when the command runs, so it reflects any value
            // setupSendReceive stored after construction.
            UploadMissingCommand = new Command(async () => await MainViewModel.Navigation.NavigateTo(new UploadMissingDocuments.UploadMissingDocumentsViewModel(trackingCode)));

            // Downloads the print label for orderReference, decodes the Base64 Content, saves it
            // under the returned file name and opens the saved path in the file viewer. A null
            // response and any exception both end in the same translated download-failed alert.
            // Each of the three paths clears IsBusy.
            DownloadLabelCommand = new Command(async () =>
            {
                IsBusy = true;

                try
                {
                    // The request header is built around the plain order reference string, not an
                    // input object.
                    var inputContainer = await MainViewModel.GetAppRequestHeader(orderReference);
                    var authToken = await MainViewModel.GetAuthToken();
                    var response = await SendReceiveService.DownloadPrintLabel(inputContainer, authToken);

                    if (response == null)
                    {
                        await MainViewModel.Navigation.ShowAlertTranslated("error.download_failed", "error.download_failed_body", "alert.ok");
                        IsBusy = false;
                        return;
                    }

                    // Save file
                    var path = MainViewModel.StorageHelper.SaveFile(Convert.FromBase64String(response.Content), response.FileName) as string;

                    // Navigate to file viewer
                    await MainViewModel.Navigation.NavigateTo(FileViewerHelper.OpenFile(orderReference, path));

                    IsBusy = false;
                }
                catch (Exception e)
                {
                    LoggingHelper.LogError(e, "ViewSendReceive.DownloadPrintLabel");
                    await MainViewModel.Navigation.ShowAlertTranslated("error.download_failed", "error.download_failed_body", "alert.ok");
                    IsBusy = false;
                }
            });

            // Same flow as the label download, but for the CN22 customs form and keyed by
            // orderBarcode instead of orderReference; the saved file is still opened under
            // orderReference. Both setup methods replace this command once the order has loaded.
            DownloadCustomsCommand = new Command(async () =>
            {
                IsBusy = true;

                try
                {
                    var inputContainer = await MainViewModel.GetAppRequestHeader(orderBarcode);
                    var authToken = await MainViewModel.GetAuthToken();
                    var response = await SendReceiveService.DownloadCN22(inputContainer, authToken);

                    if (response == null)
                    {
                        await MainViewModel.Navigation.ShowAlertTranslated("error.download_failed", "error.download_failed_body", "alert.ok");
                        IsBusy = false;
                        return;
                    }

                    // Save file
                    var path = MainViewModel.StorageHelper.SaveFile(Convert.FromBase64String(response.Content), response.FileName) as string;

                    // Navigate to file viewer
                    await MainViewModel.Navigation.NavigateTo(FileViewerHelper.OpenFile(orderReference, path));

                    IsBusy = false;
                }
                catch (Exception e)
                {
                    LoggingHelper.LogError(e, "ViewSendReceive.DownloadCN22");
                    await MainViewModel.Navigation.ShowAlertTranslated("error.download_failed", "error.download_failed_body", "alert.ok");
                    IsBusy = false;
                }
            });

            // Dispatches on serviceTypeId, and other ids make the command do nothing. The helpers
            // it calls are async void, so Execute returns before the payment URL has been fetched.
            PayCommand = new Command(() =>
            {
                switch (serviceTypeId)
                {
                    case (int)ServiceType.SendAndReceive:
                    case (int)ServiceType.Plus:
                    case (int)ServiceType.LMD:
                        paySendReceive();
                        break;

                    case (int)ServiceType.BuyPostage:
                        payBuyPostage();
                        break;
                }
            });
        }

        /// <summary>
        /// Requests a payment URL for AmountToPay, always under the SendAndReceive type, even for
        /// Plus and LMD orders. It then opens the generic payment screen titled for
        /// send-and-receive, with this class's poll and success callbacks.
        /// </summary>
        private async void paySendReceive()
        {
            var url = await PaymentService.GetPaymentURL(Locale, (int)ServiceType.SendAndReceive, orderReference, AmountToPay, null, null, await MainViewModel.GetAuthToken(), await MainViewModel.GetScrambledDeviceID());
            var viewModel = new GenericPaymentViewModel("my_activity.my_activity.send_receive_payment_title", url, sendReceivePaymentPoll, sendReceivePaymentSuccess);
            await MainViewModel.Navigation.NavigateTo(viewModel);
        }

        /// <summary>
        /// Poll callback for the payment screen, with three outcomes. It returns true when the
        /// reloaded order is paid, and also sets IsPaid and zeroes AmountToPay. It returns false
        /// when the order is unpaid and no attempt is recorded. It returns null when the order
        /// could not be loaded, or when a payment was attempted but is not yet settled.
        /// </summary>
        private async Task<bool?> sendReceivePaymentPoll()
        {
            var inputContainer = await MainViewModel.GetAppRequestHeader(new OrderGetInput(orderReference, Locale));
            var authToken = await MainViewModel.GetAuthToken();
            var response = await SendReceiveService.GetOrder(inputContainer, authToken);

            if (response == null)
            {
                return null;
            }

            // The paid check comes first, so a paid order that also has AttemptedPaymentYN set
            // returns true without the status update.
            if (response.IsPaid)
            {
                IsPaid = true;
                AmountToPay = 0.0M;
                return true;
            }
            else if (response.AttemptedPaymentYN)
            {
                // If user has attempted payment, but still not paid update the status
                await PaymentService.UpdatePaymentStatus(ServiceType.SendAndReceive, orderReference, await MainViewModel.GetAuthToken());
                return null;
            }

            return false;
        }

        /// <summary>
        /// Success callback that opens the send-and-receive payment confirmation for the same order
        /// reference.
        /// </summary>
        private async Task sendReceivePaymentSuccess()
        {
            await MainViewModel.Navigation.NavigateTo(new SendReceivePaymentConfirmationViewModel(orderReference));
        }

        /// <summary>
        /// Same as paySendReceive, but under the BuyPostage type and title and with the buy-postage
        /// poll and success callbacks.
        /// </summary>
        private async void payBuyPostage()
        {
            var url = await PaymentService.GetPaymentURL(Locale, (int)ServiceType.BuyPostage, orderReference, AmountToPay, null, null, await MainViewModel.GetAuthToken(), await MainViewModel.GetScrambledDeviceID());
            var viewModel = new GenericPaymentViewModel("my_activity.my_activity.buy_postage_payment_title", url, buyPostagePaymentPoll, buyPostagePaymentSuccess);
            await MainViewModel.Navigation.NavigateTo(viewModel);
        }

        /// <summary>
        /// Mirror of sendReceivePaymentPoll against the buy-postage order service, with the same
        /// meanings for true, false and null and the same order of checks.
        /// </summary>
        private async Task<bool?> buyPostagePaymentPoll()
        {
            var inputContainer = await MainViewModel.GetAppRequestHeader(new BuyPostageGetInput(orderReference));
            var authToken = await MainViewModel.GetAuthToken();
            var response = await BuyPostageService.GetOrder(inputContainer, authToken);

            if (response == null)
            {
                return null;
            }

            if (response.IsPaid)
            {
                IsPaid = true;
                AmountToPay = 0.0M;
                return true;
            }
            else if (response.AttemptedPaymentYN)
            {
                // If user has attempted payment, but still not paid update the status
                await PaymentService.UpdatePaymentStatus(ServiceType.BuyPostage, orderReference, await MainViewModel.GetAuthToken());
                return null;
            }
            return false;
        }

        /// <summary>
        /// Success callback that opens the buy-postage payment confirmation for the same order
        /// reference.
        /// </summary>
        private async Task buyPostagePaymentSuccess()
        {
            await MainViewModel.Navigation.NavigateTo(new BuyPostagePaymentConfirmationViewModel(orderReference));
        }

        /// <summary>
        /// Loads a send-and-receive, Plus or LMD order and fills the screen from it. The header
        /// flags and IsBusy are set before the first await, so the busy state shows while the order
        /// loads. After the order, the method awaits in turn the country list, the payment codes
        /// and the shipment types. fetchTracking is true only from the second constructor, which
        /// has no tracking code of its own.
        /// </summary>
        private async void setupSendReceive(string reference, bool fetchTracking = false)
        {
            Title = reference;
            HasIncoterms = true;
            IsBuyPostage = false;
            IsBusy = true;

            var inputContainer = await MainViewModel.GetAppRequestHeader(new OrderGetInput(reference, Locale));
            var authToken = await MainViewModel.GetAuthToken();
            var response = await SendReceiveService.GetOrder(inputContainer, authToken);
            var order = response;

            // On a failed load only an error is logged and no alert is shown. Title and the flags
            // set above keep their values.
            if (order == null)
            {
                LoggingHelper.LogError("OrderGetFailed", "OrderDetails.SendReceiveInit");
                IsBusy = false;
                return;
            }

            // Any product type other than Package and Document shows the customs section; a
            // Package order, for example, hides it.
            ShowCustoms = order.ProductTypeId != (int)CivilProductType.Package && order.ProductTypeId != (int)CivilProductType.Document;
            orderBarcode = order.Barcode;
            trackingCode = order.TrackingCode;

            // A label is offered only when there is an other order reference and both country
            // codes are equal. The == comparison is ordinal and case-sensitive, so "IS" and "is"
            // count as different.
            HasLabel = !string.IsNullOrEmpty(order.OrderReferenceOther) && order.FromCountryCode == order.ToCountryCode;
            // Customs download needs IsCDSFiled to equal true and a non-empty barcode; either one
            // alone is not enough.
            HasCustoms = order.IsCDSFiled == true && !string.IsNullOrEmpty(order.Barcode);
            HasSecondDownload = HasLabel || HasCustoms;

            // Replaces the customs command from initialise with one that captures this loaded
            // order and uses its Barcode directly. Unlike that one, a null response or an
            // exception only clears IsBusy, and no alert is shown.
            DownloadCustomsCommand = new Command(async () =>
            {
                IsBusy = true;

                try
                {
                    var inputContainer = await MainViewModel.GetAppRequestHeader(order.Barcode);
                    var authToken = await MainViewModel.GetAuthToken();
                    var response = await BuyPostageService.DownloadCN22(inputContainer, authToken);

                    if (response == null)
                    {
                        IsBusy = false;
                        return;
                    }

                    // Save file
                    var path = MainViewModel.StorageHelper.SaveFile(Convert.FromBase64String(response.Content), response.FileName) as string;

                    // Navigate to file viewer
                    await MainViewModel.Navigation.NavigateTo(FileViewerHelper.OpenFile(orderReference, path));

                    IsBusy = false;
                }
                catch (Exception e)
                {
                    LoggingHelper.LogError(e, "OrderDetails.BuyPostageCN22");
                    IsBusy = false;
                }
            });

            // Sort out Tracking
            if (fetchTracking)
            {
                // Tracking starts from the loaded order's code. getTrackingDetails is not awaited,
                // so this method goes on with the addresses while tracking loads.
                getTrackingDetails(order.TrackingCode);
            }

            // The country list is requested with a header only and no auth token. One list serves
            // both addresses.
            var countries = await SendReceiveService.GetCountries(await MainViewModel.GetAppRequestHeader());

            // The names are joined with a single space, so a missing last name leaves a trailing
            // space.
            FromName = order.FromFirstName + " " + order.FromLastName;
            FromCompany = order.FromCompanyName;
            FromLine1 = order.FromAddressLine1;
            FromPostcode = order.FromPostcode;
            FromTownCity = order.FromTownCity;
            // Country codes match case-insensitively because both sides are lowered.
            // FirstOrDefault leaves FromCountry unchanged when the code is not in the list.
            var fromCountry = countries.FirstOrDefault(c => c.CountryCode.ToLower() == order.FromCountryCode.ToLower());
            if (fromCountry != null)
            {
                // The four localized names are passed in EN, IS, FO, DA order, and the destination
                // country below uses the same order.
                FromCountry = new Model.Platform.TranslationString(fromCountry.CountryNameEN, fromCountry.CountryNameIS, fromCountry.CountryNameFO, fromCountry.CountryNameDA);
            }
            FromContactNumber = order.FromContactNumber;

            ToName = order.ToFirstName + " " + order.ToLastName;
            ToCompany = order.ToCompanyName;
            ToLine1 = order.ToAddressLine1;
            ToPostcode = order.ToPostcode;
            ToTownCity = order.ToTownCity;
            var toCountry = countries.FirstOrDefault(c => c.CountryCode.ToLower() == order.ToCountryCode.ToLower());
            if (toCountry != null)
            {
                ToCountry = new Model.Platform.TranslationString(toCountry.CountryNameEN, toCountry.CountryNameIS, toCountry.CountryNameFO, toCountry.CountryNameDA);
            }
            ToContactNumber = order.ToContactNumber;

            try
            {
                // The chosen transport option is stored as JSON on the order. A parse failure is
                // logged and leaves ServiceName and InsuranceCover as they were, while the rest of
                // the setup continues.
                var serviceOption = JsonConvert.DeserializeObject<ServiceOption>(order.Service.TransportTypeJson);
                if (serviceOption != null)
                {
                    ServiceName = serviceOption.Name;
                    // The insurance cost is copied only when HasInsurance is already true at this
                    // point; this method does not set HasInsurance itself.
                    if (HasInsurance)
                    {
                        InsuranceCover = serviceOption.InsuranceCost;
                    }
                }
            }
            catch (Exception e)
            {
                LoggingHelper.LogError(e, "OrderDetailsViewModel.DeserializeServiceOption");
            }

            UserReference = order.CustomerReference;

            // Payment Codes
            var paymentCodeInput = await MainViewModel.GetAppRequestHeader(order.OrderReference);
            // A fresh token is fetched before each later service call rather than reusing the one
            // from the order load.
            authToken = await MainViewModel.GetAuthToken();
            var paymentCodeResponse = await SendReceiveService.GetPaymentCodes(paymentCodeInput, authToken);
            // A null or empty code list leaves PaymentCodes and HasPostageCodes as they were.
            if (paymentCodeResponse != null && paymentCodeResponse.Count > 0)
            {
                HasPostageCodes = true;
                PaymentCodes = new ObservableCollection<PaymentCode>();
                // Index is 1-based for display: the first code shows as 1. Every code carries the
                // whole order weight in kilograms as its maximum, and the first parcel's size (else
                // the letter's), as on the payment confirmation. For example, a 3 kg order with two
                // codes shows each with 3kg.
                var parcel = order.Parcels?.FirstOrDefault();
                // The size reads length x width x height in centimetres, so a 30 by 20 by 10
                // parcel shows "30cm x 20cm x 10cm". With no parcel it falls back to the first
                // letter's transport type name, or to null when there are no letters either.
                var size = parcel != null ? $"{parcel.Length}cm x {parcel.Width}cm x {parcel.Height}cm" : order.Letters?.FirstOrDefault()?.TransportTypeName;
                for (int i = 0; i < paymentCodeResponse.Count; i++)
                {
                    // The 0.## format drops trailing zeros and keeps at most two decimals, so a
                    // weight of 2.50 shows as 2.5kg and 1.234 as 1.23kg.
                    PaymentCodes.Add(
                        new PaymentCode()
                        {
                            Code = paymentCodeResponse[i].Code,
                            ExpiryDate = paymentCodeResponse[i].ExpiryDate,
                            Index = i + 1,
                            SizeDescription = size,
                            WeightDescription = $"{order.Weight:0.##}kg"
                        });
                }
            }

            // Copied straight from the order, including null values.
            Incoterms = order.IncoTermsCode;
            CollectionDate = order.CollectionDate;
            DeliveryDate = order.EstimatedDeliveryDate;

            // Parcels is replaced only when the order has at least one parcel; otherwise it keeps
            // its earlier value, which is null on a fresh screen.
            if (order.Parcels != null && order.Parcels.Count > 0)
            {
                Parcels = new ObservableCollection<Parcel>(order.Parcels);
            }

            Weight = order.Weight;
            Volume = order.Volume;
            Comments = order.Comments;

            var shipmentTypesInputContainer = await MainViewModel.GetAppRequestHeader();
            authToken = await MainViewModel.GetAuthToken();
            var shipmentTypes = await SendReceiveService.GetShipmentTypes(shipmentTypesInputContainer, authToken);

            // A null customs shipment type shows the domestic package contents text instead.
            // Otherwise First requires that the order's id appear in the fetched shipment types,
            // and its translation is shown.
            ShipmentType = order.CustomsShipmentTypeId == null
                ? order.DomesticPackageContents
                : shipmentTypes.First(t => t.CustomsShipmentTypeId == order.CustomsShipmentTypeId).GetTranslation();

            // Like Parcels, the document list is replaced only when the order has at least one
            // invoice.
            if (order.Invoices != null && order.Invoices.Count > 0)
            {
                UploadedDocuments = new ObservableCollection<SendReceiveOrderInvoice>(order.Invoices);
            }

            // The total is copied as is, including null. For example, an unpaid order with
            // TotalCost 1250 and AmountToPay 0 ends with both at 1250; a null TotalCost shows no
            // total and leaves AmountToPay at 0.
            OrderTotal = order.TotalCost;
            // An unpaid order opened without the amount owed (as from My orders) asks for its total.
            if (!IsPaid && AmountToPay == 0)
                AmountToPay = order.TotalCost ?? 0;

            // Command to download copy of receipt
            DownloadCommand = new Command(async () =>
            {
                IsBusy = true;

                // The input is built when the command runs, so the receipt language follows the
                // Locale at that moment and not the one at load time.
                var input = new DownloadReceiptInput()
                {
                    LanguageCode = Locale,
                    OrderReference = order.OrderReference
                };

                try
                {
                    var inputContainer = await MainViewModel.GetAppRequestHeader(input);
                    var authToken = await MainViewModel.GetAuthToken();
                    var response = await SendReceiveService.DownloadReceipt(inputContainer, authToken);

                    if (response == null)
                    {
                        await MainViewModel.Navigation.ShowAlertTranslated("error.download_failed", "error.download_failed_body", "alert.ok");
                        IsBusy = false;
                        return;
                    }

                    // Save file
                    var path = MainViewModel.StorageHelper.SaveFile(Convert.FromBase64String(response.Content), response.FileName) as string;

                    // Navigate to file viewer
                    await MainViewModel.Navigation.NavigateTo(FileViewerHelper.OpenFile(order.OrderReference, path));

                    IsBusy = false;
                }
                catch (Exception e)
                {
                    LoggingHelper.LogError(e, "ViewSendReceive.DownloadReceipt");
                    await MainViewModel.Navigation.ShowAlertTranslated("error.download_failed", "error.download_failed_body", "alert.ok");
                    IsBusy = false;
                }
            });

            // IsBusy is cleared only after every earlier await has finished, so the busy state
            // covers the address, code and shipment-type loads too.
            IsBusy = false;
        }

        /// <summary>
        /// Loads a buy-postage order. It never shows incoterms, hides tracking once the order
        /// loads, and shows addresses only for international goods. Its payment codes come from the
        /// order's detail lines, not from a separate codes call.
        /// </summary>
        private async void setupBuyPostage(string reference)
        {
            Title = reference;
            HasIncoterms = false;
            IsBuyPostage = true;
            ShowCustoms = false;
            IsBusy = true;

            var inputContainer = await MainViewModel.GetAppRequestHeader(new BuyPostageGetInput(reference));
            var authToken = await MainViewModel.GetAuthToken();
            var response = await BuyPostageService.GetOrder(inputContainer, authToken);
            var order = response;

            if (order == null)
            {
                LoggingHelper.LogError("OrderGetFailed", "OrderDetails.BuyPostageInit");
                IsBusy = false;
                return;
            }

            // trackingCode is not set here, so UploadMissingCommand keeps whatever the constructor
            // stored.
            orderBarcode = order.Barcode;

            HasLabel = false;
            // Customs is offered for every international buy-postage order, with no barcode check
            // like the one on the send-and-receive path.
            HasCustoms = order.IsGoodsInternational;
            HasSecondDownload = HasLabel || HasCustoms;

            // Same replacement as in setupSendReceive, keyed by this order's Barcode. Failures
            // only log and clear IsBusy.
            DownloadCustomsCommand = new Command(async () =>
            {
                IsBusy = true;

                try
                {
                    var inputContainer = await MainViewModel.GetAppRequestHeader(order.Barcode);
                    var authToken = await MainViewModel.GetAuthToken();
                    var response = await BuyPostageService.DownloadCN22(inputContainer, authToken);

                    if (response == null)
                    {
                        IsBusy = false;
                        return;
                    }

                    // Save file
                    var path = MainViewModel.StorageHelper.SaveFile(Convert.FromBase64String(response.Content), response.FileName) as string;

                    // Navigate to file viewer
                    await MainViewModel.Navigation.NavigateTo(FileViewerHelper.OpenFile(orderReference, path));

                    IsBusy = false;
                }
                catch (Exception e)
                {
                    LoggingHelper.LogError(e, "OrderDetails.BuyPostageCN22");
                    IsBusy = false;
                }
            });

            // Hides tracking for a loaded buy-postage order. This overrides the true that
            // getTrackingDetails sets before its first await when the first constructor passed a
            // tracking code.
            HasTracking = false;

            // Domestic buy-postage orders hide the destination block instead of filling in
            // addresses. Company names are not filled for this type.
            if (order.IsGoodsInternational)
            {
                var countries = await SendReceiveService.GetCountries(await MainViewModel.GetAppRequestHeader());

                FromName = order.FromFirstName + " " + order.FromLastName;
                FromLine1 = order.FromAddressLine1;
                FromPostcode = order.FromPostcode;
                FromTownCity = order.FromTownCity;
                // First is used here, so both country codes must be present in the fetched list
                // for the addresses to complete.
                var fromCountry = countries.First(c => c.CountryCode.ToLower() == order.FromCountryCode.ToLower());
                FromCountry = new Model.Platform.TranslationString(fromCountry.CountryNameEN, fromCountry.CountryNameIS, fromCountry.CountryNameFO, fromCountry.CountryNameDA);
                FromContactNumber = order.FromContactNumber;

                ToName = order.ToFirstName + " " + order.ToLastName;
                ToLine1 = order.ToAddressLine1;
                ToPostcode = order.ToPostcode;
                ToTownCity = order.ToTownCity;
                var toCountry = countries.First(c => c.CountryCode.ToLower() == order.ToCountryCode.ToLower());
                ToCountry = new Model.Platform.TranslationString(toCountry.CountryNameEN, toCountry.CountryNameIS, toCountry.CountryNameFO, toCountry.CountryNameDA);
                ToContactNumber = order.ToContactNumber;
            }
            else
            {
                ShowDestination = false;
            }

            // Each detail line becomes one code, numbered from 1. Its expiry comes from the order
            // rather than the line, and IsCompleted marks a code already used.
            if (order.OrderDetail != null && order.OrderDetail.Count > 0)
            {
                PaymentCodes = new ObservableCollection<PaymentCode>();
                for (int i = 0; i < order.OrderDetail.Count; i++)
                {
                    var item = order.OrderDetail[i];
                    PaymentCodes.Add(
                        new PaymentCode()
                        {
                            Code = item.PostageCode,
                            Index = i + 1,
                            SizeDescription = item.SizeCategoryText,
                            WeightDescription = item.WeightText,
                            IsCompleted = item.IsUsed,
                            ExpiryDate = order.ExpiryDate
                        });
                }

                HasPostageCodes = PaymentCodes.Count > 0;
            }

            // One translated string fills all four language slots, so it would not follow a later
            // locale switch; HandleLocaleChange rebuilds it for that reason.
            var serviceName = MainViewModel.TranslationManager.GetTranslation("my_orders.detail.buy_postage");
            ServiceName = new Model.Platform.TranslationString(serviceName, serviceName, serviceName, serviceName);
            // The total is the sum of the lines' net amounts; for example, lines of 200 and 350
            // give 550. A missing line list leaves the total null.
            OrderTotal = order.OrderDetail?.Sum(item => item.NetAmount);
            // Same rule as for send-and-receive, but using the summed total. With lines of 200 and
            // 350 and no amount passed in, an unpaid order owes 550.
            if (!IsPaid && AmountToPay == 0)
                AmountToPay = OrderTotal ?? 0;

            // Command to download copy of receipt
            DownloadCommand = new Command(async () =>
            {
                IsBusy = true;

                // The receipt request carries the order's AnanymousUserGuid as CreatorGuid, along
                // with the reference and the current Locale.
                var input = new BuyPostageDownloadReceiptInput()
                {
                    LanguageCode = Locale,
                    OrderReference = order.OrderReference,
                    CreatorGuid = order.AnanymousUserGuid
                };

                // Unlike the send-and-receive receipt, there is no null-response branch and no
                // alert here; any failure is only logged before IsBusy is cleared.
                try
                {
                    var inputContainer = await MainViewModel.GetAppRequestHeader(input);
                    var authToken = await MainViewModel.GetAuthToken();
                    var response = await BuyPostageService.DownloadReceipt(inputContainer, authToken);

                    // Save file
                    var path = MainViewModel.StorageHelper.SaveFile(Convert.FromBase64String(response.Content), response.FileName) as string;

                    // Navigate to file viewer
                    await MainViewModel.Navigation.NavigateTo(FileViewerHelper.OpenFile(order.OrderReference, path));

                    IsBusy = false;
                }
                catch (Exception e)
                {
                    LoggingHelper.LogError(e, "ViewBuyPostage.DownloadReceipt");
                    IsBusy = false;
                }
            });

            IsBusy = false;
        }
        #region Tracking

        /// <summary>
        /// Shows tracking for a code and works out the latest event type. HasTracking and
        /// TrackCommand are set before the first await, so the track button is available at once
        /// while the events load.
        /// </summary>
        private async void getTrackingDetails(string trackTraceCode)
        {
            // Check that trackcode is valid
            if (string.IsNullOrEmpty(trackTraceCode))
            {
                HasTracking = false;
                return;
            }

            HasTracking = true;

            TrackCommand = new Command(async () => await MainViewModel.Navigation.NavigateTo(new TrackTraceResultViewModel(trackTraceCode)));

            var inputContainer = await MainViewModel.GetAppRequestHeader(new TrackTraceRegisterInput()
            {
                TrackTraceCode = trackTraceCode,
                LanguageCode = Locale
            });

            var authToken = await MainViewModel.GetAuthToken();
            var response = await TrackTraceService.GetTrackTraceDetails(inputContainer, authToken);

            // A null reply or an empty event list gives the Unknown type and raises
            // HasNoTrackingEvents. Nothing in this class sets that flag back to false.
            if (response == null || response.Count() < 1)
            {
                HasNoTrackingEvents = true;
                TrackingEventId = TrackTraceEventType.Unknown;
                return;
            }

            // Events are sorted oldest first by date, so Last is the newest; events at 09:00 and
            // 14:00 give the 14:00 one. OrderBy is stable, so with equal times the event later in
            // the reply wins.
            var orderedEvents = response.OrderBy(ev => ev.EventDateTime);
            var latestEvent = orderedEvents.Last();

            TrackingEventId = TrackTraceEventHelper.GetTrackTraceEventType(latestEvent.EventTypeId);
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Starts true. Only setupBuyPostage turns it off, for domestic goods.
        /// </summary>
        private bool showDestination = true;
        public bool ShowDestination
        {
            get => showDestination;
            set
            {
                if (showDestination == value) return;
                showDestination = value;
                OnPropertyChanged(nameof(ShowDestination));
            }
        }

        private bool hasTracking;
        public bool HasTracking
        {
            get => hasTracking;
            set
            {
                if (hasTracking == value) return;
                hasTracking = value;
                OnPropertyChanged(nameof(HasTracking));
            }
        }

        private bool hasNoTrackingEvents;
        public bool HasNoTrackingEvents
        {
            get => hasNoTrackingEvents;
            set
            {
                if (hasNoTrackingEvents == value) return;
                hasNoTrackingEvents = value;
                OnPropertyChanged(nameof(HasNoTrackingEvents));
            }
        }

        /// <summary>
        /// Also raises HasInsuranceOrIncoterms, since that computed property reads this value and
        /// has no setter to announce its own changes.
        /// </summary>
        private bool hasIncoterms;
        public bool HasIncoterms
        {
            get => hasIncoterms;
            set
            {
                if (hasIncoterms == value) return;
                hasIncoterms = value;
                OnPropertyChanged(nameof(HasInsuranceOrIncoterms));
                OnPropertyChanged(nameof(HasIncoterms));
            }
        }

        /// <summary>
        /// setupBuyPostage sets it true and setupSendReceive sets it false.
        /// </summary>
        private bool isBuyPostage;
        public bool IsBuyPostage
        {
            get => isBuyPostage;
            set
            {
                if (isBuyPostage == value) return;
                isBuyPostage = value;
                OnPropertyChanged(nameof(IsBuyPostage));
            }
        }

        /// <summary>
        /// Set by the setup methods from their own rules: a filed declaration with a barcode for
        /// send-and-receive, international goods for buy postage.
        /// </summary>
        private bool hasCustoms;
        public bool HasCustoms
        {
            get => hasCustoms;
            set
            {
                if (hasCustoms == value) return;
                hasCustoms = value;
                OnPropertyChanged(nameof(HasCustoms));
            }
        }

        /// <summary>
        /// Both setup methods set it to the order reference before their first await.
        /// </summary>
        private string title;
        public string Title
        {
            get => title;
            set
            {
                if (string.Equals(title, value, StringComparison.Ordinal)) return;
                title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        private DateTime? orderDate;
        public DateTime? OrderDate
        {
            get => orderDate;
            set
            {
                if (Nullable.Equals(orderDate, value)) return;
                orderDate = value;
                OnPropertyChanged(nameof(OrderDate));
            }
        }

        /// <summary>
        /// Holds the enum's default until getTrackingDetails reads events or falls back to Unknown.
        /// </summary>
        private TrackTraceEventType trackingEventId;
        public TrackTraceEventType TrackingEventId
        {
            get => trackingEventId;
            set
            {
                if (trackingEventId == value) return;
                trackingEventId = value;
                OnPropertyChanged(nameof(TrackingEventId));
            }
        }

        #region Send/Receive/Plus

        /// <summary>
        /// The From and To address properties are filled by both setup methods, but the company
        /// names only for send-and-receive orders.
        /// </summary>
        private string fromName;
        public string FromName
        {
            get => fromName;
            set
            {
                if (string.Equals(fromName, value, StringComparison.Ordinal)) return;
                fromName = value;
                OnPropertyChanged(nameof(FromName));
            }
        }

        private string fromCompany;
        public string FromCompany
        {
            get => fromCompany;
            set
            {
                if (string.Equals(fromCompany, value, StringComparison.Ordinal)) return;
                fromCompany = value;
                OnPropertyChanged(nameof(FromCompany));
            }
        }

        private string fromLine1;
        public string FromLine1
        {
            get => fromLine1;
            set
            {
                if (string.Equals(fromLine1, value, StringComparison.Ordinal)) return;
                fromLine1 = value;
                OnPropertyChanged(nameof(FromLine1));
            }
        }

        private string fromPostcode;
        public string FromPostcode
        {
            get => fromPostcode;
            set
            {
                if (string.Equals(fromPostcode, value, StringComparison.Ordinal)) return;
                fromPostcode = value;
                OnPropertyChanged(nameof(FromPostcode));
            }
        }

        private string fromTownCity;
        public string FromTownCity
        {
            get => fromTownCity;
            set
            {
                if (string.Equals(fromTownCity, value, StringComparison.Ordinal)) return;
                fromTownCity = value;
                OnPropertyChanged(nameof(FromTownCity));
            }
        }

        /// <summary>
        /// Left unchanged by setupSendReceive when the sender's country code is not in the list.
        /// </summary>
        private TranslationString fromCountry;
        public TranslationString FromCountry
        {
            get => fromCountry;
            set
            {
                if (Equals(fromCountry, value)) return;
                fromCountry = value;
                OnPropertyChanged(nameof(FromCountry));
            }
        }

        private string fromContactNumber;
        public string FromContactNumber
        {
            get => fromContactNumber;
            set
            {
                if (string.Equals(fromContactNumber, value, StringComparison.Ordinal)) return;
                fromContactNumber = value;
                OnPropertyChanged(nameof(FromContactNumber));
            }
        }


        private string toName;
        public string ToName
        {
            get => toName;
            set
            {
                if (string.Equals(toName, value, StringComparison.Ordinal)) return;
                toName = value;
                OnPropertyChanged(nameof(ToName));
            }
        }

        private string toCompany;
        public string ToCompany
        {
            get => toCompany;
            set
            {
                if (string.Equals(toCompany, value, StringComparison.Ordinal)) return;
                toCompany = value;
                OnPropertyChanged(nameof(ToCompany));
            }
        }

        private string toLine1;
        public string ToLine1
        {
            get => toLine1;
            set
            {
                if (string.Equals(toLine1, value, StringComparison.Ordinal)) return;
                toLine1 = value;
                OnPropertyChanged(nameof(ToLine1));
            }
        }

        private string toPostcode;
        public string ToPostcode
        {
            get => toPostcode;
            set
            {
                if (string.Equals(toPostcode, value, StringComparison.Ordinal)) return;
                toPostcode = value;
                OnPropertyChanged(nameof(ToPostcode));
            }
        }

        private string toTownCity;
        public string ToTownCity
        {
            get => toTownCity;
            set
            {
                if (string.Equals(toTownCity, value, StringComparison.Ordinal)) return;
                toTownCity = value;
                OnPropertyChanged(nameof(ToTownCity));
            }
        }

        /// <summary>
        /// Left unchanged by setupSendReceive when the recipient's country code is not in the list.
        /// </summary>
        private TranslationString toCountry;
        public TranslationString ToCountry
        {
            get => toCountry;
            set
            {
                if (Equals(toCountry, value)) return;
                toCountry = value;
                OnPropertyChanged(nameof(ToCountry));
            }
        }

        private string toContactNumber;
        public string ToContactNumber
        {
            get => toContactNumber;
            set
            {
                if (string.Equals(toContactNumber, value, StringComparison.Ordinal)) return;
                toContactNumber = value;
                OnPropertyChanged(nameof(ToContactNumber));
            }
        }

        /// <summary>
        /// Comes from the transport option JSON for send-and-receive orders, or from one translated
        /// label for buy postage.
        /// </summary>
        private TranslationString serviceName;
        public TranslationString ServiceName
        {
            get => serviceName;
            set
            {
                if (Equals(serviceName, value)) return;
                serviceName = value;
                OnPropertyChanged(nameof(ServiceName));
            }
        }

        private string termsDescription;
        public string TermsDescription
        {
            get => termsDescription;
            set
            {
                if (string.Equals(termsDescription, value, StringComparison.Ordinal)) return;
                termsDescription = value;
                OnPropertyChanged(nameof(TermsDescription));
            }
        }

        private string userReference;
        public string UserReference
        {
            get => userReference;
            set
            {
                if (string.Equals(userReference, value, StringComparison.Ordinal)) return;
                userReference = value;
                OnPropertyChanged(nameof(UserReference));
            }
        }

        /// <summary>
        /// Raises HasInsuranceOrIncoterms too, like HasIncoterms. setupSendReceive reads it to
        /// decide whether to copy the insurance cost.
        /// </summary>
        private bool hasInsurance;
        public bool HasInsurance
        {
            get => hasInsurance;
            set
            {
                if (hasInsurance == value) return;
                hasInsurance = value;
                OnPropertyChanged(nameof(HasInsuranceOrIncoterms));
                OnPropertyChanged(nameof(HasInsurance));
            }
        }

        /// <summary>
        /// True when either flag is set. A send-and-receive order makes it true through
        /// HasIncoterms; a buy-postage order is false unless HasInsurance is set.
        /// </summary>
        public bool HasInsuranceOrIncoterms
        {
            get => HasInsurance || HasIncoterms;
        }

        private decimal insuranceCover;
        public decimal InsuranceCover
        {
            get => insuranceCover;
            set
            {
                if (decimal.Equals(insuranceCover, value)) return;
                insuranceCover = value;
                OnPropertyChanged(nameof(InsuranceCover));
            }
        }

        private bool hasPaymentCodes;
        public bool HasPaymentCodes
        {
            get => hasPaymentCodes;
            set
            {
                if (hasPaymentCodes == value) return;
                hasPaymentCodes = value;
                OnPropertyChanged(nameof(HasPaymentCodes));
            }
        }

        /// <summary>
        /// Each setup method that finds codes assigns a new collection rather than clearing the old
        /// one, so bindings are notified through the property change.
        /// </summary>
        private ObservableCollection<PaymentCode> paymentCodes;
        public ObservableCollection<PaymentCode> PaymentCodes
        {
            get => paymentCodes;
            set
            {
                if (Equals(paymentCodes, value)) return;
                paymentCodes = value;
                OnPropertyChanged(nameof(PaymentCodes));
            }
        }

        private string incoterms;
        public string Incoterms
        {
            get => incoterms;
            set
            {
                if (string.Equals(incoterms, value, StringComparison.Ordinal)) return;
                incoterms = value;
                OnPropertyChanged(nameof(Incoterms));
            }
        }

        private DateTime? collectionDate;
        public DateTime? CollectionDate
        {
            get => collectionDate;
            set
            {
                if (Nullable.Equals(collectionDate, value)) return;
                collectionDate = value;
                OnPropertyChanged(nameof(CollectionDate));
            }
        }

        private DateTime? deliveryDate;
        public DateTime? DeliveryDate
        {
            get => deliveryDate;
            set
            {
                if (Nullable.Equals(deliveryDate, value)) return;
                deliveryDate = value;
                OnPropertyChanged(nameof(DeliveryDate));
            }
        }

        /// <summary>
        /// Holds a copy of the loaded order's parcel list in a new collection.
        /// </summary>
        private ObservableCollection<Parcel> parcels;
        public ObservableCollection<Parcel> Parcels
        {
            get => parcels;
            set
            {
                if (Equals(parcels, value)) return;
                parcels = value;
                OnPropertyChanged(nameof(Parcels));
            }
        }

        /// <summary>
        /// The same weight that is formatted into each send-and-receive payment code.
        /// </summary>
        private decimal weight;
        public decimal Weight
        {
            get => weight;
            set
            {
                if (decimal.Equals(weight, value)) return;
                weight = value;
                OnPropertyChanged(nameof(Weight));
            }
        }

        private decimal? volume;
        public decimal? Volume
        {
            get => volume;
            set
            {
                if (Nullable.Equals(volume, value)) return;
                volume = value;
                OnPropertyChanged(nameof(Volume));
            }
        }

        private string comments;
        public string Comments
        {
            get => comments;
            set
            {
                if (string.Equals(comments, value, StringComparison.Ordinal)) return;
                comments = value;
                OnPropertyChanged(nameof(Comments));
            }
        }

        private string countryOfOrigin;
        public string CountryOfOrigin
        {
            get => countryOfOrigin;
            set
            {
                if (string.Equals(countryOfOrigin, value, StringComparison.Ordinal)) return;
                countryOfOrigin = value;
                OnPropertyChanged(nameof(CountryOfOrigin));
            }
        }

        private string shipmentType;
        public string ShipmentType
        {
            get => shipmentType;
            set
            {
                if (string.Equals(shipmentType, value, StringComparison.Ordinal)) return;
                shipmentType = value;
                OnPropertyChanged(nameof(ShipmentType));
            }
        }

        private ObservableCollection<SendReceiveOrderInvoice> uploadedDocuments;
        public ObservableCollection<SendReceiveOrderInvoice> UploadedDocuments
        {
            get => uploadedDocuments;
            set
            {
                if (Equals(uploadedDocuments, value)) return;
                uploadedDocuments = value;
                OnPropertyChanged(nameof(UploadedDocuments));
            }
        }

        /// <summary>
        /// Null when the service gives no total, or when a buy-postage order has no detail list.
        /// </summary>
        private decimal? orderTotal;
        public decimal? OrderTotal
        {
            get => orderTotal;
            set
            {
                if (Nullable.Equals(orderTotal, value)) return;
                orderTotal = value;
                OnPropertyChanged(nameof(OrderTotal));
            }
        }

        /// <summary>
        /// Null until a setup method has loaded the order, since both receipt versions capture that
        /// order.
        /// </summary>
        private Command downloadCommand;
        public Command DownloadCommand
        {
            get => downloadCommand;
            set
            {
                if (Equals(downloadCommand, value)) return;
                downloadCommand = value;
                OnPropertyChanged(nameof(DownloadCommand));
            }
        }

        private Command downloadLabelCommand;
        public Command DownloadLabelCommand
        {
            get => downloadLabelCommand;
            set
            {
                if (Equals(downloadLabelCommand, value)) return;
                downloadLabelCommand = value;
                OnPropertyChanged(nameof(DownloadLabelCommand));
            }
        }

        private Command uploadMissingCommand;
        public Command UploadMissingCommand
        {
            get => uploadMissingCommand;
            set
            {
                if (Equals(uploadMissingCommand, value)) return;
                uploadMissingCommand = value;
                OnPropertyChanged(nameof(UploadMissingCommand));
            }
        }

        /// <summary>
        /// Created in initialise and replaced by each setup method once the order loads.
        /// </summary>
        private Command downloadCustomsCommand;
        public Command DownloadCustomsCommand
        {
            get => downloadCustomsCommand;
            set
            {
                if (Equals(downloadCustomsCommand, value)) return;
                downloadCustomsCommand = value;
                OnPropertyChanged(nameof(DownloadCustomsCommand));
            }
        }
        #endregion

        /// <summary>
        /// Stays null when there is no tracking code, because getTrackingDetails returns before
        /// creating it.
        /// </summary>
        private Command trackCommand;
        public Command TrackCommand
        {
            get => trackCommand;
            set
            {
                if (Equals(trackCommand, value)) return;
                trackCommand = value;
                OnPropertyChanged(nameof(TrackCommand));
            }
        }
        #endregion

        /// <summary>
        /// Runs handleLocaleChange first, then rebuilds the buy-postage service name, which holds
        /// one translated string in all four slots and so needs a fresh lookup in the new language.
        /// </summary>
        public override void HandleLocaleChange()
        {
            // Overall Locale (UI)
            handleLocaleChange();

            if (serviceTypeId == (int)ServiceType.BuyPostage)
            {
                var serviceName = MainViewModel.TranslationManager.GetTranslation("my_orders.detail.buy_postage");
                ServiceName = new Model.Platform.TranslationString(serviceName, serviceName, serviceName, serviceName);
            }
        }

        /// <summary>
        /// Forwards to onResume, adding nothing for this screen.
        /// </summary>
        public override void OnResume()
        {
            onResume();
        }

        /// <summary>
        /// Forwards to onStart, adding nothing for this screen.
        /// </summary>
        public override void OnStart()
        {
            onStart();
        }
    }
}
