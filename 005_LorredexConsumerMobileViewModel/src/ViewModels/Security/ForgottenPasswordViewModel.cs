/*
 * Backs the forgotten-password screen, which asks the security service to send a reset token to an
 * email address. The user type (private or business) and the email are inputs, and changing either
 * clears HasRequestedReset and HasResent so the screen returns to its first-request state.
 * requestReset validates the email, builds the request with the current locale and a user type id,
 * and on success sets HasRequestedReset the first time and HasResent on each later success.
 */
using System;
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.Security;
using Lorredex.Consumer.Mobile.Service.Service;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Helper;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Security
{
	public class ForgottenPasswordViewModel : ScreenViewModel
	{
		public override ScreenType ScreenType => ScreenType.ForgottenPassword;

		public override MetricAppFeature AppFeature => MetricAppFeature.Security;

		public override MetricAppFeatureSection? AppFeatureSection => MetricAppFeatureSection.ResetPassword;

		public override ScreenRequirements ScreenRequirements => ScreenRequirements.NoRequirements;

		private bool isPrivateUser = false;
		public bool IsPrivateUser
		{
			get => isPrivateUser;
			set
			{
				if (isPrivateUser == value) return;
				isPrivateUser = value;
				OnPropertyChanged();
				// A confirmation belongs to the type it was sent for, so both flags are cleared
				// and the next request counts as a first request again.
				if (HasRequestedReset)
				{
					HasRequestedReset = false;
				}
				if (HasResent)
				{
					HasResent = false;
				}
			}
		}

		private string email;
		public string Email
		{
			get => email;
			set
			{
				// Same reset as for the user type: a confirmation shown for one address must not
				// carry over to another.
				if (string.Equals(email, value)) return;
				email = value;
				OnPropertyChanged();
				if (HasRequestedReset)
				{
					HasRequestedReset = false;
				}
				if (HasResent)
				{
					HasResent = false;
				}
			}
		}

		private Command requestResetCommand;
		public Command RequestResetCommand
		{
			get => requestResetCommand;
			set
			{
				if (Equals(requestResetCommand, value)) return;
				requestResetCommand = value; OnPropertyChanged();
			}
		}

		private bool hasRequestedReset = false;
		public bool HasRequestedReset
		{
			get => hasRequestedReset;
			set
			{
				if (hasRequestedReset == value) return;
				hasRequestedReset = value; OnPropertyChanged();
			}
		}
		private bool hasResent = false;
		public bool HasResent
		{
			get => hasResent;
			set
			{
				if (hasResent == value) return;
				hasResent = value; OnPropertyChanged();
			}
		}

		public ForgottenPasswordViewModel(bool isPrivate) : base()
		{
			// Set through the property, but both flags are still false here, so no reset happens.
			IsPrivateUser = isPrivate;
			RequestResetCommand = new Command(requestReset);
		}

		private async void requestReset()
		{
			// Busy is raised before validation, so the invalid-email path must clear it itself
			// after the alert.
			IsBusy = true;
			if (!ValidationHelper.ValidateEmail(Email))
			{
				await MainViewModel.Navigation.ShowAlertTranslated("reset_password.invalid_email", "reset_password.invalid_email_body", "alert.ok");
				IsBusy = false;
				return;
			}
			var request = new ForgottenPasswordInput()
			{
				Email = Email,
				LanguageCode = Locale,
				UserTypeId = IsPrivateUser ? 2 : 1
			};
			var header = await MainViewModel.GetAppRequestHeader(request);
			bool tokenSent = await Service.Service.SecurityService.ForgottenPassword(header, await MainViewModel.GetAuthToken());
			// When no token is sent nothing is shown and the flags are unchanged; only the busy
			// state is cleared.
			if (tokenSent)
			{
				// Example: first success sets HasRequestedReset; a second success with the same
				// email sets HasResent; editing Email afterwards clears both.
				if (HasRequestedReset)
				{
					HasResent = true;
				}
				else
				{
					HasRequestedReset = true;
				}
			}
			IsBusy = false;
		}

		public override void HandleLocaleChange()
		{
			// These overrides only forward to the base implementations.
			base.handleLocaleChange();
		}

		public override void OnResume()
		{
			base.onResume();
		}

		public override void OnStart()
		{
			base.onStart();
		}
	}
}
