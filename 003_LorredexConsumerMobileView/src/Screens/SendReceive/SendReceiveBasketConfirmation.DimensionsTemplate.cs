/*
 * Builds a data template whose label shows an item's length, width and height on one line, each
 * bound value followed by a centimetre unit.
 */
using System;
using Lorredex.Consumer.Mobile.Model;
using Lorredex.Consumer.Mobile.View.Helpers;
using Lorredex.Consumer.Mobile.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.SendReceive
{
    public partial class SendReceiveBasketConfirmation : ContentView
    {
        private DataTemplate CreateDimensionsTemplate()
        {
            // The factory runs once per templated item, so each item gets its own label and spans.
            return new DataTemplate(() =>
            {
                var label = new Label();

                object style;
                // The view's own resources win over the application's; if neither holds the key,
                // the label keeps its default style.
                if (Resources.TryGetValue("H4Charcoal", out style)
                    || (Application.Current != null && Application.Current.Resources.TryGetValue("H4Charcoal", out style)))
                {
                    label.Style = (Style)style;
                }

                var text = new FormattedString();
                text.Spans.Add(new Span { Text = "L" });

                // Bindings resolve against the item's binding context, so Length 30, Width 20 and
                // Height 10 render as L30cm W20cm H10cm.
                var length = new Span();
                length.SetBinding(Span.TextProperty, "Length");
                text.Spans.Add(length);

                text.Spans.Add(new Span { Text = "cm W" });

                var width = new Span();
                width.SetBinding(Span.TextProperty, "Width");
                text.Spans.Add(width);

                text.Spans.Add(new Span { Text = "cm H" });

                var height = new Span();
                height.SetBinding(Span.TextProperty, "Height");
                text.Spans.Add(height);

                text.Spans.Add(new Span { Text = "cm" });

                label.FormattedText = text;
                return label;
            });
        }
    }
}
