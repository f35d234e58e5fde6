/*
 * Loads the customs details view, then gives its invoice-line and tariff layouts the item
 * templates used to render their bound items.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Customs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CCSDetails : ContentView
    {
        public CCSDetails()
        {
            // Must run first, because it creates the named layouts that FindByName looks up below.
            InitializeComponent();
            BindableLayout.SetItemTemplate(this.FindByName<StackLayout>("InvoiceLinesLayout"), CreateDetailLineTemplate());
            BindableLayout.SetItemTemplate(this.FindByName<StackLayout>("TariffsLayout"), new DataTemplate(CreateCustomsLineTemplate));
        }
    }
}
