/*
 * Constructs a XAML-backed content view whose markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.SendReceive.OrderDetails
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BuyPostageCustomsItemTypes : ContentView
    {
        public BuyPostageCustomsItemTypes()
        {
            // Builds the view from its XAML, so named elements exist only after this call.
            InitializeComponent();
        }
    }
}
