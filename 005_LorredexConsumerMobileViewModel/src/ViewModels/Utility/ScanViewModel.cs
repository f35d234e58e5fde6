/*
 * Returns one scanned barcode text to a waiting caller. The caller creates a TaskCompletionSource,
 * passes it in and awaits its task. ScanCommand receives ZXing Result objects from the scanner
 * view. The first result with text navigates back and then completes the task with that text.
 * Later results are ignored, so each instance serves a single scan.
 */
using System;
using System.Threading.Tasks;
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using ZXing;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Utility
{
    public class ScanViewModel : ScreenViewModel
    {
        public override ScreenType ScreenType => ScreenType.Scan;
        public override MetricAppFeature AppFeature => MetricAppFeature.Application;
        public override MetricAppFeatureSection? AppFeatureSection => MetricAppFeatureSection.Scan;
        public override ScreenRequirements ScreenRequirements => ScreenRequirements.NoRequirements;

        private Command<Result> _scanCommand;
        public Command<Result> ScanCommand
        {
            get { return _scanCommand; }
            set
            {
                if (object.Equals(_scanCommand, value))
                    return;
                _scanCommand = value;
                OnPropertyChanged("ScanCommand");
            }
        }

        /// <summary>
        /// A latch set by the first usable result and never cleared, so duplicate results that
        /// arrive while navigating back are ignored.
        /// </summary>
        bool _scanHandled;

        TaskCompletionSource<string> _taskCompletionSource;
        public TaskCompletionSource<string> TaskCompletionSource
        {
            get { return _taskCompletionSource; }
            set
            {
                if (object.Equals(_taskCompletionSource, value))
                    return;
                _taskCompletionSource = value;
                OnPropertyChanged("TaskCompletionSource");
            }
        }

        private string _title;
        public string Title
        {
            get { return _title; }
            set
            {
                if (string.Equals(_title, value, StringComparison.Ordinal))
                    return;
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public ScanViewModel(TaskCompletionSource<string> tcs, string title)
        {
            Title = title;
            TaskCompletionSource = tcs;
            ScanCommand = new Command<Result>(handleScan);
        }

        async void handleScan(Result result)
        {
            // A null result or empty text returns before the latch is set, so scanning continues
            // until real text arrives.
            if (string.IsNullOrEmpty(result?.Text))
                return;
            if (_scanHandled)
                return;
            _scanHandled = true;
            // Back navigation is awaited before the task is completed, so the caller is resumed
            // only after this screen has been left.
            await MainViewModel.Navigation.NavigateBack();
            // SetResult throws if the task is already completed, so only the first non-empty scan
            // reaches here.
            TaskCompletionSource.SetResult(result.Text);
        }
        /// <summary>
        /// Unlike the other screens, these lifecycle overrides do nothing and don't call the base
        /// helpers.
        /// </summary>
        public override void HandleLocaleChange() { }
        public override void OnResume() { }
        public override void OnStart() { }
    }
}
