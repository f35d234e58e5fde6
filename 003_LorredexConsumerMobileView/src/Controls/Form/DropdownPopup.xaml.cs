/*
 * A popup page built on the shared base popup page, with all its content defined in compiled XAML.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Controls.Form
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DropdownPopup : Model.Controls.BasePopupPage
    {

        public DropdownPopup()
        {
            // Builds the page's elements from its XAML; without this call the popup shows nothing.
            InitializeComponent();
        }
 
    }
}
