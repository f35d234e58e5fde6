using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using Lorredex.Consumer.Mobile.Model.Enum.SendReceive;
using Lorredex.Consumer.Mobile.Model.Platform;
using Lorredex.Consumer.Mobile.Model.SendReceive;
using Lorredex.Consumer.Mobile.Model.StaticContent;
using Lorredex.Consumer.Mobile.Service.Service;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.Addresses;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.Specification;
using ZXing;
using ZXing.QrCode;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Shared;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Extensions;
using static Lorredex.Consumer.Mobile.ViewModel.Extensions.StaticContentExtensions;
using Lorredex.Consumer.Mobile.ViewModel.Helper;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.OrderDetails
{
    public class SendReceiveOrderDetailsViewModel : StepViewModel
    {
        private bool _showReadyForCollection;

        /// <summary>
        /// Gets or sets the show ready for collection.
        /// </summary>
        /// <value>The show ready for collection.</value>
        public bool ShowReadyForCollection
        {
            get => _showReadyForCollection;
            set
            {
                if (_showReadyForCollection == value)
                    return;

                _showReadyForCollection = value;
                OnPropertyChanged();
            }
        }

        private bool _showDefinitionOfGoods;

        /// <summary>
        /// Gets or sets the show definition of goods.
        /// </summary>
        /// <value>The show definition of goods.</value>
        public bool ShowDefinitionOfGoods
        {
            get => _showDefinitionOfGoods;
            set
            {
                if (_showDefinitionOfGoods == value)
                    return;

                _showDefinitionOfGoods = value;
                OnPropertyChanged();
            }
        }

        private bool _showShipmentType;

        /// <summary>
        /// Gets or sets the show shipment type.
        /// </summary>
        /// <value>The show shipment type.</value>
        public bool ShowShipmentType
        {
            get => _showShipmentType;
            set
            {
                if (_showShipmentType == value)
                    return;

                _showShipmentType = value;
                OnPropertyChanged();
            }
        }

        private bool _showUploadInvoice;

        /// <summary>
        /// Gets or sets the show upload invoice.
        /// </summary>
        /// <value>The show upload invoice.</value>
        public bool ShowUploadInvoice
        {
            get => _showUploadInvoice;
            set
            {
                if (_showUploadInvoice == value)
                    return;

                _showUploadInvoice = value;
                OnPropertyChanged();
            }
        }

        private bool _showManagedCustomsClearance;

        /// <summary>
        /// Gets or sets the show managed customs clearance.
        /// </summary>
        /// <value>The show managed customs clearance.</value>
        public bool ShowManagedCustomsClearance
        {
            get => _showManagedCustomsClearance;
            set
            {
                if (_showManagedCustomsClearance == value)
                    return;

                _showManagedCustomsClearance = value;
                OnPropertyChanged();
            }
        }

        private bool _showCustomsItemTypes;

        /// <summary>
        /// Gets or sets the show customs item types.
        /// </summary>
        /// <value>The show customs item types.</value>
        public bool ShowCustomsItemTypes
        {
            get => _showCustomsItemTypes;
            set
            {
                if (_showCustomsItemTypes == value)
                    return;

                _showCustomsItemTypes = value;
                OnPropertyChanged();
            }
        }

        private bool _showComments;

        /// <summary>
        /// Gets or sets the show comments.
        /// </summary>
        /// <value>The show comments.</value>
        public bool ShowComments
        {
            get => _showComments;
            set
            {
                if (_showComments == value)
                    return;

                _showComments = value;
                OnPropertyChanged();
            }
        }

        private bool _showDomesticContents;

        /// <summary>
        /// Gets or sets the show domestic contents.
        /// </summary>
        /// <value>The show domestic contents.</value>
        public bool ShowDomesticContents
        {
            get => _showDomesticContents;
            set
            {
                if (_showDomesticContents == value)
                    return;

                _showDomesticContents = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// ShowDomesticContents is left out on purpose. A step that only shows domestic contents
        /// does not count as required.
        /// </summary>
        public bool IsRequired()
        {
            return ShowReadyForCollection || ShowDefinitionOfGoods || ShowShipmentType || ShowUploadInvoice || ShowManagedCustomsClearance || ShowCustomsItemTypes || ShowComments;
        }

        private FileUploadViewModel _fileUploadViewModel;

        /// <summary>
        /// Gets or sets the file upload view model.
        /// </summary>
        /// <value>The file upload view model.</value>
        public FileUploadViewModel FileUploadViewModel
        {
            get => _fileUploadViewModel;
            set
            {
                if (Equals(_fileUploadViewModel, value))
                    return;

                _fileUploadViewModel = value;
                OnPropertyChanged();
            }
        }

        private CustomsItemTypesViewModel _customsItemTypesViewModel;

        /// <summary>
        /// Gets or sets the customs item types view model.
        /// </summary>
        /// <value>The customs item types view model.</value>
        public CustomsItemTypesViewModel CustomsItemTypesViewModel
        {
            get => _customsItemTypesViewModel;
            set
            {
                if (Equals(_customsItemTypesViewModel, value))
                    return;

                _customsItemTypesViewModel = value;
                OnPropertyChanged();
            }
        }

        private decimal _managedCustomCost;

        /// <summary>
        /// Gets or sets the managed custom cost.
        /// </summary>
        /// <value>The managed custom cost.</value>
        public decimal ManagedCustomCost
        {
            get => _managedCustomCost;
            set
            {
                if (decimal.Equals(_managedCustomCost, value))
                    return;
                _managedCustomCost = value;
                // Total depends on this cost, so bindings to Total are refreshed as well.
                OnPropertyChanged("Total");
                OnPropertyChanged();
            }
        }

        private Command _managedCustomsCommand;

        /// <summary>
        /// Gets or sets the managed customs command.
        /// </summary>
        /// <value>The managed customs command.</value>
        public Command ManagedCustomsCommand
        {
            get => _managedCustomsCommand;
            set
            {
                if (Equals(_managedCustomsCommand, value))
                    return;
                _managedCustomsCommand = value;
                OnPropertyChanged("ManagedCustomsCommand");
            }
        }

        private Command _customsCalculatorCommand;

        /// <summary>
        /// Gets or sets the customs calculator command.
        /// </summary>
        /// <value>The customs calculator command.</value>
        public Command CustomsCalculatorCommand
        {
            get => _customsCalculatorCommand;
            set
            {
                if (Equals(_customsCalculatorCommand, value))
                    return;
                _customsCalculatorCommand = value;
                OnPropertyChanged("CustomsCalculatorCommand");
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SendReceiveOrderDetailsViewModel"/> class.
        /// </summary>
        /// <param name="addresses">Addresses.</param>
        /// <param name="specification">Specification.</param>
        /// <param name="selectedServiceOption">Selected service option.</param>
        public SendReceiveOrderDetailsViewModel(SendReceiveAddressesViewModel addresses, SendReceiveSpecificationViewModel specification, ServiceOptionViewModel selectedServiceOption)
        {
            // This is set before the branches below because several of them show managed customs
            // clearance only when this cost is above zero.
            ManagedCustomCost = selectedServiceOption.ManagedCustomCost;

            //link
            var sendReceiveLinks = MainViewModel.GetLinksForPage(StaticContentLinkType.SendReceive);
            if (sendReceiveLinks != null)
            {
                var managedCustomsLearnMore = sendReceiveLinks.GetLink(Item2Link);
                if (managedCustomsLearnMore != null)
                {
                    ManagedCustomsCommand = new Command(() =>
                    {
                        MainViewModel.Instance
                                     .OpenExternalLink(managedCustomsLearnMore.Content.Link.Url);
                    });
                }

                var customsCalcLink = sendReceiveLinks.GetLink(Item3Link);
                if (customsCalcLink != null)
                {
                    CustomsCalculatorCommand = new Command(() =>
                    {
                        MainViewModel.Instance
                                     .OpenExternalLink(customsCalcLink.Content.Link.Url);
                    });
                }
            }

            // The first matching branch below wins, so their order decides the flags when several
            // conditions hold at once.
            var fromFaroeIslands = addresses.FromAddressDetails.CountryCode == "FO";
            var toFaroeIslands = addresses.ToAddressDetails.CountryCode == "FO";
            var fromDenmark = addresses.FromAddressDetails.CountryCode == "DK";
            var fromBusiness = addresses.FromAddress == SendReceiveAddressType.Commercial;
            var toBusiness = addresses.ToAddress == SendReceiveAddressType.Commercial;

            // The product type is cast to the enum before comparing. The same value also drives
            // ShowDomesticContents below.
            var domesticDestination = (ProductType)selectedServiceOption.ProductType == ProductType.LocalDestination;

            // This is true only for the three product types listed first. Every other value,
            // including unknown ones, falls to false.
            var interAndLocalDestinations = false;
            switch (selectedServiceOption.ProductType)
            {
                case ProductType.LocalInternationalDestination1:
                case ProductType.LocalInternationalDestination2:
                case ProductType.InternationalDestination:
                    interAndLocalDestinations = true;
                    break;
                case ProductType.LocalDestination:
                case ProductType.UtaneFyriDestination:
                case ProductType.NordenOgLokalDestination:
                default:
                    interAndLocalDestinations = false;
                    break;
            }

            // The service cost becomes the subtotal here. Any managed customs cost is added by the
            // Total getter, not included in this value.
            Total = selectedServiceOption.Cost;

            // When this branch matches, it takes precedence over the same-origin check that
            // follows.
            if (toBusiness && toFaroeIslands && !interAndLocalDestinations) //to Faroe Island
            {
                ShowDefinitionOfGoods = true;
                ShowShipmentType = false;
                ShowUploadInvoice = true;
                ShowManagedCustomsClearance = false;
                ShowReadyForCollection = true;
                ShowCustomsItemTypes = false;
            }
            //from Faroe Island to Faroe Island
            else if (fromFaroeIslands && toFaroeIslands)
            {
                ShowDefinitionOfGoods = false;
                ShowShipmentType = false;
                ShowUploadInvoice = false;
                ShowManagedCustomsClearance = false;
                ShowCustomsItemTypes = false;

                // In the same-country case, collection readiness is shown only for the local
                // product type.
                if (domesticDestination)
                {
                    ShowReadyForCollection = true;
                }
                else
                {
                    ShowReadyForCollection = false;
                }
            }
            // from Faroe island to Business traders
            else if (fromFaroeIslands && toBusiness && !interAndLocalDestinations)
            {
                ShowDefinitionOfGoods = false;
                ShowShipmentType = false;
                ShowUploadInvoice = false;
                ShowManagedCustomsClearance = false;
                ShowReadyForCollection = true;
                ShowCustomsItemTypes = false;
            }
            //from Business trader to Faroe island
            else if (fromBusiness && toFaroeIslands && !interAndLocalDestinations)
            {
                ShowDefinitionOfGoods = true;
                ShowShipmentType = false;
                ShowUploadInvoice = true;
                // Managed clearance is offered only when the selected option carries a positive
                // cost.
                ShowManagedCustomsClearance = ManagedCustomCost > 0;
                ShowReadyForCollection = false;
                ShowCustomsItemTypes = false;
            }
            //from Business traders in Denmark to Faroe island
            else if (fromDenmark && toFaroeIslands && !interAndLocalDestinations)
            {
                ShowDefinitionOfGoods = true;
                ShowShipmentType = false;
                ShowUploadInvoice = true;
                ShowManagedCustomsClearance = ManagedCustomCost > 0;
                ShowReadyForCollection = true;
                ShowCustomsItemTypes = false;
            }
            //from Faroese person to Faroese trader
            else if (fromFaroeIslands && !toFaroeIslands)
            {
                // This is the only branch where the item-types and shipment-type flags depend on
                // the product group instead of being fixed.
                if (interAndLocalDestinations)
                {
                    ShowDefinitionOfGoods = false;
                    ShowShipmentType = true;
                    ShowUploadInvoice = false;
                    ShowManagedCustomsClearance = false;
                    ShowReadyForCollection = false;
                    ShowCustomsItemTypes = true;
                }
                else
                {
                    ShowDefinitionOfGoods = false;
                    ShowShipmentType = false;
                    ShowUploadInvoice = true;
                    ShowManagedCustomsClearance = false;
                    ShowReadyForCollection = true;
                    ShowCustomsItemTypes = false;
                }
            }
            else
            {
                //default
                ShowDefinitionOfGoods = true;
                ShowShipmentType = true;
                ShowUploadInvoice = true;
                ShowManagedCustomsClearance = ManagedCustomCost > 0;
                ShowReadyForCollection = true;
                ShowCustomsItemTypes = true;
            }

            //checks if ShowDomesticContents
            ShowDomesticContents = domesticDestination;

            //default selection to today for ShowReadyForCollection
            if (ShowReadyForCollection)
            {
                // The date defaults to today only when the readiness section is visible. Otherwise
                // it stays null.
                CollectionDate = DateTime.Today;
            }
            //calls further API requests if needed
            if (ShowShipmentType)
            {
                // Data is loaded only for the sections that are shown, so hidden sections keep
                // null view models. Later code must check the same flags before touching them.
                initialiseShipmentTypes();
            }
            if (ShowUploadInvoice)
            {
                initialiseFileUpload();
            }
            if (ShowCustomsItemTypes)
            {
                // Weight.Value throws when the specification has no weight, so a weight must
                // already be set whenever item types are shown.
                initialiseCustomsItemTypes(specification.Weight.Value, specification.IsKg);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SendReceiveOrderDetailsViewModel"/> class.
        /// </summary>
        /// <param name="order">Order.</param>
        /// <param name="addresses">Addresses.</param>
        /// <param name="specification">Specification.</param>
        /// <param name="selectedServiceOption">Selected service option.</param>
        public SendReceiveOrderDetailsViewModel(ExistingSendReceiveOrder order, SendReceiveAddressesViewModel addresses, SendReceiveSpecificationViewModel specification, ServiceOptionViewModel selectedServiceOption) : this(addresses, specification, selectedServiceOption)
        {
            
        }

        void initialiseCustomsItemTypes(decimal initialWeight, bool isKg)
        {
            CustomsItemTypesViewModel = new CustomsItemTypesViewModel(initialWeight, isKg);
        }

        /// <summary>
        /// This is async void, so the constructor returns before the types arrive. ShipmentTypes
        /// stays null until the load finishes, and it stays null for good if the load fails.
        /// </summary>
        async void initialiseShipmentTypes()
        {
            try
            {
                EmptyAppRequestHeaderContainer appHeader = await MainViewModel.GetAppRequestHeader();
                string token = await MainViewModel.GetAuthToken();

                IEnumerable<CustomsShipmentType> types = await SendReceiveService.GetShipmentTypes(appHeader, token);

                // The result is copied into a new list, and the change is then raised explicitly
                // for the binding.
                ShipmentTypes = new List<CustomsShipmentType>(types);

                OnPropertyChanged(nameof(ShipmentTypes));
            }
            catch (Exception e)
            {
                // Failures are only logged here. The user is not told, and SelectedShipmentType
                // remains unset, so CanProceedToNextStep keeps returning false.
                LoggingHelper.LogError(e, "SendReceiveOrderDetails.InitialiseShipmentTypes");
            }
        }

        void initialiseFileUpload()
        {
            FileUploadViewModel = new FileUploadViewModel();
            // Uploading an invoice turns off the upload-later choice, so the two options do not
            // both stay selected.
            FileUploadViewModel.OnInvoiceUpload = () =>
            {
                IsUploadingLater = false;
                OnPropertyChanged(nameof(IsUploadingLater));
            };
            OnPropertyChanged(nameof(FileUploadViewModel));
        }

        /// <summary>
        /// Clear this instance.
        /// </summary>
        internal override void Clear()
        {
            // The child view models exist only when their sections are shown, hence the
            // null-conditional calls.
            FileUploadViewModel?.Clear();
            CustomsItemTypesViewModel?.Clear();

            // IsReadyForCollection goes back to null, the unanswered state, rather than to false,
            // so validation will again ask for an answer.
            CollectionDate = null;
            IsReadyForCollection = null;
            DefinitionOfGoods = null;
            IsUploadingLater = false;
            Comments = null;
            IsUsingManagedCustomsClearance = false;
        }

        /// <summary>
        /// Determines whether this instance can proceed to next step.
        /// </summary>
        /// <returns><c>true</c> if this instance can proceed to next step; otherwise, <c>false</c>.</returns>
        public override bool CanProceedToNextStep()
        {
            // This is set before any early return so that every failing field shows its error, not
            // only the first one.
            ForceShowValidationErrors = true;

            // customs item types
            if (ShowCustomsItemTypes)
            {
                // This relies on the item-types view model, which is created in the constructor
                // only when this flag is true.
                if (!CustomsItemTypesViewModel.IsValid())
                {
                    return false;
                }
            }

            if (ShowReadyForCollection)
            {
                // Null means the user has not answered yet. An explicit false still lets the step
                // pass.
                if (!IsReadyForCollection.HasValue)
                {
                    return false;
                }
            }

            if (ShowDefinitionOfGoods && string.IsNullOrEmpty(DefinitionOfGoods) )
            {
                return false;
            }

            if (ShowShipmentType)
            {
                if (SelectedShipmentType == null)
                {
                    return false;
                }

                // When the selected type has id 999, a non-blank free-text description is also
                // required.
                if (SelectedShipmentType.CustomsShipmentTypeId == 999 && string.IsNullOrWhiteSpace(OtherTypeOfShipment))
                {
                    return false;
                }
            }
            if (ShowUploadInvoice)
            {
                // This step passes with either at least one invoice attached or an explicit choice
                // to upload later.
                if (!IsUploadingLater && !FileUploadViewModel.InvoicesToAdd.Any())
                {
                    return false;
                }
            }

            if (ShowComments && string.IsNullOrEmpty(Comments) )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fills the order.
        /// </summary>
        /// <returns>The order.</returns>
        /// <param name="order">Order.</param>
        internal SendReceiveOrder FillOrder(SendReceiveOrder order)
        {
            // Each field is copied only when its section is shown. Hidden sections leave the
            // order's existing values untouched.
            if (ShowReadyForCollection)
            {
                order.CollectionDate = CollectionDate;
            }

            if (ShowShipmentType)
            {
                order.CustomsShipmentTypeId = SelectedShipmentType?.CustomsShipmentTypeId;

                // The free-text shipment type fills DomesticPackageContents only when that field
                // is null or empty, so a value that is already there is kept.
                if (order.DomesticPackageContents == null | order.DomesticPackageContents == "")
                {
                    order.DomesticPackageContents = OtherTypeOfShipment;
                }
            }

            if (ShowDefinitionOfGoods)
            {
                order.DefinitionOfGoods = DefinitionOfGoods;
            }

            if (ShowCustomsItemTypes)
            {
                // As buy postage's customs step hands them on.
                order.CustomsItemTypes = CustomsItemTypesViewModel.ToCustomsItemTypes();
            }

            if (ShowUploadInvoice)
            {
                // No attached invoices marks the invoice as still required. When invoices are
                // attached, they are copied as a new list.
                order.IsInvoiceRequired = !FileUploadViewModel.InvoicesToAdd.Any();
                order.Invoices = FileUploadViewModel.InvoicesToAdd.ToList();
            }

            // Comments are copied whether or not the comments section is shown, so null overwrites
            // any earlier value.
            order.Comments = Comments;

            return order;
        }

        private bool isUsingManagedCustomsClearance;

        private DateTime? _collectionDate;

        /// <summary>
        /// Gets or sets the collection date.
        /// </summary>
        /// <value>The collection date.</value>
        public DateTime? CollectionDate
        {
            get => _collectionDate;
            set
            {
                if (Nullable.Equals(_collectionDate, value))
                    return;

                _collectionDate = value;
                OnPropertyChanged();
            }
        }

        private bool? _isReadyForCollection;

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.OrderDetails.SendReceiveOrderDetailsViewModel"/> is ready for collection.
        /// </summary>
        /// <value><c>true</c> if is ready for collection; otherwise, <c>false</c>.</value>
        public bool? IsReadyForCollection
        {
            get => _isReadyForCollection;
            set
            {
                if (Nullable.Equals(_isReadyForCollection, value))
                    return;

                _isReadyForCollection = value;
                OnPropertyChanged();
            }
        }

        private string _definitionOfGoods;

        /// <summary>
        /// Gets or sets the definition of goods.
        /// </summary>
        /// <value>The definition of goods.</value>
        public string DefinitionOfGoods
        {
            get => _definitionOfGoods;
            set
            {
                // The ordinal comparison avoids a change notification when the text is identical,
                // but it treats strings that differ only by case as different.
                if (string.Equals(_definitionOfGoods, value, StringComparison.Ordinal))
                    return;

                _definitionOfGoods = value;
                OnPropertyChanged();
            }
        }

        private List<CustomsShipmentType> _shipmentTypes;

        /// <summary>
        /// Gets or sets the shipment types.
        /// </summary>
        /// <value>The shipment types.</value>
        public List<CustomsShipmentType> ShipmentTypes
        {
            get => _shipmentTypes;
            set
            {
                if (Equals(_shipmentTypes, value))
                    return;

                _shipmentTypes = value;
                OnPropertyChanged();
            }
        }

        private CustomsShipmentType _selectedShipmentType;

        /// <summary>
        /// Gets or sets the selected shipment type.
        /// </summary>
        /// <value>The selected shipment type.</value>
        public CustomsShipmentType SelectedShipmentType
        {
            get => _selectedShipmentType;
            set
            {
                if (Equals(_selectedShipmentType, value))
                    return;

                _selectedShipmentType = value;
                OnPropertyChanged();
            }
        }

        private string otherTypeOfShipment;

        /// <summary>
        /// Gets or sets the other type of shipment.
        /// </summary>
        /// <value>The other type of shipment.</value>
        public string OtherTypeOfShipment
        {
            get => otherTypeOfShipment;
            set
            {
                if (string.Equals(otherTypeOfShipment, value, StringComparison.Ordinal))
                    return;

                otherTypeOfShipment = value;
                OnPropertyChanged();

                // Clearing the free text also clears the selected shipment type. The user must
                // then pick a type again before the step can pass.
                if (string.IsNullOrEmpty(value))
                {
                    SelectedShipmentType = null;
                }
            }
        }

        private bool isUploadingLater;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is uploading later.
        /// </summary>
        /// <value><c>true</c> if this instance is uploading later; otherwise, <c>false</c>.</value>
        public bool IsUploadingLater
        {
            get => isUploadingLater;
            set
            {
                if (isUploadingLater == value)
                    return;

                isUploadingLater = value;
                OnPropertyChanged();
            }
        }

        private string _comments;

        /// <summary>
        /// Gets or sets the comments.
        /// </summary>
        /// <value>The comments.</value>
        public string Comments
        {
            get => _comments;
            set
            {
                if (string.Equals(_comments, value, StringComparison.Ordinal))
                    return;

                _comments = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is using managed customs clearance.
        /// </summary>
        /// <value><c>true</c> if this instance is using managed customs clearance; otherwise, <c>false</c>.</value>
        public bool IsUsingManagedCustomsClearance
        {
            get => isUsingManagedCustomsClearance;
            set
            {
                if (isUsingManagedCustomsClearance == value)
                    return;

                isUsingManagedCustomsClearance = value;
                OnPropertyChanged();
                // Toggling clearance changes the computed Total, so its binding must be notified.
                OnPropertyChanged(nameof(Total));
            }
        }

        private decimal _subtotal;

        decimal subtotal
        {
            get => _subtotal;
            set
            {
                if (decimal.Equals(_subtotal, value))
                    return;

                _subtotal = value;
                // Total is derived from this value, so it has no backing field of its own to raise
                // the change.
                OnPropertyChanged(nameof(Total));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the total.
        /// </summary>
        /// <value>The total.</value>
        public decimal Total
        {
            // This is the subtotal plus the managed customs cost, but only while
            // IsUsingManagedCustomsClearance is true. For example, with a subtotal of 100 and a
            // cost of 20, Total is 120 when clearance is used and 100 when it is not.
            get => subtotal + (IsUsingManagedCustomsClearance ? ManagedCustomCost : 0);
            // The assigned value becomes the subtotal, not the full total. With the managed cost
            // of 20 in use, setting Total to 150 makes the getter return 170.
            set
            {
                // The comparison is against the computed total, including any managed cost, rather
                // than against the stored subtotal.
                if (decimal.Equals(Total, value))
                    return;

                subtotal = value;
                OnPropertyChanged();
            }
        }
        internal override void OnResume()
        {

        }
    }

}
