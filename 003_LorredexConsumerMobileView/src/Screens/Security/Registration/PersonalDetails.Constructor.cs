using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Security.Registration
{
    /// <summary>
    /// Screen to add a personal details
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PersonalDetails : ContentView
    {

        public PersonalDetails()
        {
            // Builds the view from its XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
