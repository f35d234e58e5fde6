/*
 * Collects the sender and recipient addresses for a postage purchase step and copies them into an
 * order. On construction and on resume, initialise asks MainViewModel whether the user is logged
 * in. A logged-in user gets a profile-backed sender. Anyone else gets a NewAddress sender with its
 * country fixed to "FO", and setting IsLoggedIn switches the sender in the same way. The recipient
 * is a NewAddress whose lookups drop "FO" entries, while User, Countries and Addresses are fetched
 * once and cached in their properties. CanProceedToNextStep gates the step on both addresses plus
 * a login or a valid guest email, and PopulateOrder then writes the fields into a BuyPostageOrder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lorredex.Consumer.Mobile.Model.SendReceive;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.Addresses;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Shared;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.BuyPostage
{
    public class BuyPostageAddressesViewModel : SendReceive.StepViewModel
    {
        private string guestEmail;
        private Lorredex.Consumer.Mobile.Model.Security.User user;
        private IEnumerable<Lorredex.Consumer.Mobile.Model.SendReceive.Country> countries;
        private IEnumerable<Lorredex.Consumer.Mobile.Model.SendReceive.Address> addresses;
        private bool isLoggedIn;
        private LoginPromptOption state;
        private SendReceiveAddressOption fromAddressDetails;
        private NewAddress toAddressDetails;

        public BuyPostageAddressesViewModel()
        {
            // The call is not awaited, so the constructor returns before the login check finishes,
            // and ToAddressDetails below is set whatever that check finds.
            initialise();

            // The recipient lookups are GetCountries and GetNonFOAddresses, so "FO" is filtered
            // out of both the country list and the saved addresses offered.
            ToAddressDetails = new NewAddress(GetCountries, GetNonFOAddresses);
        }

        private async Task initialise()
        {
            // Try set up any stored profile addresses      
            IsLoggedIn = await MainViewModel.GetIsLoggedIn();
            if (IsLoggedIn)
            {
                FromAddressDetails = new ProfileAddress(GetUser());
            }
            else
            {
                // An existing NewAddress is kept so that details already typed survive a resume;
                // only a null or ProfileAddress sender is replaced here.
                if (!(FromAddressDetails is NewAddress))
                {
                    FromAddressDetails = new NewAddress(GetCountries, GetAddresses);
                }
                // The sender country is forced to "FO" even when the existing NewAddress was kept,
                // overwriting whatever it held.
                FromAddressDetails.CountryCode = "FO";         
            }
        }

        public string GuestEmail
        {
            get => guestEmail;
            set
            {
                if (string.Equals(guestEmail, value, StringComparison.Ordinal))
                {
                    return;
                }

                guestEmail = value;
                OnPropertyChanged(nameof(GuestEmail));
            }
        }

        public LoginPromptOption State
        {
            get => state;
            set
            {
                if (state == value)
                {
                    return;
                }

                state = value;
                OnPropertyChanged(nameof(State));
                // IsLoggedInOrGuest is derived from State, so its change is raised alongside
                // State.
                OnPropertyChanged(nameof(IsLoggedInOrGuest));
            }
        }
        /// <summary>
        /// False until the user is logged in or has chosen the guest option, and
        /// CanProceedToNextStep refuses to continue while it is false.
        /// </summary>
        public bool IsLoggedInOrGuest => IsLoggedIn || State == LoginPromptOption.Guest;

        public SendReceiveAddressOption FromAddressDetails
        {
            get => fromAddressDetails;
            set
            {
                if (Equals(fromAddressDetails, value))
                {
                    return;
                }

                fromAddressDetails = value;
                OnPropertyChanged(nameof(FromAddressDetails));
            }
        }

        public NewAddress ToAddressDetails
        {
            get => toAddressDetails;
            set
            {
                if (Equals(toAddressDetails, value))
                {
                    return;
                }

                toAddressDetails = value;
                OnPropertyChanged(nameof(ToAddressDetails));
            }
        }

        //API/App Related Properties
        public bool IsLoggedIn
        {
            get => isLoggedIn;
            set
            {
                if (isLoggedIn == value)
                {
                    return;
                }

                isLoggedIn = value;

                // Each real change rebuilds the sender: true gives a ProfileAddress, false a fresh
                // NewAddress, so a guest's typed sender details are discarded. When initialise
                // sets this, it then assigns the sender again itself.
                OnPropertyChanged(nameof(IsLoggedInOrGuest));
                OnPropertyChanged(nameof(IsLoggedIn));

                if (isLoggedIn)
                {
                    // GetUser() is passed as a pending Task, not awaited, so ProfileAddress
                    // receives the lookup before it completes.
                    FromAddressDetails = new ProfileAddress(GetUser());
                }
                else
                {
                    FromAddressDetails = new NewAddress(GetCountries, GetAddresses);
                }
            }
        }

        public Lorredex.Consumer.Mobile.Model.Security.User User
        {
            get => user;
            set
            {
                if (Equals(user, value))
                {
                    return;
                }

                user = value;
                OnPropertyChanged(nameof(User));
            }
        }
        /// <summary>
        /// The user is fetched with the auth token only while User is null; after that the cached
        /// value is returned, and a failing fetch throws to the caller.
        /// </summary>
        private async Task<Lorredex.Consumer.Mobile.Model.Security.User> GetUser()
        {
            if (User == null)
            {
                User = await Service.Service.MyLorredexService.GetUser(await MainViewModel.GetAuthToken());
            }

            return User;
        }

        public IEnumerable<Country> Countries
        {
            get => countries;
            set
            {
                if (Equals(countries, value))
                {
                    return;
                }

                countries = value;
                OnPropertyChanged(nameof(Countries));
            }
        }
        /// <summary>
        /// The stored value is the "FO"-filtered query, so later calls reuse it; a list assigned to
        /// Countries from outside is returned as it stands, unfiltered.
        /// </summary>
        private async Task<IEnumerable<Country>> GetCountries()
        {
            if (Countries == null)
            {
                Countries = (await Service.Service.SendReceiveService.GetCountries(await MainViewModel.GetAppRequestHeader()))
                    .Where(c => c.CountryCode != "FO");
            }

            return Countries;
        }

        public IEnumerable<Lorredex.Consumer.Mobile.Model.SendReceive.Address> Addresses
        {
            get => addresses;
            set
            {
                if (Equals(addresses, value))
                {
                    return;
                }

                addresses = value;
                OnPropertyChanged(nameof(Addresses));
            }
        }

        /// <summary>
        /// Shares the Addresses cache with GetNonFOAddresses, so whichever runs first does the
        /// fetch for both. Unlike that method, it lets a failure propagate.
        /// </summary>
        private async Task<IEnumerable<Lorredex.Consumer.Mobile.Model.SendReceive.Address>> GetAddresses()
        {
            if (Addresses == null)
            {
                Addresses = await Service.Service.MyLorredexService.GetAddresses(
                    await MainViewModel.GetAppRequestHeader(), await MainViewModel.GetAuthToken());
            }

            return Addresses;
        }

        private async Task<IEnumerable<Lorredex.Consumer.Mobile.Model.SendReceive.Address>> GetNonFOAddresses()
        {
            try
            {
                if (Addresses == null)
                {
                    Addresses = await Service.Service.MyLorredexService.GetAddresses(
                        await MainViewModel.GetAppRequestHeader(), await MainViewModel.GetAuthToken());
                }

                // The cache keeps every address and the "FO" filter is applied on each call, so
                // the sender lookup still sees the full list.
                return Addresses.Where(a => a.CountryCode != "FO");
            }
            catch (Exception ex)
            {
                // Any failure, the fetch included, is logged and turned into an empty list, so the
                // recipient picker shows no saved addresses instead of erroring.
                LoggingHelper.LogError(ex, "BuyPostage.GetNonFOAddresses");
            }

            return new List<Lorredex.Consumer.Mobile.Model.SendReceive.Address>();
        }

        public override bool CanProceedToNextStep()
        {
            // This is set before any check, so even a failing call makes the address fields show
            // their errors.
            ForceShowValidationErrors = true;

            // Check addresses first
            if (!FromAddressDetails.CanProceedToNextStep() || !ToAddressDetails.CanProceedToNextStep())
            {
                return false;
            }

            // Check this has been set
            if (!IsLoggedInOrGuest)
            {
                return false;
            }

            // If guest, make sure we have an email
            if (!IsLoggedIn && State == LoginPromptOption.Guest && !ValidationHelper.ValidateEmail(GuestEmail))
            {
                // A guest who is not logged in must pass ValidationHelper.ValidateEmail. A
                // logged-in user skips this check whatever State holds.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Because this is async void, the caller does not wait for it. The two address OnResume
        /// calls run only after initialise finishes, on whichever sender it left in place.
        /// </summary>
        internal override async void OnResume()
        {
            // Try set up any stored profile addresses
            await initialise();

            FromAddressDetails.OnResume();
            ToAddressDetails.OnResume();
        }

        /// <summary>
        /// Only the two address objects are reset; login state, State, GuestEmail and the cached
        /// lookups are left as they are.
        /// </summary>
        internal override void Clear()
        {
            FromAddressDetails.Clear();
            ToAddressDetails.Clear();
        }

        /// <summary>
        /// The same order instance is filled in and returned. Names are read through a type check,
        /// so a sender of any other type leaves FromFirstName and FromLastName unchanged on the
        /// order.
        /// </summary>
        internal Lorredex.Consumer.Mobile.Model.BuyPostage.BuyPostageOrder PopulateOrder(Lorredex.Consumer.Mobile.Model.BuyPostage.BuyPostageOrder order)
        {
            // Populate from address
            if (FromAddressDetails is NewAddress newAddress)
            {
                order.FromFirstName = newAddress.FirstName;
                order.FromLastName = newAddress.LastName;
            }
            else if (FromAddressDetails is ProfileAddress profileAddress)
            {
                order.FromFirstName = profileAddress.FirstName;
                order.FromLastName = profileAddress.LastName;
            }

            order.FromContactNumber = FromAddressDetails.ContactNumber;
            order.FromAddressLine1 = FromAddressDetails.Line1;
            order.FromPostcode = FromAddressDetails.Postcode;
            order.FromTownCity = FromAddressDetails.TownCity;

            // Country can only be FO from this flow
            order.FromCountryCode = "FO";

            // Populte To address
            order.ToFirstName = ToAddressDetails.FirstName;
            order.ToLastName = ToAddressDetails.LastName;
            order.ToContactNumber = ToAddressDetails.ContactNumber;
            order.ToAddressLine1 = ToAddressDetails.Line1;
            order.ToAddressLine2 = ToAddressDetails.Line2;
            order.ToPostcode = ToAddressDetails.Postcode;
            order.ToTownCity = ToAddressDetails.TownCity;
            // The recipient country is the user's pick from GetCountries, which has "FO" removed,
            // while the sender country above is always "FO".
            order.ToCountryCode = ToAddressDetails.CountryCode;

            return order;
        }
    }
}
