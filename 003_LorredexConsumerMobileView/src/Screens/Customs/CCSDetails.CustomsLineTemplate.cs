/*
 * Builds the visual tree for one customs line row in code. The result is a two-column grid: the
 * left column stacks three labels bound to line fields, the right column shows the bound invoice
 * value, and a divider spans both columns at the bottom. Styles and the value converter are found
 * by key, first in this view's resources and then in the application's.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Customs
{
    public partial class CCSDetails : ContentView
    {
        /// <summary>
        /// Each call returns a new grid, and its bindings resolve against whatever binding context
        /// the grid inherits.
        /// </summary>
        private object CreateCustomsLineTemplate()
        {
            var grid = new Grid();

            var infoStack = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(0, 0, 0, 20)
            };
            Grid.SetColumn(infoStack, 0);
            infoStack.Children.Add(CreateInfoLabel("TariffNo"));
            infoStack.Children.Add(CreateInfoLabel("Description"));
            infoStack.Children.Add(CreateInfoLabel("CountryOfOrigin"));
            grid.Children.Add(infoStack);

            var valueLabel = new Label();
            Grid.SetColumn(valueLabel, 1);
            valueLabel.Style = FindResource("H4StrongCharcoal") as Style;
            valueLabel.SetBinding(Label.TextProperty, new Binding(
                "InvoiceValue",
                converter: FindResource("Decimal") as IValueConverter,
                converterParameter: "true",
                stringFormat: "kr. {0}"));
            grid.Children.Add(valueLabel);

            var divider = new BoxView
            {
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetColumnSpan(divider, 2);
            // An unknown key or a non-Style resource makes the as-cast yield null, leaving the
            // default appearance.
            divider.Style = FindResource("Divider") as Style;
            grid.Children.Add(divider);

            return grid;
        }

        private Label CreateInfoLabel(string path)
        {
            var label = new Label();
            Grid.SetColumn(label, 1);
            label.Style = FindResource("H4Charcoal") as Style;
            label.SetBinding(Label.TextProperty, new Binding(path));
            return label;
        }

        private object FindResource(string key)
        {
            // Local resources take priority over application-wide ones with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }
    }
}
