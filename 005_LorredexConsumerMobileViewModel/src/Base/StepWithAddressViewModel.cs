using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Lorredex.Consumer.Mobile.Model.Addresses;
using Lorredex.Consumer.Mobile.Model.SendReceive;
using Lorredex.Consumer.Mobile.Model.UI;
using Lorredex.Consumer.Mobile.Service.Service;
using Lorredex.Consumer.Mobile.ViewModel.Extensions;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive;

namespace Lorredex.Consumer.Mobile.ViewModel.Base;

/// <summary>
/// A step that asks for a person's contact details and address. Outside the Faroe Islands the
/// postcode and town are typed in and the country is picked; a Faroese address picks its postcode
/// and town from the Faroese postcode list, as one pair.
/// </summary>
public abstract class StepWithAddressViewModel : StepViewModel
{
    private readonly bool isRegistration;
    private string firstName;
    private string lastName;
    private string email;
    private string mobileCountryCode;
    private string mobileNumber;
    private string line1;
    private string postcode;
    private string townCity;
    private string country;
    private string countryCode;
    private bool isFaroeIslands;
    private PickerItem selectedCountry;
    private PickerItem selectedPostcode;
    private PickerItem selectedCity;
    private Task<IEnumerable<PostcodeCity>> postcodesTask;

    /// <summary>
    /// The Faroese postcode and town chosen together; null until one of the two is picked.
    /// </summary>
    protected PostcodeCity selectedPostcodeCity;

    /// <summary>
    /// A registration has no profile yet, so it never loads one.
    /// </summary>
    protected StepWithAddressViewModel(bool isRegistration)
    {
        this.isRegistration = isRegistration;
    }

    public string FirstName
    {
        get => firstName;
        set
        {
            if (string.Equals(firstName, value, StringComparison.Ordinal)) return;
            firstName = value;
            OnPropertyChanged(nameof(FirstName));
        }
    }

    public string LastName
    {
        get => lastName;
        set
        {
            if (string.Equals(lastName, value, StringComparison.Ordinal)) return;
            lastName = value;
            OnPropertyChanged(nameof(LastName));
        }
    }

    public string Email
    {
        get => email;
        set
        {
            if (string.Equals(email, value, StringComparison.Ordinal)) return;
            email = value;
            OnPropertyChanged(nameof(Email));
        }
    }

    public string MobileCountryCode
    {
        get => mobileCountryCode;
        set
        {
            if (string.Equals(mobileCountryCode, value, StringComparison.Ordinal)) return;
            mobileCountryCode = value;
            OnPropertyChanged(nameof(MobileCountryCode));
        }
    }

    public string MobileNumber
    {
        get => mobileNumber;
        set
        {
            if (string.Equals(mobileNumber, value, StringComparison.Ordinal)) return;
            mobileNumber = value;
            OnPropertyChanged(nameof(MobileNumber));
        }
    }

    public string Line1
    {
        get => line1;
        set
        {
            if (string.Equals(line1, value, StringComparison.Ordinal)) return;
            line1 = value;
            OnPropertyChanged(nameof(Line1));
        }
    }

    public string Postcode
    {
        get => postcode;
        set
        {
            if (string.Equals(postcode, value, StringComparison.Ordinal)) return;
            postcode = value;
            OnPropertyChanged(nameof(Postcode));
            OnPropertyChanged(nameof(PostcodeText));
        }
    }

    public string TownCity
    {
        get => townCity;
        set
        {
            if (string.Equals(townCity, value, StringComparison.Ordinal)) return;
            townCity = value;
            OnPropertyChanged(nameof(TownCity));
        }
    }

    public string Country
    {
        get => country;
        set
        {
            if (string.Equals(country, value, StringComparison.Ordinal)) return;
            country = value;
            OnPropertyChanged(nameof(Country));
        }
    }

    public string CountryCode
    {
        get => countryCode;
        set
        {
            if (string.Equals(countryCode, value, StringComparison.Ordinal)) return;
            countryCode = value;
            OnPropertyChanged(nameof(CountryCode));
        }
    }

    /// <summary>
    /// The typed postcode of an address outside the Faroe Islands.
    /// </summary>
    public string PostcodeText
    {
        get => Postcode;
        set => Postcode = value;
    }

    /// <summary>
    /// Choosing the Faroe Islands sets the country to FO; leaving them clears the country until
    /// another is picked.
    /// </summary>
    public bool IsFaroeIslands
    {
        get => isFaroeIslands;
        set
        {
            if (isFaroeIslands == value) return;
            isFaroeIslands = value;
            OnPropertyChanged(nameof(IsFaroeIslands));
            CountryCode = value ? "FO" : SelectedCountry?.ID as string;
            Country = value ? null : SelectedCountry?.Title;
        }
    }

    /// <summary>
    /// Countries as picker items: id is the country code, title the name in the current language.
    /// </summary>
    public Task<ObservableCollection<PickerItem>> CountriesAsync => getCountryItems();

    private async Task<ObservableCollection<PickerItem>> getCountryItems()
    {
        var countries = await SendReceiveService.GetCountries(await MainViewModel.GetAppRequestHeader());
        return new ObservableCollection<PickerItem>((countries ?? Enumerable.Empty<Country>())
            .Select(c => new PickerItem(c.GetTranslation(), c.CountryCode)));
    }

    public PickerItem SelectedCountry
    {
        get => selectedCountry;
        set
        {
            if (Equals(selectedCountry, value)) return;
            selectedCountry = value;
            OnPropertyChanged(nameof(SelectedCountry));
            if (!IsFaroeIslands)
            {
                CountryCode = value?.ID as string;
                Country = value?.Title;
            }
        }
    }

    private Task<IEnumerable<PostcodeCity>> getPostcodes() => postcodesTask ??= AddressService.GetPostcodes();

    /// <summary>
    /// Faroese postcodes: id and title are the postcode.
    /// </summary>
    public Task<ObservableCollection<PickerItem>> PostcodesAsync => getPostcodeItems();

    private async Task<ObservableCollection<PickerItem>> getPostcodeItems()
        => new ObservableCollection<PickerItem>(((await getPostcodes()) ?? Enumerable.Empty<PostcodeCity>())
            .Select(p => new PickerItem(p.Postcode, p.Postcode)));

    /// <summary>
    /// Faroese towns, each once: id and title are the town.
    /// </summary>
    public Task<ObservableCollection<PickerItem>> CitiesAsync => getCityItems();

    private async Task<ObservableCollection<PickerItem>> getCityItems()
        => new ObservableCollection<PickerItem>(((await getPostcodes()) ?? Enumerable.Empty<PostcodeCity>())
            .Select(p => p.City).Distinct()
            .Select(city => new PickerItem(city, city)));

    /// <summary>
    /// Picking a postcode also picks its town.
    /// </summary>
    public PickerItem SelectedPostcode
    {
        get => selectedPostcode;
        set
        {
            if (Equals(selectedPostcode, value)) return;
            selectedPostcode = value;
            OnPropertyChanged(nameof(SelectedPostcode));
            selectPostcodeCity(p => Equals(p.Postcode, value?.ID));
        }
    }

    /// <summary>
    /// Picking a town picks its first postcode, unless the postcode already picked is in it.
    /// </summary>
    public PickerItem SelectedCity
    {
        get => selectedCity;
        set
        {
            if (Equals(selectedCity, value)) return;
            selectedCity = value;
            OnPropertyChanged(nameof(SelectedCity));
            if (selectedPostcodeCity == null || !Equals(selectedPostcodeCity.City, value?.ID))
                selectPostcodeCity(p => Equals(p.City, value?.ID));
        }
    }

    private async void selectPostcodeCity(Func<PostcodeCity, bool> match)
    {
        var postcodeCity = ((await getPostcodes()) ?? Enumerable.Empty<PostcodeCity>()).FirstOrDefault(match);
        if (Equals(postcodeCity, selectedPostcodeCity)) return;

        selectedPostcodeCity = postcodeCity;
        Postcode = postcodeCity?.Postcode;
        TownCity = postcodeCity?.City;
        selectedPostcode = postcodeCity == null ? null : new PickerItem(postcodeCity.Postcode, postcodeCity.Postcode);
        selectedCity = postcodeCity == null ? null : new PickerItem(postcodeCity.City, postcodeCity.City);
        OnPropertyChanged(nameof(SelectedPostcode));
        OnPropertyChanged(nameof(SelectedCity));
    }

    /// <summary>
    /// Fills the contact details and address from the logged-in user's profile. Nothing is
    /// loaded during a registration or while nobody is logged in.
    /// </summary>
    protected internal async void LoadFromProfile()
    {
        if (isRegistration || !await MainViewModel.GetIsLoggedIn()) return;

        var user = await MyLorredexService.GetUser(await MainViewModel.GetAuthToken());
        if (user == null) return;

        FirstName = user.FirstName;
        LastName = user.LastName;
        Email = user.Email;
        MobileCountryCode = user.MobileCountryCode;
        MobileNumber = user.MobileNo;
        Line1 = user.AddressLine1;
        Postcode = user.Postcode;
        TownCity = user.TownCity;
        Country = user.Country?.GetTranslation();
        CountryCode = user.Country?.CountryCode;
    }

    /// <summary>
    /// Empties the contact details and the address, leaving the Faroe Islands choice as it is.
    /// </summary>
    internal override void Clear()
    {
        ForceShowValidationErrors = false;
        FirstName = null;
        LastName = null;
        Email = null;
        MobileCountryCode = null;
        MobileNumber = null;
        Line1 = null;
        Postcode = null;
        TownCity = null;
        selectedPostcodeCity = null;
        selectedPostcode = null;
        selectedCity = null;
        OnPropertyChanged(nameof(SelectedPostcode));
        OnPropertyChanged(nameof(SelectedCity));
        SelectedCountry = null;
        CountryCode = IsFaroeIslands ? "FO" : null;
        Country = null;
    }
}
