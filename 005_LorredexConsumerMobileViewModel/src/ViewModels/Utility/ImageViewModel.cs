/*
 * Shows a stored image and lets the user share it. The constructor sets the title and path, loads
 * the file's bytes through the shared storage helper and Base64-encodes them into ImageBase64 for
 * the view. ShareCommand passes the current title and path to the share helper. Title and Path
 * stay settable afterwards, but changing Path does not reload ImageBase64.
 */
using System;
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Utility
{
    public class ImageViewModel : ScreenViewModel
    {
        public override ScreenType ScreenType => ScreenType.ImageViewer;
        public override MetricAppFeature AppFeature => MetricAppFeature.Application;
        public override MetricAppFeatureSection? AppFeatureSection => MetricAppFeatureSection.ImageViewer;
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

        private string _path;
        public string Path
        {
            get { return _path; }
            set
            {
                if (string.Equals(_path, value, StringComparison.Ordinal))
                    return;
                _path = value;
                OnPropertyChanged(nameof(Path));
            }
        }

        /// <summary>
        /// The whole file is held as text: every 3 bytes become 4 characters, so a 300,000-byte
        /// image is a 400,000-character string.
        /// </summary>
        private string _imageBase64;
        public string ImageBase64
        {
            get { return _imageBase64; }
            set
            {
                if (string.Equals(_imageBase64, value, StringComparison.Ordinal))
                    return;
                _imageBase64 = value;
                OnPropertyChanged(nameof(ImageBase64));
            }
        }

        public ImageViewModel(string title, string path)
        {
            Title = title;
            Path = path;
            // The file is read in full, on the calling thread, while the model is being built.
            byte[] stream = MainViewModel.StorageHelper.LoadFile(path);
            ImageBase64 = Convert.ToBase64String(stream);
            // The lambda reads Title and Path when it runs, not when it is created, so later
            // changes to either one are what gets shared.
            ShareCommand = new Command(async () => await MainViewModel.ShareHelper.ShareFile(Title, Path));
        }

        /// <summary>
        /// Lifecycle overrides only forward to the base class helpers.
        /// </summary>
        public override void HandleLocaleChange() => handleLocaleChange();
        public override void OnStart() => onStart();
        public override void OnResume() => onResume();
    }
}
