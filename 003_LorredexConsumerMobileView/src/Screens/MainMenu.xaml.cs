/*
 * A Xamarin.Forms content view whose layout comes from XAML compiled at build time.
 */
namespace Lorredex.Consumer.Mobile.View.Screens
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMenu : ContentView
    {
        public MainMenu()
        {
            // Builds the children declared in XAML; without this call the view shows nothing.
            InitializeComponent();
        }
    }
}
