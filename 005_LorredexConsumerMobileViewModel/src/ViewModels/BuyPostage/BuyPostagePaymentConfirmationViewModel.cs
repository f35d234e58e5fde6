/*
 * Loads an existing postage order and its confirmation by order reference when the screen is
 * built. It then shows the order's postage codes as a numbered list and offers two commands that
 * fetch the receipt or the CN22 document. The constructor stores the reference, wires the commands
 * and starts initialise without awaiting it. Bound views therefore see CreatedOrder,
 * PostageConfirmation, HasCN22 and PostageCodes arrive later through property-change
 * notifications. Both downloads follow one path: build a request header, call the service with an
 * auth token, decode the base64 content, save it to storage, then navigate to a file viewer for
 * the saved path, with IsBusy set for the duration.
 */
using System;
using Lorredex.Consumer.Mobile.Model.BuyPostage;
using Lorredex.Consumer.Mobile.Model.Enum.SendReceive;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Service.Service;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Extensions;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive;
using System.Collections.ObjectModel;
using Lorredex.Consumer.Mobile.Model.Platform;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.PaymentConfirmation;
using ScreenType = Lorredex.Consumer.Mobile.ViewModel.Enum.ScreenType;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.BuyPostage
{
    public class BuyPostagePaymentConfirmationViewModel : ScreenViewModel, IBuyPostagePaymentConfirmation
    {
        string callBackId;
        /// <summary>
        /// Holds the order reference given to the constructor. It is sent in the order and receipt
        /// requests and passed to FileViewerHelper.OpenFile by both downloads. The setter compares
        /// ordinally and notifies only on a real change.
        /// </summary>
        public string OrderReferenceCallbackId 
        { get { return callBackId; }
            set
            {
                if (string.Equals(callBackId, value, StringComparison.Ordinal)) return;
                callBackId = value;
                OnPropertyChanged(nameof(OrderReferenceCallbackId));
            }
        }
        
        bool hasCN22;
        /// <summary>
        /// True when the loaded order is international goods. It stays false until initialise
        /// completes both service calls, and stays false for good if loading throws.
        /// </summary>
        public  bool HasCN22 
        { get { return hasCN22; }
            set
            {
                if (hasCN22 == value) return;
                hasCN22 = value;
                OnPropertyChanged(nameof(HasCN22));
            
            }
        }

        Command downloadCN22Command;
        public Command DownloadCN22Command
        {
            get
            {
                return downloadCN22Command;
            }
            set
            {
                if (object.Equals(downloadCN22Command, value))
                    return;
                downloadCN22Command = value;
                OnPropertyChanged(nameof(DownloadCN22Command));
            }
        }
        
        ObservableCollection<PaymentCode> postageCodes;
        /// <summary>
        /// One entry per order detail line, built by initialise. It remains null until both service
        /// calls succeed.
        /// </summary>
        public ObservableCollection<PaymentCode> PostageCodes
        {
            get 
            {
                return postageCodes;
            }
            set
            {
                if (object.Equals(postageCodes, value))
                    return;
                postageCodes = value;
                OnPropertyChanged(nameof(PostageCodes));
            }
        }
        Command viewFAQsCommand;
        public Command ViewFAQsCommand
        {
            get
            {
                return viewFAQsCommand;
            }
            set
            {
                if (object.Equals(viewFAQsCommand, value))
                    return;

                viewFAQsCommand = value;
                OnPropertyChanged(nameof(ViewFAQsCommand));
            }
        }
        Command viewOrderCommand;
        public Command ViewOrderCommand
        {
            get
            {
                return viewOrderCommand;
            }
            set
            {
                if (object.Equals(viewOrderCommand, value))
                    return;

                viewOrderCommand = value;
                OnPropertyChanged(nameof(ViewOrderCommand));
            }
        }


        /// <summary>
        /// Identifies this screen and its metrics feature and section to the base class, and
        /// declares that the screen has no entry requirements.
        /// </summary>
        public override ScreenType ScreenType => ScreenType.BuyPostagePaymentConfirmation;

        public override MetricAppFeature AppFeature => MetricAppFeature.BuyPostage;

        public override MetricAppFeatureSection? AppFeatureSection
        {
            get { return MetricAppFeatureSection.PaymentConfirmation; }
        }

        public override Lorredex.Consumer.Mobile.Model.Enum.ScreenRequirements ScreenRequirements => Lorredex.Consumer.Mobile.Model.Enum.ScreenRequirements.NoRequirements;

        public BuyPostagePaymentConfirmationViewModel(string orderReference)
        {
            OrderReferenceCallbackId = orderReference;

            // The commands exist before initialise starts, so bindings have them at once, and they
            // can run before the order has loaded.
            ViewOrderCommand = new Command(DownloadReceipt);
            DownloadCN22Command = new Command(DownloadCN22);

            initialise();
        }

        /// <summary>
        /// This is async void, so an exception from either service call is caught and logged here.
        /// PostageCodes is left unset in that case.
        /// </summary>
        private async void initialise()
        {
            try
            {
                // The same input object serves both service calls, but a fresh header is requested
                // before each call rather than reused.
                var orderConfirmationInput = new BuyPostageGetInput(OrderReferenceCallbackId, new Guid());

                var appRequestHeader = await MainViewModel.GetAppRequestHeader(orderConfirmationInput);
                // GetAuthToken is awaited inside the argument list, so it runs only after the
                // header has been built.
                CreatedOrder = await Lorredex.Consumer.Mobile.Service.Service.BuyPostageService.GetOrder(appRequestHeader, await MainViewModel.GetAuthToken());

                appRequestHeader = await MainViewModel.GetAppRequestHeader(orderConfirmationInput);
                // If this second call throws, CreatedOrder is already set but HasCN22 and
                // PostageCodes are not.
                PostageConfirmation = await Lorredex.Consumer.Mobile.Service.Service.BuyPostageService.GetOrderConfirmation(appRequestHeader, await MainViewModel.GetAuthToken());

                HasCN22 = CreatedOrder.IsGoodsInternational;
                // The collection is assigned empty and then filled, so a bound list receives one
                // collection-changed event per item added rather than a single replacement.
                PostageCodes = new ObservableCollection<PaymentCode>();

                for (int i = 0; i < CreatedOrder.OrderDetail.Count; i++)
                {
                    var postageItem = CreatedOrder.OrderDetail[i];
                    PostageCodes.Add(new PaymentCode
                    {
                        Code = postageItem.PostageCode,
                        Index = i + 1,
                        SizeDescription = postageItem.SizeCategoryText,
                        WeightDescription = postageItem.WeightText
                    });
                }
            }
            catch (Exception ex)
            {
                LoggingHelper.LogError(ex, "BuyPostage.Initialise");
            }
        }

        /// <summary>
        /// Reads CreatedOrder inside the try block. If the command fires before the initial load
        /// finishes, the error is caught and IsBusy is cleared.
        /// </summary>
        private async void DownloadReceipt()
        {
            IsBusy = true;
            try
            {
                var downloadReceiptInput = new BuyPostageDownloadReceiptInput
                {
                    LanguageCode = this.Locale,
                    OrderReference = OrderReferenceCallbackId,
                    CreatorGuid = CreatedOrder.AnanymousUserGuid
                };
                var appRequestHeader = await MainViewModel.GetAppRequestHeader(downloadReceiptInput);
                var result = await Lorredex.Consumer.Mobile.Service.Service.BuyPostageService.DownloadReceipt(appRequestHeader, await MainViewModel.GetAuthToken());

                // The service returns the file as base64 text. The decoded bytes are saved under
                // the server-supplied file name, and the returned path is what the viewer opens.
                var path = MainViewModel.StorageHelper.SaveFile(System.Convert.FromBase64String(result.Content), result.FileName);

                await MainViewModel.Navigation.NavigateTo(FileViewerHelper.OpenFile(OrderReferenceCallbackId, path));

                // Busy is cleared only after navigation completes, so the indicator stays on while
                // the file viewer opens.
                IsBusy = false;
            }
            catch (Exception ex)
            {
                LoggingHelper.LogError(ex, "BuyPostage.DownloadReceipt");
                IsBusy = false;
            }
        }

        /// <summary>
        /// Follows the DownloadReceipt flow, but the request header is built from the loaded
        /// order's barcode instead of an input object. If CreatedOrder is still null, the exception
        /// is raised inside the try block, logged, and IsBusy is cleared.
        /// </summary>
        private async void DownloadCN22()
        {
            IsBusy = true;
            try
            {
                var appRequestHeader = await MainViewModel.GetAppRequestHeader(CreatedOrder.Barcode);
                var result = await Lorredex.Consumer.Mobile.Service.Service.BuyPostageService.DownloadCN22(appRequestHeader, await MainViewModel.GetAuthToken());

                var path = MainViewModel.StorageHelper.SaveFile(System.Convert.FromBase64String(result.Content), result.FileName);

                await MainViewModel.Navigation.NavigateTo(FileViewerHelper.OpenFile(OrderReferenceCallbackId, path));

                IsBusy = false;
            }
            catch (Exception ex)
            {
                LoggingHelper.LogError(ex, "SendReceive.DownloadReceipt");
                IsBusy = false;
            }
        }

        ExistingBuyPostageOrder createdOrder;
        /// <summary>
        /// Set by initialise from the first service call. Both download commands read it, one for
        /// the creator GUID and one for the barcode.
        /// </summary>
        public ExistingBuyPostageOrder CreatedOrder
        {
            get
            {
                return createdOrder;
            }
            set
            {
                if (object.Equals(createdOrder, value))
                    return;
                createdOrder = value;
                OnPropertyChanged(nameof(CreatedOrder));
            }
        }

        BuyPostageConfirmation postageConfirmation;
        /// <summary>
        /// Loaded second in initialise and exposed for binding. It stays null if either service
        /// call throws before it is assigned.
        /// </summary>
        public BuyPostageConfirmation PostageConfirmation
        {
            get
            {
                return postageConfirmation;
            }
            set
            {
                if (object.Equals(postageConfirmation, value))
                    return;
                postageConfirmation = value;
                OnPropertyChanged(nameof(PostageConfirmation));
            }
        }

        /// <summary>
        /// The three lifecycle overrides forward to the shared handleLocaleChange, onResume and
        /// onStart helpers without adding behaviour of their own.
        /// </summary>
        public override void HandleLocaleChange()
        {
            this.handleLocaleChange();
        }

        public override void OnResume()
        {
            this.onResume();
        }

        public override void OnStart()
        {
            this.onStart();
        }
    }
}
