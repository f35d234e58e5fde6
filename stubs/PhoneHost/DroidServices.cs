// Stands in for what 004's Implementations register in DependencyService on a phone: notifications
// (the host prints them), files (kept in the host's data folder), fingerprint (this phone has no
// fingerprint hardware) and the base URL of the bundled viewer pages (the data folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Lorredex.Consumer.Mobile.View.Helpers;
using Lorredex.Consumer.Mobile.View.Interface;
using Lorredex.Consumer.Mobile.View.Model;
using Lorredex.Consumer.Mobile.ViewModel;
using Lorredex.Consumer.Mobile.ViewModel.Interface;

namespace PhoneHost
{
    internal sealed class PhoneNotificationManager : INotificationManager
    {
        private readonly Phone phone;

        public PhoneNotificationManager(Phone phone) => this.phone = phone;

        public event EventHandler NotificationReceived;

        public void Initialize()
        {
        }

        public void SendNotification(string title, string message, DateTime? notifyTime = null)
            => phone.Report("notification " + title + ": " + message + (notifyTime != null ? " (at " + notifyTime + ")" : ""));

        public void ReceiveNotification(string title, string message)
            => NotificationReceived?.Invoke(null, new NotificationEventArgs { Title = title, Message = message });

        public void SubscribeToTopics(List<string> topicNames)
        {
        }
    }

    internal sealed class PhoneFileService : IFileService
    {
        private readonly string appData;
        private readonly string downloads;

        public PhoneFileService(string dataFolder)
        {
            appData = dataFolder;
            downloads = Path.Combine(dataFolder, "Download");
        }

        public void DeleteFile(string pDFPath)
        {
            try
            {
                if (File.Exists(pDFPath))
                    File.Delete(pDFPath);
            }
            catch { }
        }

        public string LoadAppData(string fileName)
        {
            try { return File.ReadAllText(Path.Combine(appData, fileName)); }
            catch { return null; }
        }

        public bool SaveAppData(string fileAsString, string fileName)
        {
            try
            {
                File.WriteAllText(Path.Combine(appData, fileName), fileAsString);
                return true;
            }
            catch { return false; }
        }

        public byte[] LoadFile(string fileName)
        {
            try { return File.ReadAllBytes(Path.Combine(downloads, fileName)); }
            catch { return null; }
        }

        public string SaveFile(byte[] fileAsBytes, string fileName) => Save(fileName, path => File.WriteAllBytes(path, fileAsBytes));

        public string SaveFile(string fileAsString, string fileName) => Save(fileName, path => File.WriteAllText(path, fileAsString));

        // Into the downloads folder, never over an existing file: "label.pdf", then "label-1.pdf", ...
        private string Save(string fileName, Action<string> write)
        {
            try
            {
                Directory.CreateDirectory(downloads);
                var path = Path.Combine(downloads, fileName);
                for (var i = 1; File.Exists(path); i++)
                    path = Path.Combine(downloads, Path.GetFileNameWithoutExtension(fileName) + "-" + i + Path.GetExtension(fileName));
                write(path);
                return path;
            }
            catch { return null; }
        }
    }

    internal sealed class PhoneFingerprintManager : IFingerprintManager
    {
        public (bool CanAuthenticate, string Message) CanAuthenticate()
            => (false, MainViewModel.TranslationManager.GetTranslation("biometrics.no_hardware"));

        public Task<bool> Authenticate(string title, string description) => Task.FromResult(false);
    }

    internal sealed class PhoneBaseUrl : IBaseUrl
    {
        private readonly string dataFolder;

        public PhoneBaseUrl(string dataFolder) => this.dataFolder = dataFolder;

        public string GetHTML() => null;

        public string GetUrl() => new Uri(Path.Combine(dataFolder, "pdfjs", "web") + Path.DirectorySeparatorChar).AbsoluteUri;
    }
}
