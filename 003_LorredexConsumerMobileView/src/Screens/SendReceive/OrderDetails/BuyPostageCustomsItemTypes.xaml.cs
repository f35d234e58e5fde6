/*
 * A Xamarin.Forms content view whose layout comes entirely from its paired XAML, compiled at build
 * time.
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
            // Builds the XAML-defined children; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
