using Lorredex.Consumer.Mobile.ViewModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Orders.UploadMissingDocuments
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UploadStep : ContentView
    {
        public UploadStep()
        {
            InitializeComponent();
        }
    }
}
