/*
 * Holds the customs step of a postage purchase: it shows the sender and recipient addresses, the
 * chosen weight band, the size and the price copied from earlier steps, and it collects the
 * customs item lines and the shipment type. The constructor copies those values and, when the
 * weight band's ID is a decimal, builds the item list and starts an async load of shipment types.
 * The item list calls back into this view model when a line's weight or value changes, so the
 * totals are re-announced. CanProceedToNextStep checks the item lines, the weight limit and the
 * shipment type, and PopulateOrder then writes the customs data into the order.
 */
using Lorredex.Consumer.Mobile.Model.BuyPostage;
using Lorredex.Consumer.Mobile.Model.SendReceive;
using Lorredex.Consumer.Mobile.Service.Service;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive;
using Lorredex.Consumer.Mobile.ViewModel.Extensions;
using Lorredex.Consumer.Mobile.ViewModel.Helper;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.BuyPostage
{
    public class BuyPostageCustomsViewModel :StepViewModel
    {
        /// <summary>
        /// Holds the item lines. TotalWeight, TotalWeightInGrams, Total and Clear all read through
        /// it without a null check, so it must be set before they are used.
        /// </summary>
        private CustomsItemTypesViewModel _customsItemTypesViewModel;
        private List<CustomsShipmentType> _shipmentTypes;
        private CustomsShipmentType _selectedShipmentType;
        private string _otherTypeOfShipment;
        /// <summary>
        /// Weight limit of the chosen band, in grams. It stays zero when the band's ID is not a
        /// decimal, because only the constructor's switch sets it.
        /// </summary>
        decimal maxWeight;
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
        private string _weightRange;
        private string _sizeName;
        private string _sizeDesc;
        private decimal _price;
        private string _userReference;
        /// <summary>
        /// Tracks the unit TotalWeight last reported in. Only the TotalWeight getter sets it.
        /// </summary>
        private bool _isKg;

        /// <summary>
        /// The address, size and price values are copied once here. Later changes to the earlier
        /// steps' objects do not reach this view model.
        /// </summary>
        public BuyPostageCustomsViewModel(BuyPostageSpecificationViewModel specification
            , BuyPostageAddressesViewModel addresses
            , decimal pricePerItem)
        {
            FromContactName = addresses.FromAddressDetails.ContactName;
            FromCompanyName = addresses.FromAddressDetails.CompanyName;
            FromLine1 = addresses.FromAddressDetails.Line1;
            FromPostcode = addresses.FromAddressDetails.Postcode;
            FromTownCity = addresses.FromAddressDetails.TownCity;
            FromCountry = addresses.FromAddressDetails.Country;
            FromContactNumber = addresses.FromAddressDetails.ContactNumber;
            ToContactName = addresses.ToAddressDetails.ContactName;
            ToCompanyName = addresses.ToAddressDetails.CompanyName;
            ToLine1 = addresses.ToAddressDetails.Line1;
            ToPostcode = addresses.ToAddressDetails.Postcode;
            ToTownCity = addresses.ToAddressDetails.TownCity;
            ToCountry = addresses.ToAddressDetails.Country;
            ToContactNumber = addresses.ToAddressDetails.ContactNumber;
            // The null-conditional only guards this title. The switch below reads the same
            // boundary's ID directly.
            WeightRange = specification.SelectedWeightBoundary?.Title;
            SizeName = specification.SelectedTransportType.Name.GetTranslation();
            SizeDesc = specification.SelectedTransportType.Description.GetTranslation();
            Price = pricePerItem;
            // The pattern matches only when the boxed ID is a decimal. For example, an ID of 2000m
            // sets a 2000 g limit and builds the item list. Any other type falls to default, so
            // maxWeight stays 0 and CustomsItemTypesViewModel stays null.
            switch (specification.SelectedWeightBoundary.ID)
            {
                case decimal weight:
                    maxWeight = weight;
                    initialise(maxWeight, false);
                    break;
                default:
                    break;
            }
        }
        
        public CustomsItemTypesViewModel CustomsItemTypesViewModel
        {
            get => _customsItemTypesViewModel;
            set
            {
                // Equals compares by reference unless the item view model overrides it. An equal
                // value raises no notifications.
                if (Equals(_customsItemTypesViewModel, value))
                {
                    return;
                }
                _customsItemTypesViewModel = value;
                // TotalWeight and Total are derived from the item list, so bindings to them are
                // refreshed whenever the list object is replaced.
                OnPropertyChanged(nameof(TotalWeight));
                OnPropertyChanged(nameof(Total));
                OnPropertyChanged(nameof(CustomsItemTypesViewModel));
            }
        }

        public List<CustomsShipmentType> ShipmentTypes
        {
            get => _shipmentTypes;
            set
            {
                if (Equals(_shipmentTypes, value))
                {
                    return;
                }
                _shipmentTypes = value;
                OnPropertyChanged(nameof(ShipmentTypes));
            }
        }

        public CustomsShipmentType SelectedShipmentType
        {
            get => _selectedShipmentType;
            set
            {
                if (Equals(_selectedShipmentType, value))
                {
                    return;
                }
                _selectedShipmentType = value;
                OnPropertyChanged(nameof(SelectedShipmentType));
            }
        }
        
        /// <summary>
        /// Free-text shipment description, used when the selected type's ID is 999.
        /// </summary>
        public string OtherTypeOfShipment
        {
            get => _otherTypeOfShipment;
            set
            {
                if (string.Equals(_otherTypeOfShipment, value, StringComparison.Ordinal))
                {
                    return;
                }
                _otherTypeOfShipment = value;
                OnPropertyChanged(nameof(OtherTypeOfShipment));
                // Clearing the text also drops the selected shipment type. Setting it to text
                // leaves the selection unchanged.
                if (string.IsNullOrEmpty(value))
                    SelectedShipmentType = null;
            }
        }
        
        /// <summary>
        /// Async void so the constructor can start it without awaiting. The item list is assigned
        /// before the first await, so it already exists when the constructor returns, while
        /// ShipmentTypes fills in later. Exceptions after that point are logged and are never
        /// raised to the caller.
        /// </summary>
        private async void initialise(decimal initialWeight, bool isKg)
        {
            // Items start in grams (isKg false). The two callbacks let the item list trigger
            // TotalWeight and Total notifications when lines change.
            CustomsItemTypesViewModel = new CustomsItemTypesViewModel(initialWeight,isKg,RefreshWeight, RefreshValue);
            try
            {
                // The header and the token are both awaited before the service call. A failure in
                // either step lands in the catch, just like a failed fetch.
                var emptyAppRequestHeaderContainer = await MainViewModel.GetAppRequestHeader();

                var shipmentTypes = await SendReceiveService.GetShipmentTypes(emptyAppRequestHeaderContainer, await MainViewModel.GetAuthToken());
                ShipmentTypes = shipmentTypes.ToList();
            }
            catch (Exception e)
            {
                LoggingHelper.LogError(e, "BuyPostageCustoms.Initialise", nameof(initialise));
            }
            // Raised even after a failure, or when the setter skipped an equal list, so bound
            // views re-read ShipmentTypes in every case.
            OnPropertyChanged(nameof(ShipmentTypes));
        }
        
        /// <summary>
        /// Every string property below follows the same pattern: an ordinal comparison, and
        /// PropertyChanged only on a real change. Setting null when the value is already null
        /// raises nothing.
        /// </summary>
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

        public string WeightRange
        {
            get => _weightRange;
            set
            {
                if (string.Equals(_weightRange, value, StringComparison.Ordinal))
                {
                    return;
                }
                _weightRange = value;
                OnPropertyChanged(nameof(WeightRange));
            }
        }

        public string SizeName
        {
            get => _sizeName;
            set
            {
                if (string.Equals(_sizeName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _sizeName = value;
                OnPropertyChanged(nameof(SizeName));
            }
        }

        public string SizeDesc
        {
            get => _sizeDesc;
            set
            {
                if (string.Equals(_sizeDesc, value, StringComparison.Ordinal))
                {
                    return;
                }
                _sizeDesc = value;
                OnPropertyChanged(nameof(SizeDesc));
            }
        }

        /// <summary>
        /// decimal.Equals compares numeric value, so 1.0m and 1.00m count as equal and raise no
        /// notification.
        /// </summary>
        public decimal Price
        {
            get => _price;
            set
            {
                if (decimal.Equals(_price, value))
                {
                    return;
                }
                _price = value;
                OnPropertyChanged(nameof(Price));
            }
        }
        
        public string UserReference
        {
            get => _userReference;
            set
            {
                if (string.Equals(_userReference, value, StringComparison.Ordinal))
                {
                    return;
                }
                _userReference = value;
                OnPropertyChanged(nameof(UserReference));
            }
        }

        public bool IsKg
        {
            get => _isKg;
            set
            {
                if (_isKg == value)
                {
                    return;
                }
                _isKg = value;
                OnPropertyChanged(nameof(IsKg));
            }
        }

        /// <summary>
        /// The result is in kilograms if any line is in kilograms, otherwise in grams. For example,
        /// lines of 2 kg and 500 g give 2 + 500/1000 = 2.5 with IsKg true, while two gram lines of
        /// 300 and 200 give 500 with IsKg false. Null weights count as zero.
        /// </summary>
        public decimal TotalWeight
        {
            get 
            {
                if (CustomsItemTypesViewModel.CustomsItemTypes.Any(i => i.IsKg))
                {
                    // Reading the total also updates IsKg, which can raise an IsKg change during a
                    // binding read.
                    IsKg = true;
                    return CustomsItemTypesViewModel.CustomsItemTypes.Sum(i =>
                       i.IsKg
                            ? i.NetWeight.GetValueOrDefault()
                            : i.NetWeight.GetValueOrDefault() / 1000
                   );
                }
                IsKg = false;
                return CustomsItemTypesViewModel.CustomsItemTypes.Sum(i =>
                    i.NetWeight.GetValueOrDefault()
                );
            }
        }

        /// <summary>
        /// The lines' net weights summed in grams, the unit of the weight boundaries.
        /// </summary>
        internal decimal TotalWeightInGrams => CustomsItemTypesViewModel.CustomsItemTypes.Sum(i =>
                                        i.NetWeight.GetValueOrDefault() * (i.IsKg ? 1000 : 1)
                                    );

        /// <summary>
        /// Sums the declared values of all lines in the same way, counting a null value as zero. It
        /// is re-announced through RefreshValue.
        /// </summary>
        public decimal Total => CustomsItemTypesViewModel.CustomsItemTypes.Sum(i =>
                                        i.Value.GetValueOrDefault()
                                    );
        
        /// <summary>
        /// Passed to the item list as a callback, so edits inside lines surface here as TotalWeight
        /// changes.
        /// </summary>
        private void RefreshWeight()
        {
            OnPropertyChanged(nameof(TotalWeight));
        }
        private void RefreshValue()
        {
            OnPropertyChanged(nameof(Total));
        }

        /// <summary>
        /// OtherTypeOfShipment is cleared before SelectedShipmentType. When the text is already
        /// null its setter returns early and does not clear the selection, so the explicit reset
        /// below is still needed. Address, size and price fields are left as they are.
        /// </summary>
        internal override void Clear()
        {
            UserReference = null;
            OtherTypeOfShipment = null;
            SelectedShipmentType = null;
            CustomsItemTypesViewModel.Clear();
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: item validity, weight limit, shipment
        /// type, then the description for type 999.
        /// </summary>
        public override bool CanProceedToNextStep()
        {
            // Set before any check, so validation messages appear even when the method returns
            // false.
            ForceShowValidationErrors = true;

            if (!CustomsItemTypesViewModel.IsValid())
                return false;

            // maxWeight is in grams.
            if (TotalWeightInGrams > maxWeight)
                return false;

            if (SelectedShipmentType == null)
                return false;

            // Type 999 needs the free-text description. Whitespace-only text passes because only
            // null or empty is rejected.
            if (SelectedShipmentType.CustomsShipmentTypeId == 999 && string.IsNullOrEmpty(OtherTypeOfShipment))
                return false;

            return true;
        }
        

        /// <summary>
        /// Mutates the order it is given and returns that same instance. It reads
        /// SelectedShipmentType without a null check, so it relies on CanProceedToNextStep having
        /// passed. The description is copied whatever type is selected.
        /// </summary>
        internal BuyPostageOrder PopulateOrder(BuyPostageOrder order)
        {
            // Converts the item lines into order data through the item view model's own method.
            order.CustomsItemTypes = CustomsItemTypesViewModel.ToCustomsItemTypes();

            order.CustomsShipmentTypeId = SelectedShipmentType.CustomsShipmentTypeId;
            order.CustomsOtherDescription = OtherTypeOfShipment;
            return order;
        }

        /// <summary>
        /// Does nothing on resume: shipment types are loaded only once, during construction, and
        /// entered values are kept.
        /// </summary>
        internal override void OnResume()
        {
            
        }
    }
}
