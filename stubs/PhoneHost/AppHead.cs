// Stands in for the app-facing part of 004 MainActivity: the service settings, what the Droid head
// registers in DependencyService, LoadApplication(new App()) and the app links it hands on.
using System.Collections.Generic;
using Lorredex.Consumer.Mobile.Service.Service;
using Lorredex.Consumer.Mobile.View;
using Lorredex.Consumer.Mobile.View.Helpers;
using Lorredex.Consumer.Mobile.View.Interface;
using Lorredex.Consumer.Mobile.ViewModel;
using Lorredex.Consumer.Mobile.ViewModel.Interface;
using Xamarin.Forms;

namespace PhoneHost
{
    internal static class AppHead
    {
        /// <summary>
        /// Points every host the services call at the API.
        /// </summary>
        public static void SetApi(string apiUrl)
        {
            RestServices.ApiUrl = apiUrl;
            RestServices.VelverelUrl = apiUrl;
            RestServices.DibsUrl = apiUrl;
            RestServices.ContentUrl = apiUrl + "/content";
            RestServices.FormsStorageUrl = apiUrl + "/forms-storage";
            RestServices.FormsUrl = apiUrl + "/forms";
        }

        public static void Register(Phone phone)
        {
            DependencyService.RegisterSingleton<INotificationManager>(new PhoneNotificationManager(phone));
            DependencyService.RegisterSingleton<IFileService>(new PhoneFileService(phone.DataFolder));
            DependencyService.RegisterSingleton<IFingerprintManager>(new PhoneFingerprintManager());
            DependencyService.RegisterSingleton<IBaseUrl>(new PhoneBaseUrl(phone.DataFolder));
        }

        public static Application CreateApp() => new App();

        public static void HandleAppLink(Dictionary<string, string> query) => MainViewModel.HandleAppLink(query);
    }
}
