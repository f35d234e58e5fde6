/*
 * Holds the first registration step's input as bindable properties: personal details, plus company
 * details when IsPersonal is false. Each setter raises its change notification only when the value
 * actually changes. The Email and MobileNumber setters recompute IsEmailValid and IsMobileValid on
 * each change. Both password setters also notify DoPasswordsMatch, so a bound view refreshes the
 * match state. Postcodes for the company picker are fetched through the address service and kept
 * in a field for later reads. CanProceedToNextStep runs the checks for the chosen mode and may
 * copy the company e-mail into Email; Clear resets the entered values, leaving IsPersonal and the
 * postcode cache as they are.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Lorredex.Consumer.Mobile.Model.Addresses;
using Lorredex.Consumer.Mobile.Model.UI;
using Lorredex.Consumer.Mobile.Service;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Security.Registration
{
    public class PersonalDetailsViewModel : StepViewModel
    {
        private bool _isPersonal;
        private string _firstName;
        private string _lastName;
        private string _email;
        private bool _isEmailValid;

        /// <summary>
        /// Default dialling code, also restored by Clear. The leading plus sign is kept here and
        /// stripped only when RegisterViewModel builds a request.
        /// </summary>
        private string _mobileCountryCode = "+298";
        private string _mobileNumber;
        private bool _isMobileValid;

        private string _password;
        private string _passwordConfirm;

        private bool _optIntoEmail;
        private bool _optIntoSMS;
        private bool _optIntoNotification;

        //Business Stuff
        private bool _isExistingCompany;
        private string _companyAccountNumber;
        private string _companyName;
        private string _vTALNumber;
        private string _companyPhoneCountryCode;
        private string _companyPhoneNumber;

        /// <summary>
        /// Postcode cache. It stays null until the first fetch completes, and PostcodesAsync uses
        /// that null to decide whether to call the service.
        /// </summary>
        private IEnumerable<PostcodeCity> postcodes;

        /// <summary>
        /// Defaults to personal mode. Passing false turns on the company checks in
        /// CanProceedToNextStep.
        /// </summary>
        public PersonalDetailsViewModel(bool isPersonal = true)
        {
            IsPersonal = isPersonal;
        }

        public bool IsPersonal
        {
            get => _isPersonal;
            set
            {
                if (_isPersonal == value) {
                    return;
                }

                _isPersonal = value;
                OnPropertyChanged(nameof(IsPersonal));
            }
        }

        public string FirstName
        {
            get => _firstName;
            set
            {
                // The comparison is ordinal, so any edit notifies, including a case-only one such
                // as "ann" to "Ann".
                if (string.Equals(_firstName, value, StringComparison.Ordinal)) {
                    return;
                }

                _firstName = value;
                OnPropertyChanged(nameof(FirstName));
            }
        }

        public string LastName
        {
            get => _lastName;
            set
            {
                if (string.Equals(_lastName, value, StringComparison.Ordinal)) {
                    return;
                }

                _lastName = value;
                OnPropertyChanged(nameof(LastName));
            }
        }

        public string Email
        {
            get => _email;
            set
            {
                if (string.Equals(_email, value, StringComparison.Ordinal)) {
                    return;
                }

                // Validity is computed from the incoming value and set before the field. Because
                // unchanged values return early, a false flag set from elsewhere stays until the
                // text is edited.
                IsEmailValid = ValidationHelper.ValidateEmail(value);
                _email = value;
                OnPropertyChanged(nameof(Email));
            }
        }

        /// <summary>
        /// Besides the Email setter, RegisterViewModel sets this to false when the server reports
        /// the address as taken.
        /// </summary>
        public bool IsEmailValid
        {
            get => _isEmailValid;
            set
            {
                if (_isEmailValid == value) {
                    return;
                }

                _isEmailValid = value;
                OnPropertyChanged(nameof(IsEmailValid));
            }
        }

        public string MobileCountryCode
        {
            get => _mobileCountryCode;
            set
            {
                if (string.Equals(_mobileCountryCode, value, StringComparison.Ordinal)) {
                    return;
                }

                _mobileCountryCode = value;
                OnPropertyChanged(nameof(MobileCountryCode));
            }
        }

        public string MobileNumber
        {
            get => _mobileNumber;
            set
            {
                if (string.Equals(_mobileNumber, value, StringComparison.Ordinal)) {
                    return;
                }

                // The helper returns a nullable result, and the null-coalescing operator counts
                // null as invalid, so a null result leaves IsMobileValid false.
                IsMobileValid = ValidationHelper.ValidatePhoneNumber(value) ?? false;
                _mobileNumber = value;
                OnPropertyChanged(nameof(MobileNumber));
            }
        }

        public bool IsMobileValid
        {
            get => _isMobileValid;
            set
            {
                if (_isMobileValid == value) {
                    return;
                }

                _isMobileValid = value;
                OnPropertyChanged(nameof(IsMobileValid));
            }
        }

        public string Password
        {
            get => _password;
            set
            {
                if (string.Equals(_password, value, StringComparison.Ordinal)) {
                    return;
                }

                _password = value;
                OnPropertyChanged(nameof(Password));
                // DoPasswordsMatch has no backing field, so both password setters must raise it or
                // a bound match indicator would go stale.
                OnPropertyChanged(nameof(DoPasswordsMatch));
            }
        }

        public string PasswordConfirm
        {
            get => _passwordConfirm;
            set
            {
                if (string.Equals(_passwordConfirm, value, StringComparison.Ordinal)) {
                    return;
                }

                _passwordConfirm = value;
                OnPropertyChanged(nameof(PasswordConfirm));
                OnPropertyChanged(nameof(DoPasswordsMatch));
            }
        }

        /// <summary>
        /// Uses ordinal string equality, and two nulls compare equal. A fresh form therefore
        /// reports true until one of the fields is typed.
        /// </summary>
        public bool DoPasswordsMatch => Password == PasswordConfirm;

        public bool OptIntoEmail
        {
            get => _optIntoEmail;
            set
            {
                if (_optIntoEmail == value) {
                    return;
                }

                _optIntoEmail = value;
                OnPropertyChanged(nameof(OptIntoEmail));
            }
        }

        public bool OptIntoSMS
        {
            get => _optIntoSMS;
            set
            {
                if (_optIntoSMS == value) {
                    return;
                }

                _optIntoSMS = value;
                OnPropertyChanged(nameof(OptIntoSMS));
            }
        }

        public bool OptIntoNotification
        {
            get => _optIntoNotification;
            set
            {
                if (_optIntoNotification == value) {
                    return;
                }

                _optIntoNotification = value;
                OnPropertyChanged(nameof(OptIntoNotification));
            }
        }

        public bool IsExistingCompany
        {
            get => _isExistingCompany;
            set
            {
                if (_isExistingCompany == value) {
                    return;
                }

                _isExistingCompany = value;
                OnPropertyChanged(nameof(IsExistingCompany));
            }
        }

        public string CompanyAccountNumber
        {
            get => _companyAccountNumber;
            set
            {
                if (string.Equals(_companyAccountNumber, value, StringComparison.Ordinal)) {
                    return;
                }

                _companyAccountNumber = value;
                OnPropertyChanged(nameof(CompanyAccountNumber));
            }
        }

        public string CompanyName
        {
            get => _companyName;
            set
            {
                if (string.Equals(_companyName, value, StringComparison.Ordinal)) {
                    return;
                }

                _companyName = value;
                OnPropertyChanged(nameof(CompanyName));
            }
        }

        public string VTALNumber
        {
            get => _vTALNumber;
            set
            {
                if (string.Equals(_vTALNumber, value, StringComparison.Ordinal)) {
                    return;
                }

                _vTALNumber = value;
                OnPropertyChanged(nameof(VTALNumber));
            }
        }

        public string CompanyPhoneCountryCode
        {
            get => _companyPhoneCountryCode;
            set
            {
                if (string.Equals(_companyPhoneCountryCode, value, StringComparison.Ordinal)) {
                    return;
                }

                _companyPhoneCountryCode = value;
                OnPropertyChanged(nameof(CompanyPhoneCountryCode));
            }
        }

        public string CompanyPhoneNumber
        {
            get => _companyPhoneNumber;
            set
            {
                if (string.Equals(_companyPhoneNumber, value, StringComparison.Ordinal)) {
                    return;
                }

                _companyPhoneNumber = value;
                OnPropertyChanged(nameof(CompanyPhoneNumber));
            }
        }

        /// <summary>
        /// Each read returns a new collection. While the cache is null, a read goes through
        /// initialisePostcodes; after that, reads project the cached list synchronously via
        /// Task.FromResult.
        /// </summary>
        public Task<ObservableCollection<PickerItem>> PostcodesAsync
        {
            get
            {
                if (postcodes == null) {
                    return initialisePostcodes();
                }

                // Each PickerItem receives the postcode for both of its first two arguments and
                // null for the last two.
                return Task.FromResult(new ObservableCollection<PickerItem>(postcodes.Select(p =>
                    new PickerItem(p.Postcode, p.Postcode, null, null))));
            }
        }

        private async Task<ObservableCollection<PickerItem>> initialisePostcodes()
        {
            // The service result is stored in the cache before the projection, so reads that start
            // after this completes skip the service call.
            postcodes = await Service.Service.AddressService.GetPostcodes();
            return new ObservableCollection<PickerItem>(postcodes.Select(p =>
                new PickerItem(p.Postcode, p.Postcode, null, null)));
        }

        private PickerItem _selectedPostcode;

        public PickerItem SelectedPostcode
        {
            get => _selectedPostcode;
            set
            {
                // The static object.Equals accepts null on either side, so clearing the selection
                // to null still notifies once.
                if (Equals(_selectedPostcode, value)) {
                    return;
                }

                _selectedPostcode = value;
                OnPropertyChanged(nameof(SelectedPostcode));
            }
        }

        private string _companyEmail;

        public string CompanyEmail
        {
            get => _companyEmail;
            set
            {
                if (string.Equals(_companyEmail, value, StringComparison.Ordinal)) {
                    return;
                }

                _companyEmail = value;
                OnPropertyChanged(nameof(CompanyEmail));
            }
        }

        private string _jobTitle;

        public string JobTitle
        {
            get => _jobTitle;
            set
            {
                if (string.Equals(_jobTitle, value, StringComparison.Ordinal)) {
                    return;
                }

                _jobTitle = value;
                OnPropertyChanged(nameof(JobTitle));
            }
        }

        private bool _sameEmailAddress;

        public bool SameEmailAddress
        {
            get => _sameEmailAddress;
            set
            {
                if (_sameEmailAddress == value) {
                    return;
                }

                _sameEmailAddress = value;
                OnPropertyChanged(nameof(SameEmailAddress));
            }
        }

        internal override void OnResume()
        {
        }

        /// <summary>
        /// Assigns through the properties rather than the fields. Every change therefore raises its
        /// notification, and the Email and MobileNumber setters recompute their validity flags from
        /// null.
        /// </summary>
        internal override void Clear()
        {
            FirstName = null;
            LastName = null;
            Email = null;
            // Restores the same default as the field initializer rather than null.
            MobileCountryCode = "+298";
            MobileNumber = null;
            Password = null;
            PasswordConfirm = null;
            OptIntoEmail = false;
            OptIntoSMS = false;
            OptIntoNotification = false;
            IsExistingCompany = false;
            CompanyAccountNumber = null;
            CompanyName = null;
            VTALNumber = null;
            CompanyPhoneCountryCode = null;
            CompanyPhoneNumber = null;
            SelectedPostcode = null;
            CompanyEmail = null;
            JobTitle = null;
            SameEmailAddress = false;
        }

        public override bool CanProceedToNextStep()
        {
            // Set before any check, so the flag is raised on every call whatever the outcome.
            ForceShowValidationErrors = true;

            //Validate Business Stuff
            if (!IsPersonal) {
                // For an existing company only the account number is required; the other company
                // fields go unchecked.
                if (IsExistingCompany && string.IsNullOrEmpty(CompanyAccountNumber)) {
                    return false;
                }

                if (!IsExistingCompany) {
                    if (string.IsNullOrEmpty(CompanyName)) {
                        return false;
                    }

                    // The number must parse as an int and be exactly six characters long. For
                    // example, "123456" passes, "12345" fails on length and "12A456" fails the
                    // parse.
                    if (string.IsNullOrEmpty(VTALNumber) || !int.TryParse(VTALNumber, out var _) || VTALNumber.Length != 6) {
                        return false;
                    }

                    // An empty code or one the helper rejects, for example "298" or "+2", fails.
                    if (string.IsNullOrEmpty(CompanyPhoneCountryCode) || !ValidationHelper.ValidatePhoneCountryCode(CompanyPhoneCountryCode)) {
                        return false;
                    }

                    if (string.IsNullOrEmpty(CompanyPhoneNumber)) {
                        return false;
                    }

                    if (SelectedPostcode == null) {
                        return false;
                    }

                    if (string.IsNullOrEmpty(CompanyEmail)) {
                        return false;
                    }

                    // Copies the company address into Email before the personal checks run. The
                    // Email setter revalidates it, and the e-mail check below then tests that
                    // address. This happens only for a new company.
                    if (SameEmailAddress) {
                        Email = CompanyEmail;
                    }
                }
            }

            //Validate Personal Stuff
            if (string.IsNullOrEmpty(FirstName)) {
                return false;
            }

            if (string.IsNullOrEmpty(LastName)) {
                return false;
            }

            // A malformed e-mail, or one the server reported taken, fails.
            if (string.IsNullOrEmpty(Email) || !IsEmailValid) {
                return false;
            }

            // Same check as the company code.
            if (string.IsNullOrEmpty(MobileCountryCode) || !ValidationHelper.ValidatePhoneCountryCode(MobileCountryCode)) {
                return false;
            }

            if (string.IsNullOrEmpty(MobileNumber) || !IsMobileValid) {
                return false;
            }

            // Uses the same comparison as DoPasswordsMatch and also requires a non-empty password.
            if (string.IsNullOrEmpty(Password) || Password != PasswordConfirm) {
                return false;
            }

            return true;
        }
    }
}
