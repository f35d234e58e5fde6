/*
 * Code-behind for a Xamarin.Forms view whose layout is built from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.SendReceive {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SendReceivePaymentConfirmation : ContentView {

		public SendReceivePaymentConfirmation() {
			// Creates the XAML-declared elements; named elements stay unset until this runs.
			InitializeComponent();
		}

	}
}
