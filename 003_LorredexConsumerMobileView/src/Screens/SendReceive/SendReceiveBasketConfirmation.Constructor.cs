/*
 * Defines a Xamarin.Forms content view whose XAML is compiled at build time and built into the
 * view by its constructor.
 */
using Lorredex.Consumer.Mobile.Model.Instances;
using Lorredex.Consumer.Mobile.View.Screens.Booking;
using Lorredex.Consumer.Mobile.ViewModel.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.SendReceive
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendReceiveBasketConfirmation : ContentView
    {
        public SendReceiveBasketConfirmation()
        {
            // Creates the XAML-declared children; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
