/*
 * Backs a compiled XAML content view whose constructor only loads the markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.BuyPostage.Payment
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BuyPostageConfirmation : ContentView
	{	
		public BuyPostageConfirmation()
        {
			// Builds the view's elements from the compiled XAML, so named elements exist only
			// after it runs.
			InitializeComponent();
		}
	}
}
