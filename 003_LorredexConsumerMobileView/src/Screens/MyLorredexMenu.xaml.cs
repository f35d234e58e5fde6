/*
 * Menu view whose tap handlers forward to static MainViewModel calls: switching app locale,
 * logging out, choosing a business or personal role before opening the login screen, and opening
 * the send/receive screen. Menu visibility lives in the bound ScreenViewModel's
 * IsMyLorredexMenuActive flag, which the handlers below clear or toggle.
 */
using System;
using Lorredex.Consumer.Mobile.Model;
using Lorredex.Consumer.Mobile.ViewModel;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyLorredexMenu : ContentView
    {
        public MyLorredexMenu()
        {
            InitializeComponent();
        }

        private async void FaroeseSelected(object sender, EventArgs e)
        {
            await MainViewModel.SetAppLocale("fo");
        }

        private async void EnglishSelected(object sender, EventArgs e)
        {
            await MainViewModel.SetAppLocale("en");
        }

        private async void Logout(object sender, EventArgs e)
        {
            await MainViewModel.LogOut();
        }

        private async void BusinessLogin(object sender, EventArgs e)
        {
            // A current session is ended before the role changes, so login for the new role starts
            // from a logged-out state.
            if (await MainViewModel.GetIsLoggedIn()) await MainViewModel.LogOut();

            await MainViewModel.ChangeRole("business");
            await MainViewModel.Navigation.NavigateTo(ScreenType.Login);
        }

        private async void PrivateLogin(object sender, EventArgs e)
        {
            // Same order as the business login: log out first, then set the role, then navigate.
            if (await MainViewModel.GetIsLoggedIn()) await MainViewModel.LogOut();

            await MainViewModel.ChangeRole("personal");
            await MainViewModel.Navigation.NavigateTo(ScreenType.Login);
        }

        private async void OpenSendReceive(object sender, EventArgs e)
        {
            await MainViewModel.Navigation.NavigateTo(ScreenType.SendReceive);
            // The menu is closed only after navigation completes, and only when the binding
            // context is a ScreenViewModel.
            var viewModel = BindingContext as ScreenViewModel;
            if (viewModel != null)
            {
                viewModel.IsMyLorredexMenuActive = false;
            }
        }

        private void NavigateBack_Tapped(object sender, EventArgs e)
        {
            var viewModel = base.BindingContext as ScreenViewModel;
            if (viewModel != null)
            {
                // This toggles rather than clears, so one tap target both opens and closes the
                // menu.
                viewModel.IsMyLorredexMenuActive = !viewModel.IsMyLorredexMenuActive;
            }
        }
    }
}
