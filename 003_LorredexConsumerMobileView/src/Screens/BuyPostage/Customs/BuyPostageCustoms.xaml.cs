/*
 * Supplies a radio-button template for shipment types: each button shows ShipmentTypeName as
 * content and takes its value through a converter found first in the view's resources, then in the
 * application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.BuyPostage.Customs {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BuyPostageCustoms : ContentView {
        private const string ShipmentTypeConverterKey = "SendReceiveOrderDetailsListItemShipmentTypeConverter";

        private DataTemplate CreateShipmentTypeTemplate() {
            return new DataTemplate(() => {
                var radioButton = new RadioButton();
                // The converter is looked up each time a button is created; if none is found,
                // Value binds the unconverted name.
                radioButton.SetBinding(RadioButton.ValueProperty, new Binding("ShipmentTypeName", converter: FindShipmentTypeConverter()));
                radioButton.SetBinding(RadioButton.ContentProperty, new Binding("ShipmentTypeName"));
                return radioButton;
            });
        }

        private IValueConverter FindShipmentTypeConverter() {
            object converter;
            // An entry under this key that isn't an IValueConverter returns null here rather than
            // falling through to application resources.
            if (Resources != null && Resources.TryGetValue(ShipmentTypeConverterKey, out converter))
                return converter as IValueConverter;
            var application = Application.Current;
            if (application != null && application.Resources != null && application.Resources.TryGetValue(ShipmentTypeConverterKey, out converter))
                return converter as IValueConverter;
            return null;
        }
    }
}
