/*
 * Builds the main page at startup, forwards app-shortcut actions to that page on the UI thread,
 * and notifies the view model when the app resumes.
 */
using Lorredex.Consumer.Mobile.ViewModel;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]

namespace Lorredex.Consumer.Mobile.View
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            MainPage = new MainPage();

            // The event is static and outlives this App instance, so the handler removes itself
            // once a different App becomes current.
            AppActions.OnAppAction += AppActions_OnAppAction;
        }

        private void AppActions_OnAppAction(object sender, AppActionEventArgs e)
        {

            // should this subscription be on this instanceof the app
            if (Current != this && Current is App)
            {
                AppActions.OnAppAction -= AppActions_OnAppAction;
                return;
            }

            // The page is touched only on the main thread, so the action is queued there.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                (MainPage as MainPage).HandleAppAction(e.AppAction);
            });
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
            MainViewModel.OnResume();
        }

        protected override void OnAppLinkRequestReceived(Uri uri)
        {
            base.OnAppLinkRequestReceived(uri);
        }
    }
}
