/*
 * Code-behind for a Xamarin.Forms content view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.BuyPostage.Addresses
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BuyPostageAddresses :ContentView
    {
        public BuyPostageAddresses()
        {
            // Builds the child elements declared in the paired XAML; skipping it leaves the view
            // empty.
            InitializeComponent();
        }
    }
}
