using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.MyLorredex
{
    /// <summary>
    /// One address of the address book: tap to edit, star to mark it a favourite.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddressCard : ContentView
    {
        public AddressCard()
        {
            InitializeComponent();
        }
    }
}
