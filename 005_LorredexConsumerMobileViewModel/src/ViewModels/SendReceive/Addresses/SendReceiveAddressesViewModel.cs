/*
 * Holds the sender and recipient address choices for one send/receive step. Setting FromAddress or
 * ToAddress to a type builds a matching detail object: none, profile, new entry or depot. Those
 * objects pull their data through this class's cached lookups for the user, countries and saved
 * addresses. The constructors preset the choices from a price search, a saved address or an
 * existing order; the order path loads asynchronously and exposes its Task as Loaded.
 * CanProceedToNextStep checks both detail objects, and FillOrder copies their fields into an
 * order, skipping the postal fields on a depot side.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lorredex.Consumer.Mobile.Model.Enum.SendReceive;
using Lorredex.Consumer.Mobile.Model.Security;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.SendReceive;
using Lorredex.Consumer.Mobile.Service.Service;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.FindPrices;
using System.Linq;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.Addresses
{
    public class SendReceiveAddressesViewModel : StepViewModel
    {
        /// <summary>
        /// The selected type for each side; the setters below replace the matching details object
        /// whenever the type changes.
        /// </summary>
        private SendReceiveAddressType fromAddress;
        private SendReceiveAddressType toAddress;
        private SendReceiveAddressOption? fromAddressDetails;
        private SendReceiveAddressOption? toAddressDetails;
        private User? user;
        private IEnumerable<Country>? countries;
        private IEnumerable<Address>? addresses;

        public SendReceiveAddressesViewModel()
        {
            this.FromAddress = SendReceiveAddressType.Unselected;
            this.ToAddress = SendReceiveAddressType.Unselected;
        }

        /// <summary>
        /// The FromAddress and ToAddress setters run first, so the casts find the NewAddress
        /// objects they just built; the countries chosen on the price screen are then preselected.
        /// </summary>
        public SendReceiveAddressesViewModel(FindPricesViewModel findPricesViewModel)
        {
            this.FromAddress = SendReceiveAddressType.NewAddress;
            ((NewAddress)FromAddressDetails!).SelectedCountry = findPricesViewModel.FromCountry;
            this.ToAddress = SendReceiveAddressType.NewAddress;
            ((NewAddress)ToAddressDetails!).SelectedCountry = findPricesViewModel.ToCountry;
        }

        /// <summary>
        /// Only the recipient is prefilled from the saved address, and the sender stays unselected.
        /// The extra ToAddress notification repeats one the setter already raised.
        /// </summary>
        public SendReceiveAddressesViewModel(Address address)
        {
            this.FromAddress = SendReceiveAddressType.Unselected;
            this.ToAddress = SendReceiveAddressType.NewAddress;
            ((NewAddress)ToAddressDetails!).SetAddress(address);
            this.OnPropertyChanged(nameof(ToAddress));
        }

        /// <summary>
        /// Starts loading without waiting; code that needs the filled fields awaits Loaded.
        /// </summary>
        public SendReceiveAddressesViewModel(ExistingSendReceiveOrder order)
        {
            this.Loaded = this.LoadOrder(order);
        }

        /// <summary>
        /// Completes once an existing order's addresses are loaded.
        /// </summary>
        internal Task Loaded { get; } = Task.CompletedTask;

        public SendReceiveAddressType FromAddress
        {
            get => this.fromAddress;
            set
            {
                // Choosing the current type again returns early and keeps the existing details and
                // any entered data; a different type discards them and builds a fresh object.
                if (value == this.fromAddress)
                {
                    return;
                }

                this.fromAddress = value;

                switch (value)
                {
                    case SendReceiveAddressType.Unselected:
                        this.FromAddressDetails = default;
                        break;
                    case SendReceiveAddressType.AccountAddress:
                        // Each profile option gets the task from GetUser, which returns the cached
                        // user once it has been fetched.
                        this.FromAddressDetails = new ProfileAddress(this.GetUser());
                        break;
                    case SendReceiveAddressType.NewAddress:
                        // The lookups are passed as delegates, so nothing is fetched here. The
                        // lists load when NewAddress calls them, and both sides share the cache
                        // kept in this class.
                        this.FromAddressDetails = new NewAddress(this.GetCountries, this.GetAddresses);
                        break;
                    case SendReceiveAddressType.LorredexLogistics:
                        // true puts the depot in the sender role, where a sender name is required;
                        // ToAddress passes false.
                        this.FromAddressDetails = new LorredexDepot(true);
                        break;
                }

                this.OnPropertyChanged(nameof(FromAddress));
                this.OnPropertyChanged(nameof(FromAddressDetails));
            }
        }

        public SendReceiveAddressType ToAddress
        {
            get => this.toAddress;
            set
            {
                if (value == this.toAddress)
                {
                    return;
                }

                // Unlike in FromAddress, the details are replaced before the stored type changes,
                // so a handler of the ToAddressDetails notification still reads the old ToAddress.
                switch (value)
                {
                    case SendReceiveAddressType.Unselected:
                        this.ToAddressDetails = default;
                        break;
                    case SendReceiveAddressType.AccountAddress:
                        this.ToAddressDetails = new ProfileAddress(this.GetUser());
                        break;
                    case SendReceiveAddressType.NewAddress:
                        this.ToAddressDetails = new NewAddress(this.GetCountries, this.GetAddresses);
                        break;
                    case SendReceiveAddressType.LorredexLogistics:
                        this.ToAddressDetails = new LorredexDepot(false);
                        break;
                }

                this.toAddress = value;
                this.OnPropertyChanged(nameof(ToAddress));
                this.OnPropertyChanged(nameof(ToAddressDetails));
            }
        }

        /// <summary>
        /// Forwards a locale change to both detail objects so they can refresh translated text; a
        /// null side is skipped.
        /// </summary>
        public void HandleLocaleChange()
        {
            this.OnPropertyChanged(nameof(Locale));
            this.FromAddressDetails?.HandleLocaleChange();
            this.ToAddressDetails?.HandleLocaleChange();
        }

        public SendReceiveAddressOption? FromAddressDetails
        {
            get => this.fromAddressDetails;
            set
            {
                // Uses object.Equals, so the same instance, or one that compares equal, raises no
                // notification.
                if (Equals(this.fromAddressDetails, value))
                {
                    return;
                }

                this.fromAddressDetails = value;
                this.OnPropertyChanged(nameof(FromAddressDetails));
            }
        }

        public SendReceiveAddressOption? ToAddressDetails
        {
            get => this.toAddressDetails;
            set
            {
                if (Equals(this.toAddressDetails, value))
                {
                    return;
                }

                this.toAddressDetails = value;
                this.OnPropertyChanged(nameof(ToAddressDetails));
            }
        }

        public User? User
        {
            get => this.user;
            set
            {
                if (Equals(this.user, value))
                {
                    return;
                }

                this.user = value;
                this.OnPropertyChanged(nameof(User));
            }
        }

        /// <summary>
        /// The cache is filled only after the awaited request returns; later calls return the
        /// stored user without another request.
        /// </summary>
        private async Task<User> GetUser()
        {
            if (this.User == default)
            {
                this.User = await MyLorredexService.GetUser(await MainViewModel.GetAuthToken());
            }

            return User!;
        }

        public IEnumerable<Country>? Countries
        {
            get => this.countries;
            set
            {
                if (Equals(countries, value))
                {
                    return;
                }

                countries = value;
                this.OnPropertyChanged(nameof(Countries));
            }
        }

        /// <summary>
        /// The country list is requested once with the app request header and then shared by every
        /// NewAddress this view model creates.
        /// </summary>
        private async Task<IEnumerable<Country>> GetCountries()
        {
            if (Countries == default)
            {
                Countries = await SendReceiveService.GetCountries(await MainViewModel.GetAppRequestHeader());
            }

            return Countries;
        }

        public IEnumerable<Address>? Addresses
        {
            get => this.addresses;
            set
            {
                if (Equals(this.addresses, value))
                {
                    return;
                }

                this.addresses = value;
                this.OnPropertyChanged(nameof(Addresses));
            }
        }

        /// <summary>
        /// Needs both the request header and the auth token. The arguments are awaited left to
        /// right, so the header is fetched first and then the token.
        /// </summary>
        private async Task<IEnumerable<Address>> GetAddresses()
        {
            if (this.Addresses == default)
            {
                this.Addresses = await MyLorredexService.GetAddresses(await MainViewModel.GetAppRequestHeader(), await MainViewModel.GetAuthToken());
            }

            return this.Addresses;
        }

        public override bool CanProceedToNextStep()
        {
            // Set before the checks so the view shows this step's errors even when validation
            // fails early.
            this.ForceShowValidationErrors = true;

            // A null detail object counts as failing. Because of the short circuit, if the sender
            // fails, the recipient's check is not run and its own validation flag is not set by
            // this call.
            if (this.FromAddressDetails?.CanProceedToNextStep() != true || this.ToAddressDetails?.CanProceedToNextStep() != true)
            {
                return false;
            }

            if (this.FromAddress == SendReceiveAddressType.Unselected || this.ToAddress == SendReceiveAddressType.Unselected)
            {
                return false;
            }

            // The same type on both sides is refused except for new addresses. For example,
            // profile to profile or depot to depot fails, while new to new passes even with
            // identical fields.
            if (this.FromAddress == this.ToAddress && this.FromAddress != SendReceiveAddressType.NewAddress)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies the chosen addresses into the given order and returns that same instance. The
        /// null-forgiving accesses need both sides selected, which CanProceedToNextStep guarantees
        /// whenever it returns true.
        /// </summary>
        internal SendReceiveOrder FillOrder(SendReceiveOrder order)
        {
            if (FromAddress != SendReceiveAddressType.LorredexLogistics)
            {
                order.FromFirstName = FromAddressDetails!.FirstName;
                order.FromLastName = FromAddressDetails!.LastName;
                order.FromCompanyName = FromAddressDetails!.CompanyName;
                order.FromAddressLine1 = FromAddressDetails!.Line1;
                order.FromAddressLine2 = FromAddressDetails!.Line2;
                order.FromTownCity = FromAddressDetails!.TownCity;
                order.FromPostcode = FromAddressDetails!.Postcode;
                order.FromContactNumber = FromAddressDetails!.ContactNumber;
                // Special instructions are cleared rather than copied from the details.
                order.FromSpecialInstructions = default;
                order.FromContactEmail = FromAddressDetails!.Email;
            }
            else if (FromAddress == SendReceiveAddressType.LorredexLogistics)
            {
                // For a depot sender only the entered sender name is written; the order's other
                // From fields keep whatever they held.
                order.SenderNameLorredexDepot = ((LorredexDepot)FromAddressDetails!).ContactName;
            }

            // A depot recipient copies no name or address fields, so its fixed contact name and
            // company never reach the order.
            if (ToAddress != SendReceiveAddressType.LorredexLogistics)
            {
                order.ToFirstName = ToAddressDetails!.FirstName;
                order.ToLastName = ToAddressDetails!.LastName;
                order.ToCompanyName = ToAddressDetails!.CompanyName;
                order.ToAddressLine1 = ToAddressDetails!.Line1;
                order.ToAddressLine2 = ToAddressDetails!.Line2;
                order.ToTownCity = ToAddressDetails!.TownCity;
                order.ToPostcode = ToAddressDetails!.Postcode;
                order.ToContactNumber = ToAddressDetails!.ContactNumber;
                order.ToSpecialInstructions = default;
                order.ToContactEmail = ToAddressDetails!.Email;
            }

            // Country codes and the four type flags are written for every combination, including
            // depot sides, whose code is fixed.
            order.FromCountryCode = FromAddressDetails!.CountryCode;
            order.ToCountryCode = ToAddressDetails!.CountryCode;
            order.IsFromLorredexDepot = FromAddress == SendReceiveAddressType.LorredexLogistics;
            order.IsToLorredexDepot = ToAddress == SendReceiveAddressType.LorredexLogistics;
            order.IsFromAccountAddress = FromAddress == SendReceiveAddressType.AccountAddress;
            order.IsToAccountAddress = ToAddress == SendReceiveAddressType.AccountAddress;

            return order;
        }

        /// <summary>
        /// The order may still be loading when the constructor returns; Loaded tells when it is done.
        /// </summary>
        internal async Task LoadOrder(SendReceiveOrder order)
        {
            //Force the transition to happen twice
            this.FromAddress = SendReceiveAddressType.Unselected;
            this.ToAddress = SendReceiveAddressType.Unselected;

            // The Unselected reset above makes the assignments below real changes, so the setters
            // build fresh detail objects even if the same types were already shown.
            if (order.IsFromAccountAddress)
            {
                // A profile sender is refilled from the user's profile, not from the From fields
                // saved in the order.
                this.FromAddress = SendReceiveAddressType.AccountAddress;
                this.OnPropertyChanged(nameof(FromAddress));
            }
            else if (order.IsFromLorredexDepot)
            {
                // In the sender role the depot gets back the saved sender name, the only depot
                // field the order carries.
                this.FromAddress = SendReceiveAddressType.LorredexLogistics;
                this.OnPropertyChanged(nameof(FromAddress));
                ((LorredexDepot)this.FromAddressDetails!).ContactName = order.SenderNameLorredexDepot;
            }
            else
            {
                this.FromAddress = SendReceiveAddressType.NewAddress;
                this.OnPropertyChanged(nameof(FromAddress));

                // Waits for the country list so the saved code can be matched to a Country; an
                // unknown code, or no list, leaves none selected. The address is held here, as the
                // user may pick another address type while this waits.
                var newFromAddress = (NewAddress)FromAddressDetails!;
                var fromCountries = await newFromAddress.CountriesAsync;

                newFromAddress.SelectedCountry = fromCountries?.FirstOrDefault(c => Equals(c.CountryCode, order.FromCountryCode));
                newFromAddress.Country = order.FromCountryCode;
                newFromAddress.FirstName = order.FromFirstName;
                newFromAddress.LastName = order.FromLastName;
                newFromAddress.CompanyName = order.FromCompanyName;
                newFromAddress.Line1 = order.FromAddressLine1;
                newFromAddress.Line2 = order.FromAddressLine2;
                // Awaited, so the contact number and email below are set only after the postcode
                // and town step completes.
                await newFromAddress.SetPostcodeCity(order.FromPostcode, order.FromTownCity);
                newFromAddress.ContactNumber = order.FromContactNumber;
                newFromAddress.Email = order.FromContactEmail;
            }

            // The recipient side starts only after the sender side, including its awaits, has
            // finished; Loaded completes after both.
            if (order.IsToAccountAddress)
            {
                this.ToAddress = SendReceiveAddressType.AccountAddress;
                this.OnPropertyChanged(nameof(ToAddress));
            }
            else if (order.IsToLorredexDepot)
            {
                // The depot's fields are fixed, so nothing from the order is applied here.
                this.ToAddress = SendReceiveAddressType.LorredexLogistics;
                this.OnPropertyChanged(nameof(ToAddress));
            }
            else
            {
                this.ToAddress = SendReceiveAddressType.NewAddress;
                this.OnPropertyChanged(nameof(ToAddress));

                var newToAddress = (NewAddress)this.ToAddressDetails!;
                var toCountries = await newToAddress.CountriesAsync;

                newToAddress.SelectedCountry = toCountries?.FirstOrDefault(c => Equals(c.CountryCode, order.ToCountryCode));
                newToAddress.FirstName = order.ToFirstName;
                newToAddress.LastName = order.ToLastName;
                newToAddress.CompanyName = order.ToCompanyName;
                newToAddress.Line1 = order.ToAddressLine1;
                newToAddress.Line2 = order.ToAddressLine2;
                await newToAddress.SetPostcodeCity(order.ToPostcode, order.ToTownCity);
                newToAddress.ContactNumber = order.ToContactNumber;
                newToAddress.Email = order.ToContactEmail;
            }
        }

        /// <summary>
        /// Compares the two country codes with string equality. Both details must be non-null or
        /// this throws, and two null codes count as domestic.
        /// </summary>
        public bool IsDomesticAny()
        {
            return FromAddressDetails!.CountryCode == ToAddressDetails!.CountryCode;
        }
        
        public bool IsDomesticFO()
        {
            // True only when both sides share the exact code "FO". For example, "FO" to "FO"
            // passes, while "FO" to "DK" fails the first test.
            return IsDomesticAny() && FromAddressDetails!.CountryCode == "FO";
        }

        internal override void OnResume() { }

        /// <summary>
        /// Resets both sides. Setting a type to Unselected already nulls its details, so the
        /// explicit null assignments that follow find no change and raise nothing.
        /// </summary>
        internal override void Clear()
        {
            this.FromAddress = SendReceiveAddressType.Unselected;
            this.FromAddressDetails = default;

            this.ToAddress = SendReceiveAddressType.Unselected;
            this.ToAddressDetails = default;

            // Records the clear as a click action, with fixed labels and no extra values.
            MainViewModel.RecordUserActivity
            (
                "FormClear",
                "ClearAll",
                UserActionType.Click,
                null,
                null
            );
        }
    }
}
