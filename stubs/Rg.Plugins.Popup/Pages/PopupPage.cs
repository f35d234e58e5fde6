// Stands in for Rg.Plugins.Popup.Pages.PopupPage (package not served here): a page shown on top of the
// current page by PopupNavigation. No popup-specific member is used by the app.
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
    }
}
