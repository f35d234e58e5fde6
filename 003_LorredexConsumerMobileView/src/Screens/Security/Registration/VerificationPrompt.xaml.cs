/*
 * Backs a content view whose layout is defined in XAML, compiled at build time, and loaded when it
 * is constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Security.Registration
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerificationPrompt : ContentView
    {
        public VerificationPrompt()
        {
            // Builds the elements declared in XAML; named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
