/*
 * Constructs a Xamarin.Forms page whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Security
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusinessProfilePage : ContentPage
    {
        public BusinessProfilePage()
        {
            // Named XAML elements stay null until this call builds them.
            InitializeComponent();
        }
    }
}
