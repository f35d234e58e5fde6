/*
 * Builds the read-only summary shown before a send-receive order is confirmed, gathering values
 * from the addresses, specification, order details and chosen service option view models once, in
 * the constructor, into bindable properties. Each property setter raises a change notification
 * only when the new value differs from the stored one, so the view refreshes just for real
 * changes. The constructor also creates commands that open help and terms links from the page's
 * static content, and starts an incoterms lookup that fills Incoterms later, once the service
 * answers. The step lets the flow move on only when the terms box is ticked, and FillOrder then
 * writes the incoterms code and total into the order being built.
 */
using Lorredex.Consumer.Mobile.Model.Enum.SendReceive;
using Lorredex.Consumer.Mobile.Model.Platform;
using Lorredex.Consumer.Mobile.Model.SendReceive;
using Lorredex.Consumer.Mobile.Model.StaticContent;
using Lorredex.Consumer.Mobile.Service;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Extensions;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.Addresses;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.OrderDetails;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.Specification;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.BasketConfirmation
{
    /// <summary>
    /// Works as one step of the send-receive flow through StepViewModel. Nothing here subscribes to
    /// the source view models, so its values reflect the earlier steps as they were when it was
    /// constructed, unless a caller sets the public properties afterwards.
    /// </summary>
    public class SendReceiveBasketConfirmationViewModel : StepViewModel
    {
        #region Fields

        /// <summary>
        /// Backing fields for the bound properties. The constructor writes them through their
        /// properties rather than directly, so each initial value raises PropertyChanged like any
        /// later change would.
        /// </summary>
        private string _serviceName;
        private string _fromContactName;
        private string _fromCompanyName;
        private string _fromLine1;
        private string _fromPostcode;
        private string _fromTownCity;
        private string _fromCountry;
        private string _fromContactNumber;
        private string _toContactName;
        private string _toCompanyName;
        private string _toLine1;
        private string _toPostcode;
        private string _toTownCity;
        private string _toCountry;
        private string _toContactNumber;
        /// <summary>
        /// Holds the service option's insurance cost, which also decides _hasInsurance in the
        /// constructor.
        /// </summary>
        private decimal _insuranceCover;
        private bool _hasInsurance;
        private string _reference;
        private DateTime? _collectionDate;
        private DateTime? _deliveryDate;
        private int _quantity;
        private string _itemUnit;
        private decimal _weight;
        private decimal _volume;
        private string _typeOfGoods;
        private string _definitionOfGoods;
        private string _comments;
        private string _countryOfOrigin;
        private string _shipmentType;
        private bool _showCustomsItemTypes;
        private bool _showCollectionDate;
        private bool _showManagedCustomsClearance;
        private bool _showCustomsUploads;
        private bool _showVolume;
        private bool _showShipmentType;
        private decimal _managedCustomCost;
        private decimal _total;
        /// <summary>
        /// Stays null when order details has no file upload view model, because the constructor
        /// reads it through a null-conditional.
        /// </summary>
        private ObservableCollection<SendReceiveOrderInvoice> _customsDocuments;
        private bool _agreedToTermsAndConditions;
        private string _incoterms;
        /// <summary>
        /// Set to the specification's own Items instance, so this summary and the specification
        /// share one collection rather than holding separate copies.
        /// </summary>
        private ObservableCollection<Specification.SendRecieveItem> _sendReceiveItems;
        /// <summary>
        /// Each command field stays null when its link is not found in the static content, or when
        /// that content is missing entirely.
        /// </summary>
        private Command _viewServiceInstructionsCommand;
        private Command _viewKeyTermsCommand;
        private Command _viewInsuranceCoverCommand;
        private Command _viewCustomsFAQsCommand;
        private Command _viewTermsConditionsCommand;

        #endregion

        #region Properties
        public string ServiceName
        {
            get => _serviceName;
            set
            {
                // Ordinal comparison is case-sensitive, so "Express" replacing "express" counts as
                // a change and notifies, while assigning null over null returns early without
                // notifying.
                if (string.Equals(_serviceName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _serviceName = value;
                OnPropertyChanged(nameof(ServiceName));
            }
        }
        public string FromContactName
        {
            get => _fromContactName;
            set
            {
                if (string.Equals(_fromContactName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _fromContactName = value;
                OnPropertyChanged(nameof(FromContactName));
            }
        }
        public string FromCompanyName
        {
            get => _fromCompanyName;
            set
            {
                if (string.Equals(_fromCompanyName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _fromCompanyName = value;
                OnPropertyChanged(nameof(FromCompanyName));
            }
        }
        public string FromLine1
        {
            get => _fromLine1;
            set
            {
                if (string.Equals(_fromLine1, value, StringComparison.Ordinal))
                {
                    return;
                }
                _fromLine1 = value;
                OnPropertyChanged(nameof(FromLine1));
            }
        }
        public string FromPostcode
        {
            get => _fromPostcode;
            set
            {
                if (string.Equals(_fromPostcode, value, StringComparison.Ordinal))
                {
                    return;
                }
                _fromPostcode = value;
                OnPropertyChanged(nameof(FromPostcode));
            }
        }
        public string FromTownCity
        {
            get => _fromTownCity;
            set
            {
                if (string.Equals(_fromTownCity, value, StringComparison.Ordinal))
                {
                    return;
                }
                _fromTownCity = value;
                OnPropertyChanged(nameof(FromTownCity));
            }
        }
        public string FromCountry
        {
            get => _fromCountry;
            set
            {
                if (string.Equals(_fromCountry, value, StringComparison.Ordinal))
                {
                    return;
                }
                _fromCountry = value;
                OnPropertyChanged(nameof(FromCountry));
            }
        }
        public string FromContactNumber
        {
            get => _fromContactNumber;
            set
            {
                if (string.Equals(_fromContactNumber, value, StringComparison.Ordinal))
                {
                    return;
                }
                _fromContactNumber = value;
                OnPropertyChanged(nameof(FromContactNumber));
            }
        }
        public string ToContactName
        {
            get => _toContactName;
            set
            {
                if (string.Equals(_toContactName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _toContactName = value;
                OnPropertyChanged(nameof(ToContactName));
            }
        }
        public string ToCompanyName
        {
            get => _toCompanyName;
            set
            {
                if (string.Equals(_toCompanyName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _toCompanyName = value;
                OnPropertyChanged(nameof(ToCompanyName));
            }
        }
        public string ToLine1
        {
            get => _toLine1;
            set
            {
                if (string.Equals(_toLine1, value, StringComparison.Ordinal))
                {
                    return;
                }
                _toLine1 = value;
                OnPropertyChanged(nameof(ToLine1));
            }
        }
        public string ToPostcode
        {
            get => _toPostcode;
            set
            {
                if (string.Equals(_toPostcode, value, StringComparison.Ordinal))
                {
                    return;
                }
                _toPostcode = value;
                OnPropertyChanged(nameof(ToPostcode));
            }
        }
        public string ToTownCity
        {
            get => _toTownCity;
            set
            {
                if (string.Equals(_toTownCity, value, StringComparison.Ordinal))
                {
                    return;
                }
                _toTownCity = value;
                OnPropertyChanged(nameof(ToTownCity));
            }
        }
        public string ToCountry
        {
            get => _toCountry;
            set
            {
                if (string.Equals(_toCountry, value, StringComparison.Ordinal))
                {
                    return;
                }
                _toCountry = value;
                OnPropertyChanged(nameof(ToCountry));
            }
        }
        public string ToContactNumber
        {
            get => _toContactNumber;
            set
            {
                if (string.Equals(_toContactNumber, value, StringComparison.Ordinal))
                {
                    return;
                }
                _toContactNumber = value;
                OnPropertyChanged(nameof(ToContactNumber));
            }
        }
        public decimal InsuranceCover
        {
            get => _insuranceCover;
            set
            {
                // Decimal equality compares numeric value and ignores scale, so setting 1.00 over
                // a stored 1.0 returns early and raises no notification.
                if (_insuranceCover == value)
                {
                    return;
                }
                _insuranceCover = value;
                OnPropertyChanged(nameof(InsuranceCover));
            }
        }
        public bool HasInsurance
        {
            get => _hasInsurance;
            set
            {
                if (_hasInsurance == value)
                {
                    return;
                }
                _hasInsurance = value;
                OnPropertyChanged(nameof(HasInsurance));
            }
        }
        public string Reference
        {
            get => _reference;
            set
            {
                if (string.Equals(_reference, value, StringComparison.Ordinal))
                {
                    return;
                }
                _reference = value;
                OnPropertyChanged(nameof(Reference));
            }
        }
        public string Incoterms
        {
            get => _incoterms;
            set
            {
                if (string.Equals(_incoterms, value, StringComparison.Ordinal))
                {
                    return;
                }
                _incoterms = value;
                OnPropertyChanged(nameof(Incoterms));
            }
        }
        public DateTime? CollectionDate
        {
            get => _collectionDate;
            set
            {
                // Nullable DateTime equality treats two nulls as equal and a null against a date
                // as different; two dates are compared down to their ticks, so the same day at
                // another time still counts as a change.
                if (_collectionDate == value)
                {
                    return;
                }
                _collectionDate = value;
                OnPropertyChanged(nameof(CollectionDate));
            }
        }
        public DateTime? DeliveryDate
        {
            get => _deliveryDate;
            set
            {
                if (_deliveryDate == value)
                {
                    return;
                }
                _deliveryDate = value;
                OnPropertyChanged(nameof(DeliveryDate));
            }
        }
        public int Quantity
        {
            get => _quantity;
            set
            {
                if (_quantity == value)
                {
                    return;
                }
                _quantity = value;
                OnPropertyChanged(nameof(Quantity));
            }
        }
        public string ItemUnit
        {
            get => _itemUnit;
            set
            {
                if (string.Equals(_itemUnit, value, StringComparison.Ordinal))
                {
                    return;
                }
                _itemUnit = value;
                OnPropertyChanged(nameof(ItemUnit));
            }
        }
        public decimal Weight
        {
            get => _weight;
            set
            {
                if (_weight == value)
                {
                    return;
                }
                _weight = value;
                OnPropertyChanged(nameof(Weight));
            }
        }
        public decimal Volume
        {
            get => _volume;
            set
            {
                if (_volume == value)
                {
                    return;
                }
                _volume = value;
                OnPropertyChanged(nameof(Volume));
            }
        }
        public string TypeOfGoods
        {
            get => _typeOfGoods;
            set
            {
                if (string.Equals(_typeOfGoods, value, StringComparison.Ordinal))
                {
                    return;
                }
                _typeOfGoods = value;
                OnPropertyChanged(nameof(TypeOfGoods));
            }
        }
        public string DefinitionOfGoods
        {
            get => _definitionOfGoods;
            set
            {
                if (string.Equals(_definitionOfGoods, value, StringComparison.Ordinal))
                {
                    return;
                }
                _definitionOfGoods = value;
                OnPropertyChanged(nameof(DefinitionOfGoods));
            }
        }
        public string Comments
        {
            get => _comments;
            set
            {
                if (string.Equals(_comments, value, StringComparison.Ordinal))
                {
                    return;
                }
                _comments = value;
                OnPropertyChanged(nameof(Comments));
            }
        }
        public string CountryOfOrigin
        {
            get => _countryOfOrigin;
            set
            {
                if (string.Equals(_countryOfOrigin, value, StringComparison.Ordinal))
                {
                    return;
                }
                _countryOfOrigin = value;
                OnPropertyChanged(nameof(CountryOfOrigin));
            }
        }
        public string ShipmentType
        {
            get => _shipmentType;
            set
            {
                if (string.Equals(_shipmentType, value, StringComparison.Ordinal))
                {
                    return;
                }
                _shipmentType = value;
                OnPropertyChanged(nameof(ShipmentType));
            }
        }
        public bool ShowCustomsItemTypes
        {
            get => _showCustomsItemTypes;
            set
            {
                if (_showCustomsItemTypes == value)
                {
                    return;
                }
                _showCustomsItemTypes = value;
                OnPropertyChanged(nameof(ShowCustomsItemTypes));
            }
        }
        public bool ShowCollectionDate
        {
            get => _showCollectionDate;
            set
            {
                if (_showCollectionDate == value)
                {
                    return;
                }
                _showCollectionDate = value;
                OnPropertyChanged(nameof(ShowCollectionDate));
            }
        }
        public bool ShowManagedCustomsClearance
        {
            get => _showManagedCustomsClearance;
            set
            {
                if (_showManagedCustomsClearance == value)
                {
                    return;
                }
                _showManagedCustomsClearance = value;
                OnPropertyChanged(nameof(ShowManagedCustomsClearance));
            }
        }
        public bool ShowCustomsUploads
        {
            get => _showCustomsUploads;
            set
            {
                if (_showCustomsUploads == value)
                {
                    return;
                }
                _showCustomsUploads = value;
                OnPropertyChanged(nameof(ShowCustomsUploads));
            }
        }

        public bool ShowVolume
        {
            get => _showVolume;
            set
            {
                if (_showVolume == value)
                {
                    return;
                }
                _showVolume = value;
                OnPropertyChanged(nameof(ShowVolume));
            }
        }
        public bool ShowShipmentType
        {
            get => _showShipmentType;
            set
            {
                if (_showShipmentType == value)
                {
                    return;
                }
                _showShipmentType = value;
                OnPropertyChanged(nameof(ShowShipmentType));
            }
        }
        public decimal ManagedCustomCost
        {
            get => _managedCustomCost;
            set
            {
                if (_managedCustomCost == value)
                {
                    return;
                }
                _managedCustomCost = value;
                OnPropertyChanged(nameof(ManagedCustomCost));
            }
        }
        public decimal Total
        {
            get => _total;
            set
            {
                if (_total == value)
                {
                    return;
                }
                _total = value;
                OnPropertyChanged(nameof(Total));
            }
        }
        public ObservableCollection<SendReceiveOrderInvoice> CustomsDocuments
        {
            get => _customsDocuments;
            set
            {
                // Collections are compared by reference: a new instance with identical contents
                // still notifies, while edits inside the same instance are reported by the
                // ObservableCollection itself through CollectionChanged, not by this setter.
                if (_customsDocuments == value)
                {
                    return;
                }
                _customsDocuments = value;
                OnPropertyChanged(nameof(CustomsDocuments));
            }
        }
        public bool AgreedToTermsAndConditions
        {
            get => _agreedToTermsAndConditions;
            set
            {
                if (_agreedToTermsAndConditions == value)
                {
                    return;
                }
                _agreedToTermsAndConditions = value;
                OnPropertyChanged(nameof(AgreedToTermsAndConditions));
            }
        }

        public ObservableCollection<Specification.SendRecieveItem> SendReceiveItems
        {
            get => _sendReceiveItems;
            set
            {
                if (_sendReceiveItems == value)
                {
                    return;
                }
                _sendReceiveItems = value;
                OnPropertyChanged(nameof(SendReceiveItems));
            }
        }


        public Command ViewServiceInstructionsCommand
        {
            get => _viewServiceInstructionsCommand;
            set
            {
                // Commands are likewise compared by reference, so only assigning a different
                // Command object notifies the view.
                if (_viewServiceInstructionsCommand == value)
                {
                    return;
                }
                _viewServiceInstructionsCommand = value;
                OnPropertyChanged(nameof(ViewServiceInstructionsCommand));
            }
        }

        public Command ViewKeyTermsCommand
        {
            get => _viewKeyTermsCommand;
            set
            {
                if (_viewKeyTermsCommand == value)
                {
                    return;
                }
                _viewKeyTermsCommand = value;
                OnPropertyChanged(nameof(ViewKeyTermsCommand));
            }
        }
        public Command ViewInsuranceCoverCommand
        {
            get => _viewInsuranceCoverCommand;
            set
            {
                if (_viewInsuranceCoverCommand == value)
                {
                    return;
                }
                _viewInsuranceCoverCommand = value;
                OnPropertyChanged(nameof(ViewInsuranceCoverCommand));
            }
        }
        public Command ViewCustomsFAQsCommand
        {
            get => _viewCustomsFAQsCommand;
            set
            {
                if (_viewCustomsFAQsCommand == value)
                {
                    return;
                }
                _viewCustomsFAQsCommand = value;
                OnPropertyChanged(nameof(ViewCustomsFAQsCommand));
            }
        }
        public Command ViewTermsConditionsCommand
        {
            get => _viewTermsConditionsCommand;
            set
            {
                if (_viewTermsConditionsCommand == value)
                {
                    return;
                }
                _viewTermsConditionsCommand = value;
                OnPropertyChanged(nameof(ViewTermsConditionsCommand));
            }
        }
        #endregion


        public SendReceiveBasketConfirmationViewModel(
            SendReceiveAddressesViewModel addresses,
            SendReceiveSpecificationViewModel specification,
            SendReceiveOrderDetailsViewModel orderDetails,
            ServiceOptionViewModel selectedServiceOption)
        {
            // Looks up the static content for the send-receive page; when it is null, none of the
            // five link commands is created and all of them stay null.
            StaticContentModuleContent sendreceiveContent = MainViewModel.GetLinksForPage(StaticContentLinkType.SendReceive);

            if (sendreceiveContent != null)
            {
                StaticContentModule serviceInstructionsLink = sendreceiveContent.GetLink(StaticContentExtensions.FAQ2Link);
                // The FAQ command is created whenever the page content exists, even if this link
                // is absent; the null-conditional chain then hands OpenFAQLink a null URL. The URL
                // is read when the command runs, not when it is created.
                ViewServiceInstructionsCommand = new Command(() => MainViewModel.Instance.OpenFAQLink(serviceInstructionsLink?.Content?.Link?.Url));

                StaticContentModule keyTermsLink = sendreceiveContent.GetLink(StaticContentExtensions.Item4Link);
                // External-link commands are created only when their link module is found;
                // otherwise the property keeps its null value and the bound control gets no
                // command. The lambda captures the module, so the URL is read at tap time.
                if (keyTermsLink != null)
                {
                    ViewKeyTermsCommand = new Command(() => MainViewModel.Instance.OpenExternalLink(keyTermsLink.Content.Link.Url));
                }

                StaticContentModule insuranceLink = sendreceiveContent.GetLink(StaticContentExtensions.Item5Link);
                if (insuranceLink != null)
                {
                    ViewInsuranceCoverCommand = new Command(() => MainViewModel.Instance.OpenExternalLink(insuranceLink.Content.Link.Url));
                }

                StaticContentModule customsLink = sendreceiveContent.GetLink(StaticContentExtensions.FAQ3Link);
                // Same pattern as the service instructions command: always created when page
                // content exists, passing a possibly null URL to OpenFAQLink.
                ViewCustomsFAQsCommand = new Command(() => MainViewModel.Instance.OpenFAQLink(customsLink?.Content?.Link?.Url));

                StaticContentModule termsLink = sendreceiveContent.GetLink(StaticContentExtensions.Item6Link);
                if (termsLink != null)
                {
                    ViewTermsConditionsCommand = new Command(() => MainViewModel.Instance.OpenExternalLink(termsLink.Content.Link.Url));
                }
            }

            // The service option's name goes through GetTranslation, so the summary shows the
            // translated text rather than the raw name.
            ServiceName = selectedServiceOption.Name.GetTranslation();

            // Sender details are copied field by field from FromAddressDetails; later edits in the
            // addresses step do not reach these properties.
            FromContactName = addresses.FromAddressDetails.ContactName;
            FromCompanyName = addresses.FromAddressDetails.CompanyName;
            FromLine1 = addresses.FromAddressDetails.Line1;
            FromPostcode = addresses.FromAddressDetails.Postcode;
            FromTownCity = addresses.FromAddressDetails.TownCity;
            FromCountry = addresses.FromAddressDetails.Country;
            FromContactNumber = addresses.FromAddressDetails.ContactNumber;

            // Recipient details are copied the same way from ToAddressDetails.
            ToContactName = addresses.ToAddressDetails.ContactName;
            ToCompanyName = addresses.ToAddressDetails.CompanyName;
            ToLine1 = addresses.ToAddressDetails.Line1;
            ToPostcode = addresses.ToAddressDetails.Postcode;
            ToTownCity = addresses.ToAddressDetails.TownCity;
            ToCountry = addresses.ToAddressDetails.Country;
            ToContactNumber = addresses.ToAddressDetails.ContactNumber;

            InsuranceCover = selectedServiceOption.InsuranceCost;
            // Insurance counts as present for any non-zero cost: a cost of 12.50 gives true, while
            // 0 gives false even though InsuranceCover is still set to 0.
            HasInsurance = selectedServiceOption.InsuranceCost != 0;
            Reference = specification.Reference;

            // Called without await, so the constructor carries on at once and Incoterms is filled
            // in only when the service call finishes.
            getIncoTerms(addresses);
            CollectionDate = orderDetails.CollectionDate;
            // Counts from the collection date only when order details shows ready-for-collection
            // and a date is set; otherwise it counts from today. With MinDeliveryDays of 2 and
            // collection on the 10th, delivery becomes the 13th. DateTime.Today has no time part,
            // while a collection date keeps whatever time it carries.
            DeliveryDate = (orderDetails.ShowReadyForCollection && orderDetails.CollectionDate != null) ?
                orderDetails.CollectionDate?.AddDays(selectedServiceOption.MinDeliveryDays + 1) : DateTime.Today.AddDays(selectedServiceOption.MinDeliveryDays + 1);
            Quantity = specification.Quantity;
            // GetWeightInKg yields a nullable value, which is unwrapped here into the non-nullable
            // Weight.
            Weight = specification.GetWeightInKg().Value;
            // Adds up each item's volume; with nullable values, Sum skips items whose volume is
            // null. Items of 0.5 and 0.25 give a Volume of 0.75, and the total is then unwrapped
            // into the non-nullable property.
            Volume = specification.Items.Sum(i => i.GetVolumeInM()).Value;
            // Shares the specification's collection instead of copying it, so the summary list is
            // the same object the specification step uses.
            SendReceiveItems = specification.Items;
            DefinitionOfGoods = orderDetails.DefinitionOfGoods;
            Comments = orderDetails.Comments;
            // Uses the free-text OtherTypeOfShipment when no shipment type was picked from the
            // list; otherwise it uses the picked type's translated name.
            ShipmentType = orderDetails.SelectedShipmentType == null ? orderDetails.OtherTypeOfShipment : orderDetails.SelectedShipmentType.GetTranslation();
            ShowCustomsItemTypes = orderDetails.ShowCustomsItemTypes;
            // Total is taken as already computed by order details; this class does not recompute
            // it from insurance or customs costs.
            Total = orderDetails.Total;
            // Null when order details has no file upload view model; otherwise the same
            // InvoicesToAdd collection that view model holds.
            CustomsDocuments = orderDetails.FileUploadViewModel?.InvoicesToAdd;
            ManagedCustomCost = selectedServiceOption.ManagedCustomCost;
            // Hides the collection date for Specialist, DomesticTransport and GlobalExpress
            // products and shows it for every other product type.
            ShowCollectionDate = selectedServiceOption.ProductType != ProductType.Specialist 
                && selectedServiceOption.ProductType != ProductType.DomesticTransport
                && selectedServiceOption.ProductType != ProductType.GlobalExpress;
            // Comparing with true turns a null result from the null-conditional into false, so the
            // section is shown only when managed clearance is definitely in use.
            ShowManagedCustomsClearance = orderDetails?.IsUsingManagedCustomsClearance == true;
            // Shown only when a file upload view model exists and reports uploads; a missing view
            // model gives false.
            ShowCustomsUploads = orderDetails?.FileUploadViewModel?.HasUploads == true;
            // With more than one item, volume is always shown; with exactly one, it is shown only
            // when that item's dimensions are not marked unknown, since its volume then rests on
            // real measurements.
            ShowVolume = specification.Items.Count() > 1 || specification.Items[0].IsUnknownDimensions == false;
            ShowShipmentType = orderDetails.ShowShipmentType;

        }

        /// <summary>
        /// Being async void, the caller cannot await this method or observe when it finishes.
        /// Incoterms is assigned through its property once the response arrives, which raises
        /// PropertyChanged, so a bound view updates at that point.
        /// </summary>
        private async void getIncoTerms(SendReceiveAddressesViewModel addresses)
        {
            // String == is an ordinal, case-sensitive comparison, so only an exact uppercase "FO"
            // country code sets either flag.
            bool isFromCountryFO = addresses.FromAddressDetails.CountryCode == "FO";
            bool isToCountryFO = addresses.ToAddressDetails.CountryCode == "FO";
            // Marks collection from the Lorredex depot address type, the third input the service
            // uses to choose the incoterms.
            bool isFromLorredexDepot = addresses.FromAddress == SendReceiveAddressType.LorredexLogistics;

            // The input flags are wrapped in the app request header container before the service
            // call; this must finish before the request below can be sent.
            AppRequestHeaderContainer<IncoTermsInput> appRequestHeaderIncoTerms = await MainViewModel.GetAppRequestHeader(new IncoTermsInput()
            {
                IsFromCountryFO = isFromCountryFO,
                IsFromLorredexDepot = isFromLorredexDepot,
                IsToCountryFO = isToCountryFO
            });

            IncoTermsResponse incoTermsResponse;

            // An auth token is fetched for each lookup and passed alongside the header container
            // to the send-receive service.
            string authToken = await MainViewModel.GetAuthToken();
            incoTermsResponse = await Service.Service.SendReceiveService.GetIncoTerms(appRequestHeaderIncoTerms, authToken);

            // A null response leaves Incoterms null through the null-conditional, and assigning
            // null over a stored null returns early in the setter.
            Incoterms = incoTermsResponse?.IncoTermsTypeCode;
        }

        internal override void Clear()
        {
          
        }

        /// <summary>
        /// Only the terms checkbox decides whether the flow may continue; none of the summary
        /// values is checked here.
        /// </summary>
        public override bool CanProceedToNextStep() => AgreedToTermsAndConditions;
      

        /// <summary>
        /// Writes into the order it is given and returns that same instance, so callers can chain
        /// it with other fill steps. IncoTermsCode receives whatever Incoterms holds at call time,
        /// which is null until the lookup started in the constructor has finished.
        /// </summary>
        internal SendReceiveOrder FillOrder(SendReceiveOrder order)
        {
            order.IncoTermsCode = Incoterms;
            order.TotalCost = Total;
            return order;
        }

        internal override void OnResume()
        {
        }
    }
}
