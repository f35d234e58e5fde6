/*
 * Shows device and build details for a diagnostic screen and offers two actions: trying
 * fingerprint authentication and switching the app locale. Every value property is computed on
 * each read from MainViewModel's shared system info, storage and settings, and raises no change
 * notification of its own. Each construction adds one to a stored "testInc" counter.
 * UserActivityTestViewModel inherits all of this and only reports a different screen type.
 */
using System;
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Helper;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels
{
    public class TestViewModel : ScreenViewModel
    {
        #region Public Properties

        public override ScreenType ScreenType => ScreenType.Test;
        public override MetricAppFeature AppFeature => MetricAppFeature.Application;
        public override MetricAppFeatureSection? AppFeatureSection => null;
        public override ScreenRequirements ScreenRequirements => ScreenRequirements.NoRequirements;
        public string Platform => MainViewModel.SystemInfo.Platform.ToString();
        public string Build => MainViewModel.SystemInfo.CurrentBuild;
        public string Version => MainViewModel.SystemInfo.CurrentVersion;
        /// <summary>
        /// Joins the two strings, e.g. Version "2.1" and Build "45" give "2.1 (Build 45)".
        /// </summary>
        public string BuildAndVersion => Version + " (Build " + Build + ")";
        public string Connection => MainViewModel.SystemInfo.ConnectionType.ToString();
        public string MakeAndModel => MainViewModel.SystemInfo.DeviceManufacturer + " " + MainViewModel.SystemInfo.DeviceModel;
        /// <summary>
        /// Reads a stored bool that defaults to false and returns it as the text "True" or "False".
        /// </summary>
        public string SendAppUsage => MainViewModel.StorageHelper.GetPreference("sendAppUsage", false).ToString();
        /// <summary>
        /// Stored counter that defaults to 0; the constructor writes it back one higher, so it
        /// counts how many times this screen model has been built.
        /// </summary>
        public int Pref => MainViewModel.StorageHelper.GetPreference("testInc", 0);
        public string AppSetting => AppSettingsManager.Settings["TestKey"];
        public string TranslationTest => "Test";

        /// <summary>
        /// Text shown until testAuth sets an outcome.
        /// </summary>
        private string _authOutcome = "Not Attempted";
        public string AuthOutcome
        {
            get { return _authOutcome; }
            set
            {
                // Ordinal comparison means an identical string raises no PropertyChanged.
                if (string.Equals(_authOutcome, value, StringComparison.Ordinal))
                    return;
                _authOutcome = value;
                OnPropertyChanged(nameof(AuthOutcome));
            }
        }

        private Command _authCommand;
        public Command AuthCommand
        {
            get { return _authCommand; }
            set
            {
                if (Equals(_authCommand, value))
                    return;
                _authCommand = value;
                OnPropertyChanged(nameof(AuthCommand));
            }
        }

        private string _textTest;
        public string TextTest
        {
            get { return _textTest; }
            set
            {
                if (string.Equals(_textTest, value, StringComparison.Ordinal))
                    return;
                _textTest = value;
                OnPropertyChanged(nameof(TextTest));
            }
        }

        private Command _localeCommand;
        public Command LocaleCommand
        {
            get { return _localeCommand; }
            set
            {
                if (Equals(_localeCommand, value))
                    return;
                _localeCommand = value;
                OnPropertyChanged(nameof(LocaleCommand));
            }
        }
        #endregion 

        #region Life Cycle 
        public TestViewModel()
        {
            // Pref is read before the write, so on a device with nothing stored yet this saves 1
            // (default 0 + 1). The same happens when UserActivityTestViewModel is built.
            MainViewModel.StorageHelper.SetPreference("testInc", Pref + 1);
            AuthCommand = new Command(testAuth);
            LocaleCommand = new Command(testLocale);
        }

        /// <summary>
        /// Checks for fingerprint support first. Item1 says whether it can be used, and Item2 is
        /// the message shown when it can't. When it can, the prompt's true or false result is
        /// turned into a translated success or failure text.
        /// </summary>
        private async void testAuth()
        {
            (bool, string) hasFingerprint = MainViewModel.AuthenticationManager.CheckFingerprintAvailable();
            if (hasFingerprint.Item1)
            {
                bool isSuccesful = await MainViewModel.AuthenticationManager.AuthenticateFingerprint("Test Auth", "Description");
                if (isSuccesful)
                    AuthOutcome = MainViewModel.TranslationManager.GetTranslation("BiometricsSuccessful");
                else
                    AuthOutcome = MainViewModel.TranslationManager.GetTranslation("BiometricsFailed");
            }
            else
                AuthOutcome = hasFingerprint.Item2;

            // Notifies again even though the setter may have skipped notifying for an unchanged
            // value, so bindings refresh after every attempt.
            OnPropertyChanged("AuthOutcome");
        }

        private async void testLocale()
        {
            // Toggles the locale: "fo" switches to "en", and any other locale, including "en",
            // switches to "fo".
            if (Locale == "fo")
                await MainViewModel.SetAppLocale("en");
            else
                await MainViewModel.SetAppLocale("fo");
        }

        /// <summary>
        /// Each lifecycle override only forwards to the base class's matching lowercase helper.
        /// </summary>
        public override void OnStart()
        {
            onStart();
        }

        public override void OnResume()
        {
            onResume();
        }

        public override void HandleLocaleChange()
        {
            handleLocaleChange();
        }
        #endregion 
    }

    /// <summary>
    /// Reuses every property and command from TestViewModel. Because the base constructor still
    /// runs, creating this also increments the "testInc" counter.
    /// </summary>
    public class UserActivityTestViewModel : TestViewModel
    {
        public override ScreenType ScreenType => ScreenType.UserActivityTest;
        public override MetricAppFeature AppFeature => MetricAppFeature.Application;
        public override MetricAppFeatureSection? AppFeatureSection => null;

        public UserActivityTestViewModel() { }
    }
}
