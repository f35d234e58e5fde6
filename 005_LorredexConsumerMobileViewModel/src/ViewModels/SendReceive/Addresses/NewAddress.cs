/*
 * Holds a delivery address the user types in or copies from the address book, as bindable
 * properties that raise change notifications only when a value actually changes. Countries come
 * from a delegate passed in by the owner, and Faroese postcodes come from AddressService. Each
 * list's task is cached on first use, so later reads reuse the same fetch. Picking a country
 * through SelectedCountry, SelectedCountryItem or IsFaroeIslands copies its translated name and
 * code into Country and CountryCode. While the code is FO, postcode and town are tied to the
 * postcode list through SelectedPostcode and SetPostcodeCity.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Lorredex.Consumer.Mobile.Model.Addresses;
using Lorredex.Consumer.Mobile.Model.SendReceive;
using Lorredex.Consumer.Mobile.Model.UI;
using Lorredex.Consumer.Mobile.Service.Service;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Extensions;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.Addresses
{
    /// <summary>
    /// Option for an address typed in by the user or taken from the address book. The country is
    /// picked from the service's list; a Faroese address takes its postcode and town from the
    /// Faroese postcode list.
    /// </summary>
    public class NewAddress : SendReceiveAddressOption
    {
        private string? contactName;
        private string? firstName;
        private string? lastName;
        private string? companyName;
        private string? line1;
        private string? line2;
        private string? postcode;
        private string? townCity;
        private string? country;
        private string? contactNumber;
        private string? countryCode;
        private string? email;
        private Country? selectedCountry;
        private PickerItem? selectedPostcode;
        /// <summary>
        /// Called at most once per instance, through CountriesAsync.
        /// </summary>
        private readonly Func<Task<IEnumerable<Country>>> getCountries;
        /// <summary>
        /// Called again on every opening of the address book; its result is not cached.
        /// </summary>
        private readonly Func<Task<IEnumerable<Address>>> getAddresses;
        /// <summary>
        /// Set on the first read of CountriesAsync and reused after that, so every country lookup
        /// awaits the same fetch.
        /// </summary>
        private Task<IEnumerable<Country>>? countriesTask;
        /// <summary>
        /// Set on the first postcode lookup; independent of which country is selected.
        /// </summary>
        private Task<IEnumerable<PostcodeCity>>? postcodesTask;

        public NewAddress(Func<Task<IEnumerable<Country>>> getCountries, Func<Task<IEnumerable<Address>>> getAddresses)
        {
            this.getCountries = getCountries;
            this.getAddresses = getAddresses;
            AddressBookCommand = new Command(openAddressBook);
        }

        /// <summary>
        /// The countries the address may be in, fetched once through the owner's source.
        /// </summary>
        public Task<IEnumerable<Country>> CountriesAsync => countriesTask ??= getCountries();

        /// <summary>
        /// The same countries as picker items: id is the country code, title the name in the
        /// current language.
        /// </summary>
        public Task<ObservableCollection<PickerItem>> CountryItemsAsync => getCountryItems();

        /// <summary>
        /// Each read builds a new collection from the cached countries; a null list gives an empty
        /// collection. Example: a country with code "FO" becomes an item whose ID is "FO", which is
        /// what SelectedCountryItem's setter looks up.
        /// </summary>
        private async Task<ObservableCollection<PickerItem>> getCountryItems()
            => new ObservableCollection<PickerItem>(((await CountriesAsync) ?? Enumerable.Empty<Country>())
                .Select(c => new PickerItem(c.GetTranslation(), c.CountryCode)));

        public Country? SelectedCountry
        {
            get => selectedCountry;
            set
            {
                if (Equals(selectedCountry, value))
                {
                    return;
                }

                selectedCountry = value;
                this.OnPropertyChanged(nameof(SelectedCountry));
                this.OnPropertyChanged(nameof(SelectedCountryItem));
                // A null country clears both the name and the code; the code change also raises
                // IsFaroeIslands.
                Country = value?.GetTranslation();
                CountryCode = value?.CountryCode;
                // A Faroese address keeps only a postcode that the postcode list has.
                if (IsFaroeIslands)
                {
                    // Not awaited; by now CountryCode is already FO, so SetPostcodeCity takes its
                    // Faroese branch. Example: a postcode found in the list selects that entry and
                    // its town; one not found is dropped while the town is kept.
                    _ = SetPostcodeCity(Postcode, TownCity);
                }
            }
        }

        public PickerItem? SelectedCountryItem
        {
            // The getter builds a new item on each read. The setter passes the item's ID to
            // selectCountry, and an ID that is not a string is passed as null.
            get => selectedCountry == null ? null : new PickerItem(selectedCountry.GetTranslation(), selectedCountry.CountryCode);
            set => selectCountry(value?.ID as string);
        }

        /// <summary>
        /// Choosing the Faroe Islands picks them as the country.
        /// </summary>
        public bool IsFaroeIslands
        {
            // Reads CountryCode rather than SelectedCountry, so it is already true when SetAddress
            // copies code "FO" before the country list has loaded.
            get => CountryCode == "FO";
            set
            {
                // Setting false does nothing: unticking does not clear the country.
                if (value)
                {
                    selectCountry("FO");
                }
            }
        }

        /// <summary>
        /// Faroese postcodes with their towns: id is the postcode.
        /// </summary>
        public Task<ObservableCollection<PickerItem>> PostcodesAsync => getPostcodeItems();

        private async Task<ObservableCollection<PickerItem>> getPostcodeItems()
            => new ObservableCollection<PickerItem>(((await getPostcodes()) ?? Enumerable.Empty<PostcodeCity>())
                .Select(p => new PickerItem(p.Postcode + " " + p.City, p.Postcode, p.City)));

        private Task<IEnumerable<PostcodeCity>> getPostcodes() => postcodesTask ??= AddressService.GetPostcodes();

        /// <summary>
        /// Picking a Faroese postcode fills in its town as well.
        /// </summary>
        public PickerItem? SelectedPostcode
        {
            get => selectedPostcode;
            set
            {
                if (Equals(selectedPostcode, value))
                {
                    return;
                }

                selectedPostcode = value;
                this.OnPropertyChanged(nameof(SelectedPostcode));
                // A null item clears both Postcode and TownCity, which is why SetPostcodeCity sets
                // this before writing its own values.
                Postcode = value?.ID as string;
                TownCity = value?.Subtitle;
            }
        }

        /// <summary>
        /// Lets the user fill the address from one saved in the address book.
        /// </summary>
        public Command AddressBookCommand { get; }

        private async void openAddressBook()
        {
            // A null result becomes an empty list, and the dropdown still opens.
            var addresses = (await getAddresses())?.ToList() ?? new List<Address>();
            var picked = await MainViewModel.Navigation.OpenDropdownAsync(
                addresses.Select((a, i) => new PickerItem(a.FirstName + " " + a.LastName, i, a.AddressLine1 + ", " + a.Postcode + " " + a.TownCity)),
                MainViewModel.TranslationManager.GetTranslation("address_book.title"));

            // A cancelled pick (null) or an index outside the list leaves the address unchanged.
            if (picked?.ID is int index && index >= 0 && index < addresses.Count)
            {
                SetAddress(addresses[index]);
            }
        }

        /// <summary>
        /// Copies a saved address in; its country is matched to the country list once that has
        /// loaded, a Faroese postcode to its entry in the postcode list.
        /// </summary>
        public void SetAddress(Address address)
        {
            FirstName = address.FirstName;
            LastName = address.LastName;
            // Joined with a space even when one name is empty; stored as its own value, so the
            // ContactName getter does not derive it.
            ContactName = address.FirstName + " " + address.LastName;
            CompanyName = address.CompanyName;
            Line1 = address.AddressLine1;
            Line2 = address.AddressLine2;
            Postcode = address.Postcode;
            TownCity = address.TownCity;
            // Set directly so IsFaroeIslands reflects the saved address at once, before
            // selectCountry has awaited the country list.
            CountryCode = address.CountryCode;
            ContactNumber = address.ContactNumber;
            // selectCountry is async void and not awaited, so SelectedCountry, and for a Faroese
            // code a second SetPostcodeCity, may run after this method has returned.
            selectCountry(address.CountryCode);
            // CountryCode is already set above, so a Faroese postcode is matched to the list even
            // before the country list loads.
            _ = SetPostcodeCity(address.Postcode, address.TownCity);
        }

        private async void selectCountry(string? countryCode)
        {
            var countries = await CountriesAsync;
            // A code missing from the list, or a null list, gives null. If SelectedCountry was
            // already null, the setter returns early and CountryCode keeps whatever was set
            // before.
            SelectedCountry = countries?.FirstOrDefault(c => c.CountryCode == countryCode);
        }

        /// <summary>
        /// Sets postcode and town together; a Faroese address takes its postcode's entry in the
        /// postcode list, or no postcode where the list has none.
        /// </summary>
        public async Task SetPostcodeCity(string postcode, string town)
        {
            if (IsFaroeIslands)
            {
                // Builds a fresh collection; the postcode must equal an item's ID exactly as a
                // string.
                var postcodes = await getPostcodeItems();
                var match = postcodes.FirstOrDefault(p => Equals(p.ID, postcode));
                if (match != null)
                {
                    // The setter also writes Postcode and TownCity from the list entry, so the
                    // town passed in is replaced by the list's town.
                    SelectedPostcode = match;
                    return;
                }
                // A Faroese postcode missing from the list is dropped, but the town passed in is
                // still kept below.
                postcode = null;
            }

            // Cleared first because the SelectedPostcode setter writes Postcode and TownCity; the
            // next two lines then set the final values.
            SelectedPostcode = null;
            Postcode = postcode;
            TownCity = town;
        }

        /// <summary>
        /// Name, first address line, postcode, town and country are needed.
        /// </summary>
        public override bool CanProceedToNextStep()
        {
            ForceShowValidationErrors = true;

            if (string.IsNullOrWhiteSpace(FirstName)) return false;
            if (string.IsNullOrWhiteSpace(LastName)) return false;
            if (string.IsNullOrWhiteSpace(Line1)) return false;
            if (string.IsNullOrWhiteSpace(Postcode)) return false;
            if (string.IsNullOrWhiteSpace(TownCity)) return false;
            // Company, second line, contact number, e-mail and the country name are not checked.
            if (string.IsNullOrWhiteSpace(CountryCode)) return false;

            return true;
        }

        /// <summary>
        /// Nothing is refreshed when the screen resumes.
        /// </summary>
        internal override void OnResume() { }

        internal override void Clear()
        {
            ForceShowValidationErrors = false;
            // Written to the field so the setter's side effects, including the Faroese postcode
            // lookup, do not run; the notifications for it are raised at the end.
            selectedCountry = null;
            // Goes through the setter, which nulls Postcode and TownCity; they are cleared again
            // below anyway.
            SelectedPostcode = null;
            ContactName = null;
            FirstName = null;
            LastName = null;
            CompanyName = null;
            Line1 = null;
            Line2 = null;
            Postcode = null;
            TownCity = null;
            Country = null;
            ContactNumber = null;
            CountryCode = null;
            Email = null;
            this.OnPropertyChanged(nameof(SelectedCountry));
            this.OnPropertyChanged(nameof(SelectedCountryItem));
        }

        /// <summary>
        /// A typed-in address has no contact name of its own: it is the first and last name.
        /// </summary>
        public override string? ContactName
        {
            // An empty or null stored value falls back to the names. Example: FirstName "A" and no
            // LastName gives "A " trimmed to "A"; no names at all give "". Changing a name raises
            // no ContactName notification.
            get => string.IsNullOrEmpty(contactName) ? $"{FirstName} {LastName}".Trim() : contactName;
            set
            {
                if (string.Equals(contactName, value, StringComparison.Ordinal))
                {
                    return;
                }

                contactName = value;
                this.OnPropertyChanged(nameof(ContactName));
            }
        }

        public override string? FirstName
        {
            get => firstName;
            set
            {
                if (string.Equals(firstName, value, StringComparison.Ordinal))
                {
                    return;
                }

                firstName = value;
                this.OnPropertyChanged(nameof(FirstName));
            }
        }

        public override string? LastName
        {
            get => lastName;
            set
            {
                if (string.Equals(lastName, value, StringComparison.Ordinal))
                {
                    return;
                }

                lastName = value;
                this.OnPropertyChanged(nameof(LastName));
            }
        }

        public override string? CompanyName
        {
            get => companyName;
            set
            {
                if (string.Equals(companyName, value, StringComparison.Ordinal))
                {
                    return;
                }

                companyName = value;
                this.OnPropertyChanged(nameof(CompanyName));
            }
        }

        public override string? Line1
        {
            get => line1;
            set
            {
                if (string.Equals(line1, value, StringComparison.Ordinal))
                {
                    return;
                }

                line1 = value;
                this.OnPropertyChanged(nameof(Line1));
            }
        }

        public override string? Line2
        {
            get => line2;
            set
            {
                if (string.Equals(line2, value, StringComparison.Ordinal))
                {
                    return;
                }

                line2 = value;
                this.OnPropertyChanged(nameof(Line2));
            }
        }

        public override string? Postcode
        {
            get => postcode;
            set
            {
                if (string.Equals(postcode, value, StringComparison.Ordinal))
                {
                    return;
                }

                postcode = value;
                this.OnPropertyChanged(nameof(Postcode));
            }
        }

        public override string? TownCity
        {
            get => townCity;
            set
            {
                if (string.Equals(townCity, value, StringComparison.Ordinal))
                {
                    return;
                }

                townCity = value;
                this.OnPropertyChanged(nameof(TownCity));
            }
        }

        public override string? Country
        {
            get => country;
            set
            {
                if (string.Equals(country, value, StringComparison.Ordinal))
                {
                    return;
                }

                country = value;
                this.OnPropertyChanged(nameof(Country));
            }
        }

        public override string? ContactNumber
        {
            get => contactNumber;
            set
            {
                if (string.Equals(contactNumber, value, StringComparison.Ordinal))
                {
                    return;
                }

                contactNumber = value;
                this.OnPropertyChanged(nameof(ContactNumber));
            }
        }

        public override string? CountryCode
        {
            get => countryCode;
            set
            {
                if (string.Equals(countryCode, value, StringComparison.Ordinal))
                {
                    return;
                }

                countryCode = value;
                this.OnPropertyChanged(nameof(CountryCode));
                // IsFaroeIslands is derived from the code, so bindings to it are told too.
                this.OnPropertyChanged(nameof(IsFaroeIslands));
            }
        }

        public override string? Email
        {
            get => email;
            set
            {
                if (string.Equals(email, value, StringComparison.Ordinal))
                {
                    return;
                }

                email = value;
                this.OnPropertyChanged(nameof(Email));
            }
        }
    }
}
