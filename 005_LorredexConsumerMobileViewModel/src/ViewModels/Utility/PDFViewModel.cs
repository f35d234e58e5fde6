/*
 * Holds the title and file path of a PDF for a viewer screen, along with a command to share that
 * file. The file is never opened here: PDFPath is only stored and handed to the view and the share
 * helper. Title and PDFPath notify bindings only when their value actually changes.
 */
using System;
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Utility
{
    public class PDFViewModel : ScreenViewModel
    {
        public override ScreenType ScreenType => ScreenType.PdfViewer;
        public override MetricAppFeature AppFeature => MetricAppFeature.Application;
        public override MetricAppFeatureSection? AppFeatureSection => MetricAppFeatureSection.PDFViewer;
        public override ScreenRequirements ScreenRequirements => ScreenRequirements.NoRequirements;
        private Command _shareCommand;
        public Command ShareCommand
        {
            get { return _shareCommand; }
            set
            {
                if (Equals(_shareCommand, value))
                    return;
                _shareCommand = value;
                OnPropertyChanged(nameof(ShareCommand));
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

        /// <summary>
        /// Raw path passed through as given; nothing here checks it.
        /// </summary>
        private string _PDFPath;
        public string PDFPath
        {
            get { return _PDFPath; }
            set
            {
                if (string.Equals(_PDFPath, value, StringComparison.Ordinal))
                    return;
                _PDFPath = value;
                OnPropertyChanged(nameof(PDFPath));
            }
        }

        public PDFViewModel(string title, string pdfPath)
        {
            Title = title;
            PDFPath = pdfPath;
            // Title and PDFPath are read when the command runs, so values changed after
            // construction are the ones shared.
            ShareCommand = new Command(async () => await MainViewModel.ShareHelper.ShareFile(Title, PDFPath));
        }

        /// <summary>
        /// Lifecycle overrides only forward to the base class helpers.
        /// </summary>
        public override void HandleLocaleChange() => handleLocaleChange();
        public override void OnStart() => onStart();
        public override void OnResume() => onResume();


    }
}
