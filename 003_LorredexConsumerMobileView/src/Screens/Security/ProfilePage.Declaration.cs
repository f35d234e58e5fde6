using Lorredex.Consumer.Mobile.View.StaticClasses;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Lorredex.Consumer.Mobile.View;
using Lorredex.Consumer.Mobile.View.Screens.PhysicalStore;
using Lorredex.Consumer.Mobile.ViewModel;
using Lorredex.Consumer.Mobile.ViewModel.PhysicalStore;
using Lorredex.Consumer.Mobile.ViewModel.PhysicalStore.Repository;
using Lorredex.Consumer.Mobile.Model.Cart;
using Lorredex.Consumer.Mobile.Model.Security.Request;
using Lorredex.Consumer.Mobile.Model.Security.Response;
using Lorredex.Consumer.Mobile.Model.Utils;
using Lorredex.Consumer.Mobile.Model.Utils.ResourceConfiguration;
using Lorredex.Consumer.Mobile.View.Screens.Navigation;
using Lorredex.Consumer.Mobile.ViewModel.Security;


namespace Lorredex.Consumer.Mobile.View.Screens.Security
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : ContentPage
    {
       
    }
}
