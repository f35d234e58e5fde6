/*
 * Backs the login screen for personal and business accounts. IsPersonalLogin picks the mode; each
 * change reruns initialise, which rebuilds the forgotten-password and register commands and loads
 * the stored username for that mode from secure storage. Both constructors build a login command
 * that calls MainViewModel.Instance.Login with a user type id and the locale and maps the
 * LoginResult to translated alerts. With the default constructor a successful login navigates
 * back; with the second, it completes the supplied LoginTask instead of navigating.
 */
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.Platform;
using Lorredex.Consumer.Mobile.Service.Service;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Security.Registration;
using System;
using System.Threading.Tasks;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Security
{
	public class LoginViewModel : ScreenViewModel
	{
		public override ScreenType ScreenType => ScreenType.Login;

		public override MetricAppFeature AppFeature => MetricAppFeature.Security;

		public override MetricAppFeatureSection? AppFeatureSection => MetricAppFeatureSection.Login;

		public override ScreenRequirements ScreenRequirements => ScreenRequirements.NoRequirements;

		private bool canUseSamleikin;
		public bool CanUseSamleikin
		{
			get => canUseSamleikin;
			set
			{
				if (canUseSamleikin == value) return;
				canUseSamleikin = value;
				OnPropertyChanged();
			}
		}

		private bool isPersonalLogin = false;
		public bool IsPersonalLogin
		{
			get => isPersonalLogin;
			set
			{
				// Only a real change triggers initialise. Since the field starts false, setting
				// true reruns it, while setting false does not, which is why both constructors
				// also call initialise directly.
				if (isPersonalLogin != value)
				{
					isPersonalLogin = value;
					OnPropertyChanged();
					initialise();
				}
			}
		}

		private string email;
		public string Email
		{
			get => email;
			set
			{
				if (string.Equals(email, value)) return;
				email = value;
				OnPropertyChanged();
			}
		}

		private string password;
		public string Password
		{
			get => password;
			set
			{
				if (string.Equals(password, value)) return;
				password = value; OnPropertyChanged();
			}
		}

		private Command loginCommand;
		public Command LoginCommand
		{
			get => loginCommand;
			set
			{
				if (Equals(loginCommand, value)) return;
				loginCommand = value; OnPropertyChanged();
			}
		}
		private Command forgottenPasswordCommand;
		public Command ForgottenPasswordCommand
		{
			get => forgottenPasswordCommand;
			set
			{
				if (Equals(forgottenPasswordCommand, value)) return;
				forgottenPasswordCommand = value; OnPropertyChanged();
			}
		}
		private Command registerCommand;
		public Command RegisterCommand
		{
			get => registerCommand;
			set
			{
				if (Equals(registerCommand, value)) return;
				registerCommand = value; OnPropertyChanged();
			}
		}

		public LoginViewModel() : base()
		{
			CanUseSamleikin = false;
			// Example: a non-business user flips the flag from false to true, so initialise runs
			// here and again on the next line; a business user leaves it false and relies on the
			// explicit call.
			IsPersonalLogin = !MainViewModel.Instance.IsBusinessUser;
			initialise();
			LoginCommand = new Command(async () =>
			{
				ForceShowValidationErrors = true;
				IsBusy = true;
				// User type id is 2 for personal and 1 for business, the same values
				// ForgottenPasswordViewModel sends.
				var loginResult = await MainViewModel.Instance.Login(Email, Password, IsPersonalLogin ? 2 : 1, Locale);
				IsBusy = false;
				switch (loginResult)
				{
					case LoginResult.Success:
						// Only success leaves the screen; every other result keeps it open for
						// another attempt.
						await MainViewModel.Navigation.NavigateBack();
						break;
					case LoginResult.NotVerified:
						await MainViewModel.Navigation.ShowAlert(MainViewModel.TranslationManager.GetTranslation("awaiting_verification.title"), MainViewModel.TranslationManager.GetTranslation("awaiting_verification.body"), MainViewModel.TranslationManager.GetTranslation("alert.ok"));
						break;
					case LoginResult.NotApproved:
						await MainViewModel.Navigation.ShowAlert(MainViewModel.TranslationManager.GetTranslation("awaiting_approval.title"), MainViewModel.TranslationManager.GetTranslation("awaiting_approval.body"), MainViewModel.TranslationManager.GetTranslation("alert.ok"));
						break;
					case LoginResult.Failed:
					// Failed and any unlisted result share the invalid-credentials alert.
					default:
						await MainViewModel.Navigation.ShowAlert(MainViewModel.TranslationManager.GetTranslation("error.error.invalid_username_password_title"), MainViewModel.TranslationManager.GetTranslation("error.invalid_username_password"), MainViewModel.TranslationManager.GetTranslation("alert.ok"));
						break;

				}
				return;
			});
		}

		/// <summary>
		/// async void, so callers do not wait: Email is filled in some time after the constructor
		/// or setter has returned.
		/// </summary>
		private async void initialise()
		{
			// The lambdas read IsPersonalLogin when tapped, so the pushed screen receives the mode
			// current at that moment.
			ForgottenPasswordCommand = new Command(async () =>
			{
				await MainViewModel.Navigation.NavigateTo(new ForgottenPasswordViewModel(IsPersonalLogin));
			});
			RegisterCommand = new Command(async () =>
			{
				await MainViewModel.Navigation.NavigateTo(new RegisterViewModel(IsPersonalLogin));
			});
			if (IsPersonalLogin)
			{
				// Any email already typed is replaced by the stored username for the newly
				// selected mode, whenever the mode changes.
				Email = await MainViewModel.StorageHelper.GetSecureValue("p_username");
			}
			else
			{
				Email = await MainViewModel.StorageHelper.GetSecureValue("b_username");
			}
		}

		/// <summary>
		/// Set only by the second constructor; the default constructor leaves it null and its
		/// command never touches it.
		/// </summary>
		private TaskCompletionSource<bool> loginTask;
		public TaskCompletionSource<bool> LoginTask
		{
			get => loginTask;
			set
			{
				if (Equals(loginTask, value)) return;
				loginTask = value; OnPropertyChanged();
			}
		}

		public LoginViewModel(bool isBusinessLogin, TaskCompletionSource<bool> loginTask) : base()
		{
			LoginTask = loginTask;
			CanUseSamleikin = false;
			// The argument names the business case, so it is inverted into the personal flag.
			IsPersonalLogin = !isBusinessLogin;
			initialise();
			LoginCommand = new Command(async () =>
			{
				ForceShowValidationErrors = true;
				IsBusy = true;
				var loginResult = await MainViewModel.Instance.Login(Email, Password, IsPersonalLogin ? 2 : 1, Locale);
				IsBusy = false;
				switch (loginResult)
				{
					case LoginResult.Success:
						// The task completes only once; a second successful login on this screen
						// is ignored.
						LoginTask.TrySetResult(await MainViewModel.GetIsLoggedIn());
						break;
					// Non-success results show an alert and leave LoginTask incomplete, so the
					// user can try again on the same screen.
					case LoginResult.NotVerified:
						await MainViewModel.Navigation.ShowAlert(MainViewModel.TranslationManager.GetTranslation("awaiting_verification.title"), MainViewModel.TranslationManager.GetTranslation("awaiting_verification.body"), MainViewModel.TranslationManager.GetTranslation("alert.ok"));
						break;
					case LoginResult.NotApproved:
						await MainViewModel.Navigation.ShowAlert(MainViewModel.TranslationManager.GetTranslation("awaiting_approval.title"), MainViewModel.TranslationManager.GetTranslation("awaiting_approval.body"), MainViewModel.TranslationManager.GetTranslation("alert.ok"));
						break;
					case LoginResult.Failed:
					default:
						await MainViewModel.Navigation.ShowAlert(MainViewModel.TranslationManager.GetTranslation("error.error.invalid_username_password_title"), MainViewModel.TranslationManager.GetTranslation("error.invalid_username_password"), MainViewModel.TranslationManager.GetTranslation("alert.ok"));
						break;

				}
				return;
			});
		}

		public override void OnStart()
		{
			// Lifecycle and locale overrides only forward to the base implementations.
			base.onStart();
		}
		public override void OnResume()
		{
			base.onResume();
		}
		public override void HandleLocaleChange()
		{
			base.handleLocaleChange();
		}
	}
}
