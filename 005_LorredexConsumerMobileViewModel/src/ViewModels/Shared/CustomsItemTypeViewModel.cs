/*
 * Keeps an editable list of customs rows for a form. The outer model owns the collection: it
 * resizes it through Count, removes rows through a command, validates every row and turns the rows
 * into order entries. Each row gets the same two callbacks that the outer model was built with. A
 * row calls the weight callback when its NetWeight or IsKg changes, and the value callback when
 * its Value changes. The outer model calls both callbacks after adding, dropping, removing or
 * clearing rows, so totals computed by the owner stay current. The country picker list is fetched
 * once from the send-receive service and then cached in Countries.
 */
using Lorredex.Consumer.Mobile.Model.SendReceive;
using Lorredex.Consumer.Mobile.Model.UI;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Shared
{
    public class CustomsItemTypesViewModel : BaseViewModel
    {
        ObservableCollection<CustomsItemTypeViewModel> _CustomsItemTypes;
        public ObservableCollection<CustomsItemTypeViewModel> CustomsItemTypes
        {
            get => _CustomsItemTypes;
            set
            {
                // Count reads straight from this collection, so replacing the collection also
                // raises Count for bindings that show the row count.
                if (Equals(_CustomsItemTypes, value)) return;
                _CustomsItemTypes = value;
                OnPropertyChanged(nameof(Count));
                OnPropertyChanged();
            }
        }
        Action refreshWeight;
        Action refreshValue;
        /// <summary>
        /// Both callbacks are optional; with null ones, rows and list changes simply update nothing
        /// outside.
        /// </summary>
        public CustomsItemTypesViewModel(decimal initialWeight, bool isKg, Action refreshWeight = null, Action refreshValue = null)
        {
            this.refreshWeight = refreshWeight;
            this.refreshValue = refreshValue;
            // The list starts with one row numbered 1, which IsDeleteable keeps from being
            // removed. Setting NetWeight in the initializer already calls refreshWeight, before
            // this collection is assigned to CustomsItemTypes.
            CustomsItemTypes = new ObservableCollection<CustomsItemTypeViewModel>()
            {
                new CustomsItemTypeViewModel(1, this.refreshWeight, this.refreshValue)
                {
                    NetWeight = initialWeight,
                    IsKg = isKg
                }
            };

            // Incrementing Count goes through its setter, which appends one row numbered old Count
            // + 1.
            AddItemTypeCommand = new Command(() => Count++);

            // Remaining rows keep their Index after a removal: removing row 2 of rows 1, 2, 3
            // leaves rows 1 and 3.
            RemoveItemTypeCommand = new Command<CustomsItemTypeViewModel>((item) =>
            {
                CustomsItemTypes.Remove(item);
                // Remove changes the collection in place and does not go through the
                // CustomsItemTypes setter, so Count must be raised here, and the totals follow.
                OnPropertyChanged(nameof(Count));
                refreshWeight?.Invoke();
                refreshValue?.Invoke();
            });
        }

        ObservableCollection<PickerItem> _Countries;
        public ObservableCollection<PickerItem> Countries
        {
            get => _Countries;
            set
            {
                if (Equals(_Countries, value)) return;
                _Countries = value;
                // CountriesAsync is derived from Countries, so bindings re-read it once the list
                // is cached and then get a completed task.
                OnPropertyChanged(nameof(CountriesAsync));
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Fetches only while Countries is null. It awaits the request header and then the service
        /// call, drops the one country code the filter excludes, and maps each remaining country to
        /// a picker item of its translated name and code.
        /// </summary>
        async System.Threading.Tasks.Task<ObservableCollection<PickerItem>> GetCountries()
        {
            if (Countries == null)
            {
                var countries = await Service.Service.SendReceiveService.GetCountries(await MainViewModel.GetAppRequestHeader());
                Countries = new ObservableCollection<PickerItem>(countries.Where(c => c.CountryCode != "FO").Select(c => new PickerItem(c.GetTranslation(), c.CountryCode)));
            }

            return Countries;
        }

        public System.Threading.Tasks.Task<ObservableCollection<PickerItem>> CountriesAsync
        {
            // Returns a completed task once the list is cached. Each read made while Countries is
            // still null starts its own fetch.
            get { return Countries == null ? GetCountries() : System.Threading.Tasks.Task.FromResult(Countries); }
        }

        /// <summary>
        /// Setting Count resizes the list. Going from 2 to 4 appends rows with Index 3 and 4. Going
        /// from 3 to 1 builds a new collection holding only the first row, through the
        /// CustomsItemTypes setter. A negative value makes Take return nothing and empties the
        /// list.
        /// </summary>
        public int Count
        {
            get => CustomsItemTypes.Count;
            set
            {
                if (Count == value) return;
                if (value < Count)
                    CustomsItemTypes = new ObservableCollection<CustomsItemTypeViewModel>(CustomsItemTypes.Take(value));
                else
                    for (var i = Count; i < value; i++)
                        CustomsItemTypes.Add(new CustomsItemTypeViewModel(i + 1, refreshWeight, refreshValue));
                // On the shrinking path Count was already raised by the CustomsItemTypes setter,
                // so it is raised twice there.
                OnPropertyChanged();
                // Dropped rows no longer count, so the totals follow.
                refreshWeight?.Invoke();
                refreshValue?.Invoke();

            }
        }

        Command _AddItemTypeCommand;
        public Command AddItemTypeCommand
        {
            get => _AddItemTypeCommand;
            set
            {
                if (Equals(_AddItemTypeCommand, value)) return;
                _AddItemTypeCommand = value;
                OnPropertyChanged();
            }
        }

        Command<CustomsItemTypeViewModel> _RemoveItemTypeCommand;
        public Command<CustomsItemTypeViewModel> RemoveItemTypeCommand
        {
            get => _RemoveItemTypeCommand;
            set
            {
                if (Equals(_RemoveItemTypeCommand, value)) return;
                _RemoveItemTypeCommand = value;
                OnPropertyChanged();
            }
        }

        bool _ForceShowValidationErrors;
        public bool ForceShowValidationErrors
        {
            get => _ForceShowValidationErrors;
            private set
            {
                if (_ForceShowValidationErrors == value) return;
                _ForceShowValidationErrors = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The flag is set before any check, so the view shows errors even when validation passes.
        /// Any stops at the first failing row, so rows after it are not validated and do not get
        /// their own flag set. An empty list is invalid.
        /// </summary>
        public bool IsValid()
        {
            ForceShowValidationErrors = true;
            if (CustomsItemTypes.Any(t => !t.IsValid())) return false;
            if (CustomsItemTypes == null || CustomsItemTypes.Count == 0) return false;

            return true;
        }

        /// <summary>
        /// Resets to a single blank row numbered 1, with no weight and IsKg false, then recomputes
        /// both totals.
        /// </summary>
        internal void Clear()
        {
            CustomsItemTypes = new ObservableCollection<CustomsItemTypeViewModel>
            {
                new CustomsItemTypeViewModel(1, refreshWeight, refreshValue)
            };
            refreshWeight?.Invoke();
            refreshValue?.Invoke();
        }

        /// <summary>
        /// The rows as an order carries them, the net weight in kilograms. Expects the rows to have
        /// passed IsValid: Quantity, Value and NetWeight are read with .Value.
        /// </summary>
        internal List<CustomsItemType> ToCustomsItemTypes()
        {
            return CustomsItemTypes.Select(itemTypeVM => new CustomsItemType
            {
                CountryOfOrigin = itemTypeVM.CountryOfOrigin,
                Description = itemTypeVM.Description,
                HsTariffNo = itemTypeVM.HsTariffNo,
                IsKg = itemTypeVM.IsKg,
                ItemId = itemTypeVM.ItemId,
                ItemTypeId = itemTypeVM.ItemId,
                NetWeight = itemTypeVM.IsKg ? itemTypeVM.NetWeight.Value : itemTypeVM.NetWeight.Value / 1000,
                Quantity = itemTypeVM.Quantity.Value,
                Value = itemTypeVM.Value.Value
            }).ToList();
        }
    }

    /// <summary>
    /// One customs row. Its setters notify the owner through the shared callbacks, and IsValid
    /// decides whether the row can be sent.
    /// </summary>
    public class CustomsItemTypeViewModel : BaseViewModel
    {
        PickerItem _SelectedCountry;
        public PickerItem SelectedCountry
        {
            get => _SelectedCountry;
            set
            {
                if (Equals(_SelectedCountry, value)) return;
                // Selecting a country writes its ID as text to CountryOfOrigin, and clearing the
                // selection clears it. Setting CountryOfOrigin directly does not change
                // SelectedCountry.
                CountryOfOrigin = value?.ID.ToString();
                _SelectedCountry = value;
                OnPropertyChanged();
            }
        }

        bool _ForceShowValidationErrors;
        public bool ForceShowValidationErrors
        {
            get => _ForceShowValidationErrors;
            private set
            {
                if (_ForceShowValidationErrors == value) return;
                _ForceShowValidationErrors = value;
                OnPropertyChanged();
            }
        }

        int _Index;
        public int Index
        {
            get => _Index;
            set
            {
                if (_Index == value) return;
                _Index = value;
                OnPropertyChanged(nameof(IsDeleteable));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Index is 1-based, so only the first row cannot be deleted. The Index setter raises this
        /// property too.
        /// </summary>
        public bool IsDeleteable => Index > 1;

        Action refreshWeight;
        Action refreshValue;
        public CustomsItemTypeViewModel(int index, Action refreshWeight = null, Action refreshValue = null)
        {
            Index = index;
            // Description starts empty rather than null, and IsValid still rejects it.
            Description = string.Empty;
            this.refreshWeight = refreshWeight;
            this.refreshValue = refreshValue;
        }

        int _ItemTypeId;
        public int ItemTypeId
        {
            get => _ItemTypeId;
            set
            {
                if (_ItemTypeId == value) return;
                _ItemTypeId = value;
                OnPropertyChanged();
            }
        }

        int _ItemId;
        public int ItemId
        {
            get => _ItemId;
            set
            {
                if (_ItemId == value) return;
                _ItemId = value;
                OnPropertyChanged();
            }
        }

        string _Description;
        public string Description
        {
            get => _Description;
            set
            {
                if (string.Equals(_Description, value, StringComparison.Ordinal)) return;
                _Description = value;
                OnPropertyChanged();
            }
        }

        int? _Quantity;
        public int? Quantity
        {
            get => _Quantity;
            set
            {
                if (Equals(_Quantity, value)) return;
                _Quantity = value;
                OnPropertyChanged();
            }
        }

        decimal? _NetWeight;
        public decimal? NetWeight
        {
            get => _NetWeight;
            set
            {
                if (Equals(_NetWeight, value)) return;
                _NetWeight = value;
                OnPropertyChanged();
                // The callback runs after the new value is stored, so the owner's total reads the
                // updated weight.
                refreshWeight?.Invoke();
            }
        }

        decimal? _value;
        public decimal? Value
        {
            get => _value;
            set
            {
                if (Equals(_value, value)) return;
                _value = value;
                OnPropertyChanged();
                refreshValue?.Invoke();
            }
        }

        string _CountryOfOrigin;
        public string CountryOfOrigin
        {
            get => _CountryOfOrigin;
            set
            {
                if (string.Equals(_CountryOfOrigin, value, StringComparison.Ordinal)) return;
                _CountryOfOrigin = value;
                OnPropertyChanged();
            }
        }

        string _HsTariffNo;
        public string HsTariffNo
        {
            get => _HsTariffNo;
            set
            {
                if (string.Equals(_HsTariffNo, value, StringComparison.Ordinal)) return;
                _HsTariffNo = value;
                OnPropertyChanged();
            }
        }

        bool isKg;
        public bool IsKg
        {
            get => isKg;
            set
            {
                if (isKg == value) return;
                isKg = value;
                OnPropertyChanged();
                // A unit change alters how this row's weight counts in the total, so the weight
                // callback runs here as well.
                refreshWeight?.Invoke();
            }
        }

        /// <summary>
        /// A row passes only with a non-empty description, a quantity of at least 1, and a weight
        /// and a value above zero. Country of origin and tariff number are not checked.
        /// </summary>
        public bool IsValid()
        {
            ForceShowValidationErrors = true;
            if (string.IsNullOrEmpty(Description)) return false;
            if (Quantity == null || Quantity < 1) return false;
            if (NetWeight == null || NetWeight <= 0) return false;
            if (Value == null || Value <= 0) return false;
            return true;
        }
    }
}
