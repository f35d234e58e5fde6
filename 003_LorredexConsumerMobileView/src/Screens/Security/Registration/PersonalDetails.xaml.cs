/*
 * Code-behind for a content view whose layout is declared in XAML and compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Security.Registration
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PersonalDetails : ContentView
    {
        public PersonalDetails ()
        {
            // Builds the XAML-declared elements; without this call the view has no content.
            InitializeComponent ();
        }
    }
}
