/*
 * Code-behind for a Xamarin.Forms content view whose layout is declared in XAML and compiled at
 * build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Security.Registration
{
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class UserAddress : ContentView
    {
        public UserAddress()
        {
            // Builds the controls declared in the matching XAML; without this call the view shows
            // nothing.
            InitializeComponent();
        }
    }
}
