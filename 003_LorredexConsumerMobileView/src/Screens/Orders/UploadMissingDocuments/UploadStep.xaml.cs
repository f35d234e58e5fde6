using Lorredex.Consumer.Mobile.Model.Api;
using Lorredex.Consumer.Mobile.Model.Api.GetAirwaybillDetails;
using Lorredex.Consumer.Mobile.Model.Utils.Enums;
using Lorredex.Consumer.Mobile.View.Screens.Orders.UploadMissingDocuments.ExampleInvoice;
using Lorredex.Consumer.Mobile.ViewModel;
using Lorredex.Consumer.Mobile.ViewModel.Utils;
using Lorredex.Consumer.Mobile.ViewModel.Utils.Validations;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Orders.UploadMissingDocuments
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UploadStep : ContentView
    {
    }
}
