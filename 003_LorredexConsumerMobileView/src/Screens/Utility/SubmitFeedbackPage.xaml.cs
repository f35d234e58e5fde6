/*
 * Page code-behind whose only behavior is a tap handler that hands back-navigation to the static
 * MainViewModel.Navigation.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Lorredex.Consumer.Mobile.ViewModel;

namespace Lorredex.Consumer.Mobile.View.Screens.Utility
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubmitFeedbackPage : ContentPage
    {
        public SubmitFeedbackPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Async void is needed because event handlers must return void, so navigation exceptions
        /// can't be caught by whatever raised the event.
        /// </summary>
        private async void NavigateBack_Tapped(object sender, EventArgs e)
        {
            await MainViewModel.Navigation.NavigateBack();
        }
    }
}
