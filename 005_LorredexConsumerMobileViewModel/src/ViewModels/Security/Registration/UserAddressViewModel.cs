/*
 * Registration step that collects the user's address on top of StepWithAddressViewModel, adding a
 * personal flag and a second address line. The constructor sets IsFaroeIslands to the opposite of
 * isPersonal. CanProceedToNextStep requires a country code and Line1 in every case. A Faroe
 * Islands address also needs a chosen postcode and city entry; any other address needs free-text
 * Postcode and TownCity.
 */
using System;
using Lorredex.Consumer.Mobile.ViewModel.Base;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Security.Registration
{
    public class UserAddressViewModel : StepWithAddressViewModel
    {
        private bool isPersonal;
        private string line2;

        public bool IsPersonal
        {
            get => isPersonal;
            set
            {
                if (isPersonal == value) return;
                isPersonal = value;

                OnPropertyChanged(nameof(IsPersonal));
            }
        }

        public override bool CanProceedToNextStep()
        {
            // Set before any check, so validation errors appear even when the first check fails.
            ForceShowValidationErrors = true;

            if (string.IsNullOrWhiteSpace(CountryCode)) return false;
            
            if (IsFaroeIslands)
            {
                if (string.IsNullOrEmpty(Line1)) return false;

                // A Faroese address must come from the postcode and city selection; typed Postcode
                // or TownCity values are not checked here.
                if (selectedPostcodeCity == null) return false;
            }
            else
            {
                if (string.IsNullOrEmpty(Line1)) return false;

                if (string.IsNullOrEmpty(Postcode)) return false;

                if (string.IsNullOrEmpty(TownCity)) return false;
            }

            return true;
        }

        internal override void OnResume()
        {
        }

        public string Line2
        {
            get => line2;
            set
            {
                // Ordinal comparison, so changes in case count and null differs from empty.
                if (string.Equals(line2, value, StringComparison.Ordinal)) return;
                line2 = value;

                OnPropertyChanged(nameof(Line2));
            }
        }

        public UserAddressViewModel(bool isPersonal) : base(true)
        {
            IsPersonal = isPersonal;
            // For example, new UserAddressViewModel(true) gives IsPersonal true and IsFaroeIslands
            // false, while false gives the opposite pair.
            IsFaroeIslands = !isPersonal;
        }
    }
}
