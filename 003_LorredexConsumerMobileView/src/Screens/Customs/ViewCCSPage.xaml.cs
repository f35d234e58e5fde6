/*
 * Compiled XAML page whose only behaviour is a tap handler that navigates back through the static
 * navigation service exposed on MainViewModel.
 */
using Lorredex.Consumer.Mobile.ViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Customs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewCCSPage : ContentPage
    {
        public ViewCCSPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Event handlers must return void, so the async method is awaited by nobody.
        /// </summary>
        private async void NavigateBack_Tapped(object sender, EventArgs e)
        {
            await MainViewModel.Navigation.NavigateBack();
        }
    }
}
