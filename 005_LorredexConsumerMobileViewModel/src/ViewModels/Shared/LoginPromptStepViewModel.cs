/*
 * A step in a multi-step flow that asks the user to log in or go on as a guest. It holds the
 * chosen option, the guest e-mail and the logged-in flag. CanProceedToNextStep decides whether the
 * flow may advance and shows a translated alert when it may not.
 */
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive;
using System;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Shared
{
    public class LoginPromptStepViewModel : StepViewModel
    {
        LoginPromptOption _state;
        public LoginPromptOption State
        {
            get => _state;
            set
            {
                if (_state == value) return;
                _state = value;
                OnPropertyChanged();
            }
        }

        string _guestEmail;
        public string GuestEmail
        {
            get => _guestEmail;
            set
            {
                if (string.Equals(_guestEmail, value, StringComparison.Ordinal)) return;
                _guestEmail = value;
                OnPropertyChanged();
            }
        }

        bool _loggedIn;
        public bool LoggedIn
        {
            get => _loggedIn;
            set
            {
                if (_loggedIn == value) return;
                _loggedIn = value;
                OnPropertyChanged();
            }
        }

        public override bool CanProceedToNextStep()
        {
            // The step continues when logged in or when the guest option is chosen with a valid
            // guest e-mail.
            if (LoggedIn || (State == LoginPromptOption.Guest && ValidationHelper.ValidateEmail(GuestEmail))) return true;
            // The alert is not awaited, so false is returned while the alert may still be showing.
            MainViewModel.Navigation.ShowAlertTranslated("buy_postage.guest_email_required", "buy_postage.guest_email_required_body", "alert.ok");
            return false;
        }

        internal override void OnResume()
        {
        }

        /// <summary>
        /// Only the option is reset; GuestEmail and LoggedIn keep their values.
        /// </summary>
        internal override void Clear()
        {
            State = LoginPromptOption.Unset;
        }
    }
}
