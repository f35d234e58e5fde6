/*
 * Holds the upload stage's input: PO number, a post-or-freight flag, invoice files in
 * FileUploadViewModel, and contact and address fields inherited from StepWithAddressViewModel. For
 * logged-in users it fills the contact fields from the user profile in the background and skips
 * their validation; guests must fill them in. CanProceedToNextStep is the gate that Proceed checks
 * before any upload, and Clear resets the input.
 */
using System;
using System.Linq;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Extensions;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.OrderDetails;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Orders.UploadMissingDocuments
{
    public class UploadStep : StepWithAddressViewModel
    {
        private string poNumber;
        public string PONumber
        {
            get { return poNumber; }
            set
            {
                if (string.Equals(poNumber, value, StringComparison.Ordinal))
                    return;

                poNumber = value; OnPropertyChanged();
            }
        }

        private bool isPost;
        public bool IsPost
        {
            get { return isPost; }
            set
            {
                if (isPost == value)
                    return;

                isPost = value; OnPropertyChanged();
            }
        }

        private bool isLoggedIn;

        public bool IsLoggedIn
        {
            get => isLoggedIn;
            set
            {
                if (isLoggedIn == value)
                    return;

                isLoggedIn = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The flag is nullable, so an unanswered choice stays distinct from an explicit false;
        /// only false blocks proceeding.
        /// </summary>
        bool? isGuest;
        public bool? IsGuest
        {
            get { return isGuest; }
            set
            {
                if (Equals(isGuest, value))
                    return;

                isGuest = value; OnPropertyChanged();
            }
        }

        private FileUploadViewModel fileUploadViewModel;
        public FileUploadViewModel FileUploadViewModel
        {
            get { return fileUploadViewModel; }
            set
            {
                if (Equals(fileUploadViewModel, value))
                    return;

                fileUploadViewModel = value; OnPropertyChanged();
            }
        }

        private Command requirementsCommand;
        public Command RequirementsCommand
        {
            get { return requirementsCommand; }
            set
            {
                if (Equals(requirementsCommand, value))
                    return;

                requirementsCommand = value; OnPropertyChanged();
            }
        }

        /// <summary>
        /// getUserProfile is async void and is not awaited, so the profile fields are filled in
        /// after the constructor returns.
        /// </summary>
        public UploadStep(bool isLoggedIn, string orderReference) : base(false)
        {
            FileUploadViewModel = new FileUploadViewModel();
            IsLoggedIn = isLoggedIn;
            if (IsLoggedIn)
                getUserProfile();

            // A reference starting with 04, 10 or ST marks the shipment as post. For example,
            // ST123 gives IsPost true and Post in the submitted form, while any other reference,
            // or null, leaves it false and Freight is sent.
            PONumber = orderReference;
            if (PONumber != null && (PONumber.StartsWith("04") || PONumber.StartsWith("10") || PONumber.StartsWith("ST")))
                IsPost = true;

            // The FAQ link is looked up once, here; the command's URL is null if the page has no
            // links or lacks that link.
            var linksForPage = MainViewModel.GetLinksForPage(StaticContentLinkType.UploadMissingDocuments);
            var requirementsLink = linksForPage?.GetLink(StaticContentExtensions.FAQ1Link);
            RequirementsCommand = new Command(() =>
            {
                MainViewModel.Instance.OpenFAQLink(requirementsLink?.Content?.Link?.Url);
            });
        }

        private async void getUserProfile()
        {
            // Assumes a non-null profile and Country. A failure leaves the remaining fields
            // unfilled.
            try
            {
                var userProfile = await Service.Service.MyLorredexService.GetUser(await MainViewModel.GetAuthToken());
                FirstName = userProfile.FirstName;
                LastName = userProfile.LastName;
                Email = userProfile.Email;
                MobileCountryCode = userProfile.MobileCountryCode;
                MobileNumber = userProfile.MobileNo;
                Line1 = userProfile.AddressLine1;
                Postcode = userProfile.Postcode;
                TownCity = userProfile.TownCity;
                // Country gets the translated display name, while CountryCode keeps the code that
                // guest validation checks.
                Country = userProfile.Country.GetTranslation();

                CountryCode = userProfile.Country.CountryCode;
            }
            catch (Exception ex)
            {
                LoggingHelper.LogError(ex, "UploadStep.GetUserProfile");
            }
        }

        public override bool CanProceedToNextStep()
        {
            // Set before any check, so the view shows validation errors even when the method
            // returns false.
            ForceShowValidationErrors = true;

            // A PO number and at least one invoice are required from everyone. The contact checks
            // below apply only when the user is not logged in.
            if (string.IsNullOrEmpty(PONumber))
                return false;
            if(!FileUploadViewModel.InvoicesToAdd.Any())
                return false;
            if (!IsLoggedIn)
            {
                if (IsGuest == false)
                    return false;
                if (string.IsNullOrWhiteSpace(CountryCode))
                    return false;
                if (string.IsNullOrWhiteSpace(FirstName))
                    return false;
                if (string.IsNullOrWhiteSpace(LastName))
                    return false;
                if (string.IsNullOrWhiteSpace(Line1))
                    return false;
                // Postcode and town may be blank when selectedPostcodeCity is set; without it,
                // both must be filled.
                if (string.IsNullOrWhiteSpace(Postcode) && selectedPostcodeCity == null)
                    return false;
                if (string.IsNullOrWhiteSpace(TownCity) && selectedPostcodeCity == null)
                    return false;
            }

            return true;
        }

        internal override void OnResume()
        {
            // Reloads the inherited fields from the profile; the parent screen calls this only
            // when the user is logged in on resume.
            LoadFromProfile();
        }

        internal override void Clear()
        {
            // Resets this step's own PO number and files before the base class clears the
            // inherited fields; IsPost and the login flags keep their values.
            PONumber = null;
            FileUploadViewModel.Clear();
            base.Clear();
        }
    }
}
