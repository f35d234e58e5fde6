/*
 * Builds in code the item template for the shipment-line list, so each line shows caption and
 * value labels for package type, volume and weight. Captions take their text from the page's
 * Locale through a translator converter. Values bind to the line's own properties. Resources come
 * from the page first, then the application.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Orders.Waybills
{
    public partial class WaybillDetailPage : ContentPage
    {
        public WaybillDetailPage()
        {
            InitializeComponent();
            // This must run after InitializeComponent, which creates ShipmentLinesLayout from the
            // XAML.
            BindableLayout.SetItemTemplate(ShipmentLinesLayout, new DataTemplate(LoadMeasuresTemplate));
        }

        private StackLayout LoadMeasuresTemplate()
        {
            var layout = new StackLayout();

            layout.Children.Add(CreateCaptionLabel("view_waybill.package_type"));
            layout.Children.Add(CreateValueLabel(new Binding("PackageType")));

            layout.Children.Add(CreateCaptionLabel("view_waybill.volume"));
            // The Decimal converter runs first, and the format then appends the unit to its
            // output.
            layout.Children.Add(CreateValueLabel(new Binding(
                "Volume",
                converter: (IValueConverter)LookupStaticResource("Decimal"),
                stringFormat: "{0}m³")));

            layout.Children.Add(CreateCaptionLabel("view_waybill.weight"));
            layout.Children.Add(CreateValueLabel(new Binding(
                "Weight",
                converter: (IValueConverter)LookupStaticResource("Decimal"),
                stringFormat: "{0}kg")));

            return layout;
        }

        private Label CreateCaptionLabel(string translationKey)
        {
            var label = new Label
            {
                Style = (Style)LookupStaticResource("H4StrongCharcoal")
            };
            // The source is the page root, not the shipment line the template is bound to. That
            // way the caption follows the page's Locale, and the translation key travels as the
            // converter parameter.
            label.SetBinding(Label.TextProperty, new Binding(
                "BindingContext.Locale",
                converter: (IValueConverter)LookupStaticResource("Translator"),
                converterParameter: translationKey,
                source: FindByName("PageRoot")));
            return label;
        }

        private Label CreateValueLabel(BindingBase textBinding)
        {
            var label = new Label
            {
                Style = (Style)LookupStaticResource("H4Charcoal")
            };
            label.SetBinding(Label.TextProperty, textBinding);
            return label;
        }

        private object LookupStaticResource(string key)
        {
            // A key defined on the page shadows the application-wide one.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
