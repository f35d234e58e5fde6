/*
 * Code-behind for a compiled XAML page, whose constructor only builds the content its markup
 * declares.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Testing
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserActivityTest : ContentPage
    {
        public UserActivityTest()
        {
            InitializeComponent();
        }
    }
}
