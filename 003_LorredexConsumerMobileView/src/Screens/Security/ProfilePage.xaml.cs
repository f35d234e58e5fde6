/*
 * Code-behind for a Xamarin.Forms profile screen that builds its XAML-defined layout and, on a
 * tap, hands back-navigation to the static navigation on MainViewModel.
 */
using Lorredex.Consumer.Mobile.ViewModel;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Security
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : ContentPage
    {
        public ProfilePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Declared async void to fit the event-handler signature while still awaiting the
        /// navigation call.
        /// </summary>
        private async void NavigateBack_Tapped(System.Object sender, System.EventArgs e)
        {
            await MainViewModel.Navigation.NavigateBack();
        }
    }
}
