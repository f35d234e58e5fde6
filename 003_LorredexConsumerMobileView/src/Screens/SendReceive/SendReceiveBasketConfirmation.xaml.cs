/*
 * A XAML-compiled Xamarin.Forms view that, once its markup loads, gives DimensionsLayout an item
 * template built in code.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.SendReceive
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendReceiveBasketConfirmation : ContentView
    {
        public SendReceiveBasketConfirmation()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates DimensionsLayout from the XAML.
            BindableLayout.SetItemTemplate(DimensionsLayout, CreateDimensionsTemplate());
        }
    }
}
