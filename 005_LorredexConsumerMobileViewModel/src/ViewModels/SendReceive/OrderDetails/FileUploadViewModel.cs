// ReSharper disable InconsistentNaming


namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.OrderDetails
{
    using Extensions;
    using Model;
    using Model.Platform;
    using Model.SendReceive;
    using Service.Service;
    using Base;
    using System;
    using System.CodeDom;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// Collects invoice files picked for an order, keeping local add and remove lists until
    /// SyncInvoices sends them to the send/receive service with the order reference.
    /// </summary>
    public class FileUploadViewModel : BaseViewModel
    {

        public Action OnInvoiceUpload
        {
            get { return onInvoiceUpload; }
            set
            {
                // Equals on delegates compares target and method, so assigning an equivalent
                // handler raises no change notification.
                if (Equals(onInvoiceUpload, value))
                {
                    return;
                }

                onInvoiceUpload = value;
                OnPropertyChanged(nameof(OnInvoiceUpload));
            }
        }

        /// <summary>
        /// Observable, so a bound list view follows each Add and Remove in AddInvoice and
        /// RemoveInvoice; replacing the whole collection, as Clear does, is announced through the
        /// setter instead.
        /// </summary>
        public ObservableCollection<SendReceiveOrderInvoice> InvoicesToAdd
        {
            get { return invoicesToAdd; }
            set
            {
                if (Equals(invoicesToAdd, value))
                {
                    return;
                }

                invoicesToAdd = value;
                OnPropertyChanged(nameof(InvoicesToAdd));
            }
        }


        /// <summary>
        /// A plain List, so items added by RemoveInvoice raise no change notification; it is only
        /// read when SyncInvoices runs.
        /// </summary>
        public List<SendReceiveOrderInvoice> InvoicesToRemove
        {
            get { return invoicesToRemove; }
            set
            {
                if (Equals(invoicesToRemove, value))
                {
                    return;
                }

                invoicesToRemove = value;
                OnPropertyChanged(nameof(InvoicesToRemove));
            }
        }


        public Command AddInvoiceCommand
        {
            get { return addInvoiceCommand; }
            set
            {
                if (Equals(addInvoiceCommand, value))
                {
                    return;
                }

                addInvoiceCommand = value;
                OnPropertyChanged(nameof(AddInvoiceCommand));
            }
        }


        public Command<SendReceiveOrderInvoice> RemoveInvoiceCommand
        {
            get { return removeInvoiceCommand; }
            set
            {
                if (Equals(removeInvoiceCommand, value))
                {
                    return;
                }

                removeInvoiceCommand = value;
                OnPropertyChanged(nameof(RemoveInvoiceCommand));
            }
        }

        public Command CustomsRequirementsCommand
        {
            get { return customsRequirementsCommand; }
            set
            {
                if (Equals(customsRequirementsCommand, value))
                {
                    return;
                }

                customsRequirementsCommand = value;
                OnPropertyChanged(nameof(CustomsRequirementsCommand));
            }
        }

        /// <summary>
        /// Set true by AddInvoice and recomputed by RemoveInvoice from whether InvoicesToAdd still
        /// holds anything; Clear does not touch it.
        /// </summary>
        public bool HasUploads
        {
            get { return hasUploads; }
            set
            {
                if (hasUploads == value)
                {
                    return;
                }

                hasUploads = value;
                OnPropertyChanged(nameof(HasUploads));
            }
        }


        public FileUploadViewModel()
        {
            // The invoice returned by AddInvoice is discarded when run from the command.
            AddInvoiceCommand = new Command(async () => await AddInvoice());
            // The null second argument is the can-execute delegate.
            RemoveInvoiceCommand = new Command<SendReceiveOrderInvoice>(inv => RemoveInvoice(inv), null);
            InvoicesToAdd = new ObservableCollection<SendReceiveOrderInvoice>();
            InvoicesToRemove = new List<SendReceiveOrderInvoice>();

            // The customs link is looked up once here and captured by the lambda below, so the
            // command always opens the URL found at construction time.
            var sendReceiveStaticContentLinks = MainViewModel.GetLinksForPage(StaticContentLinkType.SendReceive);
            var customsRequirementsLink = sendReceiveStaticContentLinks?.GetLink(StaticContentExtensions.FAQ1Link);
            CustomsRequirementsCommand = new Command(() =>
            {
                // Each null-conditional step means a missing page, link or URL passes null to
                // OpenFAQLink rather than throwing.
                MainViewModel.Instance.OpenFAQLink(customsRequirementsLink?.Content?.Link?.Url);
            });
        }

        public async Task<SendReceiveOrderInvoice> AddInvoice()
        {
            Model.Platform.File file = await MainViewModel.StorageHelper.PickFile();
            // When PickFile yields no file, nothing is added and no notification or callback is
            // raised.
            if (file == null) return null;

            byte[] bytes = null;
            // The whole file is read into memory and base64-encoded, which grows it by a third: a
            // 300-byte file becomes a 400-character string.
            using (var memoryStream = new MemoryStream())
            {
                file.Stream.CopyTo(memoryStream);
                bytes = memoryStream.ToArray();

            }

            // OrderReference and CompanyName stay null here; SyncInvoices sends its own
            // orderReference argument in the request instead.
            var invoiceToAdd = new SendReceiveOrderInvoice
            {
                FileData = Convert.ToBase64String(bytes),
                FileName = file.FileName,
                OrderReference = null,
                CompanyName = null
            };

            InvoicesToAdd.Add(invoiceToAdd);
            HasUploads = true;
            // Raised only after the invoice is in the list and HasUploads is true, so a handler
            // sees the updated state.
            this.OnInvoiceUpload?.Invoke();
            return invoiceToAdd;
        }

        /// <summary>
        /// Only invoices currently in InvoicesToAdd, as matched by the collection's equality check,
        /// are moved; anything else returns false and changes nothing.
        /// </summary>
        public bool RemoveInvoice(SendReceiveOrderInvoice invoice)
        {
            if (InvoicesToAdd.Contains(invoice))
            {
                InvoicesToAdd.Remove(invoice);
                // Once moved here, SyncInvoices will send a remove request for this invoice.
                InvoicesToRemove.Add(invoice);
                // Turns HasUploads false as soon as the last pending invoice is removed.
                HasUploads = InvoicesToAdd.Any();

                return true;
            }
            return false;
        }

        /// <summary>
        /// Requests run one at a time in list order. An exception from any call stops the remaining
        /// ones. Neither list is emptied here, so callers use Clear afterwards.
        /// </summary>
        public async Task SyncInvoices(string orderReference)
        {
            //remove first, seems this lowers the chances of 404 response and objects not found errors
            foreach (var invoice in InvoicesToRemove)
            {
                // The payload is wrapped by GetAppRequestHeader; IsRemove true tells the service
                // call this is a removal.
                var invoiceRemoveContainer = await MainViewModel.GetAppRequestHeader<InvoiceAddRemove>(new InvoiceAddRemove
                {
                    ApplicationId = invoice.ApplicationId,
                    CompanyName = invoice.CompanyName,
                    FileData = invoice.FileData,
                    Filename = invoice.FileName,
                    IsRemove = true,
                    OrderReference = orderReference
                });

                // A token is fetched again before every request, not once for the whole batch.
                string token = await MainViewModel.GetAuthToken();

                await SendReceiveService.RemoveInvoice(invoiceRemoveContainer, token);
            }

            foreach (var invoice in InvoicesToAdd)
            {
                // The same payload shape as the removal loop, differing only in IsRemove false and
                // the service method called.
                var invoiceAddContainer = await MainViewModel.GetAppRequestHeader<InvoiceAddRemove>(new InvoiceAddRemove
                {
                    ApplicationId = invoice.ApplicationId,
                    CompanyName = invoice.CompanyName,
                    FileData = invoice.FileData,
                    Filename = invoice.FileName,
                    IsRemove = false,
                    OrderReference = orderReference
                });

                string token = await MainViewModel.GetAuthToken();

                await SendReceiveService.AddInvoice(invoiceAddContainer, token);
            }

        }

        /// <summary>
        /// Swaps in new empty collections so the setters notify bindings; HasUploads keeps its
        /// current value.
        /// </summary>
        internal void Clear()
        {
            InvoicesToAdd = new ObservableCollection<SendReceiveOrderInvoice>();
            InvoicesToRemove = new List<SendReceiveOrderInvoice>();
        }


        private Action onInvoiceUpload;

        private ObservableCollection<SendReceiveOrderInvoice> invoicesToAdd;

        private List<SendReceiveOrderInvoice> invoicesToRemove;

        private Command addInvoiceCommand;

        private Command<SendReceiveOrderInvoice> removeInvoiceCommand;

        private Command customsRequirementsCommand;

        private bool hasUploads;
    }

}
