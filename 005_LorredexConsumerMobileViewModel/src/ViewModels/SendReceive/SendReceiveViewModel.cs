/*
 * Drives a send-and-receive order wizard as one screen. CurrentStage walks from Addresses through
 * Specification, an optional OrderDetails step and BasketConfirmation to Payment and
 * PaymentConfirmation, and one child view model holds each step's input. Proceed and
 * NavigateBackwards switch on the stage, validate through the current child, and build the next
 * child from the ones before it; the Specification step instead advances through the
 * selectServiceOption command handed to it. At basket confirmation GetOrder merges every child
 * into one order, which is created, or updated for an existing order, through the service. The
 * resulting reference in OrderReferenceCallBackId is then shared by the payment URL request, the
 * five-second payment polling loop and the receipt, label, CN22 and missing-document actions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.Enum.SendReceive;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.Platform;
using Lorredex.Consumer.Mobile.Model.SendReceive;
using Lorredex.Consumer.Mobile.Service.Service;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Extensions;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.FindPrices;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Orders.UploadMissingDocuments;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.Addresses;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.BasketConfirmation;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.OrderDetails;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.PaymentConfirmation;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.Specification;
using PaymentCode = Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.PaymentConfirmation.PaymentCode;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive
{
    public class
        SendReceiveViewModel : Base.ScreenViewModel, ISendReceivePaymentConfirmation
    {
        /// <summary>
        /// Counts only the four stages that CurrentStep numbers. Payment and PaymentConfirmation
        /// are not counted.
        /// </summary>
        public int Steps => 4;

        /// <summary>
        /// Maps the stage to a 1-based position for a progress display. Payment,
        /// PaymentConfirmation and any other stage fall to the default and report 1.
        /// </summary>
        public int CurrentStep
        {
            get
            {
                switch (CurrentStage)
                {
                    case MetricAppFeatureSection.Addresses:
                        return 1;
                    case MetricAppFeatureSection.Specification:
                        return 2;
                    case MetricAppFeatureSection.OrderDetails:
                        return 3;
                    case MetricAppFeatureSection.BasketConfirmation:
                        return 4;
                    default:
                        return 1;
                }
            }
        }

        public override ScreenType ScreenType => ScreenType.SendReceive;
        public override MetricAppFeature AppFeature => MetricAppFeature.SendReceive;

        public override MetricAppFeatureSection? AppFeatureSection => CurrentStage;

        public override ScreenRequirements ScreenRequirements => ScreenRequirements.UserLoggedIn;
        private MetricAppFeatureSection currentStage;

        public MetricAppFeatureSection CurrentStage
        {
            get => currentStage;
            // CurrentStep, AppFeatureSection and StepTitle are all computed from this field, so
            // their change notifications are raised here too. Assigning the value the stage
            // already has returns early and raises nothing.
            set
            {
                if (currentStage == value)
                    return;
                currentStage = value;
                OnPropertyChanged(nameof(CurrentStep));
                OnPropertyChanged(nameof(AppFeatureSection));
                OnPropertyChanged(nameof(StepTitle));
                OnPropertyChanged(nameof(CurrentStage));
            }
        }

        /// <summary>
        /// Returns a translation key of the kind passed to GetTranslation elsewhere in this class,
        /// not display text. It returns null outside the four numbered stages, so the Payment
        /// stages have no step title.
        /// </summary>
        public string StepTitle
        {
            get
            {
                switch (CurrentStage)
                {
                    case MetricAppFeatureSection.Addresses:
                        return "send_receive.send_receive.step_one.step_one_title";
                    case MetricAppFeatureSection.Specification:
                        return "send_receive.send_receive.step_two.step_two_title";
                    case MetricAppFeatureSection.OrderDetails:
                        return "send_receive.send_receive.step_three.step_three_title";
                    case MetricAppFeatureSection.BasketConfirmation:
                        return "send_receive.send_receive.step_four.step_four_title";
                    default:
                        return null;
                }
            }
        }


        private SendReceiveAddressesViewModel addresses;

        public SendReceiveAddressesViewModel Addresses
        {
            get => addresses;
            set
            {
                if (Equals(addresses, value)) return;
                addresses = value;
                OnPropertyChanged(nameof(Addresses));
            }
        }

        private SendReceiveSpecificationViewModel specification;

        public SendReceiveSpecificationViewModel Specification
        {
            get => specification;
            set
            {
                if (Equals(specification, value)) return;
                specification = value;
                OnPropertyChanged(nameof(Specification));
            }
        }

        private SendReceiveOrderDetailsViewModel orderDetails;

        public SendReceiveOrderDetailsViewModel OrderDetails
        {
            get => orderDetails;
            set
            {
                if (Equals(orderDetails, value)) return;
                orderDetails = value;
                OnPropertyChanged(nameof(OrderDetails));
            }
        }

        private SendReceiveBasketConfirmationViewModel basketConfirmation;

        public SendReceiveBasketConfirmationViewModel BasketConfirmation
        {
            get => basketConfirmation;
            set
            {
                if (Equals(basketConfirmation, value)) return;
                basketConfirmation = value;
                OnPropertyChanged(nameof(BasketConfirmation));
            }
        }

        private ExistingSendReceiveOrder createdOrder;

        public ExistingSendReceiveOrder CreatedOrder
        {
            get => createdOrder;
            set
            {
                if (Equals(createdOrder, value)) return;
                createdOrder = value;
                OnPropertyChanged(nameof(CreatedOrder));
            }
        }

        private string paymentUrl;

        public string PaymentUrl
        {
            get => paymentUrl;
            set
            {
                if (string.Equals(paymentUrl, value)) return;
                paymentUrl = value;
                OnPropertyChanged(nameof(PaymentUrl));
            }
        }

        /// <summary>
        /// Starts true. It is set back to true when an option is selected, when the user backs out
        /// of Specification, and when the specification reports that its values are no longer
        /// submitted.
        /// </summary>
        private bool showProceedButton = true;

        public bool ShowProceedButton
        {
            get => showProceedButton;
            set
            {
                if (showProceedButton == value) return;
                showProceedButton = value;
                OnPropertyChanged(nameof(ShowProceedButton));
            }
        }

        private ServiceOptionViewModel selectedServiceOption;

        public ServiceOptionViewModel SelectedServiceOption
        {
            get => selectedServiceOption;
            set
            {
                if (Equals(selectedServiceOption, value)) return;
                selectedServiceOption = value;
                OnPropertyChanged(nameof(SelectedServiceOption));
            }
        }

        /// <summary>
        /// Set in selectServiceOption when the chosen option's icon path ends with
        /// "airmail_new.svg".
        /// </summary>
        private bool hasWideIcon;

        public bool HasWideIcon
        {
            get => hasWideIcon;
            set
            {
                if (hasWideIcon == value) return;
                hasWideIcon = value;
                OnPropertyChanged(nameof(HasWideIcon));
            }
        }

        /// <summary>
        /// Every constructor creates Addresses, so it is called directly. The other children go
        /// through the base helper, because OrderDetails, BasketConfirmation and
        /// SelectedServiceOption stay null until their stages are reached. StepTitle is raised
        /// again so the view looks up its key in the new locale.
        /// </summary>
        public override void HandleLocaleChange()
        {
            handleLocaleChange();
            Addresses.HandleLocaleChange();
            handleLocaleChange(Specification);
            handleLocaleChange(OrderDetails);
            handleLocaleChange(BasketConfirmation);
            handleLocaleChange(SelectedServiceOption);
            OnPropertyChanged(nameof(StepTitle));
        }

        /// <summary>
        /// When true, the basket step sends UpdateOrder for ExistingOrderReference instead of
        /// CreateOrder.
        /// </summary>
        private bool isExisting;

        public bool IsExisting
        {
            get => isExisting;
            set
            {
                if (isExisting == value) return;
                isExisting = value;
                OnPropertyChanged(nameof(IsExisting));
            }
        }

        private string existingOrderReference;

        public string ExistingOrderReference
        {
            get => existingOrderReference;
            set
            {
                if (string.Equals(existingOrderReference, value)) return;
                existingOrderReference = value;
                OnPropertyChanged(nameof(ExistingOrderReference));
            }
        }

        private bool hasSubmittedOrder;

        public bool HasSubmittedOrder
        {
            get => hasSubmittedOrder;
            set
            {
                if (hasSubmittedOrder == value) return;
                hasSubmittedOrder = value;
                OnPropertyChanged(nameof(HasSubmittedOrder));
            }
        }

        private bool hasPaidOrder;

        public bool HasPaidOrder
        {
            get => hasPaidOrder;
            set
            {
                if (hasPaidOrder == value) return;
                hasPaidOrder = value;
                OnPropertyChanged(nameof(HasPaidOrder));
            }
        }

        /// <summary>
        /// Every constructor starts at Addresses and hands Specification a command wrapping
        /// selectServiceOption. That command is how the wizard leaves the Specification step. Each
        /// constructor calls initialise last, because initialise wires the callback on the
        /// Specification built just before it.
        /// </summary>
        public SendReceiveViewModel()
        {
            CurrentStage = MetricAppFeatureSection.Addresses;
            Addresses = new SendReceiveAddressesViewModel();
            Specification = new SendReceiveSpecificationViewModel(new Command<ServiceOptionViewModel>(selectServiceOption));
            initialise();
        }

        /// <summary>
        /// Seeds both the addresses and the specification from a price search, so the wizard opens
        /// already filled in.
        /// </summary>
        public SendReceiveViewModel(FindPricesViewModel findPricesViewModel)
        {
            CurrentStage = MetricAppFeatureSection.Addresses;
            Addresses = new SendReceiveAddressesViewModel(findPricesViewModel);
            Specification = new SendReceiveSpecificationViewModel(new Command<ServiceOptionViewModel>(selectServiceOption),
                findPricesViewModel);
            initialise();
        }

        /// <summary>
        /// Seeds only the addresses from the given address; the specification starts empty.
        /// </summary>
        public SendReceiveViewModel(Model.SendReceive.Address address)
        {
            CurrentStage = MetricAppFeatureSection.Addresses;
            Addresses = new SendReceiveAddressesViewModel(address);
            Specification = new SendReceiveSpecificationViewModel(new Command<ServiceOptionViewModel>(selectServiceOption));
            initialise();
        }

        /// <summary>
        /// Rebuilds the wizard from an order that already exists. existingOrder and its Service are
        /// dereferenced, so neither may be null.
        /// </summary>
        public SendReceiveViewModel(ExistingSendReceiveOrder existingOrder)
        {
            CurrentStage = MetricAppFeatureSection.Addresses;
            Addresses = new SendReceiveAddressesViewModel(existingOrder);
            Specification = new SendReceiveSpecificationViewModel(new Command<ServiceOptionViewModel>(selectServiceOption),
                existingOrder);
            // The selected option and the later steps are only rebuilt when the stored order
            // records a transport type. Otherwise the user must pick an option again in
            // Specification.
            if (existingOrder.Service.TransportTypeJson != null)
            {
                SelectedServiceOption = new ServiceOptionViewModel(existingOrder, Specification.SelectOptionCommand, Specification.TermsCommand);
                // loadOrderDetails is async void, so this constructor returns before OrderDetails
                // and BasketConfirmation exist. Code run straight after construction must allow
                // for them being null.
                loadOrderDetails(existingOrder);
            }

            IsExisting = true;
            ExistingOrderReference = existingOrder.OrderReference;
            initialise();
        }

        /// <summary>
        /// The order details and basket read the addresses, so they are built once those have loaded;
        /// a failed load is logged, and they are built from what loaded.
        /// </summary>
        private async void loadOrderDetails(ExistingSendReceiveOrder existingOrder)
        {
            try
            {
                await Addresses.Loaded;
            }
            catch (Exception e)
            {
                LoggingHelper.LogError(e, "SendReceive.LoadOrderDetails");
            }
            // Built from the existing order so its fields carry over. BasketConfirmation has to
            // come after it, because it takes OrderDetails as input.
            OrderDetails = new SendReceiveOrderDetailsViewModel(existingOrder, Addresses, Specification, SelectedServiceOption);
            BasketConfirmation =
                new SendReceiveBasketConfirmationViewModel(Addresses, Specification, OrderDetails, SelectedServiceOption);
        }

        private async void initialise()
        {
            if (Specification != null)
            {
                // Lets the specification report when its submitted state changes, so the proceed
                // button can reappear; see onValuesSubmittedChange.
                Specification.OnValuesSubmittedChange = onValuesSubmittedChange;
            }

            // ScrollToTopCommand is not created here, which is why every use of it goes through
            // ?.Execute and is skipped while it is unset.
            ProceedCommand = new Command(Proceed);
            ClearCommand = new Command(Clear);
            FeedbackCommand = new Command(OpenFeedback);
            UploadMissingCommand = new Command(UploadMissing);
            ViewOrderCommand = new Command(DownloadReceipt);
            PrintLabelCommand = new Command(PrintLabel);
            DownloadCN22Command = new Command(DownloadCN22);

            MyOrdersCommand = new Command(async () =>
            {
                await MainViewModel.Navigation.NavigateTo(ScreenType.MyOrders);
            });

            ViewFAQsCommand = new Command(() =>
            {
                MainViewModel.Instance.OpenFAQLink(null);
            });
        }

        /// <summary>
        /// Uses OrderReferenceCallBackId, which is only set once the basket step has created or
        /// updated an order.
        /// </summary>
        private async void UploadMissing()
        {
            await MainViewModel.Navigation.NavigateTo(new UploadMissingDocumentsViewModel(OrderReferenceCallBackId));
        }

        /// <summary>
        /// Acts only when the submitted flag turns false while the button is hidden. A true value,
        /// or a button that is already shown, leaves the button as it is.
        /// </summary>
        private void onValuesSubmittedChange(bool newValue)
        {
            if (!newValue && !ShowProceedButton)
            {
                ShowProceedButton = true;
            }
        }

        private async void OpenFeedback()
        {
            await MainViewModel.Navigation.NavigateTo(ScreenType.SubmitFeedback);
        }

        /// <summary>
        /// Receipt, label and CN22 downloads share the same pattern. They mark the screen busy,
        /// build a request header and fetch a token, decode the base64 Content, save it under the
        /// returned FileName, and open it in the file viewer. Any failure, including a null result
        /// or bad base64, is logged and clears IsBusy.
        /// </summary>
        private async void DownloadReceipt()
        {
            IsBusy = true;
            // The receipt is requested in the current Locale for the order's reference.
            var downloadReceiptInput = new DownloadReceiptInput()
            {
                LanguageCode = Locale,
                OrderReference = OrderReferenceCallBackId
            };
            try
            {
                var request = await MainViewModel.GetAppRequestHeader(downloadReceiptInput);
                string auth = await MainViewModel.GetAuthToken();
                var download = await Service.Service.SendReceiveService.DownloadReceipt(request, auth);
                var file = MainViewModel.StorageHelper.SaveFile(Convert.FromBase64String(download.Content),
                    download.FileName);
                await MainViewModel.Navigation.NavigateTo(
                    Helper.FileViewerHelper.OpenFile(OrderReferenceCallBackId, file));
                IsBusy = false;
            }
            catch (Exception e)
            {
                LoggingHelper.LogError(e);
                IsBusy = false;
            }
        }

        private async void PrintLabel()
        {
            IsBusy = true;
            try
            {
                // Unlike the receipt, the label request passes the bare reference string as the
                // header payload.
                var request = await MainViewModel.GetAppRequestHeader(OrderReferenceCallBackId);
                string auth = await MainViewModel.GetAuthToken();
                var download = await Service.Service.SendReceiveService.DownloadPrintLabel(request, auth);
                var file = MainViewModel.StorageHelper.SaveFile(Convert.FromBase64String(download.Content),
                    download.FileName);
                await MainViewModel.Navigation.NavigateTo(
                    Helper.FileViewerHelper.OpenFile(OrderReferenceCallBackId, file));
                IsBusy = false;
            }
            catch (Exception e)
            {
                LoggingHelper.LogError(e);
                IsBusy = false;
            }
        }

        private async void DownloadCN22()
        {
            IsBusy = true;
            try
            {
                // Keyed by OrderBarcode, which poll only sets once the order is paid. Before that
                // the barcode is null.
                var request = await MainViewModel.GetAppRequestHeader(OrderBarcode);
                string auth = await MainViewModel.GetAuthToken();
                var download = await Service.Service.SendReceiveService.DownloadCN22(request, auth);
                // A null download ends quietly with the busy flag cleared and no message shown.
                if (download == null)
                {
                    IsBusy = false;
                    return;
                }

                var file = MainViewModel.StorageHelper.SaveFile(Convert.FromBase64String(download.Content),
                    download.FileName);
                await MainViewModel.Navigation.NavigateTo(
                    Helper.FileViewerHelper.OpenFile(OrderReferenceCallBackId, file));
                IsBusy = false;
            }
            catch (Exception e)
            {
                LoggingHelper.LogError(e);
                IsBusy = false;
            }
        }

        private Command myOrdersCommand;

        public Command MyOrdersCommand
        {
            get => myOrdersCommand;
            set
            {
                if (Equals(myOrdersCommand, value)) return;
                myOrdersCommand = value;
                OnPropertyChanged(nameof(MyOrdersCommand));
            }
        }

        private Command viewFAQsCommand;

        public Command ViewFAQsCommand
        {
            get => viewFAQsCommand;
            set
            {
                if (Equals(viewFAQsCommand, value)) return;
                viewFAQsCommand = value;
                OnPropertyChanged(nameof(ViewFAQsCommand));
            }
        }

        private Command viewOrderCommand;

        public Command ViewOrderCommand
        {
            get => viewOrderCommand;
            set
            {
                if (Equals(viewOrderCommand, value)) return;
                viewOrderCommand = value;
                OnPropertyChanged(nameof(ViewOrderCommand));
            }
        }

        private Command printLabelCommand;

        public Command PrintLabelCommand
        {
            get => printLabelCommand;
            set
            {
                if (Equals(printLabelCommand, value)) return;
                printLabelCommand = value;
                OnPropertyChanged(nameof(PrintLabelCommand));
            }
        }

        private Command downloadCN22Command;

        public Command DownloadCN22Command
        {
            get => downloadCN22Command;
            set
            {
                if (Equals(downloadCN22Command, value)) return;
                downloadCN22Command = value;
                OnPropertyChanged(nameof(DownloadCN22Command));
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

        private Command scrollToTopCommand;

        /// <summary>
        /// Nothing in this class assigns this command. Until something else sets it, every
        /// scroll-to-top request in the wizard does nothing.
        /// </summary>
        public Command ScrollToTopCommand
        {
            get => scrollToTopCommand;
            set
            {
                if (Equals(scrollToTopCommand, value)) return;
                scrollToTopCommand = value;
                OnPropertyChanged(nameof(ScrollToTopCommand));
            }
        }

        private Command clearCommand;

        public Command ClearCommand
        {
            get => clearCommand;
            set
            {
                if (Equals(clearCommand, value)) return;
                clearCommand = value;
                OnPropertyChanged(nameof(ClearCommand));
            }
        }


        private Command feedbackCommand;

        public Command FeedbackCommand
        {
            get => feedbackCommand;
            set
            {
                if (Equals(feedbackCommand, value)) return;
                feedbackCommand = value;
                OnPropertyChanged(nameof(FeedbackCommand));
            }
        }


        private Command proceedCommand;

        public Command ProceedCommand
        {
            get => proceedCommand;
            set
            {
                if (Equals(proceedCommand, value)) return;
                proceedCommand = value;
                OnPropertyChanged(nameof(ProceedCommand));
            }
        }

        private bool canProceed;

        public bool CanProceed
        {
            get => canProceed;
            set
            {
                if (canProceed == value) return;
                canProceed = value;
                OnPropertyChanged(nameof(CanProceed));
            }
        }

        /// <summary>
        /// Resets only the child for the current stage. OrderDetails and BasketConfirmation are
        /// built before their stages are entered, so they are non-null when reached here. Payment
        /// and unknown stages clear nothing.
        /// </summary>
        public void Clear()
        {
            switch (CurrentStage)
            {
                case MetricAppFeatureSection.Addresses:
                    Addresses.Clear();
                    return;
                case MetricAppFeatureSection.Specification:
                    Specification.Clear();
                    return;
                case MetricAppFeatureSection.OrderDetails:
                    OrderDetails.Clear();
                    return;
                case MetricAppFeatureSection.BasketConfirmation:
                    BasketConfirmation.Clear();
                    return;
                case MetricAppFeatureSection.Payment:
                    return;
                default:
                    return;
            }
        }

        public async void Proceed()
        {
            // The starting stage is kept so that a new user activity group is recorded only when
            // the stage actually changed.
            var startStage = CurrentStage;
            switch (CurrentStage)
            {
                case MetricAppFeatureSection.Addresses:
                    // The addresses are handed to Specification before the stage moves, so the
                    // specification step can use them as soon as it is shown.
                    if (Addresses.CanProceedToNextStep())
                    {
                        Specification.OnAddressSet(Addresses);
                        ScrollToTopCommand?.Execute(null);
                        CurrentStage = MetricAppFeatureSection.Specification;
                    }
                    else
                    {
                        await MainViewModel.Navigation.ShowAlert(
                            MainViewModel.TranslationManager.GetTranslation("alert.invalid_form"),
                            MainViewModel.TranslationManager.GetTranslation("alert.invalid_form_body")
                            , MainViewModel.TranslationManager.GetTranslation("alert.ok"));
                    }

                    break;
                case MetricAppFeatureSection.Specification:
                    // The stage does not change here. Leaving Specification happens in
                    // selectServiceOption, which the specification calls through the command it
                    // was given.
                    Specification.Proceed(Addresses);
                    break;
                case MetricAppFeatureSection.OrderDetails:
                    if (OrderDetails.CanProceedToNextStep())
                    {
                        // A fresh basket is built from the current children each time, so edits
                        // made in earlier steps are reflected in its totals.
                        BasketConfirmation = new SendReceiveBasketConfirmationViewModel(Addresses, Specification, OrderDetails,
                            SelectedServiceOption);
                        ScrollToTopCommand?.Execute(null);
                        CurrentStage = MetricAppFeatureSection.BasketConfirmation;
                    }
                    else
                    {
                        await MainViewModel.Navigation.ShowAlert(
                            MainViewModel.TranslationManager.GetTranslation("alert.invalid_form"),
                            MainViewModel.TranslationManager.GetTranslation("alert.invalid_form_body")
                            , MainViewModel.TranslationManager.GetTranslation("alert.ok"));
                    }

                    break;
                case MetricAppFeatureSection.BasketConfirmation:
                    if (BasketConfirmation.CanProceedToNextStep())
                    {
                        // IsBusy stays true past this method for business users and is cleared
                        // when the polling loop ends. For other users it is cleared once the
                        // payment URL has been fetched.
                        IsBusy = true;
                        var order = GetOrder();
                        string orderId, auth = "";
                        if (IsExisting)
                        {
                            // The JSON round trip copies every property that
                            // SendReceiveOrderUpdate shares by name with the order, then the
                            // reference is added.
                            var orderUpdate =
                                JsonConvert.DeserializeObject<SendReceiveOrderUpdate>(JsonConvert.SerializeObject(order));
                            orderUpdate.OrderReference = ExistingOrderReference;
                            var request = await MainViewModel.GetAppRequestHeader(orderUpdate);
                            auth = await MainViewModel.GetAuthToken();
                            var res = await Service.Service.SendReceiveService.UpdateOrder(request, auth);
                            // If the update returns false, OrderReferenceCallBackId is left
                            // unchanged. When it is still empty, the else branch below just clears
                            // IsBusy and shows no message.
                            if (res)
                            {
                                OrderReferenceCallBackId = ExistingOrderReference;
                            }
                        }
                        else
                        {
                            var request = await MainViewModel.GetAppRequestHeader(order);
                            auth = await MainViewModel.GetAuthToken();
                            // The returned reference is stored as is. A null or empty value
                            // likewise stops the flow silently.
                            orderId = await Service.Service.SendReceiveService.CreateOrder(request, auth);
                            OrderReferenceCallBackId = orderId;
                        }
                        
                        if (!string.IsNullOrEmpty(OrderReferenceCallBackId))
                        {
                            Model.Platform.AppRequestHeaderContainer<OrderGetInput> request = await MainViewModel.GetAppRequestHeader(new OrderGetInput(OrderReferenceCallBackId, Locale));
                            auth = await MainViewModel.GetAuthToken();
                            // The fetched order feeds CreatedOrder, whose country codes and depot
                            // flag pick the instruction type further down.
                            var res = await Service.Service.SendReceiveService.GetOrder(request, auth);
                            CreatedOrder = res;
                            // Business users stay on the basket stage and go straight to polling
                            // for the order state. No payment URL is requested.
                            if (IsBusinessUser)
                            {
                                startPolling();
                            }
                            else
                            {
                                // orderId is reused here to hold the payment URL. The amount
                                // charged is BasketConfirmation.Total, the same value GetOrder
                                // puts in the invoice line's gross amount.
                                orderId = await Service.Service.PaymentService.GetPaymentURL(Locale, (int)ServiceType.SendAndReceive,
                                    OrderReferenceCallBackId,
                                    BasketConfirmation.Total, null, null, await MainViewModel.GetAuthToken(),
                                    await MainViewModel.GetScrambledDeviceID());
                                PaymentUrl = orderId;
                                IsBusy = false;
                                ScrollToTopCommand?.Execute(null);
                                CurrentStage = MetricAppFeatureSection.Payment;
                                // startPolling is async void and returns at its first await, so
                                // the lines below run while the loop keeps polling.
                                startPolling();
                            }

                            HasSubmittedOrder = true;
                            ProductType = (ProductType) order.ProductTypeId;
                            IsFromDepot = order.IsFromLorredexDepot;
                            // The negation of Addresses.IsDomesticAny(), as stored for the
                            // confirmation view.
                            RequiresCustomsInstructions = !Addresses.IsDomesticAny();
                            // Letter leaves InstructionType unchanged, and so does any product
                            // type not listed below.
                            switch (ProductType)
                            {
                                case ProductType.Letter:
                                    break;
                                case ProductType.Parcel:
                                    InstructionType = SendReceiveInstructionType.DomesticTransport;
                                    break;
                                case ProductType.Sea_Freight:
                                    InstructionType = SendReceiveInstructionType.Seafreight;
                                    break;
                                case ProductType.Air_Freight:
                                case ProductType.Express:
                                    InstructionType = SendReceiveInstructionType.Airfreight;
                                    break;
                                case ProductType.LetterInternational:
                                case ProductType.EMS:
                                case ProductType.UnassessablePackage:
                                case ProductType.DepotParcel:
                                case ProductType.LetterIntlTracked:
                                case ProductType.ParcelIntlTracked:
                                case ProductType.EMSTracked:
                                    // The checks run in order. A depot order going to "FO" is
                                    // DepotToFO even when it also starts in "FO". From "FO" to
                                    // "DK" gives FOIntlLetter, from "FO" to "FO" without a depot
                                    // gives FOLetter. Any other pair leaves InstructionType as it
                                    // was.
                                    if (CreatedOrder.IsFromLorredexDepot && CreatedOrder.ToCountryCode == "FO")
                                    {
                                        InstructionType = SendReceiveInstructionType.DepotToFO;
                                    }
                                    else if (CreatedOrder.FromCountryCode == "FO" && CreatedOrder.ToCountryCode != "FO")
                                    {
                                        InstructionType = SendReceiveInstructionType.FOIntlLetter;
                                    }
                                    else if (CreatedOrder.FromCountryCode == "FO" && CreatedOrder.ToCountryCode == "FO")
                                    {
                                        InstructionType = SendReceiveInstructionType.FOLetter;
                                    }

                                    break;
                            }
                        }
                        else
                        {
                            IsBusy = false;
                        }
                    }
                    else
                    {
                        await MainViewModel.Navigation.ShowAlert(
                            MainViewModel.TranslationManager.GetTranslation("send_receive.send_receive.terms_conditions_required"),
                            MainViewModel.TranslationManager.GetTranslation("send_receive.send_receive.terms_conditions_required_body")
                            , MainViewModel.TranslationManager.GetTranslation("alert.ok"));
                    }

                    break;
                case MetricAppFeatureSection.Payment:
                    ScrollToTopCommand?.Execute(null);
                    // This moves the stage by hand. poll also moves to PaymentConfirmation on its
                    // own once the order reads as paid.
                    CurrentStage = MetricAppFeatureSection.PaymentConfirmation;
                    break;
                default:
                    return;
            }

            // Raised again even when the stage did not change, so bound views re-read the step
            // values after any Proceed that reaches the end of the switch.
            OnPropertyChanged(nameof(CurrentStage));
            OnPropertyChanged(nameof(CurrentStep));
            OnPropertyChanged(nameof(StepTitle));
            if (startStage != CurrentStage)
            {
                MainViewModel.AddNewUserActivityGroup(AppFeature, AppFeatureSection);
            }
        }

        /// <summary>
        /// The specification invokes this with the chosen option. It replaces any earlier
        /// OrderDetails, so a new choice always starts the details step fresh.
        /// </summary>
        private void selectServiceOption(ServiceOptionViewModel option)
        {
            ShowProceedButton = true;
            SelectedServiceOption = option;
            HasWideIcon = option.IconPath.EndsWith("airmail_new.svg");
            // Records the option's English name, so the logged value does not depend on the
            // current locale.
            MainViewModel.RecordUserActivity("ServiceOptionSelect", "Button", UserActionType.Click, option.Name.EN);
            OrderDetails = new SendReceiveOrderDetailsViewModel(Addresses, Specification, SelectedServiceOption);
            ScrollToTopCommand?.Execute(null);
            // When no details are needed, the basket is built immediately and the OrderDetails
            // stage is skipped. NavigateBackwards repeats the same IsRequired check to return to
            // the right stage.
            if (OrderDetails.IsRequired())
            {
                CurrentStage = MetricAppFeatureSection.OrderDetails;
            } else
            {
                BasketConfirmation =
                    new SendReceiveBasketConfirmationViewModel(Addresses, Specification, OrderDetails, SelectedServiceOption);
                CurrentStage = MetricAppFeatureSection.BasketConfirmation;
            }
            OnPropertyChanged(nameof(CurrentStage));
            OnPropertyChanged(nameof(CurrentStep));
            OnPropertyChanged(nameof(StepTitle));
        }
        /// <summary>
        /// The loop polls once, then waits 5 seconds, and repeats until poll clears shouldPoll. So
        /// at least one request is always made, and the check can lag a change by up to 5 seconds.
        /// Leaving the screen from the payment page also clears the flag, so the loop runs until
        /// payment succeeds or fails, or the user leaves.
        /// </summary>
        private async void startPolling()
        {
            // Set before the first poll, so a flag cleared by an earlier loop or a back navigation
            // does not stop this new run.
            shouldPoll = true;
            do
            {
                try
                {
                    await poll();
                }
                catch (Exception e)
                {
                    LoggingHelper.LogError(e, "SendReceive.Poll");
                }
                // The delay also follows the poll that cleared the flag, so the loop ends about 5
                // seconds after payment succeeds or fails.
                await Task.Delay(5000);
            } while (shouldPoll);
            // This matters on the business path, where nothing else clears the busy flag once the
            // order is paid.
            IsBusy = false;
        }

        private bool shouldPoll;

        private async Task poll()
        {
            var request = await MainViewModel.GetAppRequestHeader(new OrderGetInput(OrderReferenceCallBackId, Locale));
            string auth = await MainViewModel.GetAuthToken();
            var res = await Service.Service.SendReceiveService.GetOrder(request, auth);
            // An exception thrown by the request header, token or GetOrder call is not caught
            // here. startPolling logs it and polls again.
            if (res == null)
            {
                // A missing order leaves shouldPoll set, so the loop asks again after the next
                // delay.
                return;
            }

            if (res.IsPaid)
            {
                // Polling stops first; the rest of this branch then fills the confirmation fields.
                // A null IsCDSFiled is read as false.
                shouldPoll = false;
                HasPaidOrder = true;
                IsCDSFiled = res.IsCDSFiled ?? false;
                OrderBarcode = res.Barcode;
                OrderReferenceOther = res.OrderReferenceOther;
                // Payment codes are fetched only for Postage and Parcel orders.
                if (res.ProductTypeId == (int)ProductType.Postage || res.ProductTypeId == (int)ProductType.Parcel)
                {
                    try
                    {
                        var codesRequest = await MainViewModel.GetAppRequestHeader(OrderReferenceCallBackId);
                        auth = await MainViewModel.GetAuthToken();
                        var codes = await Service.Service.SendReceiveService.GetPaymentCodes(codesRequest, auth);
                        // The collection is assigned before it is filled. If a later step throws,
                        // such as First on an empty item list or a null dimension, the codes added
                        // so far remain and the error is logged.
                        PaymentCodes = new ObservableCollection<PaymentCode>();
                        for (var i = 0; i < codes.Count; i++)
                        {
                            // Each code gets a 1-based Index, so three codes are numbered 1, 2 and
                            // 3. Every code shares the first item's dimensions and the
                            // specification's total weight as its limits.
                            PaymentCodes.Add(new PaymentCode()
                            {
                                Code = codes[i].Code,
                                ExpiryDate = codes[i].ExpiryDate,
                                Index = i + 1,
                                MaxLength = (decimal)Specification.Items.First().Length.Value,
                                MaxHeight = (decimal)Specification.Items.First().Height.Value,
                                MaxWidth = (decimal)Specification.Items.First().Width.Value,
                                WeightUnit = Specification.IsKg ? "kg" : "g",
                                MaxWeight = Specification.Weight.Value
                            });
                        }

                        // Raised again after the loop so views re-read the filled collection as a
                        // whole.
                        OnPropertyChanged(nameof(PaymentCodes));
                    }
                    catch (Exception e)
                    {
                        LoggingHelper.LogError(e);
                    }
                }
                // Reached whether or not the payment codes loaded, so a failed code fetch still
                // shows the confirmation.
                CurrentStage = MetricAppFeatureSection.PaymentConfirmation;
                IsBusy = false;
            }
            else if (res.AttemptedPaymentYN)
            {
                IsBusy = false;
                shouldPoll = false;
                PaymentFailed = true;
                await Service.Service.PaymentService.UpdatePaymentStatus(ServiceType.SendAndReceive, OrderReferenceCallBackId,
                    token: await MainViewModel.GetAuthToken());
                await MainViewModel.Navigation.ShowAlert(
                    MainViewModel.TranslationManager.GetTranslation("send_receive.send_receive.confirmation.payment_failed") + ": " + OrderReferenceCallBackId,
                    MainViewModel.TranslationManager.GetTranslation("send_receive.send_receive.confirmation.payment_failed_body")
                    , MainViewModel.TranslationManager.GetTranslation("alert.ok"));
                await MainViewModel.Navigation.NavigateBack();
            }
        }

        public async void NavigateBackwards()
        {
            // The activity group is recorded on the same terms as in Proceed.
            var startStage = CurrentStage;
            switch (CurrentStage)
            {
                case MetricAppFeatureSection.Addresses:
                    await MainViewModel.Navigation.NavigateBack();
                    return;
                case MetricAppFeatureSection.Specification:
                    CurrentStage = MetricAppFeatureSection.Addresses;
                    // Marks the specification as not submitted, so the user has to submit its
                    // values again before moving on.
                    Specification.ValuesSubmitted = false;
                    ShowProceedButton = true;
                    break;
                case MetricAppFeatureSection.OrderDetails:
                    CurrentStage = MetricAppFeatureSection.Specification;
                    // Dropped so that selectServiceOption builds a fresh one on the next pass.
                    OrderDetails = null;
                    break;
                case MetricAppFeatureSection.BasketConfirmation:
                    // Returns to the details step only when it was shown on the way in. A null
                    // OrderDetails counts as not required.
                    if (OrderDetails?.IsRequired() ?? false)
                    {
                        CurrentStage = MetricAppFeatureSection.OrderDetails;
                    }
                    else
                    {
                        CurrentStage = MetricAppFeatureSection.Specification;
                    }
                    BasketConfirmation = null;
                    break;
                case MetricAppFeatureSection.Payment:
                case MetricAppFeatureSection.PaymentConfirmation:
                    // Clearing the flag ends the polling loop after its current delay; the screen
                    // is then left.
                    shouldPoll = false;
                    await MainViewModel.Navigation.NavigateBack();
                    return;
                default:
                    return;
            }

            OnPropertyChanged(nameof(CurrentStage));
            OnPropertyChanged(nameof(CurrentStep));
            OnPropertyChanged(nameof(StepTitle));
            if (startStage != CurrentStage)
            {
                MainViewModel.AddNewUserActivityGroup(AppFeature, AppFeatureSection);
            }
        }

        private string orderReferenceCallBackId;

        /// <summary>
        /// Set by the basket step after the order is created or updated. It is read by the payment
        /// URL request, polling, the payment code fetch, the uploads and every download.
        /// </summary>
        public string OrderReferenceCallBackId
        {
            get => orderReferenceCallBackId;
            set
            {
                if (string.Equals(orderReferenceCallBackId, value)) return;
                orderReferenceCallBackId = value;
                OnPropertyChanged(nameof(OrderReferenceCallBackId));
            }
        }

        private ProductType productType;

        public ProductType ProductType
        {
            get => productType;
            set
            {
                if (productType == value) return;
                productType = value;
                OnPropertyChanged(nameof(ProductType));
            }
        }

        private bool isFromDepot;

        public bool IsFromDepot
        {
            get => isFromDepot;
            set
            {
                if (isFromDepot == value) return;
                isFromDepot = value;
                OnPropertyChanged(nameof(IsFromDepot));
            }
        }

        private bool requiresCustomsInstructions;

        public bool RequiresCustomsInstructions
        {
            get => requiresCustomsInstructions;
            set
            {
                if (requiresCustomsInstructions == value) return;
                requiresCustomsInstructions = value;
                OnPropertyChanged(nameof(RequiresCustomsInstructions));
            }
        }

        private bool hasCds;

        public bool HasCDS
        {
            get => hasCds;
            set
            {
                if (hasCds == value) return;
                hasCds = value;
                OnPropertyChanged(nameof(HasCDS));
            }
        }

        private SendReceiveInstructionType instructionType;

        public SendReceiveInstructionType InstructionType
        {
            get => instructionType;
            set
            {
                if (instructionType == value) return;
                instructionType = value;
                OnPropertyChanged(nameof(InstructionType));
            }
        }

        private bool isCDSFiled;

        public bool IsCDSFiled
        {
            get => isCDSFiled;
            set
            {
                if (isCDSFiled == value) return;
                isCDSFiled = value;
                OnPropertyChanged(nameof(IsCDSFiled));
            }
        }

        private string orderBarcode;

        public string OrderBarcode
        {
            get => orderBarcode;
            set
            {
                if (string.Equals(orderBarcode, value)) return;
                orderBarcode = value;
                OnPropertyChanged(nameof(OrderBarcode));
            }
        }

        private string orderReferenceOther;

        public string OrderReferenceOther
        {
            get => orderReferenceOther;
            set
            {
                if (string.Equals(orderReferenceOther, value)) return;
                orderReferenceOther = value;
                OnPropertyChanged(nameof(OrderReferenceOther));
            }
        }

        private bool paymentFailed;

        public bool PaymentFailed
        {
            get => paymentFailed;
            set
            {
                if (paymentFailed == value) return;
                paymentFailed = value;
                OnPropertyChanged(nameof(PaymentFailed));
            }
        }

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

        /// <summary>
        /// Called only from the basket step. It dereferences OrderDetails, SelectedServiceOption
        /// and BasketConfirmation, all of which exist by then.
        /// </summary>
        public SendReceiveOrder GetOrder()
        {
            SendReceiveOrder order = new SendReceiveOrder();
            order.OrderStateId = 2;
            // The estimate is only set when a ready-for-collection date is shown and filled. A
            // collection date plus MinDeliveryDays of 3 gives a date three days later.
            if (OrderDetails.ShowReadyForCollection && OrderDetails.CollectionDate != null)
            {
                order.EstimatedDeliveryDate = OrderDetails.CollectionDate.Value.AddDays(SelectedServiceOption.MinDeliveryDays);
            }

            if (SelectedServiceOption.ProductType == ProductType.Letter ||
                SelectedServiceOption.ProductType == ProductType.LetterInternational)
            {
                // Adds one letter per specification item, each carrying the same transport type.
                // The item itself is not read. An empty item list still yields one letter.
                order.Letters = new List<OrderLetter>();
                foreach (var item in Specification.Items)
                {
                    order.Letters.Add(new OrderLetter()
                    {
                        TransportTypeId = SelectedServiceOption.Key,
                        TransportTypeJson = JsonConvert.SerializeObject(SelectedServiceOption.ServiceOption),
                        TransportTypeName = SelectedServiceOption.Name.GetTranslation()
                    });
                }

                if (order.Letters.Count == 0)
                {
                    order.Letters.Add(new OrderLetter()
                    {
                        TransportTypeId = SelectedServiceOption.Key,
                        TransportTypeJson = JsonConvert.SerializeObject(SelectedServiceOption.ServiceOption),
                        TransportTypeName = SelectedServiceOption.Name.GetTranslation()
                    });
                }
            }
            else
            {
                // One parcel per item, copying its dimensions and index. An empty item list leaves
                // Parcels empty.
                order.Parcels = new List<Parcel>();
                foreach (var item in Specification.Items)
                {
                    order.Parcels.Add(new Parcel()
                    {
                        Length = item.Length,
                        Width = item.Width,
                        Height = item.Height,
                        ParcelNo = item.Index
                    });
                }
            }

            // A single invoice line. NetAmount is the option's cost minus its VAT cost, so a cost
            // of 100 with a VAT cost of 20 gives 80, while GrossAmount takes the basket total.
            order.InvoiceLines = new List<Model.Payment.SendReceiveInvoiceLine>()
            {
                new Model.Payment.SendReceiveInvoiceLine()
                {
                    SequenceNo = 0,
                    Quantity = (decimal)Specification.Quantity,
                    UnitPrice = SelectedServiceOption.Cost,
                    GrossAmount = BasketConfirmation.Total,
                    NetAmount = SelectedServiceOption.Cost - SelectedServiceOption.VATCost
                }
            };
            // Each child writes its own part in turn. A later FillOrder can overwrite a field set
            // by an earlier one, so BasketConfirmation has the last word before the language code
            // is set.
            order = Addresses.FillOrder(order);
            order = Specification.FillOrder(order);
            order = SelectedServiceOption.FillOrder(order);
            order = OrderDetails.FillOrder(order);
            order = BasketConfirmation.FillOrder(order);
            order.LanguageCode = MainViewModel.Locale;

            return order;
        }

        public override void OnStart()
        {
            onStart();
        }

        public override void OnResume()
        {
            onResume();
        }
    }
}
