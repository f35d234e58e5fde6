/*
 * Backs the change-password screen: the user enters the current password and a new password twice,
 * and the submit command sends the change to the security service. PasswordsMatch has no field of
 * its own; it is recomputed from NewPassword and ConfirmPassword. On success the new password is
 * written to secure storage under a key chosen by account type, a translated alert is shown, and
 * the screen navigates back.
 */
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.Security;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Security
{
	public class ChangePasswordViewModel : ScreenViewModel
	{
		public override ScreenType ScreenType => ScreenType.ChangePassword;

		public override MetricAppFeature AppFeature => MetricAppFeature.Security;

		public override MetricAppFeatureSection? AppFeatureSection => MetricAppFeatureSection.ResetPassword;

		public override ScreenRequirements ScreenRequirements => ScreenRequirements.NoRequirements;

		private string currentPassword;
		public string CurrentPassword
		{
			get => currentPassword;
			set
			{
				if (string.Equals(currentPassword, value)) return;
				currentPassword = value; OnPropertyChanged();
			}
		}

		private string newPassword;
		public string NewPassword
		{
			get => newPassword;
			set
			{
				if (newPassword == value) return;
				newPassword = value;
				OnPropertyChanged();
				// PasswordsMatch is computed and has no setter, so both password setters raise its
				// change; otherwise a bound match indicator would not refresh.
				OnPropertyChanged("PasswordsMatch");
			}
		}
		private string confirmPassword;
		public string ConfirmPassword
		{
			get => confirmPassword;
			set
			{
				if (confirmPassword == value) return;
				confirmPassword = value;
				OnPropertyChanged();
				OnPropertyChanged("PasswordsMatch");
			}
		}

		public bool PasswordsMatch
		{
			// Two nulls compare equal, so before anything is typed this is true.
			get => NewPassword == ConfirmPassword;
		}

		private Command changePasswordCommand;
		public Command ChangePasswordCommand
		{
			get => changePasswordCommand;
			set
			{
				if (Equals(changePasswordCommand, value)) return;
				changePasswordCommand = value; OnPropertyChanged();
			}
		}

		public ChangePasswordViewModel() : base()
		{
			ChangePasswordCommand = new Command(submit);
		}

		private async void submit()
		{
			// Set before the checks, so validation errors appear even when submit returns early.
			ForceShowValidationErrors = true;
			// Only a blank current password or a mismatch stops submission; new "abc" with confirm
			// "abd" returns here with no request and IsBusy untouched.
			if (
				string.IsNullOrWhiteSpace(CurrentPassword) ||
				!PasswordsMatch) {
				return;
			}
			IsBusy = true;
			var request = new ChangePasswordRequest
			{
				CurrentPassword = CurrentPassword,
				NewPassword = NewPassword
			};
			// The request object reaches the service only through this header.
			var header = await MainViewModel.GetAppRequestHeader(request);
			var changedPassword = await Service.Service.SecurityService.ChangePassword(header, await MainViewModel.GetAuthToken());
			IsBusy = false;
			if (changedPassword)
			{
				// The silent login on resume reads the stored password, so it becomes the new one.
				await MainViewModel.StorageHelper.SetSecureValue(IsBusinessUser ? "b_password" : "p_password", NewPassword);
				await MainViewModel.Navigation.ShowAlertTranslated("change_password.successfully_reset_title", "change_password.sucessfully_reset_body", "alert.ok");
				await MainViewModel.Navigation.NavigateBack();
			}
			else
			{
				// The screen stays open with its entered values, so the user can retry.
				await MainViewModel.Navigation.ShowAlertTranslated("change_password.change_failed_title", "change_password.change_failed_body", "alert.ok");
			}
			return;
		}

		public override void HandleLocaleChange()
		{
			// Lifecycle and locale overrides only forward to the base implementations.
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
