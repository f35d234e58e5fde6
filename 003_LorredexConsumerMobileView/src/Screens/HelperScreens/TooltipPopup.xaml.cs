using System;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.HelperScreens
{
    /// <summary>
    /// Shows a tooltip's text; the binding context is the text itself.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TooltipPopup : Model.Controls.BasePopupPage
    {
        public TooltipPopup()
        {
            InitializeComponent();
        }

        private async void Close_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
        }
    }
}
