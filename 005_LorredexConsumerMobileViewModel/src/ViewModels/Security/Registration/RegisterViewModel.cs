/*
 * Drives registration as a numbered-step flow. Step 1 is the PersonalDetailsViewModel form, step 2
 * a UserAddressViewModel form, and step 4 the state after the server has created the user; no code
 * here sets step 3. ProceedCommand runs Proceed, which validates the current step's child model
 * and advances CurrentStep. On step 2, Proceed builds a private or business request from both
 * children and sends it through the security service. The reply either moves the flow to step 4 or
 * marks the e-mail or mobile as taken and returns to step 1. GoBack, Clear and OnResume dispatch
 * on CurrentStep, and HandleLocaleChange forwards to both child models.
 */
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.Security.Register;
using Lorredex.Consumer.Mobile.Service;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Security.Registration
{
    public class RegisterViewModel : ScreenViewModel
    {
        /// <summary>
        /// Holds 1, 2 or 4 in this code. Every switch here does nothing for any other value.
        /// </summary>
        private int _currentStep;
        private Command _proceedCommand;
        private Command _tryAgainCommand;
        private Command _editEmailCommand;

        private PersonalDetailsViewModel _personalDetails;
        /// <summary>
        /// Stays null until Proceed first leaves step 1.
        /// </summary>
        private UserAddressViewModel _userAddress;
        
        public override ScreenType ScreenType => ScreenType.Register;

        public override MetricAppFeature AppFeature => MetricAppFeature.Security;

        public override MetricAppFeatureSection? AppFeatureSection => MetricAppFeatureSection.Register;

        public override ScreenRequirements ScreenRequirements => ScreenRequirements.NoRequirements;

        public int CurrentStep
        {
            get => _currentStep;
            set
            {
                if (_currentStep == value) {
                    return;
                }

                _currentStep = value;
                OnPropertyChanged(nameof(CurrentStep));
            }
        }

        public Command ProceedCommand
        {
            get => _proceedCommand;
            set
            {
                if (Equals(_proceedCommand, value)) {
                    return;
                }

                _proceedCommand = value;
                OnPropertyChanged(nameof(ProceedCommand));
            }
        }

        public Command TryAgainCommand
        {
            get => _tryAgainCommand;
            set
            {
                if (Equals(_tryAgainCommand, value)) {
                    return;
                }

                _tryAgainCommand = value;
                OnPropertyChanged(nameof(TryAgainCommand));
            }
        }

        public Command EditEmailCommand
        {
            get => _editEmailCommand;
            set
            {
                if (Equals(_editEmailCommand, value)) {
                    return;
                }

                _editEmailCommand = value;
                OnPropertyChanged(nameof(EditEmailCommand));
            }
        }

        public PersonalDetailsViewModel PersonalDetails
        {
            get => _personalDetails;
            set
            {
                if (Equals(_personalDetails, value)) {
                    return;
                }

                _personalDetails = value;
                OnPropertyChanged(nameof(PersonalDetails));
            }
        }

        public UserAddressViewModel UserAddress
        {
            get => _userAddress;
            set
            {
                if (Equals(_userAddress, value)) {
                    return;
                }

                _userAddress = value;
                OnPropertyChanged(nameof(UserAddress));
            }
        }

        public RegisterViewModel()
        {
            // Starts on the details step. With no argument, the details form defaults to personal
            // registration.
            CurrentStep = 1;
            
            PersonalDetails = new PersonalDetailsViewModel();
            ProceedCommand = new Command(Proceed);
            TryAgainCommand = new Command(ResendEmail);
            // Only sets the step back to 1, so the entered details are kept.
            EditEmailCommand = new Command(() => CurrentStep = 1);
        }

        //Register As Business or Personal.
        public RegisterViewModel(bool isPersonalRegister)
        {
            CurrentStep = 1;
            
            // The flag goes to the details form, and from there it decides which checks run, which
            // address form is built and which request type is sent.
            PersonalDetails = new PersonalDetailsViewModel(isPersonalRegister);
            ProceedCommand = new Command(Proceed);
            TryAgainCommand = new Command(ResendEmail);
            EditEmailCommand = new Command(() => CurrentStep = 1);
        }

        private void ResendEmail()
        {
        }

        public void Clear()
        {
            // Only the visible step's form is reset; on step 4 nothing is cleared.
            switch (CurrentStep) {
                case 1:
                    PersonalDetails.Clear();
                    break;
                case 2:
                    UserAddress.Clear();
                    break;
            }
        }
        
        public async void Proceed()
        {
            // Because the method is async void, the IsBusy flag is the only thing stopping a
            // second tap from starting an overlapping run while the first awaits the server.
            if (IsBusy) {
                return;
            }

            IsBusy = true;
            OnPropertyChanged(nameof(IsBusy));

            switch (CurrentStep) {
                case 1:
                    if (!PersonalDetails.CanProceedToNextStep()) {
                        break;
                    }

                    // Reuses the address form when the mode is unchanged, so returning from step 2
                    // and proceeding again keeps the typed address. Switching between personal and
                    // business builds a fresh form.
                    if (UserAddress == null || UserAddress.IsPersonal != PersonalDetails.IsPersonal)
                        UserAddress = new UserAddressViewModel(PersonalDetails.IsPersonal);

                    CurrentStep = 2;
                    break;

                case 2:
                    if (!UserAddress.CanProceedToNextStep())
                        break;

                    // Each branch awaits twice: first the request header is built around the
                    // payload, then the matching service call is made with it.
                    var registerResponse = PersonalDetails.IsPersonal ? await Service.Service.SecurityService.RegisterPrivateUser(await MainViewModel.GetAppRequestHeader(getPrivateUser()))
                        : await Service.Service.SecurityService.RegisterBusinessUser(await MainViewModel.GetAppRequestHeader(getBusinessUser()));

                    // Busy is cleared here because this early return skips the reset at the end of
                    // the method.
                    if (registerResponse == null) {
                        await MainViewModel.Navigation.ShowAlertTranslated("private_register.error_creating_user",
                            "private_register.error_creating_user_body", "alert.ok");
                        IsBusy = false;
                        OnPropertyChanged(nameof(IsBusy));
                        return;
                    }

                    if (registerResponse.UserCreated)
                        CurrentStep = 4;
                    else {
                        // Setting the flags to false makes step 1 fail its e-mail or mobile check
                        // until the user edits that field, since only the setters recompute them.
                        if (registerResponse.UserEmailExists)
                            PersonalDetails.IsEmailValid = false;
                        
                        if (registerResponse.UserMobileExists)
                            PersonalDetails.IsMobileValid = false;

                        // Both-taken is tested first, so the user sees one combined alert instead
                        // of two.
                        if (registerResponse.UserEmailExists && registerResponse.UserMobileExists) {
                            await MainViewModel.Navigation.ShowAlertTranslated("error.email_and_mobile_taken",
                                "error.email_and_mobile_taken_body", "alert.ok");
                            // CurrentStep is still 2 here, so GoBack returns to the details form
                            // rather than leaving the screen.
                            GoBack();
                        }
                        else if (registerResponse.UserEmailExists) {
                            await MainViewModel.Navigation.ShowAlertTranslated("error.emailTaken",
                                "error.email_taken_body", "alert.ok");
                            GoBack();
                        }
                        else if (registerResponse.UserMobileExists) {
                            await MainViewModel.Navigation.ShowAlertTranslated("error.mobileTaken",
                                "error.mobile_taken_body", "alert.ok");
                            GoBack();
                        }
                        else
                            await MainViewModel.Navigation.ShowAlertTranslated("private_register.error_creating_user",
                                "private_register.error_creating_user_body", "alert.ok");
                    }

                    break;
                case 4:
                    // Proceed on the finished step leaves for the login screen.
                    verificationResume();
                    break;
            }

            IsBusy = false;
            // CurrentStep is notified again even though its setter already did. Busy is cleared on
            // every path that reaches here, including failed validation.
            OnPropertyChanged(nameof(CurrentStep));
            OnPropertyChanged(nameof(IsBusy));
        }

        public async void GoBack()
        {
            // Steps 1 and 4 leave the screen, while step 2 returns to the details form.
            switch (CurrentStep) {
                case 1:
                    await MainViewModel.Navigation.NavigateBack();
                    break;
                case 2:
                    CurrentStep = 1;
                    break;
                case 4:
                    await MainViewModel.Navigation.NavigateBack();
                    break;
            }
        }

        private RegisterCompanyAndUser getBusinessUser()
        {
            Company company;
            // An existing company is sent with only its flag and account number, while a new one
            // carries every entered company field. The address step's values are not part of this
            // payload.
            if (PersonalDetails.IsExistingCompany) {
                company = new Company();
                company.IsExisting = PersonalDetails.IsExistingCompany;
                company.AccountNumber = PersonalDetails.CompanyAccountNumber;
            }
            else {
                // Trim('+') strips plus signs from both ends, so the default "+298" is sent as
                // "298", and Trim() removes surrounding whitespace from the e-mail. These calls
                // rely on the values being non-null, which CanProceedToNextStep requires for a new
                // company.
                company = new Company() {
                    IsExisting = PersonalDetails.IsExistingCompany,
                    AccountNumber = PersonalDetails.CompanyAccountNumber,
                    CompanyName = PersonalDetails.CompanyName,
                    PhoneCountryCode = PersonalDetails.CompanyPhoneCountryCode.Trim('+'),
                    PhoneNo = PersonalDetails.CompanyPhoneNumber,
                    Postcode = PersonalDetails.SelectedPostcode.ID.ToString(),
                    VTAL = PersonalDetails.VTALNumber,
                    Email = PersonalDetails.CompanyEmail.Trim()
                };
            }

            // The user part always carries the personal fields and opt-ins, whichever company
            // branch was taken.
            var businessUser = new RegisterCompanyAndUser() {
                Company = company,
                CompanyUser = new RegisterCompanyUser() {
                    FirstName = PersonalDetails.FirstName,
                    LastName = PersonalDetails.LastName,
                    JobTitle = PersonalDetails.JobTitle,
                    Email = PersonalDetails.Email.Trim(),
                    MobileCountryCode = PersonalDetails.MobileCountryCode.Trim('+'),
                    MobileNo = PersonalDetails.MobileNumber,
                    Password = PersonalDetails.Password,
                    PreferEmail = PersonalDetails.OptIntoEmail,
                    PreferSMS = PersonalDetails.OptIntoSMS
                }
            };

            return businessUser;
        }

        private RegisterIndividualUser getPrivateUser()
        {
            // The address comes from the step 2 form. With IsFaroeIslands set, the town and
            // postcode are the picker titles; otherwise they are the typed text.
            var privateUser = new RegisterIndividualUser {
                LanguageCode = MainViewModel.Locale,
                UserTypeId = 2,
                FirstName = PersonalDetails.FirstName,
                LastName = PersonalDetails.LastName,
                Email = PersonalDetails.Email.Trim(),
                MobileCountryCode = PersonalDetails.MobileCountryCode.Trim('+'), 
                MobileNo = PersonalDetails.MobileNumber,
                Password = PersonalDetails.Password, 
                PreferEmail = PersonalDetails.OptIntoEmail, 
                PreferSMS = PersonalDetails.OptIntoSMS,
                
                AddressLine1 = UserAddress.Line1,
                AddressLine2 = UserAddress.Line2,
                TownCity = UserAddress.IsFaroeIslands ? UserAddress.SelectedCity.Title : UserAddress.TownCity,
                Postcode = UserAddress.IsFaroeIslands ? UserAddress.SelectedPostcode.Title : UserAddress.Postcode,
                CountryCode = UserAddress.CountryCode
            };

            return privateUser;
        }

        public override void OnStart()
        {
            onStart();
        }

        public override void OnResume()
        {
            // After the screen's own resume work, the active step's child is resumed. On step 4,
            // resuming sends the user to login instead.
            onResume();

            switch (CurrentStep) {
                case 1:
                    PersonalDetails.OnResume();
                    break;
                case 2:
                    UserAddress.OnResume();
                    break;
                case 4:
                    verificationResume();
                    break;
            }
        }

        private async void verificationResume()
        {
            // Navigates first and then removes this screen from the stack, so the finished
            // registration is not left behind the login screen.
            await MainViewModel.Navigation.NavigateTo(ScreenType.Login);
            MainViewModel.Navigation.RemoveFromNavigationStack(this);
        }

        public override void HandleLocaleChange()
        {
            handleLocaleChange();

            // Both children are forwarded whatever CurrentStep is, so the hidden step's form is
            // refreshed too.
            handleLocaleChange(PersonalDetails);
            handleLocaleChange(UserAddress);
        }
    }
}
