/*
 * Defines a content view whose layout comes from its paired markup file.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.SendReceive {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendReceivePaymentConfirmation : ContentView {
        
        public SendReceivePaymentConfirmation() {
            // Applies that markup to this instance, populating its children.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(SendReceivePaymentConfirmation));
        }
    }
}
