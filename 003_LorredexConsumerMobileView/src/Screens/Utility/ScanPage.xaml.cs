/*
 * Code-behind for a XAML page whose only behavior is asking the static MainViewModel navigation to
 * go back when its tap handler fires.
 */
using Lorredex.Consumer.Mobile.View.Controls;
using Lorredex.Consumer.Mobile.ViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Utility
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScanPage : ContentPage
    {
        public ScanPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Async void matches the event handler signature; the awaited navigation finishes inside
        /// this handler only.
        /// </summary>
        private async void NavigateBack_Tapped(object sender, EventArgs e)
        {
            await MainViewModel.Navigation.NavigateBack();
        }
    }
}
