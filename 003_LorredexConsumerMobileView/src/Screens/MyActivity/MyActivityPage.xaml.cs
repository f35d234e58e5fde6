/*
 * Code-behind for a XAML-compiled content page that handles the back tap. It navigates back
 * through the shared navigation object and, when the bound view model asks for it, turns on the
 * menu flag of the screen it returns to.
 */
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.MyActivity;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.MyActivity
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyActivityPage : ContentPage
    {
        public MyActivityPage()
        {
            InitializeComponent();
        }

        private void Notifications_Clicked(object sender, EventArgs e)
        {
        }

        private void MyActivity_Clicked(object sender, EventArgs e)
        {
        }

        private async void NavigateBack_Tapped(object sender, EventArgs e)
        {
            // The pattern match fails for a null or different binding context, which falls through
            // to plain back navigation.
            if (BindingContext is MyActivityViewModel viewModel && viewModel.ShouldReturnToMyLorredexMenu)
            {
                await Lorredex.Consumer.Mobile.ViewModel.MainViewModel.Navigation.NavigateBack();
                // This is read only after the awaited navigation finishes, so it refers to the
                // screen returned to. It may be null, hence the check.
                ScreenViewModel screenViewModel = Lorredex.Consumer.Mobile.ViewModel.MainViewModel.Navigation.CurrentScreenViewModel;
                if (screenViewModel != null) screenViewModel.IsMyLorredexMenuActive = true;
            }
            else
            {
                await Lorredex.Consumer.Mobile.ViewModel.MainViewModel.Navigation.NavigateBack();
            }
        }
    }
}
