/*
 * Backs the send-and-receive payment confirmation screen. Given an order reference, it fetches the
 * created order once at construction. It derives display flags and an instruction type from that
 * order, and for postage or parcel products it loads payment codes into a bindable collection. The
 * constructor sets OrderReferenceCallBackId before it starts initialise, because the order fetch,
 * payment codes, receipt and label requests are all keyed on it. The receipt, label and CN22
 * commands share one path: build a request header, call the send-receive service with a fresh auth
 * token, decode the Base64 content, save it to storage and navigate to a file viewer, with IsBusy
 * set around the work.
 */
using Lorredex.Consumer.Mobile.Model.Enum.SendReceive;
using Lorredex.Consumer.Mobile.Model.Platform;
using Lorredex.Consumer.Mobile.Model.SendReceive;
using Lorredex.Consumer.Mobile.Model.StaticContent;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Extensions;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Orders.UploadMissingDocuments;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.PaymentConfirmation;
using System;
using System.Linq;
using _Service = Lorredex.Consumer.Mobile.Service.Service;
using System.Collections.ObjectModel;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.Enum;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.PaymentConfirmation
{
    public class SendReceivePaymentConfirmationViewModel : ScreenViewModel, ISendReceivePaymentConfirmation
    {
        #region Base Setup

        /// <summary>
        /// These overrides identify the screen and its metrics feature and section, and declare
        /// that the screen has no entry requirements.
        /// </summary>
        public override ScreenType ScreenType => ScreenType.SendReceivePaymentConfirmation;
        public override MetricAppFeature AppFeature => MetricAppFeature.SendReceive;
        public override MetricAppFeatureSection? AppFeatureSection => MetricAppFeatureSection.PaymentConfirmation;
        public override ScreenRequirements ScreenRequirements => ScreenRequirements.NoRequirements;
        #endregion

        #region Properties

        /// <summary>
        /// Holds the order reference given to the constructor. The setter compares ordinally, so a
        /// value that differs only in case still counts as a change and raises notification.
        /// </summary>
        private string _orderReferenceCallBackId;
        public string OrderReferenceCallBackId
        {
            get { return _orderReferenceCallBackId; }
            set
            {
                if (string.Equals(_orderReferenceCallBackId, value, System.StringComparison.Ordinal))
                    return;

                _orderReferenceCallBackId = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Backing field for RequiresCustomsInstructions. Initialise sets it to true when the
        /// order's from and to country codes differ.
        /// </summary>
        private bool _intlNotDepot;
        public bool RequiresCustomsInstructions
        {
            get { return _intlNotDepot; }
            set 
            {
                if (_intlNotDepot == value)
                    return;

                _intlNotDepot = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Copied from the loaded order in initialise. A null IsCDSFiled on the order is read as
        /// false.
        /// </summary>
        private bool _isCDSFiled;
        public bool IsCDSFiled
        {
            get { return _isCDSFiled; }
            set
            {

                if (_isCDSFiled == value)
                    return;

                _isCDSFiled = value;
                OnPropertyChanged();
            }
        }

        private Command _downloadCN22Command;
        public Command DownloadCN22Command
        {
            get { return _downloadCN22Command; }
            set
            {
                if (Equals(_downloadCN22Command, value))
                    return;

                _downloadCN22Command = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Initialise binds this to UploadMissing, which opens the upload missing documents screen
        /// for this order reference.
        /// </summary>
        private Command _uploadMissingCommand;
        #region X x
        public Command UploadMissingCommand
        {
            #region get
            get { return _uploadMissingCommand; }
            #endregion
            #region set
            set
            {
                if (Equals(_uploadMissingCommand, value))
                    return;

                _uploadMissingCommand = value;
                OnPropertyChanged();
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// Initialise picks this from ProductType and, for several letter and parcel products, also
        /// from the depot flag and country codes. It keeps its default when no case matches.
        /// </summary>
        private SendReceiveInstructionType _instructionType;

        public SendReceiveInstructionType InstructionType
        {
            get { return _instructionType; }
            set
            {
                if (_instructionType == value)
                    return;

                _instructionType = value;
                OnPropertyChanged();
            }
        }



        /// <summary>
        /// Filled in initialise only for Postage and Parcel products, with one entry per code the
        /// service returns. It stays null for other products, or if the service call fails before
        /// the collection is created.
        /// </summary>
        private ObservableCollection<PaymentCode> _paymentCodes;
        public ObservableCollection<PaymentCode> PaymentCodes
        {
            get { return _paymentCodes; }
            set
            {
                if (Equals(_paymentCodes, value))
                    return;

                _paymentCodes = value;
                OnPropertyChanged();
            }
        }

        private Command _printLabelCommand;
        public Command PrintLabelCommand
        {
            get { return _printLabelCommand; }
            set
            {
                if (Equals(_printLabelCommand, value))
                    return;

                _printLabelCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The order returned by the service in initialise. ProductType, IsFromDepot, the customs
        /// flag and the instruction type are all derived from it, so it must be set before they
        /// are.
        /// </summary>
        private ExistingSendReceiveOrder _createdOrder;
        public ExistingSendReceiveOrder CreatedOrder
        {
            get { return _createdOrder; }
            set
            {
                if (Equals(_createdOrder, value))
                    return;

                _createdOrder = value;
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// Cast from the order's ProductTypeId. The switch at the end of initialise uses it to
        /// choose InstructionType.
        /// </summary>
        private ProductType _productType;
        public ProductType ProductType
        {
            get { return _productType; }
            set
            {
                if (_productType == value)
                    return;

                _productType = value;
                OnPropertyChanged();
            }
        }

        private bool _isFromDepot;
        public bool IsFromDepot
        {
            get { return _isFromDepot; }
            set
            {
                if (_isFromDepot == value)
                    return;

                _isFromDepot = value;
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// Created in the constructor only when links content for the SendReceive page is
        /// available.
        /// </summary>
        private Command _viewFAQsCommand;
        public Command ViewFAQsCommand
        {
            get { return _viewFAQsCommand; }
            set
            {
                if (Equals(_viewFAQsCommand, value))
                    return;

                _viewFAQsCommand = value;
                OnPropertyChanged();
            }
        }

        private Command _myOrdersCommand;
        public Command MyOrdersCommand
        {
            get { return _myOrdersCommand; }
            set
            {
                if (Equals(_myOrdersCommand, value))
                    return;

                _myOrdersCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Created only when the links content and its Item7Link entry are both present, so it can
        /// stay null.
        /// </summary>
        private Command _findPostOfficeCommand;
        public Command FindPostOfficeCommand
        {
            get { return _findPostOfficeCommand; }
            set
            {
                if (Equals(_findPostOfficeCommand, value))
                    return;

                _findPostOfficeCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Initialise binds this to DownloadReceipt once the order has loaded.
        /// </summary>
        private Command _viewOrderCommand;
        public Command ViewOrderCommand
        {
            get { return _viewOrderCommand; }
            set
            {
                if (Equals(_viewOrderCommand, value))
                    return;

                _viewOrderCommand = value;

                OnPropertyChanged();
            }
        }
        

        #endregion

        #region Constructor
        public SendReceivePaymentConfirmationViewModel(string orderReference)
        {
            OrderReferenceCallBackId = orderReference;

            // Static links for the SendReceive page. When this is null, ViewFAQsCommand and
            // FindPostOfficeCommand stay unset.
            var linksContent = MainViewModel.GetLinksForPage(StaticContentLinkType.SendReceive);

            // Created unconditionally, unlike the link-based commands below.
            MyOrdersCommand = new Command(async () => await MainViewModel.Navigation.NavigateTo(ScreenType.MyOrders));

            if (linksContent != null)
            {
                // The FAQ link is looked up here, but its URL is read with null-conditionals each
                // time the command runs, so a missing link passes a null URL instead of throwing
                // at this point.
                var faqLink = linksContent.GetLink(StaticContentExtensions.FAQ4Link);

                ViewFAQsCommand = new Command(() =>
                {
                    MainViewModel.Instance.OpenFAQLink(faqLink?.Content?.Link?.Url);
                });

                var postOfficeLink = linksContent.GetLink(StaticContentExtensions.Item7Link);

                if (postOfficeLink != null)
                {
                    FindPostOfficeCommand = new Command(() =>
                    {
                        MainViewModel.Instance.OpenExternalLink(postOfficeLink.Content.Link.Url);
                    });
                }

            }

            // Started without being awaited, so the constructor returns before the order and
            // payment codes arrive. Bound properties fill in as each one is set.
            initialise();
        }
        #endregion

        #region Methods

        private bool IsDomesticAny()
        {
            // Reads CreatedOrder, so it can only run after initialise has loaded the order. Two
            // equal codes mean a domestic order.
            return CreatedOrder.FromCountryCode == CreatedOrder.ToCountryCode;
        }

        private async void UploadMissing()
        {
            await MainViewModel.Navigation.NavigateTo(new UploadMissingDocumentsViewModel(OrderReferenceCallBackId));
        }
        private async void initialise()
        {
            // The order request carries the reference and the current locale.
            var request = await MainViewModel.GetAppRequestHeader(new OrderGetInput(OrderReferenceCallBackId, Locale));
            // Each service call awaits a fresh auth token from MainViewModel.
            CreatedOrder = await _Service.SendReceiveService.GetOrder(request, await MainViewModel.GetAuthToken());
            ProductType = (ProductType)CreatedOrder.ProductTypeId;
            IsFromDepot = CreatedOrder.IsFromLorredexDepot;
            // Customs instructions are required whenever the two country codes differ.
            RequiresCustomsInstructions = !IsDomesticAny();
            IsCDSFiled = CreatedOrder?.IsCDSFiled == null ? false : (bool)CreatedOrder?.IsCDSFiled;

            // Payment codes are fetched only for Postage and Parcel products. Every other product
            // skips straight to command setup.
            if (CreatedOrder.ProductTypeId == (int)ProductType.Postage || CreatedOrder.ProductTypeId == (int)ProductType.Parcel)
            {
                try
                {
                    // This header is keyed on the reference alone, unlike the order request, which
                    // also carries the locale.
                    var paymentCodesRequest = await MainViewModel.GetAppRequestHeader(OrderReferenceCallBackId);
                    var codes = await _Service.SendReceiveService.GetPaymentCodes(paymentCodesRequest, await MainViewModel.GetAuthToken());
                    // A new empty collection is assigned before any items are added, which
                    // replaces any earlier one.
                    PaymentCodes = new ObservableCollection<PaymentCode>();

                    // Index is one-based: with three codes, the entries get Index 1, 2 and 3.
                    for (int i = 0; i < codes.Count; i++)
                    {
                        // An order with no parcels is treated as a letter order. The size text
                        // comes from the first letter's transport type name, and no dimensions are
                        // set.
                        if (CreatedOrder.Parcels == null)
                        {
                            PaymentCodes.Add(new PaymentCode
                            {
                                Code = codes[i].Code,
                                ExpiryDate = codes[i].ExpiryDate,
                                Index = i + 1,
                                SizeDescription = CreatedOrder.Letters.First().TransportTypeName,
                                WeightUnit = "kg",
                                MaxWeight = CreatedOrder.Weight,
                            });
                        }
                        else
                        {
                            // For parcel orders, every code shows the first parcel's length,
                            // height and width, cast to decimal, together with the order's overall
                            // weight and a fixed "kg" unit.
                            PaymentCodes.Add(new PaymentCode
                            {
                                Code = codes[i].Code,
                                ExpiryDate = codes[i].ExpiryDate,
                                Index = i + 1,
                                MaxLength = (decimal)CreatedOrder.Parcels.First().Length,
                                MaxHeight = (decimal)CreatedOrder.Parcels.First().Height,
                                MaxWidth = (decimal)CreatedOrder.Parcels.First().Width,
                                WeightUnit = "kg",
                                MaxWeight = CreatedOrder.Weight
                            });
                        }
                    }

                    // Raised again after filling, since the setter's notification fired while the
                    // collection was still empty.
                    OnPropertyChanged(nameof(PaymentCodes));
                }
                catch(Exception ex)
                {
                    // A failure while loading codes is logged and swallowed, so the rest of
                    // initialise still runs and the commands are still created.
                    LoggingHelper.LogError(ex, "SendRecieve.Poll");
                }
            }

            // The commands are created only after the order has loaded, so they stay null until
            // then. DownloadCN22 in particular reads CreatedOrder.Barcode.
            ViewOrderCommand = new Command(DownloadReceipt);
            PrintLabelCommand = new Command(PrintLabel);
            DownloadCN22Command = new Command(DownloadCN22);
            UploadMissingCommand = new Command(UploadMissing);

            // Set instructions based on PT
            switch (ProductType)
            {
                case Model.Enum.SendReceive.ProductType.DomesticTransport: //DomesticTransport
                    InstructionType = SendReceiveInstructionType.DomesticTransport;
                    break;
                case Model.Enum.SendReceive.ProductType.Sea_Freight: //SEAFREIGHT
                    InstructionType = SendReceiveInstructionType.Seafreight;
                    break;
                // Both airmail label variants share the Airfreight instructions.
                case Model.Enum.SendReceive.ProductType.Intl_Airmail_Label_EMD_Cash:
                case Model.Enum.SendReceive.ProductType.Intl_Airmail_Label_EMD:
                    InstructionType = SendReceiveInstructionType.Airfreight;
                    break;
                case Model.Enum.SendReceive.ProductType.Intl_Express_Letter_EMD_Cash:
                case Model.Enum.SendReceive.ProductType.Intl_Airmail_Parcel_EMD:
                case Model.Enum.SendReceive.ProductType.Intl_Express_Letter_EMD:
                case Model.Enum.SendReceive.ProductType.Domestic_Airmail_Parcel:
                case Model.Enum.SendReceive.ProductType.Domestic_Express_Letter:
                case Model.Enum.SendReceive.ProductType.Intl_Airmail_Parcel_EMD_Cash:
                    // For these products the checks run in order. A depot order to "FO" gives
                    // DepotToFO; an order from "FO" to any other code gives FOIntlLetter; an order
                    // from "FO" to "FO" gives FOLetter. Any other route leaves InstructionType
                    // unchanged.
                    if (CreatedOrder.IsFromLorredexDepot && CreatedOrder.ToCountryCode == "FO")
                    {
                        InstructionType = SendReceiveInstructionType.DepotToFO;
                    }
                    else if(CreatedOrder.FromCountryCode == "FO" && CreatedOrder.ToCountryCode != "FO")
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
        #endregion

        #region Commands

        public override void HandleLocaleChange() => handleLocaleChange();

        public override void OnResume() => onResume();

        /// <summary>
        /// Nothing runs on start, because loading already begins in the constructor.
        /// </summary>
        public override void OnStart()
        {

        }

        /// <summary>
        /// Downloads the receipt. The request carries the locale and the order reference; the
        /// Base64 content is decoded, saved under the returned file name and opened in a file
        /// viewer.
        /// </summary>
        private async void DownloadReceipt()
        {
            IsBusy = true;

            
            var input = new DownloadReceiptInput
            {
                LanguageCode = Locale,
                OrderReference = OrderReferenceCallBackId
            };

            try
            {
                var request = await MainViewModel.GetAppRequestHeader(input);

                var response = await _Service.SendReceiveService.DownloadReceipt(request,await MainViewModel.GetAuthToken());
                string filePath = MainViewModel.StorageHelper.SaveFile(System.Convert.FromBase64String(response.Content), response.FileName);
                await MainViewModel.Navigation.NavigateTo(FileViewerHelper.OpenFile(OrderReferenceCallBackId, filePath));

                // IsBusy is cleared on both the success and the failure path, so an error does not
                // leave the screen busy.
                IsBusy = false;
            }
            catch (Exception ex)
            {
                LoggingHelper.LogError(ex, "SendReceive.DownloadReceipt");
                IsBusy = false;
            }

        }

        /// <summary>
        /// Follows the same flow as DownloadReceipt, except that the request header is built from
        /// the order reference alone.
        /// </summary>
        private async void PrintLabel()
        {
            IsBusy = true;

            try
            {
                var request = await MainViewModel.GetAppRequestHeader(OrderReferenceCallBackId);

                var response = await _Service.SendReceiveService.DownloadPrintLabel(request,await MainViewModel.GetAuthToken());
                string filePath = MainViewModel.StorageHelper.SaveFile(System.Convert.FromBase64String(response.Content), response.FileName);
                await MainViewModel.Navigation.NavigateTo(FileViewerHelper.OpenFile(OrderReferenceCallBackId, filePath));

                IsBusy = false;
            }
            catch (Exception ex)
            {
                LoggingHelper.LogError(ex, "SendReceive.PrintLabel");
                IsBusy = false;
            }
        }

        /// <summary>
        /// Keyed on the order's barcode rather than the reference, so it relies on CreatedOrder
        /// having loaded. The file viewer is still opened with the order reference.
        /// </summary>
        private async void DownloadCN22()
        {
            IsBusy = true;

            try
            {
                var request = await MainViewModel.GetAppRequestHeader(CreatedOrder.Barcode);

                var response = await _Service.SendReceiveService.DownloadCN22(request, await MainViewModel.GetAuthToken());
                string filePath = MainViewModel.StorageHelper.SaveFile(System.Convert.FromBase64String(response.Content), response.FileName);
                await MainViewModel.Navigation.NavigateTo(FileViewerHelper.OpenFile(OrderReferenceCallBackId, filePath));

                IsBusy = false;
            }
            catch (Exception ex)
            {
                // Any failure here, such as a null CreatedOrder or content that is not valid
                // Base64, is logged under its own tag and the busy flag is cleared.
                LoggingHelper.LogError(ex, "SendReceive.DownloadCN22");
                IsBusy = false;
            }
        }
        #endregion
    }
}
