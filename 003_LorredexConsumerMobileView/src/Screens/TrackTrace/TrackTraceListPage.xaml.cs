/*
 * Code-behind for a Xamarin.Forms page whose entire layout comes from its XAML, compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.TrackTrace
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrackTraceListPage : ContentPage
    {
        public TrackTraceListPage()
        {
            // Builds the XAML-declared controls; code using named elements must run after this
            // call.
            InitializeComponent();
        }
    }
}
