/*
 * Code-behind for a ContentView whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.SendReceive.Addresses
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountAddress : ContentView
    {
        public AccountAddress()
        {
            // Builds the XAML-declared child elements into this view.
            InitializeComponent();
        }
    }
}
