using Xamarin.Forms;
using Xamarin.Forms.Xaml;



namespace Lorredex.Consumer.Mobile.View.Screens.Velverel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewBrochurePage : ContentPage
    {
         
    }
}
