namespace Lorredex.Consumer.Mobile.View.Screens.BuyPostage.Basket
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BuyPostageBasket : ContentView
    {
    }
}
