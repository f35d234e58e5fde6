/*
 * A parcel-specification step that holds weight (in grams or kilograms), item count, per-item
 * sizes and declared value, and turns them into a service-option request once its addresses are
 * known. Editing weight, unit, quantity, value or any item sets ValuesSubmitted to false, which
 * reports through OnValuesSubmittedChange; SetServiceOptions sets it back to true. Weight and unit
 * changes copy the size of the first default weight interval that fits onto every item; those
 * intervals are loaded asynchronously when the object is built. Proceed validates through
 * CanProceedToNextStep, builds the request from the addresses step, and passes the result to
 * SetServiceOptions. FillOrder and LoadOrder move the same data into and out of order objects.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Lorredex.Consumer.Mobile.Model.Enum.SendReceive;
using Lorredex.Consumer.Mobile.Model.Platform;
using Lorredex.Consumer.Mobile.Model.PriceMatrix;
using Lorredex.Consumer.Mobile.Model.SendReceive;
using Lorredex.Consumer.Mobile.Model.StaticContent;
using Lorredex.Consumer.Mobile.Service;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Extensions;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.FindPrices;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.Addresses;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.Specification
{
    public class SendReceiveSpecificationViewModel : StepViewModel
    {
        private Command _showServiceOptionsCommand;
        public Command ShowServiceOptionsCommand
        {
            get => _showServiceOptionsCommand;
            set
            {
                if (Equals(_showServiceOptionsCommand, value)) return;
                _showServiceOptionsCommand = value;
                OnPropertyChanged(nameof(ShowServiceOptionsCommand));
            }
        }

        private string _reference;
        public string Reference
        {
            get => _reference;
            set
            {
                if (string.Equals(_reference, value)) return;
                _reference = value;
                OnPropertyChanged(nameof(Reference));
            }
        }

        /// <summary>
        /// Holds the number the user typed, in grams when IsKg is false and in kilograms when it is
        /// true; GetWeightInKg converts it.
        /// </summary>
        private decimal? weight;
        public decimal? Weight
        {
            get => weight;
            set
            {
                if (weight == value) return;
                weight = value;
                OnPropertyChanged(nameof(Weight));

                // Picks the first interval whose To is at least the weight in kg, so the list is
                // read in its stored order. A null weight makes the comparison false for every
                // interval, and item sizes stay as they are.
                var defaultWeightInterval = DefaultWeightIntervals?.FirstOrDefault(i => GetWeightInKg() <= i.To);
                if (defaultWeightInterval != null)
                {
                    foreach (var item in Items)
                    {
                        item.Length = defaultWeightInterval.Length;
                        item.Width = defaultWeightInterval.Width;
                        item.Height = defaultWeightInterval.Height;
                    }
                }

                // Any weight change makes earlier service options stale, so the submitted flag
                // drops and OnValuesSubmittedChange reports it.
                ValuesSubmitted = false;
                OnPropertyChanged(nameof(ValuesSubmitted));
            }
        }

        /// <summary>
        /// Switching units keeps the typed number and reinterprets it: 500 means 500 kg before the
        /// switch and 500 g after, so the interval lookup below runs again.
        /// </summary>
        private bool isKg = true;
        public bool IsKg
        {
            get => isKg;
            set
            {
                if (isKg == value) return;
                isKg = value;
                OnPropertyChanged(nameof(IsKg));

                var defaultWeightInterval = DefaultWeightIntervals?.FirstOrDefault(i => GetWeightInKg() <= i.To);
                if (defaultWeightInterval != null)
                {
                    foreach (var item in Items)
                    {
                        item.Length = defaultWeightInterval.Length;
                        item.Width = defaultWeightInterval.Width;
                        item.Height = defaultWeightInterval.Height;
                    }
                }

                ValuesSubmitted = false;
                OnPropertyChanged(nameof(ValuesSubmitted));
            }
        }

        /// <summary>
        /// Example: weight 500 with IsKg false gives 500 / 1000 = 0.5 kg; with IsKg true it gives
        /// 500. A null weight gives null in both cases.
        /// </summary>
        public decimal? GetWeightInKg()
        {
            const int multiplier = 1000;
            return IsKg ? weight : weight / multiplier;
        }

        private List<DefaultWeightInterval> _defaultWeightIntervals;
        public List<DefaultWeightInterval> DefaultWeightIntervals
        {
            get => _defaultWeightIntervals;
            set
            {
                if (Equals(_defaultWeightIntervals, value)) return;
                _defaultWeightIntervals = value;
                OnPropertyChanged(nameof(DefaultWeightIntervals));
            }
        }

        /// <summary>
        /// The stored count survives while IsUnknownQuantity is on, but the getter reports 1 during
        /// that time, so requests and validation see a single parcel.
        /// </summary>
        private int quantity;
        public int Quantity
        {
            get => IsUnknownQuantity ? 1 : quantity;
            set
            {
                // Items may hold fewer rows than the count after an unknown quantity is turned off.
                if (quantity == value && Items.Count == value) return;
                quantity = value;
                OnPropertyChanged(nameof(Quantity));
                // New rows are numbered from the current count plus one, and each gets
                // itemValueChanged so that edits to it reset the submitted flag.
                if (quantity > Items.Count) // increase
                {
                    for (var i = Items.Count; i < quantity; i++)
                    {
                        Items.Add(new SendRecieveItem(i + 1, itemValueChanged));
                    }
                    OnPropertyChanged(nameof(Items));
                    ValuesSubmitted = false;
                    OnPropertyChanged(nameof(ValuesSubmitted));
                }
                else if (quantity < Items.Count) // decrease
                {
                    // Shrinking builds a new collection from the first rows instead of removing
                    // items, so bindings to the old collection no longer see changes.
                    var newItems = Items.Take(quantity);
                    Items = new ObservableCollection<SendRecieveItem>(newItems);
                    OnPropertyChanged(nameof(Items));
                    ValuesSubmitted = false;
                    OnPropertyChanged(nameof(ValuesSubmitted));
                }
            }
        }

        /// <summary>
        /// Passed to every SendRecieveItem this class creates, so editing any item's values
        /// invalidates submitted service options.
        /// </summary>
        void itemValueChanged() 
        {
            ValuesSubmitted = false;
            OnPropertyChanged(nameof(ValuesSubmitted));
        }

        private bool isUnknownQuantity;
        public bool IsUnknownQuantity
        {
            get => isUnknownQuantity;
            set
            {
                if (isUnknownQuantity == value) return;

                // The flag is reset before the mode changes, so listeners see it drop before Items
                // is reshaped.
                ValuesSubmitted = false;
                OnPropertyChanged(nameof(ValuesSubmitted));

                isUnknownQuantity = value;
                OnPropertyChanged(nameof(IsUnknownQuantity));
                OnPropertyChanged(nameof(Quantity));

                // Turning the unknown mode on keeps only the first row. Turning it off writes the
                // stored count back through the Quantity setter, whose second condition rebuilds
                // the missing rows even though the count itself is unchanged.
                if (isUnknownQuantity)
                {
                    Items = new ObservableCollection<SendRecieveItem>(Items.Take(1));
                    OnPropertyChanged(nameof(Items));
                }
                else Quantity = quantity;
            }
        }

        private ObservableCollection<SendRecieveItem> _items;
        public ObservableCollection<SendRecieveItem> Items
        {
            get => _items;
            set
            {
                if (Equals(_items, value)) return;
                _items = value;
                OnPropertyChanged(nameof(Items));
            }
        }

        private decimal? value;
        public decimal? Value
        {
            get => value;
            set
            {
                if (this.value == value) return;
                this.value = value;
                OnPropertyChanged(nameof(Value));

                ValuesSubmitted = false;
                OnPropertyChanged(nameof(ValuesSubmitted));
            }
        }

        /// <summary>
        /// Invoked by the ValuesSubmitted setter only when the flag actually changes value, with
        /// the new value as its argument.
        /// </summary>
        private Action<bool> _onValuesSubmittedChange;
        public Action<bool> OnValuesSubmittedChange
        {
            get => _onValuesSubmittedChange;
            set
            {
                if (Equals(_onValuesSubmittedChange, value)) return;
                _onValuesSubmittedChange = value;
                OnPropertyChanged(nameof(OnValuesSubmittedChange));
            }
        }

        private bool valuesSubmitted;
        public bool ValuesSubmitted
        {
            get => valuesSubmitted;
            set
            {
                if (valuesSubmitted == value) return;
                valuesSubmitted = value;
                OnPropertyChanged(nameof(ValuesSubmitted));

                OnValuesSubmittedChange?.Invoke(valuesSubmitted);
            }
        }

        private ObservableCollection<ServiceOptionViewModel> _serviceOptions;
        public  ObservableCollection<ServiceOptionViewModel> ServiceOptions
        {
            get => _serviceOptions;
            private set
            {
                if (Equals(_serviceOptions, value)) return;
                _serviceOptions = value;
                OnPropertyChanged(nameof(ServiceOptions));
            }
        }

        private Command<ServiceOptionViewModel> _selectOptionCommand;
        public Command<ServiceOptionViewModel> SelectOptionCommand
        {
            get => _selectOptionCommand;
            set
            {
                if (Equals(_selectOptionCommand, value)) return;
                _selectOptionCommand = value;
                OnPropertyChanged(nameof(SelectOptionCommand));
            }
        }

        private Command _termsCommand;
        public Command TermsCommand
        {
            get => _termsCommand;
            set
            {
                if (Equals(_termsCommand, value)) return;
                _termsCommand = value;
                OnPropertyChanged(nameof(TermsCommand));
            }
        }

        /// <summary>
        /// Sets up one numbered item and a quantity of one, then starts an initialise call that is
        /// not awaited, so the constructor returns before the intervals and TermsCommand exist.
        /// </summary>
        public SendReceiveSpecificationViewModel(Command<ServiceOptionViewModel> selectOptionCommand)
        {
            Items = new ObservableCollection<SendRecieveItem>{new SendRecieveItem(1, itemValueChanged)};
            Quantity = 1;
            SelectOptionCommand = selectOptionCommand;
            initialise();
        }

        /// <summary>
        /// async void: a failed call is logged here, and DefaultWeightIntervals stays null
        /// until the call completes.
        /// </summary>
        async void initialise()
        {
            // Until this completes, the Weight and IsKg setters find no default interval and leave item
            // sizes as they are.
            await loadDefaultWeightIntervals();
            // TermsCommand stays null when the page has no such link; SetServiceOptions passes
            // that null on to each option view model.
            var linksForPage = MainViewModel.GetLinksForPage(StaticContentLinkType.SendReceive);
            var termsLink = linksForPage?.GetLink(StaticContentExtensions.Item1Link);
            if(termsLink is null) return;
            TermsCommand = new Command(() => MainViewModel.Instance.OpenExternalLink(termsLink.Content.Link.Url));
        }

        /// <summary>
        /// The chained constructor has already run first, including its own initialise call; this
        /// one resets the items and then prefills the weight from the price-lookup screen.
        /// </summary>
        public SendReceiveSpecificationViewModel(Command<ServiceOptionViewModel> selectOptionCommand, FindPricesViewModel findPricesViewModel)
            : this(selectOptionCommand)
        {
            Items = new ObservableCollection<SendRecieveItem> { new SendRecieveItem(1, itemValueChanged) };
            Quantity = 1;
            SelectOptionCommand = selectOptionCommand;
            initialise(findPricesViewModel);
        }

        /// <summary>
        /// Runs the basic setup and then overwrites reference, weight, value and items from the
        /// existing order.
        /// </summary>
        public SendReceiveSpecificationViewModel(Command<ServiceOptionViewModel> selectOptionCommand, ExistingSendReceiveOrder existingOrder)
            : this(selectOptionCommand)
        {
            LoadOrder(existingOrder);
        }

        /// <summary>
        /// Both initialise methods fetch the default intervals here; a failed call is logged and
        /// leaves them as they were.
        /// </summary>
        async Task loadDefaultWeightIntervals()
        {
            try
            {
                DefaultWeightIntervals = await Service.Service.SendReceiveService.GetDefaultWeightIntervals();
            }
            catch (Exception e)
            {
                LoggingHelper.LogError(e, "SendReceive.GetDefaultWeightIntervals");
            }
        }

        async void initialise(FindPricesViewModel findPricesViewModel)
        {
            await loadDefaultWeightIntervals();
            // The weight boundary ID is read as a number. Values above 1000 become kilograms, e.g.
            // 2000 becomes 2 kg, and anything else is treated as grams, e.g. 500 becomes 500 g.
            if (decimal.TryParse(findPricesViewModel.SelectedWeightBoundary.ID.ToString(), out var result))
            {
                if (result > 1000)
                {
                    result /= 1000;
                    // The unit is set before Weight, so the Weight setter's interval lookup
                    // converts using the right unit.
                    IsKg = true;
                }
                else
                {
                    IsKg = false;
                }
                Weight = result;
            }
        }

        public void OnAddressSet(SendReceiveAddressesViewModel addresses)
        {
            // When both addresses have country code "FO", no declared value is asked for; Proceed
            // then sends 0, and CanProceedToNextStep skips the value check.
            if (addresses.FromAddressDetails.CountryCode == "FO" && addresses.ToAddressDetails.CountryCode == "FO")
            {
                ShowValueField = false;
                return;
            }

            ShowValueField = true;
        }

        private bool showValueField;
        public bool ShowValueField
        {
            get => showValueField;
            set
            {
                if (showValueField == value) return;
                showValueField = value;
                OnPropertyChanged(nameof(ShowValueField));
            }
        }

        /// <summary>
        /// Resets every input to its starting state. Items is replaced after Quantity and
        /// IsUnknownQuantity, so the end result is always one fresh item numbered 1.
        /// </summary>
        internal override void Clear()
        {
            Weight = null;
            IsKg = true;
            Quantity = 1;
            IsUnknownQuantity = false;
            Items = new ObservableCollection<SendRecieveItem>{new SendRecieveItem(1, itemValueChanged)};
            Value = null;
            ValuesSubmitted = false;
            // Clearing the options and showing the proceed button again returns the screen to
            // input mode, undoing what SetServiceOptions does.
            ServiceOptions = null;
            if (MainViewModel.Navigation.CurrentScreenViewModel is SendReceiveViewModel srVm) srVm.ShowProceedButton = true;
        }

        public async void Proceed(SendReceiveAddressesViewModel addresses)
        {

            if (CanProceedToNextStep())
            {
                // A Customer address type counts as Denmark with no postcode. Volume is the sum of
                // each item's GetVolumeInM, and weight is always sent in kg.
                var details = new FindServiceOptionDetails
                {
                    //Handling own mail should always count as domestic/DK
                    //Only relevant if not inserting own mail
                    FromCountry = addresses.FromAddress == SendReceiveAddressType.Customer ? "DK" : addresses.FromAddressDetails.CountryCode,
                    ToCountry = addresses.ToAddress == SendReceiveAddressType.Customer ? "DK" : addresses.ToAddressDetails.CountryCode,
                    FromPostcode = addresses.FromAddress == SendReceiveAddressType.Customer ? null : addresses.FromAddressDetails.Postcode,
                    ToPostcode = addresses.ToAddress == SendReceiveAddressType.Customer ? null : addresses.ToAddressDetails.Postcode,
                    Volume = Items.Sum(i => i.GetVolumeInM()) ?? 0,
                    Weight = GetWeightInKg() ?? 0,
                    Value = ShowValueField ? Value ?? 0 : 0,
                    IsOneParcel = Quantity == 1,
                    Quantity = Quantity,
                    IsInsurance = true,
                    Role = await MainViewModel.GetRole()
                };

                // This method is async void, so a failed call is logged here and clears IsBusy.
                MainViewModel.IsBusy = true;
                try
                {
                    // Header, token and options are fetched one after another. IsBusy is cleared
                    // before the options are shown, and on failure it is cleared in the catch.
                    var header = await MainViewModel.GetAppRequestHeader(details);
                    var authToken = await MainViewModel.GetAuthToken();
                    var options = await Service.Service.SendReceiveService.GetServiceOptions(header, authToken);
                    MainViewModel.IsBusy = false;
                    // Each returned type is converted with the same details, so every option
                    // carries the request that produced it.
                    SetServiceOptions(options.Select(type => type.ToServiceOption(details)));
                }
                catch (Exception e)
                {
                    LoggingHelper.LogError(e, "SendReceive.GetServiceOptions");
                    MainViewModel.IsBusy = false;
                }
            }
            else
            {
                await MainViewModel.Navigation.ShowAlert(
                    MainViewModel.TranslationManager.GetTranslation("alert.invalid_form"),
                    MainViewModel.TranslationManager.GetTranslation("alert.invalid_form_body"),
                    MainViewModel.TranslationManager.GetTranslation("alert.ok"));
            }
        }

        public void SetServiceOptions(IEnumerable<ServiceOption> serviceOptions)
        {
            // Hides the proceed button only while the current screen is the send/receive screen;
            // Clear shows it again.
            if (MainViewModel.Navigation.CurrentScreenViewModel is SendReceiveViewModel sendReceiveViewModel) sendReceiveViewModel.ShowProceedButton = false;
            ServiceOptions = new ObservableCollection<ServiceOptionViewModel>(serviceOptions.Select(option => new ServiceOptionViewModel(option, SelectOptionCommand, TermsCommand)));
            OnPropertyChanged(nameof(ServiceOptions));
            // Marks the current inputs as matching the shown options until the next edit resets
            // the flag through a setter or itemValueChanged.
            ValuesSubmitted = true;
            OnPropertyChanged(nameof(ValuesSubmitted));
            // The view may attach this command to show the options list; when it is null, nothing
            // more happens.
            ShowServiceOptionsCommand?.Execute(null);
        }

        public override bool CanProceedToNextStep()
        {
            // Set before any check, so field errors become visible even when validation fails.
            ForceShowValidationErrors = true;

            // Every item must pass its own checks. In unknown-quantity mode the first row must
            // also have a volume that is neither null nor 0.
            if (!Items.All(item => item.CanProceedToNextStep())) return false;
            if (IsUnknownQuantity)
            {
                var firstItem = Items.FirstOrDefault();
                if (firstItem is null || firstItem.Volume == 0 || firstItem.Volume == null) return false;
            }

            // Weight is checked as typed, so 0 or null fails in either unit.
            if (Weight == 0 || Weight == null) return false;
            if (ShowValueField)
            {
                if (Value == 0 || Value == null) return false;
            }

            // Because the getter returns 1 in unknown-quantity mode, this check can fail only when
            // a known quantity of 0 was entered.
            if (Quantity == 0) return false;

            return true;
        }

        internal SendReceiveOrder FillOrder(SendReceiveOrder order)
        {
            order.CustomerReference = Reference;
            // Requires a weight; the Proceed path has already checked this through
            // CanProceedToNextStep.
            order.Weight = GetWeightInKg().Value;
            order.ValueOfGoods = Value ?? 0;
            order.Volume = Items.Sum(i => i.GetVolumeInM());
            order.InsuranceSelected = true;
            return order;
        }

        internal void LoadOrder(ExistingSendReceiveOrder order)
        {
            Reference = order.CustomerReference;
            // Orders under 1 kg are shown in grams, e.g. 0.25 becomes 250 with IsKg false. The
            // backing field is written directly, so the Weight setter's interval sizing and flag
            // reset do not run.
            if (order.Weight < 1)
            {
                IsKg = false;
                weight = order.Weight * 1000;
            }
            else
            {
                IsKg = true;
                weight = order.Weight;
            }
            Value = order.ValueOfGoods;
            // Orders with letters, or with service type 4 or 8, get plain numbered items with no
            // size data; with no letters, a single item is used.
            if (order.Letters?.Count > 0 || order.ServiceTypeId == 4 || order.ServiceTypeId == 8)
            {
                if (order.Letters?.Count > 0)
                {
                    Quantity = order.Letters.Count;
                    Items = new ObservableCollection<SendRecieveItem>(order.Letters.Select((l, index) => new SendRecieveItem(index + 1, itemValueChanged)));
                }
                else
                {
                    Quantity = 1;
                    Items  = new ObservableCollection<SendRecieveItem>{new SendRecieveItem(1, itemValueChanged)};
                }
            }
            else if (order.Parcels?.Count > 0)
            {
                Quantity = order.Parcels.Count;
                // Parcel orders rebuild each item from its parcel, so stored sizes come back
                // instead of defaults.
                Items = new ObservableCollection<SendRecieveItem>(order.Parcels.Select(p => new SendRecieveItem(p, itemValueChanged)));
            }
            else
            {
                Quantity = 1;
                Items  = new ObservableCollection<SendRecieveItem>{new SendRecieveItem(1, itemValueChanged)};
            }
        }

        internal override void OnResume()
        {
            
        }
    }
}
