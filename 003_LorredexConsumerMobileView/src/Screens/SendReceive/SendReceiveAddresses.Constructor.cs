/*
 * A Xamarin.Forms content view whose constructor loads its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.SendReceive
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendReceiveAddresses : ContentView
    {
        public SendReceiveAddresses()
        {
            // Builds the XAML-declared children; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
