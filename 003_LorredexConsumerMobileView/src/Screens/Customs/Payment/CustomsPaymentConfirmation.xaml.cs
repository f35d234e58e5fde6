/*
 * Code-behind for a Xamarin.Forms view whose whole layout is defined in its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Customs.Payment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomsPaymentConfirmation : ContentView
    {
        public CustomsPaymentConfirmation()
        {
            // Builds the child elements declared in the XAML and attaches them to this view.
            InitializeComponent();
        }
    }
}
