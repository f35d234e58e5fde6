/*
 * Builds, in code, the item templates for the order details view: shipment-type radio buttons and
 * one row per invoice file with a remove icon and a company name field. Both templates get their
 * converters and styles through FindResource, which searches up the element tree and then the
 * application resources. Bindings that need the view's own data use a FindAncestor source, because
 * each item's BindingContext is the item itself.
 */
using FFImageLoading.Svg.Forms;
using Lorredex.Consumer.Mobile.View.Controls.Form;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Screens.SendReceive
{
    public partial class SendReceiveOrderDetails : ContentView
    {
        /// <summary>
        /// Expression-bodied, so every access returns a new DataTemplate instance.
        /// </summary>
        private DataTemplate ShipmentTypeTemplate => new DataTemplate(CreateShipmentTypeRadio);

        private DataTemplate InvoiceFileTemplate => new DataTemplate(CreateInvoiceFileItem);

        private object CreateShipmentTypeRadio()
        {
            var radio = new RadioButton();
            // Binding "." makes the shipment-type item itself the radio's value, while the
            // converter turns the same item into its displayed text.
            radio.SetBinding(RadioButton.ValueProperty, new Binding("."));
            radio.SetBinding(RadioButton.ContentProperty,
                new Binding(".", converter: (IValueConverter)FindResource("ShipmentTypeName")));
            // Every created radio shares one handler, so it must identify the choice from its
            // sender or value.
            radio.CheckedChanged += RadioButton_CheckedChanged;
            return radio;
        }

        private object CreateInvoiceFileItem()
        {
            var grid = new Grid { RowSpacing = 20d };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var fileNameLabel = new Label { Style = (Style)FindResource("H4") };
            fileNameLabel.SetBinding(Label.TextProperty, "FileName");
            grid.Children.Add(fileNameLabel);

            var actions = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10d
            };
            // Column 1 is Auto-sized, so the actions sit right of the file name, which fills the
            // star column.
            Grid.SetColumn(actions, 1);

            var removeIcon = new SvgCachedImage
            {
                Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter()
                    .ConvertFromInvariantString("resource://Lorredex.Consumer.Mobile.View.assets.icons.find_prices.panel.close_blue_70.svg"),
                HeightRequest = 30d,
                WidthRequest = 30d,
                Margin = new Thickness(0d, -15d)
            };
            var removeTap = new TapGestureRecognizer();
            // The command comes from the ancestor view's view model, not from the file item.
            removeTap.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("BindingContext.FileUploadViewModel.RemoveInvoiceCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(SendReceiveOrderDetails))));
            // The parameter is the file item itself, telling the command which invoice to remove.
            removeTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            removeIcon.GestureRecognizers.Add(removeTap);
            actions.Children.Add(removeIcon);
            grid.Children.Add(actions);

            var companyName = new EditText();
            companyName.SetBinding(EditText.TextProperty, "CompanyName");
            // Binding to Locale with the key as converter parameter re-translates the placeholder
            // whenever Locale changes.
            companyName.SetBinding(EditText.PlaceholderProperty,
                new Binding("BindingContext.Locale",
                    converter: (IValueConverter)FindResource("Translator"),
                    converterParameter: "file_upload.company_name_placeholder",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(SendReceiveOrderDetails))));
            // Row 1 spanning both columns places the field under the name and actions.
            Grid.SetRow(companyName, 1);
            Grid.SetColumnSpan(companyName, 2);
            grid.Children.Add(companyName);

            return grid;
        }

        private object FindResource(string key)
        {
            // The nearest dictionary wins, so a key on this view shadows the same key on an
            // ancestor.
            for (Element element = this; element != null; element = element.Parent)
            {
                if (element is VisualElement visual && visual.Resources != null
                    && visual.Resources.TryGetValue(key, out var value))
                {
                    return value;
                }
            }

            if (Application.Current?.Resources != null
                && Application.Current.Resources.TryGetValue(key, out var appValue))
            {
                return appValue;
            }

            // Returns null when the key exists nowhere, and the callers' casts then pass null on.
            return null;
        }
    }
}
