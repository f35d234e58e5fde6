/*
 * Loads and saves the signed-in user's profile. The constructor starts initialise, which reads the
 * app request header and auth token. It then fetches either the business user (company plus user)
 * or the private user, depending on IsBusinessUser, and sets only the matching property.
 * SaveCommand runs save, which checks CanSave and sends the matching user wrapped in a request
 * header. On success it stores the new e-mail as the user name, shows a confirmation and navigates
 * back. IsBusy is raised around each service call, and exceptions are logged rather than rethrown.
 */
using System;
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.Security.Register;
using Lorredex.Consumer.Mobile.Service.Service;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Helper;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Security
{
    /// <summary>
    /// The logged-in user's profile, shown and saved as a private user or as a business user with
    /// its company, by the role the user logged in with.
    /// </summary>
    public class UpdateProfileViewModel : ScreenViewModel
    {
        public override ScreenType ScreenType => ScreenType.Profile;
        public override MetricAppFeature AppFeature => MetricAppFeature.UserProfile;
        public override MetricAppFeatureSection? AppFeatureSection => null;
        public override ScreenRequirements ScreenRequirements => ScreenRequirements.UserLoggedIn;

        public override void HandleLocaleChange() => handleLocaleChange();
        public override void OnResume() => onResume();
        public override void OnStart() => onStart();

        private IndividualUser privateUser;
        /// <summary>
        /// Set for a private user once loaded; the page binds its fields directly.
        /// </summary>
        public IndividualUser PrivateUser
        {
            get => privateUser;
            set
            {
                if (Equals(privateUser, value)) return;
                privateUser = value;
                OnPropertyChanged(nameof(PrivateUser));
            }
        }

        private CompanyAndUser businessUser;
        /// <summary>
        /// Set for a business user once loaded: the company and the user of it.
        /// </summary>
        public CompanyAndUser BusinessUser
        {
            get => businessUser;
            set
            {
                if (Equals(businessUser, value)) return;
                businessUser = value;
                OnPropertyChanged(nameof(BusinessUser));
            }
        }

        public Command SaveCommand { get; }

        public UpdateProfileViewModel()
        {
            SaveCommand = new Command(save);
            // initialise is async void, so the constructor returns before the profile has loaded;
            // until then both user properties are null and CanSave returns false.
            initialise();
        }

        private async void initialise()
        {
            IsBusy = true;
            try
            {
                var request = await MainViewModel.GetAppRequestHeader();
                var token = await MainViewModel.GetAuthToken();
                // The same IsBusinessUser flag picks the branch in CanSave and save, so the
                // property not loaded here stays null for the life of the screen.
                if (IsBusinessUser)
                    BusinessUser = await SecurityService.GetBusinessUser(request, token);
                else
                    PrivateUser = await SecurityService.GetPrivateUser(request, token);
            }
            catch (Exception e)
            {
                // A failed load is only logged; the user property stays null, so a later save
                // fails CanSave and shows the invalid-form alert.
                LoggingHelper.LogError(e, "UpdateProfile.Initialise");
            }
            IsBusy = false;
        }

        /// <summary>
        /// Name, email and mobile number are needed, and a business user's company needs its name.
        /// </summary>
        public bool CanSave()
        {
            // Set on every attempt, before any check, so validation messages appear even when the
            // first check already fails.
            ForceShowValidationErrors = true;

            // For a business user only the company's user is checked; a null BusinessUser gives
            // null here and the next line returns false.
            BaseUser user = IsBusinessUser ? BusinessUser?.CompanyUser : PrivateUser;
            if (user == null) return false;
            if (string.IsNullOrWhiteSpace(user.FirstName)) return false;
            if (string.IsNullOrWhiteSpace(user.LastName)) return false;
            if (string.IsNullOrWhiteSpace(user.Email)) return false;
            if (string.IsNullOrWhiteSpace(user.MobileNo)) return false;
            // BusinessUser cannot be null here for a business user, because a null one already
            // made user null above.
            if (IsBusinessUser && string.IsNullOrWhiteSpace(BusinessUser.Company?.CompanyName)) return false;

            return true;
        }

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
                var token = await MainViewModel.GetAuthToken();
                if (IsBusinessUser)
                {
                    // The user's data travels inside the request header built from it; the private
                    // branch below does the same with PrivateUser.
                    saved = await SecurityService.UpdateBusinessUser(await MainViewModel.GetAppRequestHeader(BusinessUser), token);
                }
                else
                {
                    // The private user's language is set to the current locale before sending; the
                    // business branch sends no language.
                    PrivateUser.LanguageCode = Locale;
                    saved = await SecurityService.UpdatePrivateUser(await MainViewModel.GetAppRequestHeader(PrivateUser), token);
                }
            }
            catch (Exception e)
            {
                // On an exception saved stays false, so the failure alert below is shown and the
                // screen stays open.
                LoggingHelper.LogError(e, "UpdateProfile.Save");
            }
            IsBusy = false;

            if (saved)
            {
                // My Lorredex and the silent login on resume read the stored user name, so it becomes
                // the e-mail just saved.
                MainViewModel.Instance.UserName = IsBusinessUser ? BusinessUser.CompanyUser.Email : PrivateUser.Email;
                // The key depends on the user type, so private and business logins keep separate
                // stored names.
                await MainViewModel.StorageHelper.SetSecureValue(IsBusinessUser ? "b_username" : "p_username", UserName);
                await MainViewModel.Navigation.ShowAlertTranslated("profile.saved_title", "profile.saved_body", "alert.ok");
                await MainViewModel.Navigation.NavigateBack();
            }
            else
            {
                await MainViewModel.Navigation.ShowAlertTranslated("profile.save_failed_title", "profile.save_failed_body", "alert.ok");
            }
        }
    }
}
