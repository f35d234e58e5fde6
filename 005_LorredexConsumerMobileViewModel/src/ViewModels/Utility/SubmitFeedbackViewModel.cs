/*
 * Collects a feedback form and submits it as a ticket. ClearCommand resets the user-editable
 * fields. SubmitCommand checks the form, can attach the user's activity metrics as JSON, fetches
 * an auth token and posts the ticket through MetricsService. It then shows a translated success or
 * error alert, and only on success navigates back. Version is a read-only style block of app info
 * built once in the constructor from translated labels and the system's version and build.
 */
using System;
using Newtonsoft.Json;
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Service.Logging;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Utility
{
    public class SubmitFeedbackViewModel : ScreenViewModel
    {
        public override ScreenType ScreenType => ScreenType.SubmitFeedback;
        public override MetricAppFeature AppFeature => MetricAppFeature.RaiseTicket;
        public override MetricAppFeatureSection? AppFeatureSection => MetricAppFeatureSection.SubmitFeedback;
        public override ScreenRequirements ScreenRequirements => ScreenRequirements.NoRequirements;
        private Command _contactUsCommand;
        public Command ContactUsCommand
        {
            get { return _contactUsCommand; }
            set
            {
                if (object.Equals(_contactUsCommand, value))
                    return;
                _contactUsCommand = value;
                OnPropertyChanged("ContactUsCommand");
            }
        }
        private Command _clearCommand;
        public Command ClearCommand
        {
            get { return _clearCommand; }
            set
            {
                if (object.Equals(_clearCommand, value))
                    return;
                _clearCommand = value;
                OnPropertyChanged("ClearCommand");
            }
        }
        private Command _submitCommand;
        public Command SubmitCommand
        {
            get { return _submitCommand; }
            set
            {
                if (object.Equals(_submitCommand, value))
                    return;
                _submitCommand = value;
                OnPropertyChanged("SubmitCommand");
            }
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal))
                    return;
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        private string _email;
        public string Email
        {
            get { return _email; }
            set
            {
                if (string.Equals(_email, value, StringComparison.Ordinal))
                    return;
                _email = value;
                OnPropertyChanged(nameof(Email));
            }
        }

        /// <summary>
        /// Defaults to false, so metrics are only attached when the user opts in.
        /// </summary>
        private bool _sendMetrics;
        public bool SendMetrics
        {
            get { return _sendMetrics; }
            set
            {
                if (_sendMetrics == value)
                    return;
                _sendMetrics = value;
                OnPropertyChanged(nameof(SendMetrics));
            }
        }

        private string _feedback;
        public string Feedback
        {
            get { return _feedback; }
            set
            {
                if (string.Equals(_feedback, value, StringComparison.Ordinal))
                    return;
                _feedback = value;
                OnPropertyChanged(nameof(Feedback));
            }
        }

        private string _version;
        public string Version
        {
            get { return _version; }
            set
            {
                if (string.Equals(_version, value, StringComparison.Ordinal))
                    return;
                _version = value;
                OnPropertyChanged(nameof(Version));
            }
        }

        public SubmitFeedbackViewModel()
        {
            // Clears the four user fields but leaves Version and ForceShowValidationErrors
            // unchanged.
            ClearCommand = new Command(() =>
            {
                Name = string.Empty;
                Email = string.Empty;
                SendMetrics = false;
                Feedback = string.Empty;

            });
            SubmitCommand = new Command(submit);
            // Three lines: the app info label, then "<version label>: <version>" and "<build
            // label>: <build>", e.g. "…: 3.2" and "…: 118" with translated labels. This is only
            // computed here, in the constructor.
            Version = $"{MainViewModel.TranslationManager.GetTranslation("system.app_info")}\n{MainViewModel.TranslationManager.GetTranslation("system.version")}: {MainViewModel.SystemInfo.CurrentVersion}\n{MainViewModel.TranslationManager.GetTranslation("system.build")}: {MainViewModel.SystemInfo.CurrentBuild}";
        }

        async void submit()
        {
            // Set before the checks so validation errors appear even when this submission is
            // rejected.
            ForceShowValidationErrors = true;

            // Email rejects null, empty or whitespace-only text, but Feedback rejects only null or
            // empty, so feedback made of spaces passes. Name is not required.
            if (String.IsNullOrWhiteSpace(Email) || String.IsNullOrEmpty(Feedback))
                return;

            // Json stays null unless metrics were opted in, in which case the shared UserActivity
            // object is serialized with Json.NET.
            string sentMetricsJson = null;
            if (SendMetrics)
                sentMetricsJson = JsonConvert.SerializeObject(MainViewModel.UserActivity);

            Ticket ticket = new Ticket
            {
                Name = Name,
                Email = Email,
                Content = Feedback,
                Json = sentMetricsJson
            };

            // A token is fetched on each submit rather than kept.
            string authToken = await MainViewModel.GetAuthToken();
            bool success = await MetricsService.CreateTicket(ticket, authToken);
            // On failure the screen stays open with the fields intact, so the user can try again.
            if (success)
            {
                await MainViewModel.Navigation.ShowAlertTranslated("submit_feedback.success_title", "submit_feedback.success_body", "alert.ok");
                await MainViewModel.Navigation.NavigateBack();
            }
            else
                await MainViewModel.Navigation.ShowAlertTranslated("submit_feedback.error_title", "submit_feedback.error_body", "alert.ok");
        }

        /// <summary>
        /// Lifecycle overrides only forward to the base class helpers.
        /// </summary>
        public override void HandleLocaleChange() => handleLocaleChange();
        public override void OnResume() => onResume();
        public override void OnStart() => onStart();
    }
}
