/*
 * Constructs the basket view from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.BuyPostage.Basket
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BuyPostageBasket: ContentView {
		public BuyPostageBasket ()
		{
			// Any code touching named XAML elements must run after this call.
			InitializeComponent ();
		}
	}
}
