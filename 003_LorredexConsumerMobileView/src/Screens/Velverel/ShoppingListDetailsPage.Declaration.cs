namespace Lorredex.Consumer.Mobile.View.Screens.Velverel
{
    using Lorredex.Consumer.Mobile.ViewModel;
    using Xamarin.Forms.Xaml;


    public partial class ShoppingListDetailsPage : Xamarin.Forms.ContentPage
    {
    }
}
