/*
 * Edits an address and saves it through the address book service. The constructor copies each
 * field into a fresh Address and starts initialise, which loads the countries into CountryItems
 * and selects the one that matches the copy's code. The page binds the copy's fields and the
 * country picker, whose setter writes the code back into the copy. SaveCommand validates with
 * CanSave, adds the address when it has no id and edits it otherwise, then either navigates back
 * or shows a save-failed alert.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.SendReceive;
using Lorredex.Consumer.Mobile.Model.UI;
using Lorredex.Consumer.Mobile.Service.Service;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Extensions;
using Lorredex.Consumer.Mobile.ViewModel.Helper;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.MyLorredex
{
    /// <summary>
    /// Adds an address to the address book, or edits one from it. The fields are edited on a copy,
    /// so leaving without saving changes nothing.
    /// </summary>
    public class AddressDetailViewModel : ScreenViewModel
    {
        public override ScreenType ScreenType => ScreenType.AddressDetail;
        public override MetricAppFeature AppFeature => MetricAppFeature.MyLorredex;
        public override MetricAppFeatureSection? AppFeatureSection => MetricAppFeatureSection.AddressDetail;
        public override ScreenRequirements ScreenRequirements => ScreenRequirements.UserLoggedIn;

        public override void HandleLocaleChange() => handleLocaleChange();
        public override void OnResume() => onResume();
        public override void OnStart() => onStart();

        private IEnumerable<Country> countries;

        /// <summary>
        /// Starts from a blank Address, which counts as new while its AddressId is null.
        /// </summary>
        public AddressDetailViewModel() : this(new Address())
        {
        }

        public AddressDetailViewModel(Address address)
        {
            // Copied field by field, so edits on the page never touch the caller's Address; any
            // Address field not listed here starts at its default in the copy.
            Address = new Address
            {
                AddressId = address.AddressId,
                Title = address.Title,
                FirstName = address.FirstName,
                LastName = address.LastName,
                CompanyName = address.CompanyName,
                AddressLine1 = address.AddressLine1,
                AddressLine2 = address.AddressLine2,
                TownCity = address.TownCity,
                Postcode = address.Postcode,
                CountryCode = address.CountryCode,
                ContactNumber = address.ContactNumber,
                ContactNumberCountryCode = address.ContactNumberCountryCode,
                SpecialInstructions = address.SpecialInstructions,
                IsFavourite = address.IsFavourite,
            };
            SaveCommand = new Command(save);
            // Not awaited: the constructor returns while the countries are still loading, with
            // IsBusy already set.
            initialise();
        }

        /// <summary>
        /// The address being edited; the page binds its fields directly.
        /// </summary>
        public Address Address { get; }

        /// <summary>
        /// An address without an id is not in the address book yet.
        /// </summary>
        public bool IsNewAddress => Address.AddressId == null;

        private ObservableCollection<PickerItem> countryItems;
        /// <summary>
        /// Id is the country code, title the name in the current language.
        /// </summary>
        public ObservableCollection<PickerItem> CountryItems
        {
            get => countryItems;
            set
            {
                if (Equals(countryItems, value)) return;
                countryItems = value;
                OnPropertyChanged(nameof(CountryItems));
            }
        }

        private PickerItem selectedCountry;
        public PickerItem SelectedCountry
        {
            get => selectedCountry;
            set
            {
                if (Equals(selectedCountry, value)) return;
                selectedCountry = value;
                // A cleared picker, or an item whose id is not a string, sets the code to null,
                // which CanSave rejects.
                Address.CountryCode = value?.ID as string;
                OnPropertyChanged(nameof(SelectedCountry));
            }
        }

        public Command SaveCommand { get; }

        private async void initialise()
        {
            IsBusy = true;
            try
            {
                countries = await SendReceiveService.GetCountries(await MainViewModel.GetAppRequestHeader());
                // A null country list gives an empty picker, and the copied country code then
                // matches no item.
                CountryItems = new ObservableCollection<PickerItem>((countries ?? Enumerable.Empty<Country>())
                    .Select(c => new PickerItem(c.GetTranslation(), c.CountryCode)));
                // Sets the field directly instead of going through the setter, so an address whose
                // code is not in the list keeps its code instead of having it set to null; the
                // change is then raised by hand.
                selectedCountry = CountryItems.FirstOrDefault(c => Equals(c.ID, Address.CountryCode));
                OnPropertyChanged(nameof(SelectedCountry));
            }
            catch (Exception e)
            {
                // A failed load is only logged, and the address keeps its copied country code.
                LoggingHelper.LogError(e, "AddressDetail.Initialise");
            }
            IsBusy = false;
        }

        /// <summary>
        /// Name, first address line, postcode, town and country are needed.
        /// </summary>
        public bool CanSave()
        {
            // Set on every call, so the page shows validation errors from the first save attempt
            // on.
            ForceShowValidationErrors = true;

            // Whitespace-only values count as empty; title, company, second line, contact number
            // and instructions are not checked.
            if (string.IsNullOrWhiteSpace(Address.FirstName)) return false;
            if (string.IsNullOrWhiteSpace(Address.LastName)) return false;
            if (string.IsNullOrWhiteSpace(Address.AddressLine1)) return false;
            if (string.IsNullOrWhiteSpace(Address.Postcode)) return false;
            if (string.IsNullOrWhiteSpace(Address.TownCity)) return false;
            if (string.IsNullOrWhiteSpace(Address.CountryCode)) return false;

            return true;
        }

        /// <summary>
        /// A new address is added and an existing one edited; on success the address book is
        /// shown again, and reloads.
        /// </summary>
        private async void save()
        {
            if (!CanSave())
            {
                await MainViewModel.Navigation.ShowAlertTranslated("alert.invalid_form", "alert.invalid_form_body", "alert.ok");
                return;
            }

            IsBusy = true;
            bool saved = false;
            try
            {
                var request = await MainViewModel.GetAppRequestHeader(Address);
                var token = await MainViewModel.GetAuthToken();
                if (IsNewAddress)
                {
                    // A new address needs the id that the service returns, and a null id counts as
                    // a failed save.
                    var addressId = await MyLorredexService.AddAddress(request, token);
                    if (addressId != null)
                    {
                        // Storing the id makes IsNewAddress false, so a later save of this copy
                        // edits instead of adding.
                        Address.AddressId = addressId;
                        saved = true;
                    }
                }
                else
                {
                    saved = await MyLorredexService.EditAddress(request, token);
                }
            }
            catch (Exception e)
            {
                // An exception leaves saved false and ends in the same alert as a refused save.
                LoggingHelper.LogError(e, "AddressDetail.Save");
            }
            // Busy is cleared before either navigating or alerting.
            IsBusy = false;

            if (saved)
                await MainViewModel.Navigation.NavigateBack();
            else
                await MainViewModel.Navigation.ShowAlertTranslated("address_book.save_failed_title", "address_book.save_failed_body", "alert.ok");
        }
    }
}
