/*
 * Runs the address book screen for a logged-in user. On construction and on every resume it loads
 * the country list and the user's saved addresses. It wraps each address in an AddressVM that
 * carries its translated country name and shows them in the bound Addresses collection. The full
 * list stays in _addresses, while Addresses holds the visible subset; that subset is rebuilt
 * through CheckAddressFilter when the favourites filter changes or a search runs. Favourite
 * toggles go to the service first and are applied locally only on success, and the new and edit
 * commands navigate to the address detail screen.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.Platform;
using Lorredex.Consumer.Mobile.Model.SendReceive;
using Lorredex.Consumer.Mobile.Model.MyLorredex.Addresses;
using SendReceiveService = Lorredex.Consumer.Mobile.Service.Service.SendReceiveService;
using MyLorredexService = Lorredex.Consumer.Mobile.Service.Service.MyLorredexService;
using Lorredex.Consumer.Mobile.Model.Enum;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.MyLorredex
{
    public class MyAddressesViewModel : ScreenViewModel
    {
        public override ScreenType ScreenType => ScreenType.MyAddresses;
        public override MetricAppFeature AppFeature =>
            MetricAppFeature.MyLorredex;
        public override MetricAppFeatureSection? AppFeatureSection => MetricAppFeatureSection.AddressBook;
        public override ScreenRequirements ScreenRequirements => ScreenRequirements.UserLoggedIn;

        /// <summary>
        /// The visible subset bound to the list. It is replaced wholesale, except when an address
        /// that stops being a favourite is removed in place.
        /// </summary>
        ObservableCollection<AddressVM> addresses;
        /// <summary>
        /// Filled by initialise and passed to each AddressVM so it can resolve its country name.
        /// </summary>
        IEnumerable<Country> countries;

        public ObservableCollection<AddressVM> Addresses
        {
            get => addresses;
            set
            {
                if (Equals(addresses, value)) return;

                addresses = value;
                OnPropertyChanged(nameof(Addresses));
            }
        }

        /// <summary>
        /// The full list, stored as a deferred Select. Every enumeration builds new AddressVM
        /// wrappers and repeats the country lookup, so each rebuild of Addresses holds different
        /// wrapper objects. It stays null until the first load succeeds, which the commands check
        /// before filtering.
        /// </summary>
        IEnumerable<AddressVM> _addresses;

        bool showFavourites;
        public bool ShowOnlyFavourites
        {
            get => showFavourites;
            set
            {
                if (value != showFavourites)
                {
                    showFavourites = value;
                    OnPropertyChanged(nameof(ShowOnlyFavourites));
                    // Before the first load finishes there is nothing to filter, so only the flag
                    // changes.
                    if (_addresses == null || Addresses == null) return;
                    if (showFavourites)
                    {
                        // Turning the filter on narrows the current visible list, so an active
                        // search result stays applied. For example, three search hits with one
                        // favourite among them leave one entry.
                        Addresses = new ObservableCollection<AddressVM>(Addresses.Where(a => a.IsFavourite));
                    }
                    else
                    {
                        // Turning the filter off rebuilds from the full list through
                        // CheckAddressFilter. That check now ignores favourites but still applies
                        // the stored search key.
                        Addresses = new ObservableCollection<AddressVM>(_addresses.Where(a => CheckAddressFilter(a)));
                    }
                    OnPropertyChanged(nameof(Addresses));
                }
            }
        }

        string addressSearchKey;
        /// <summary>
        /// Changing the key does not filter the list by itself; the list changes only when
        /// SearchAddressCommand runs.
        /// </summary>
        public string AddressSearchKey
        {
            get => addressSearchKey;
            set
            {
                if (string.Equals(addressSearchKey, value, StringComparison.Ordinal)) return;

                addressSearchKey = value;
                OnPropertyChanged(nameof(AddressSearchKey));
            }
        }

        Command _searchAddressCommand;
        public Command SearchAddressCommand
        {
            get => _searchAddressCommand;
            set
            {
                if (Equals(_searchAddressCommand, value)) return;

                _searchAddressCommand = value;
                OnPropertyChanged(nameof(SearchAddressCommand));
            }
        }

        Command _clearSearchCommand;
        public Command ClearSearchCommand
        {
            get => _clearSearchCommand;
            set
            {
                if (Equals(_clearSearchCommand, value)) return;

                _clearSearchCommand = value;
                OnPropertyChanged(nameof(ClearSearchCommand));
            }
        }

        Command _newAddressCommand;
        public Command NewAddressCommand
        {
            get => _newAddressCommand;
            set
            {
                if (Equals(_newAddressCommand, value)) return;

                _newAddressCommand = value;
                OnPropertyChanged(nameof(NewAddressCommand));
            }
        }

        Command<bool> _toggleFavouritesFilter;
        public Command<bool> ToggleFavouritesFilter
        {
            get => _toggleFavouritesFilter;
            set
            {
                if (Equals(_toggleFavouritesFilter, value)) return;

                _toggleFavouritesFilter = value;
                OnPropertyChanged(nameof(ToggleFavouritesFilter));
            }
        }

        Command<AddressVM> _toggleFavouriteCommand;
        public Command<AddressVM> ToggleFavouriteCommand
        {
            get => _toggleFavouriteCommand;
            set
            {
                if (Equals(_toggleFavouriteCommand, value)) return;

                _toggleFavouriteCommand = value;
                OnPropertyChanged(nameof(ToggleFavouriteCommand));
            }
        }

        Command<AddressVM> _editAddressCommand;
        public Command<AddressVM> EditAddressCommand
        {
            get => _editAddressCommand;
            set
            {
                if (Equals(_editAddressCommand, value)) return;

                _editAddressCommand = value;
                OnPropertyChanged(nameof(EditAddressCommand));
            }
        }

        public MyAddressesViewModel()
        {
            // initialise is async void, so the constructor returns before any data arrives, and
            // the commands below may run while _addresses is still null.
            initialise();

            // Routes through the ShowOnlyFavourites setter, which does the refiltering.
            ToggleFavouritesFilter = new Command<bool>(showFav =>
            {
                ShowOnlyFavourites = showFav;
            });

            SearchAddressCommand = new Command(() =>
            {
                if (_addresses == null) return;
                // Applies both the favourites flag and the current search key to the full list.
                Addresses = new ObservableCollection<AddressVM>(_addresses.Where(a => CheckAddressFilter(a)));
            });

            ClearSearchCommand = new Command(() =>
            {
                // The favourites filter is switched off and the list reset to every address before
                // the key is cleared.
                ShowOnlyFavourites = false;
                // Setting ShowOnlyFavourites to false has just refiltered using the old search
                // key, so the list is rebuilt here unfiltered.
                if (_addresses != null) Addresses = new ObservableCollection<AddressVM>(_addresses);
                // Cleared last, because this setter only stores the key and does not touch the
                // list.
                AddressSearchKey = string.Empty;
            });

            NewAddressCommand = new Command(async () =>
            {
                await MainViewModel.Navigation.NavigateTo(ScreenType.AddressDetail);
            });

            EditAddressCommand = new Command<AddressVM>(async (addressVM) =>
            {
                // Navigates with the wrapped Address model rather than the AddressVM.
                await MainViewModel.Navigation.NavigateTo(new AddressDetailViewModel(addressVM.Address));
            });

            ToggleFavouriteCommand = new Command<AddressVM>(async (AddressVM address) =>
            {
                try
                {
                    // AddressId.Value throws when the id is null, and the catch below logs that
                    // like any service failure. The sent state is the inverse of the current one;
                    // for example, a favourite address sends IsFavourite = false.
                    var input = new FavouriteAddressInput { AddressId = address.AddressId.Value, IsFavourite = !address.IsFavourite };

                    var requestHeader = await MainViewModel.GetAppRequestHeader(input);
                    var token = await MainViewModel.GetAuthToken();
                    // Local state changes only when the service reports success; a false result
                    // leaves the address and the list untouched, with nothing logged.
                    if (await MyLorredexService.FavouriteAddress(requestHeader, token))
                    {
                        address.SetFavourite(input.IsFavourite);
                        // With the filter on, only favourites are visible, so an address that is
                        // unfavourited leaves the list at once; a newly favourited address is
                        // already visible in either mode.
                        if (ShowOnlyFavourites && !input.IsFavourite)
                        {
                            Addresses.Remove(address);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LoggingHelper.LogError(ex, "AddressBook.Favourite");
                }
            });
        }

        private async void initialise()
        {
            // IsBusy is cleared after the try/catch, so a failed load still ends the busy state.
            IsBusy = true;
            try
            {
                var appRequestHeader = await MainViewModel.GetAppRequestHeader();
                // Countries are loaded first because every AddressVM needs them to resolve its
                // country name.
                countries = await SendReceiveService.GetCountries(appRequestHeader);

                // A second header is requested for the address call, separate from the one used
                // for countries.
                var appRequestHeaderEmpty = await MainViewModel.GetAppRequestHeader();
                var token = await MainViewModel.GetAuthToken();
                var serviceAddresses = await MyLorredexService.GetAddresses(appRequestHeaderEmpty, token);

                _addresses = serviceAddresses.Select(a => new AddressVM(a, countries));
                // Shows every address, regardless of the current favourites flag or search key.
                Addresses = new ObservableCollection<AddressVM>(_addresses);
            }
            catch (Exception ex)
            {
                LoggingHelper.LogError(ex, "AddressBook.Initialise");
            }
            IsBusy = false;
        }

        private bool CheckAddressFilter(AddressVM address)
        {
            // The favourites check runs first, so a non-favourite is hidden whatever the search
            // key says.
            if (ShowOnlyFavourites && !address.IsFavourite)
            {
                return false;
            }

            // A null or empty key matches everything that passed the favourites check.
            if (string.IsNullOrEmpty(AddressSearchKey)) return true;

            // Both sides are lower-cased for a case-insensitive substring match; for example, the
            // key "MAIN" matches the address line "12 main road".
            var searchKey = AddressSearchKey.ToLower();

            // Fields are tried in order and the first hit returns true. First and last name are
            // joined with a space, so a key spanning both names can still match.
            if ((address.FirstName + " " + address.LastName).ToLower().Contains(searchKey)) return true;
            if (address.AddressLine1.ToLower().Contains(searchKey)) return true;
            if (address.Postcode.ToLower().Contains(searchKey)) return true;
            if (address.CountryCode.ToLower().Contains(searchKey)) return true;

            var countryName = string.Empty;
            // Locale EN, in any case, searches the English country name; every other locale
            // searches the FO name.
            if (Locale.ToUpper() == "EN")
            {
                countryName = address.CountryName.EN;
            }
            else
            {
                countryName = address.CountryName.FO;
            }

            if (countryName.ToLower().Contains(searchKey)) return true;
            // ContactNumber is read with ?., so a missing number counts as no match instead of
            // throwing.
            if (address.ContactNumber?.ToLower().Contains(searchKey) == true) return true;

            return false;
        }

        public override void HandleLocaleChange()
        {
            handleLocaleChange();
        }

        public override void OnResume()
        {
            onResume();
            // Each resume reloads countries and addresses and resets the visible list to all
            // addresses, while ShowOnlyFavourites and the search key keep their values.
            initialise();
        }

        public override void OnStart()
        {
            onStart();
        }
    }

    /// <summary>
    /// A bindable wrapper over an Address model. Every property except CountryName reads and writes
    /// the model directly.
    /// </summary>
    public class AddressVM : BaseViewModel
    {
        Address address;
        public Address Address
        {
            get => address;
            set
            {
                if (Equals(address, value)) return;

                address = value;
                // Replacing the model raises every forwarded property so bindings re-read all
                // fields. CountryName is not recomputed and keeps the value set in the
                // constructor.
                OnPropertyChanged(nameof(AddressId));
                OnPropertyChanged(nameof(Title));
                OnPropertyChanged(nameof(FirstName));
                OnPropertyChanged(nameof(LastName));
                OnPropertyChanged(nameof(CompanyName));
                OnPropertyChanged(nameof(AddressLine1));
                OnPropertyChanged(nameof(AddressLine2));
                OnPropertyChanged(nameof(TownCity));
                OnPropertyChanged(nameof(Postcode));
                OnPropertyChanged(nameof(ContactNumberCountryCode));
                OnPropertyChanged(nameof(ContactNumber));
                OnPropertyChanged(nameof(CountryCode));
                OnPropertyChanged(nameof(SpecialInstructions));
                OnPropertyChanged(nameof(IsFavourite));
                OnPropertyChanged(nameof(Address));
            }
        }

        public int? AddressId
        {
            get => Address.AddressId;
            set
            {
                // The getters read through the current model, so Address must be set before any of
                // these properties is used.
                if (AddressId == value) return;

                Address.AddressId = value;
                OnPropertyChanged(nameof(AddressId));
            }
        }

        public string Title
        {
            get => Address.Title;
            set
            {
                if (string.Equals(Title, value, StringComparison.Ordinal)) return;

                Address.Title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public string FirstName
        {
            get => Address.FirstName;
            set
            {
                if (string.Equals(FirstName, value, StringComparison.Ordinal)) return;

                Address.FirstName = value;
                OnPropertyChanged(nameof(FirstName));
            }
        }

        public string LastName
        {
            get => Address.LastName;
            set
            {
                if (string.Equals(LastName, value, StringComparison.Ordinal)) return;

                Address.LastName = value;
                OnPropertyChanged(nameof(LastName));
            }
        }

        public string CompanyName
        {
            get => Address.CompanyName;
            set
            {
                if (string.Equals(CompanyName, value, StringComparison.Ordinal)) return;

                Address.CompanyName = value;
                OnPropertyChanged(nameof(CompanyName));
            }
        }

        public string AddressLine1
        {
            get => Address.AddressLine1;
            set
            {
                if (string.Equals(AddressLine1, value, StringComparison.Ordinal)) return;

                Address.AddressLine1 = value;
                OnPropertyChanged(nameof(AddressLine1));
            }
        }

        public string AddressLine2
        {
            get => Address.AddressLine2;
            set
            {
                if (string.Equals(AddressLine2, value, StringComparison.Ordinal)) return;

                Address.AddressLine2 = value;
                OnPropertyChanged(nameof(AddressLine2));
            }
        }

        public string TownCity
        {
            get => Address.TownCity;
            set
            {
                if (string.Equals(TownCity, value, StringComparison.Ordinal)) return;

                Address.TownCity = value;
                OnPropertyChanged(nameof(TownCity));
            }
        }

        public string Postcode
        {
            get => Address.Postcode;
            set
            {
                if (string.Equals(Postcode, value, StringComparison.Ordinal)) return;

                Address.Postcode = value;
                OnPropertyChanged(nameof(Postcode));
            }
        }

        public string ContactNumberCountryCode
        {
            get => Address.ContactNumberCountryCode;
            set
            {
                if (string.Equals(ContactNumberCountryCode, value, StringComparison.Ordinal)) return;

                Address.ContactNumberCountryCode = value;
                OnPropertyChanged(nameof(ContactNumberCountryCode));
            }
        }

        public string ContactNumber
        {
            get => Address.ContactNumber;
            set
            {
                if (string.Equals(ContactNumber, value, StringComparison.Ordinal)) return;

                Address.ContactNumber = value;
                OnPropertyChanged(nameof(ContactNumber));
            }
        }

        public string CountryCode
        {
            get => Address.CountryCode;
            set
            {
                if (string.Equals(CountryCode, value, StringComparison.Ordinal)) return;

                Address.CountryCode = value;
                OnPropertyChanged(nameof(CountryCode));
            }
        }

        public string SpecialInstructions
        {
            get => Address.SpecialInstructions;
            set
            {
                if (string.Equals(SpecialInstructions, value, StringComparison.Ordinal)) return;

                Address.SpecialInstructions = value;
                OnPropertyChanged(nameof(SpecialInstructions));
            }
        }

        public bool IsFavourite
        {
            get => Address.IsFavourite;
            set
            {
                if (IsFavourite == value) return;

                Address.IsFavourite = value;
                OnPropertyChanged(nameof(IsFavourite));
            }
        }

        /// <summary>
        /// Names in several languages, set once in the constructor; the address filter reads only
        /// the EN and FO names.
        /// </summary>
        TranslationString _countryName;
        public TranslationString CountryName
        {
            get => _countryName;
            set
            {
                if (Equals(_countryName, value)) return;

                _countryName = value;
                OnPropertyChanged(nameof(CountryName));
            }
        }

        /// <summary>
        /// Resolves the display country name once, by matching on the country code. If no country
        /// matches, every country name is left empty.
        /// </summary>
        public AddressVM(Address address, IEnumerable<Country> countries)
        {
            Address = address;
            // Takes the first country whose code equals the address code exactly, so codes
            // differing only in case do not match.
            var countryForAddress = countries.FirstOrDefault(c => c.CountryCode == address.CountryCode);
            CountryName = new TranslationString(countryForAddress?.CountryNameEN ?? string.Empty, 
                countryForAddress?.CountryNameIS ?? string.Empty, countryForAddress?.CountryNameFO ?? string.Empty, countryForAddress?.CountryNameDA ?? string.Empty);
        }

        /// <summary>
        /// Called by ToggleFavouriteCommand once the service confirms the change.
        /// </summary>
        internal void SetFavourite(bool isFavourite)
        {
            // The IsFavourite setter already notifies when the value changes; the extra call
            // notifies again, and also when the value is unchanged.
            IsFavourite = isFavourite;
            OnPropertyChanged(nameof(IsFavourite));
        }
    }
}
