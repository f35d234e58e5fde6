/*
 * Code-behind for a compiled-XAML page; its one behavior is sending the user back through the
 * shared MainViewModel navigation when the tap handler fires.
 */
using Lorredex.Consumer.Mobile.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Orders.UploadMissingDocuments
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UploadMissingDocumentsPage : ContentPage
    {
        public UploadMissingDocumentsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Async void fits the event-handler signature the XAML binds to, so nothing awaits this
        /// method.
        /// </summary>
        private async void NavigateBack_Tapped(object sender, System.EventArgs e)
        {
            await MainViewModel.Navigation.NavigateBack();
        }
    }
}
