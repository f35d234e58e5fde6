/*
 * Declares a content view whose XAML is compiled at build time, and whose parameterless
 * constructor hands all of its construction work to Init.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using Rg.Plugins.Popup.Extensions;
using Lorredex.Consumer.Mobile.ViewModel.BaseClass;
using Lorredex.Consumer.Mobile.View.CommonControl;

namespace Lorredex.Consumer.Mobile.View.Screens.SendReceive
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendReceivePaymentConfirmation : ContentView
    {
        public SendReceivePaymentConfirmation()
        {
            // Init is the only step in this constructor, so any setup the view needs must happen
            // inside it.
            Init();
        }
    }
}
