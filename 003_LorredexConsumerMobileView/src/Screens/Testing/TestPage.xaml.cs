using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Testing
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TestPage : ContentPage
    {
        public TestPage()
        {
            // Loads the compiled XAML: TestViewModel's values and its language and fingerprint buttons.
            InitializeComponent();
        }
    }
}
