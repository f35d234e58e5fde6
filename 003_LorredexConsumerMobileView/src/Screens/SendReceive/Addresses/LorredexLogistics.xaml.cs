/*
 * Code-behind for a Xamarin.Forms view whose layout comes entirely from its XAML, compiled at
 * build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Lorredex.Consumer.Mobile.View.Controls;
using Lorredex.Consumer.Mobile.View.Controls.Form;
using Lorredex.Consumer.Mobile.ViewModel;

namespace Lorredex.Consumer.Mobile.View.Screens.SendReceive.Addresses
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LorredexLogistics : ContentView
    {
        public LorredexLogistics()
        {
            // Builds the controls declared in the XAML; named elements are null until this call
            // runs.
            InitializeComponent();
        }
    }
}
