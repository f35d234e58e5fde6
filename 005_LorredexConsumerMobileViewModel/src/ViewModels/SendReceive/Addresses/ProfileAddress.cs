/*
 * Fills an address option from the signed-in user's profile. The constructor starts an
 * asynchronous load from the given task and does not wait for it. When the user arrives, the name,
 * email, phone and postal fields are copied into notifying properties, and the contact name and
 * number are built from them. Until then every field is null, so bound views see the values appear
 * through change notifications. Each setter compares ordinally and notifies only on a real change.
 * Validation always passes, and Clear and OnResume do nothing.
 */
using System;
using System.Threading.Tasks;
using Lorredex.Consumer.Mobile.Model.Security;
using Lorredex.Consumer.Mobile.Model.SendReceive;
using Lorredex.Consumer.Mobile.Service;
using Lorredex.Consumer.Mobile.ViewModel.Extensions;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.Addresses
{
    public class ProfileAddress : SendReceiveAddressOption
    {
        /// <summary>
        /// Holds the loaded user; while it is set, initialise returns at once instead of copying
        /// the profile again.
        /// </summary>
        private User? user;
        private string? firstName;
        private string? lastName;
        private string? email;
        private string? mobileCountryCode;
        private string? mobileNumber;
        private string? line1;
        private string? line2;
        private string? postcode;
        private string? townCity;
        private string? country;
        private string? countryCode;
        private string? companyName;
        private string? contactName;
        private string? contactNumber;

        /// <summary>
        /// The constructor returns before the user is available; fields fill in later as initialise
        /// resumes.
        /// </summary>
        public ProfileAddress(Task<User> getUser)
        {
            this.initialise(getUser);
        }

        /// <summary>
        /// Declared async void, so nothing can await its completion; callers learn of the result
        /// only through the property notifications the setters raise.
        /// </summary>
        private async void initialise(Task<User> getUser)
        {
            if (user != default)
            {
                return;
            }

            // Everything after this await runs once the task completes. A null user stops here and
            // leaves all fields null.
            user = await getUser;

            if (user == default)
            {
                return;
            }

            FirstName = user.FirstName;
            LastName = user.LastName;
            Email = user.Email;
            MobileCountryCode = user.MobileCountryCode;
            MobileNumber = user.MobileNo;
            Line1 = user.AddressLine1;
            Line2 = user.AddressLine2;
            Postcode = user.Postcode;
            TownCity = user.TownCity;
            // Country gets the translated name for display, while CountryCode keeps the code that
            // FillOrder and the domestic checks compare.
            Country = user.Country.GetTranslation();
            CountryCode = user.Country.CountryCode;
            // Built from the values just assigned, so these two lines must stay after them. For
            // example, "Ana" and "Lee" give "Ana Lee", and "+45" with "12345678" give "+45
            // 12345678". A null part becomes empty, so a missing first name gives " Lee".
            ContactName = FirstName + " " + LastName;
            ContactNumber = MobileCountryCode + " " + MobileNumber;
        }

        /// <summary>
        /// Profile data is taken as it is, so this step never blocks and does not set the
        /// validation flag.
        /// </summary>
        public override bool CanProceedToNextStep() => true;

        /// <summary>
        /// Nothing is reset, so the loaded profile stays in place.
        /// </summary>
        internal override void Clear() {}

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

        /// <summary>
        /// MobileCountryCode and MobileNumber are not overrides; they are only reachable on this
        /// type and feed the combined ContactNumber.
        /// </summary>
        public string? MobileCountryCode
        {
            get => mobileCountryCode;
            set
            {
                if (string.Equals(mobileCountryCode, value, StringComparison.Ordinal))
                {
                    return;
                }

                mobileCountryCode = value;
                this.OnPropertyChanged(nameof(MobileCountryCode));
            }
        }

        public string? MobileNumber
        {
            get => mobileNumber;
            set
            {
                if (string.Equals(mobileNumber, value, StringComparison.Ordinal))
                {
                    return;
                }

                mobileNumber = value;
                this.OnPropertyChanged(nameof(MobileNumber));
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
            }
        }

        /// <summary>
        /// The profile load never sets CompanyName, so it stays null unless assigned from outside.
        /// </summary>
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

        /// <summary>
        /// ContactName and ContactNumber are composed once in initialise; later edits to the name
        /// or phone parts do not recompute them.
        /// </summary>
        public override string? ContactName
        {
            get => contactName;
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

        internal override void OnResume() { }
    }
}
