/*
 * Code-behind for a compiled XAML page whose tap handler passes back-navigation to the Navigation
 * object reached through MainViewModel.
 */
using Lorredex.Consumer.Mobile.ViewModel;
using System;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Utility
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImagePage
    {
        public ImagePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The handler is async void to match the event signature, so the await finishes after the
        /// tap event has returned.
        /// </summary>
        private async void NavigateBack_Tapped(object sender, EventArgs e)
        {
            await MainViewModel.Navigation.NavigateBack();
        }
    }
}
