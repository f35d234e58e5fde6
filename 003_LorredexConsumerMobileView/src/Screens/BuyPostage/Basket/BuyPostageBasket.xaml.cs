/*
 * Basket view built from XAML, whose item layout creates each item's view by calling
 * LoadItemTemplate.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.BuyPostage.Basket
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BuyPostageBasket : ContentView
    {
        public BuyPostageBasket()
        {
            InitializeComponent();
            // Runs after InitializeComponent has loaded the XAML.
            BindableLayout.SetItemTemplate(ItemsLayout, new DataTemplate(LoadItemTemplate));
        }
    }
}
