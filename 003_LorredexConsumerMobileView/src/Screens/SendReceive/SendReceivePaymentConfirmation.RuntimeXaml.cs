/*
 * Builds this view's visual tree at run time by loading the XAML markup tied to the
 * SendReceivePaymentConfirmation type into this instance.
 */
using Lorredex.Consumer.Mobile.ViewModel.SendReceive;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.SendReceive
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SendReceivePaymentConfirmation : ContentView
	{
		private void __InitComponentRuntime()
		{
			// LoadFromXaml uses the given type to find its XAML.
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::Lorredex.Consumer.Mobile.View.Screens.SendReceive.SendReceivePaymentConfirmation));
		}
	}
}
