/*
 * Loads one customs submission by its id and exposes its details, invoice lines, tariffs,
 * documents and computed totals as bindable properties for a detail screen. The constructor wires
 * the commands that do not depend on loaded data, then starts initialise without awaiting it.
 * initialise fetches the submission and then its invoice, and uses them to set the mutually
 * exclusive action states (documents needed, payment needed, paid, no action). Payment runs
 * through GenericPaymentViewModel, which is given paymentPoll and onPaymentSuccess as callbacks.
 * Upload, receipt, invoice and document viewing each call a CustomsService endpoint and share the
 * IsBusy flag and the CCSId and PONumber values set during loading.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Lorredex.Consumer.Mobile.Model.Customs;
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.Payment;
using Lorredex.Consumer.Mobile.Service.Service;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Extensions;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Shared;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Customs
{
    public class ViewCCSViewModel : ScreenViewModel
    {
        /// <summary>
        /// Fixed screen identity and metric tags: the screen is reported as the customs feature's
        /// detail section and declares no entry requirements.
        /// </summary>
        public override ScreenType ScreenType => ScreenType.ViewCCS;

        public override MetricAppFeature AppFeature => MetricAppFeature.Customs;
        public override MetricAppFeatureSection? AppFeatureSection => MetricAppFeatureSection.Detail;
        public override Model.Enum.ScreenRequirements ScreenRequirements => Model.Enum.ScreenRequirements.NoRequirements;

        /// <summary>
        /// Starts as true, so the details section shows before any toggle; no other code in this
        /// class writes it.
        /// </summary>
        private bool _isShowingDetails = true;
        
        /// <summary>
        /// ccsId selects the submission to load. requiresDocuments lets the caller force the
        /// documents-needed state, because initialise only ORs the server's missing-document flag
        /// into it and never clears it.
        /// </summary>
        public ViewCCSViewModel(int ccsId, bool requiresDocuments = false)
        {
            // RequirementsCommand is only created when the customs static-content page exists and
            // has the Item1Link entry; otherwise it stays null.
            var page = MainViewModel.GetLinksForPage(StaticContentLinkType.Customs);
            var documentRequirementLink = page?.GetLink(StaticContentExtensions.Item1Link);
            if (documentRequirementLink != null)
            {
                RequirementsCommand = new Command(() => MainViewModel.Instance.OpenExternalLink(documentRequirementLink.Content.Link.Url));
            }
            
            ViewDocumentCommand = new Command<CCSDocument>(viewDocument);
            
            // Set before initialise runs so that the OR with the server flag keeps a
            // caller-supplied true.
            RequiresDocuments = requiresDocuments;
            // initialise is async void, so the constructor returns while loading is still under
            // way; bound properties fill in through change notifications as the awaits complete.
            initialise(ccsId);
        }

        /// <summary>
        /// Each setter below returns early when the value is unchanged, so OnPropertyChanged fires
        /// only on a real change.
        /// </summary>
        public bool IsShowingDetails
        {
            get => _isShowingDetails;
            set
            {
                if (_isShowingDetails == value) return;
                _isShowingDetails = value;
                OnPropertyChanged(nameof(IsShowingDetails));
            }
        }

        private bool _requiresPayment;
        /// <summary>
        /// Set only in initialise, and only when documents are not required; it then becomes true
        /// when the fetched invoice total is above zero.
        /// </summary>
        public bool RequiresPayment
        {
            get => _requiresPayment;
            set
            {
                if (_requiresPayment == value) return;
                _requiresPayment = value;
                OnPropertyChanged(nameof(RequiresPayment));
            }
        }

        private Command _payCommand;
        /// <summary>
        /// Assigned only after the submission and invoice load successfully, so it stays null if
        /// initialise fails.
        /// </summary>
        public Command PayCommand
        {
            get => _payCommand;
            set
            {
                if (Equals(_payCommand, value)) return;
                _payCommand = value;
                OnPropertyChanged(nameof(PayCommand));
            }
        }

        private bool _requiresDocuments;
        public bool RequiresDocuments
        {
            get => _requiresDocuments;
            set
            {
                if (_requiresDocuments == value) return;
                _requiresDocuments = value;
                OnPropertyChanged(nameof(RequiresDocuments));
            }
        }

        
        private Command _requirementsCommand;
        public Command RequirementsCommand
        {
            get => _requirementsCommand;
            set
            {
                if (Equals(_requirementsCommand, value)) return;
                _requirementsCommand = value;
                OnPropertyChanged(nameof(RequirementsCommand));
            }
        }

        private Command _uploadCommand;
        public Command UploadCommand
        {
            get => _uploadCommand;
            set
            {
                if (Equals(_uploadCommand, value)) return;
                _uploadCommand = value;
                OnPropertyChanged(nameof(UploadCommand));
            }
        }

        private bool _isPaid;
        /// <summary>
        /// True when nothing is owed and the submission has at least one invoice line; see the
        /// decision in initialise.
        /// </summary>
        public bool IsPaid
        {
            get => _isPaid;
            set
            {
                if (_isPaid == value) return;
                _isPaid = value;
                OnPropertyChanged(nameof(IsPaid));
            }
        }
        
        private Command _invoiceCommand;
        public Command InvoiceCommand
        {
            get => _invoiceCommand;
            set
            {
                if (Equals(_invoiceCommand, value)) return;
                _invoiceCommand = value;
                OnPropertyChanged(nameof(InvoiceCommand));
            }
        }
        
        private Command _receiptCommand;
        public Command ReceiptCommand
        {
            get => _receiptCommand;
            set
            {
                if (Equals(_receiptCommand, value)) return;
                _receiptCommand = value;
                OnPropertyChanged(nameof(ReceiptCommand));
            }
        }

        private bool _noActionRequired;
        /// <summary>
        /// True only when documents, payment and paid are all false, so at most one of the four
        /// states is set after loading.
        /// </summary>
        public bool NoActionRequired
        {
            get => _noActionRequired;
            set
            {
                if (_noActionRequired == value) return;
                _noActionRequired = value;
                OnPropertyChanged(nameof(NoActionRequired));
            }
        }

        /// <summary>
        /// Loads the submission, then the invoice for that submission's id and PO number, fills all
        /// display properties, and then derives the action state. Any exception in that chain is
        /// logged and leaves the display properties at their previous values.
        /// </summary>
        private async void initialise(int ccsId)
        {
            // Stored first, so CCSId is already available to later callbacks even if the fetch
            // below fails.
            CCSId = ccsId;
            
            var submissionRequest = new GetCCSSubmissionInput
            {
                CCSId = ccsId,
                LanguageCode = Locale
            };

            IsBusy = true;

            try
            {
                // The request header is built around the input object and a token is fetched
                // separately; every service call in this class follows the same header-then-token
                // pattern.
                var request = await MainViewModel.GetAppRequestHeader(submissionRequest);
                var token = await MainViewModel.GetAuthToken();

                var submissionTask = Service.Service.CustomsService.GetCCSSubmission(request, token);
                var submission = await submissionTask;

                // The invoice is looked up with values from the returned submission rather than
                // the constructor argument, so it cannot be requested until the submission has
                // arrived.
                var invoiceRequest =
                    await MainViewModel.GetAppRequestHeader(new CCSInvoiceGet
                    {
                        CCSId = submission.CCSId,
                        PONumber = submission.WisePONumber
                    });

                // A fresh token is requested for the second call rather than reusing the first
                // one.
                token = await MainViewModel.GetAuthToken();
                var invoice = await Service.Service.CustomsService.GetCCSInvoice(invoiceRequest, token);
                
                // OR keeps a requiresDocuments value passed to the constructor; a null server flag
                // counts as false.
                RequiresDocuments = RequiresDocuments || submission.IsDocumentMissing.GetValueOrDefault();

                Date = submission.CreateDateTime;
                Amount = submission.CustomsAmount.HasValue
                    ? (decimal?) submission.CustomsAmount.Value
                    : null;
                Colli = submission.NumberOfColli;
                PONumber = submission.WisePONumber;
                SenderName = submission.SenderName;
                SenderCountry = submission.SenderCountry;
                ReceiverName = submission.ReceiverName;
                ReceiverAddress = submission.ReceiverAddress;
                ReceiverPostcode = submission.ReceiverPostcode;
                ReceiverVTAL = submission.ReceiverVTAL;
                // InvoiceLines, Tariffs and Documents are wrapped in new ObservableCollections,
                // and their setters also raise the matching Has... flags.
                InvoiceLines = new ObservableCollection<CCSInvoiceLine>(submission.InvoiceLines);
                Tariffs = new ObservableCollection<CCSTariff>(submission.TariffList);
                // Null gross or net amounts count as 0. For example, lines with gross 120 and net
                // 100, and gross 60 and net 50, give TotalGross 180, TotalNet 150 and VATAmount
                // 30.
                var grossAmount = InvoiceLines.Sum(line => line.GrossAmount.GetValueOrDefault());
                var netAmount = InvoiceLines.Sum(line => line.NetAmount.GetValueOrDefault());
                var vatEstimate = grossAmount - netAmount;
                TotalGross = grossAmount;
                TotalNet = netAmount;
                VATAmount = vatEstimate;
                Documents = new ObservableCollection<CCSDocument>(submission.DocumentList);

                // When documents are required, RequiresPayment and IsPaid are left false, so the
                // documents state takes precedence over payment.
                if (!RequiresDocuments)
                {
                    // A null invoice or a null total is treated as 0, which means nothing is owed.
                    RequiresPayment = (invoice?.TotalAmount ?? 0) > 0;
                    // Paid is inferred rather than read from the server: no amount owed plus at
                    // least one invoice line. With a total of 0 and no lines, both flags stay
                    // false and NoActionRequired becomes true.
                    IsPaid = !RequiresPayment && InvoiceLines.Count > 0;
                }

                if (!RequiresDocuments && !RequiresPayment && !IsPaid)
                {
                    NoActionRequired = true;
                }

                // The closure captures submission, so the payment uses the id and PO number from
                // loading. It re-fetches the invoice at tap time so that the amount sent is
                // current rather than the one read during loading.
                PayCommand = new Command(async () =>
                {
                    var invoiceReq =
                        await MainViewModel.GetAppRequestHeader(new CCSInvoiceGet
                        {
                            CCSId = submission.CCSId,
                            PONumber = submission.WisePONumber
                        });

                    var invoiceLocal = await MainViewModel.GetAuthToken();
                    var invoiceRes = await Service.Service.CustomsService.GetCCSInvoice(invoiceReq, invoiceLocal);

                    // Only the payment URL request and the navigation are inside this try; the
                    // invoice re-fetch above runs before it.
                    try
                    {
                        // The amount is the re-fetched TotalAmount cast to decimal. The customs
                        // service type and the CCS id as a string identify the order, and the call
                        // also takes the auth token and the scrambled device id.
                        var paymentURLResponse = await Service.Service.PaymentService.GetPaymentURL(Locale,
                            (int?) ServiceType.Customs, submission.CCSId.ToString(), (decimal) invoiceRes.TotalAmount,
                            null, null, await MainViewModel.GetAuthToken(), await MainViewModel.GetScrambledDeviceID());

                        // The payment screen receives paymentPoll to check the payment status and
                        // onPaymentSuccess to run after a successful payment.
                        var paymentModel = new GenericPaymentViewModel("my_activity.my_activity.customs_payment_title",
                            paymentURLResponse, paymentPoll, onPaymentSuccess);
                        
                        await MainViewModel.Navigation.NavigateTo(paymentModel);
                    }
                    catch (Exception e)
                    {
                        LoggingHelper.LogError(e, "MyActivity.CustomsPay");
                    }
                    
                });
            }
            catch (Exception e)
            {
                // Only logging and clearing busy happen here. The commands below are still
                // created, so upload and downloads stay available after a failed load.
                LoggingHelper.LogError(e, "ViewCCSViewModel.Initialise");
                IsBusy = false;
            }
            
            // These three commands use only CCSId, PONumber and Documents, and they are created on
            // both the success and the failure path.
            UploadCommand = new Command(uploadFile);
            ReceiptCommand = new Command(DownloadReceipt);
            InvoiceCommand = new Command(DownloadInvoice);
            
            IsBusy = false;
        }
        
        /// <summary>
        /// Lets the user pick a file, sends it as Base64 keyed by CCSId, and appends the returned
        /// document to the list. This method does not set IsBusy.
        /// </summary>
        private async void uploadFile()
        {
            var file = await MainViewModel.StorageHelper.PickFile();
            
            // A null result means no file was picked, so nothing is sent and no alert is shown.
            if (file == null)
                return;

            byte[] data = null;
            
            // The whole picked stream is buffered in memory before encoding, so the request body
            // holds the full file as a Base64 string.
            using (var ms = new MemoryStream())
            {
                file.Stream.CopyTo(ms);
                data = ms.ToArray();
            }
            
            var input = new CCSUploadInput
            {
                DocumentData = Convert.ToBase64String(data),
                FileName = file.FileName,
                OrderId = CCSId.ToString(),
                ServiceType = ServiceType.Customs
            };

            var request = await MainViewModel.GetAppRequestHeader(input);
            var token = await MainViewModel.GetAuthToken();
            var upload = await Service.Service.CustomsService.UploadCCSDocument(request, token);

            // A null response is the only failure signal checked here; it shows the failed alert
            // instead of the success alert.
            if (upload != null)
            {
                // The existing collection is modified in place, so the Documents setter does not
                // run and HasDocuments has to be raised by hand.
                Documents.Add(upload);
                OnPropertyChanged(nameof(HasDocuments));
                await MainViewModel.Navigation.ShowAlertTranslated(
                    "view_ccs_submission.upload_success",
                    "view_ccs_submission.upload_success_body"
                );
            }
            else
            {
                await MainViewModel.Navigation.ShowAlertTranslated(
                    "view_ccs_submission.upload_failed",
                    "view_ccs_submission.upload_failed_body"
                );
            }
        }

        /// <summary>
        /// Status callback for the payment screen, based on the receipt for CCSId. It returns true
        /// when paid, false when there is no header or no attempt, and null when there is no
        /// receipt or after a status update is requested.
        /// </summary>
        private async Task<bool?> paymentPoll()
        {
            var ccsId = CCSId.ToString();
            var token = await MainViewModel.GetAuthToken();
            var paymentResult = await Service.Service.CustomsService.GetReceipt(ccsId, token);

            if (paymentResult == null)
            {
                return null;
            }

            // A receipt without a payment request header counts as not paid.
            if (paymentResult.PaymentRequestHeader == null)
            {
                return false;
            }

            // IsPaidButUpdateFailed also counts as success. Both flags are checked before
            // AttemptedPaymentYN, so a header that is both attempted and paid returns true without
            // calling UpdatePaymentStatus.
            if (paymentResult.PaymentRequestHeader.IsPaid.GetValueOrDefault()
                || paymentResult.PaymentRequestHeader.IsPaidButUpdateFailed.GetValueOrDefault())
            {
                return true;
            }

            // An attempted but unconfirmed payment asks PaymentService to update the status for
            // this CCS id, then returns null instead of a result.
            if (paymentResult.PaymentRequestHeader.AttemptedPaymentYN)
            {
                var id = CCSId.ToString();
                token = await MainViewModel.GetAuthToken();
                await Service.Service.PaymentService.UpdatePaymentStatus(ServiceType.Customs, id, token, false);
                return null;
            }

            return false;
        }

        /// <summary>
        /// Passed to GenericPaymentViewModel and run after a successful payment; it opens the
        /// customs confirmation screen for this CCSId and PONumber.
        /// </summary>
        private async Task onPaymentSuccess()
        {
            await MainViewModel.Navigation.NavigateTo(new CustomsPaymentConfirmationViewModel(CCSId, PONumber));
        }

        /// <summary>
        /// Fetches the receipt for CCSId, decodes the Base64 content, saves it under the
        /// server-supplied file name, and opens it. IsBusy is cleared on both the success and the
        /// exception path.
        /// </summary>
        private async void DownloadReceipt()
        {
            IsBusy = true;

            try
            {
                var ccsId = CCSId.ToString();
                var locale = Locale;
                var token = await MainViewModel.GetAuthToken();
                // The arguments are passed exactly as written: the customs service type as an int,
                // the id string, a single-space string, the locale and the token.
                var receipt = await Service.Service.CustomsService.DownloadReceiptWEB((int) ServiceType.Customs, ccsId, " ", locale, token);
                var filePath = MainViewModel.StorageHelper.SaveFile(Convert.FromBase64String(receipt.Content), receipt.FileName);

                // The saved file is opened through FileViewerHelper with PONumber as its first
                // argument.
                await MainViewModel.Navigation.NavigateTo(FileViewerHelper.OpenFile(PONumber, filePath));
                IsBusy = false;
            }
            catch (Exception e)
            {
                LoggingHelper.LogError(e, "Customs.DownloadReceipt");
                IsBusy = false;
            }
        }
        
        /// <summary>
        /// Requests the invoice file by PONumber rather than CCSId, so it depends on initialise
        /// having set PONumber. The file is then saved and opened in the same way as the receipt.
        /// </summary>
        private async void DownloadInvoice()
        {
            IsBusy = true;
            
            try
            {
                var requestData = new DownloadInvoiceInput
                {
                    InvoiceOrPONumber = PONumber,
                    PaymentType = (int)ServiceType.Customs
                };
                
                var request = await MainViewModel.GetAppRequestHeader(requestData);
                var token = await MainViewModel.GetAuthToken();
                var download = await Service.Service.CustomsService.DownloadInvoice(request, token);
                // The Content is Base64; if it is not valid Base64, Convert throws, and the
                // exception is logged and busy is cleared in the catch below.
                var filePath = MainViewModel.StorageHelper.SaveFile(Convert.FromBase64String(download.Content),
                    download.FileName);

                await MainViewModel.Navigation.NavigateTo(FileViewerHelper.OpenFile(PONumber, filePath));
                IsBusy = false;
            }
            catch (Exception e)
            {
                LoggingHelper.LogError(e, "Customs.DownloadReceipt");
                IsBusy = false;
            }
        }
        
        private int _ccsId;
        /// <summary>
        /// Set at the start of initialise and used as the key for upload, receipt lookup, payment
        /// and confirmation.
        /// </summary>
        public int CCSId
        {
            get => _ccsId;
            set
            {
                if (_ccsId == value) return;
                _ccsId = value;
                OnPropertyChanged(nameof(CCSId));
            }
        }
        
        private string _date;
        public string Date
        {
            get => _date;
            set
            {
                if (string.Equals(_date, value, StringComparison.Ordinal)) return;
                _date = value;
                OnPropertyChanged(nameof(Date));
            }
        }
        
        private decimal? _amount;
        public decimal? Amount
        {
            get => _amount;
            set
            {
                if (Nullable.Equals(_amount, value)) return;
                _amount = value;
                OnPropertyChanged(nameof(Amount));
            }
        }
        
        private int _colli;
        public int Colli
        {
            get => _colli;
            set
            {
                if (_colli == value) return;
                _colli = value;
                OnPropertyChanged(nameof(Colli));
            }
        }
        
        /// <summary>
        /// Filled from the submission's WisePONumber; the invoice download and the file viewer
        /// titles depend on it.
        /// </summary>
        private string _poNumber;
        public string PONumber
        {
            get => _poNumber;
            set
            {
                if (string.Equals(_poNumber, value, StringComparison.Ordinal)) return;
                _poNumber = value;
                OnPropertyChanged(nameof(PONumber));
            }
        }
        
        private string _senderName;
        public string SenderName
        {
            get => _senderName;
            set
            {
                if (string.Equals(_senderName, value, StringComparison.Ordinal)) return;
                _senderName = value;
                OnPropertyChanged(nameof(SenderName));
            }
        }
        
        private string _senderCountry;
        public string SenderCountry
        {
            get => _senderCountry;
            set
            {
                if (string.Equals(_senderCountry, value, StringComparison.Ordinal)) return;
                _senderCountry = value;
                OnPropertyChanged(nameof(SenderCountry));
            }
        }
        
        private string _receiverName;
        public string ReceiverName
        {
            get => _receiverName;
            set
            {
                if (string.Equals(_receiverName, value, StringComparison.Ordinal)) return;
                _receiverName = value;
                OnPropertyChanged(nameof(ReceiverName));
            }
        }
        
        private string _receiverAddress;
        public string ReceiverAddress
        {
            get => _receiverAddress;
            set
            {
                if (string.Equals(_receiverAddress, value, StringComparison.Ordinal)) return;
                _receiverAddress = value;
                OnPropertyChanged(nameof(ReceiverAddress));
            }
        }
        
        private string _receiverPostcode;
        public string ReceiverPostcode
        {
            get => _receiverPostcode;
            set
            {
                if (string.Equals(_receiverPostcode, value, StringComparison.Ordinal)) return;
                _receiverPostcode = value;
                OnPropertyChanged(nameof(ReceiverPostcode));
            }
        }
        
        private int? _receiverVTAL;
        /// <summary>
        /// Compared with Nullable.Equals, so a change from null to a value or back also raises a
        /// notification.
        /// </summary>
        public int? ReceiverVTAL
        {
            get => _receiverVTAL;
            set
            {
                if (Nullable.Equals(_receiverVTAL, value)) return;
                _receiverVTAL = value;
                OnPropertyChanged(nameof(ReceiverVTAL));
            }
        }
        
        private ObservableCollection<CCSInvoiceLine> _invoiceLines;
        /// <summary>
        /// Raises HasInvoiceLines before InvoiceLines because the Has... property is computed and
        /// is not refreshed by its own notification.
        /// </summary>
        public ObservableCollection<CCSInvoiceLine> InvoiceLines
        {
            get => _invoiceLines;
            set
            {
                if (Equals(_invoiceLines, value)) return;
                _invoiceLines = value;
                OnPropertyChanged(nameof(HasInvoiceLines));
                OnPropertyChanged(nameof(InvoiceLines));
            }
        }
        
        /// <summary>
        /// Treats a null collection as empty, so it reads false before loading finishes or after a
        /// failed load.
        /// </summary>
        public bool HasInvoiceLines => (InvoiceLines?.Count ?? 0) > 0;
        
        private ObservableCollection<CCSTariff> _tariffs;
        public ObservableCollection<CCSTariff> Tariffs
        {
            get => _tariffs;
            set
            {
                if (Equals(_tariffs, value)) return;
                _tariffs = value;
                OnPropertyChanged(nameof(HasTariffs));
                OnPropertyChanged(nameof(Tariffs));
            }
        }
        
        /// <summary>
        /// Like HasInvoiceLines, it is false for a null or empty Tariffs collection.
        /// </summary>
        public bool HasTariffs => (Tariffs?.Count ?? 0) > 0;
        
        private decimal _totalGross;
        public decimal TotalGross
        {
            get => _totalGross;
            set
            {
                if (Equals(_totalGross, value)) return;
                _totalGross = value;
                OnPropertyChanged(nameof(TotalGross));
            }
        }
        
        private decimal _totalNet;
        public decimal TotalNet
        {
            get => _totalNet;
            set
            {
                if (Equals(_totalNet, value)) return;
                _totalNet = value;
                OnPropertyChanged(nameof(TotalNet));
            }
        }
        
        private decimal _vatTotal;
        /// <summary>
        /// Holds gross minus net from the invoice lines, not a tax figure returned by the server.
        /// </summary>
        public decimal VATAmount
        {
            get => _vatTotal;
            set
            {
                if (Equals(_vatTotal, value)) return;
                _vatTotal = value;
                OnPropertyChanged(nameof(VATAmount));
            }
        }
        
        private ObservableCollection<CCSDocument> _documents;
        public ObservableCollection<CCSDocument> Documents
        {
            get => _documents;
            set
            {
                if (Equals(_documents, value)) return;
                _documents = value;
                // Uploads add to the existing collection rather than replacing it, so the upload
                // raises HasDocuments itself.
                OnPropertyChanged(nameof(HasDocuments));
                OnPropertyChanged(nameof(Documents));
            }
        }
        
        /// <summary>
        /// Computed on every read; it is notified by the Documents setter and by uploadFile after
        /// an append.
        /// </summary>
        public bool HasDocuments => (Documents?.Count ?? 0) > 0;
        
        private Command<CCSDocument> _viewDocumentCommand;
        public Command<CCSDocument> ViewDocumentCommand
        {
            get => _viewDocumentCommand;
            set
            {
                if (Equals(_viewDocumentCommand, value)) return;
                _viewDocumentCommand = value;
                OnPropertyChanged(nameof(ViewDocumentCommand));
            }
        }

        /// <summary>
        /// Downloads one document by its DocumentId and opens it under the document's own file
        /// name.
        /// </summary>
        private async void viewDocument(CCSDocument document)
        {
            IsBusy = true;
            
            var downloadDocument = new CCSDocumentDownload()
            {
                DocumentId = document.DocumentId,
                ServiceType = (int) ServiceType.Customs
            };
            
            try
            {
                var request = await MainViewModel.GetAppRequestHeader(downloadDocument);
                var token = await MainViewModel.GetAuthToken();
                var download = await Service.Service.CustomsService.DownloadDocument(request, token);

                // An empty or null response only clears busy and returns, without showing an
                // alert.
                if (string.IsNullOrEmpty(download))
                {
                    IsBusy = false;
                    return;
                }

                // The decoded bytes are saved under the document's Filename, and the same name is
                // passed to the viewer.
                var filePath = MainViewModel.StorageHelper.SaveFile(Convert.FromBase64String(download), document.Filename);
                await MainViewModel.Navigation.NavigateTo(FileViewerHelper.OpenFile(document.Filename, filePath));
                IsBusy = false;
            }
            catch (Exception e)
            {
                LoggingHelper.LogError(e, "ViewCCSDocument");
                IsBusy = false;
            }
        }

        /// <summary>
        /// The three lifecycle overrides below forward to base-class helpers with lowercase names
        /// and add no logic specific to this screen.
        /// </summary>
        public override void HandleLocaleChange()
        {
            handleLocaleChange();
        }

        public override void OnResume()
        {
            onResume();
        }

        public override void OnStart()
        {
            onStart();
        }
    }
}
