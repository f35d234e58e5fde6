using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Model.Controls
{
    /// <summary>
    /// Base of the app's popups: a half-transparent backdrop; tapping it or Back closes the popup.
    /// </summary>
    public class BasePopupPage : PopupPage
    {
        public BasePopupPage()
        {
            BackgroundColor = Color.FromHex("#80000000");
        }
    }
}
