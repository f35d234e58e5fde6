using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Utility
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoadingPage : ContentPage
	{
		public LoadingPage()
		{
			// Needs LorredexBlue1 and White in application resources before this runs.
			InitializeComponent();
		}
	}
}
