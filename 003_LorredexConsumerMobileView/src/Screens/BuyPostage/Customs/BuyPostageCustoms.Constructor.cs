/*
 * Creates the customs content view and builds its layout from XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.BuyPostage.Customs
{
	public partial class BuyPostageCustoms : ContentView
	{
		public BuyPostageCustoms()
		{
			// Must run first; XAML-named elements are unset until it loads them.
			InitializeComponent();
		}
	}
}
