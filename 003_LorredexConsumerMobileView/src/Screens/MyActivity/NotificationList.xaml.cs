/*
 * Code-behind for a content view whose layout is declared in XAML and compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.MyActivity
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationList : ContentView
    {
        public NotificationList()
        {
            // Builds the XAML-declared elements; named children stay null until this runs.
            InitializeComponent();
        }
    }
}
