/*
 * Builds, in code, the view shown for one basket item. It is a white stack holding a title reading
 * "caption Index", then a padded list of two-column rows with a caption on the left and bound
 * values on the right, separated by thin grey lines, and ending with an editable reference field.
 * Captions come from the "Translator" converter applied to the item's Locale, and values bind to
 * other properties of the same item. Every style, colour and converter is looked up through
 * FindResource, on this view first and then on the application.
 */
using System;
using Lorredex.Consumer.Mobile.View.Controls.Form;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.BuyPostage.Basket
{
    public partial class BuyPostageBasket : ContentView
    {
        private object LoadItemTemplate()
        {
            // Spacing is zero, so the margins on the separators alone set the vertical gaps
            // between blocks.
            var root = new StackLayout
            {
                BackgroundColor = (Color)FindResource("White"),
                Spacing = 0
            };

            var itemLabel = new Label
            {
                Style = (Style)FindResource("H3StrongBlue3"),
                TextColor = (Color)FindResource("MidGreyText"),
                Padding = new Thickness(20, 15)
            };
            // The title joins three spans: the translated caption, a literal space and Index. With
            // a translated word W and Index 2, the label reads "W 2".
            var title = new FormattedString();
            var titleSpan = new Span();
            titleSpan.SetBinding(Span.TextProperty, CreateTranslatedBinding("buy_postage.secondary_page.item"));
            title.Spans.Add(titleSpan);
            title.Spans.Add(new Span { Text = " " });
            var indexSpan = new Span();
            indexSpan.SetBinding(Span.TextProperty, new Binding("Index"));
            title.Spans.Add(indexSpan);
            itemLabel.FormattedText = title;
            root.Children.Add(itemLabel);

            root.Children.Add(CreateSeparator(new Thickness(0, 0, 0, 15)));

            var details = new StackLayout
            {
                Padding = new Thickness(20, 0),
                Spacing = 0
            };

            var destinationRow = CreateRow("buy_postage.secondary_page.from_to");
            AddValue(destinationRow, 0, new Binding("DestinationName"));
            AddValue(destinationRow, 1, new Binding("DestinationDesc"));
            details.Children.Add(destinationRow);
            details.Children.Add(CreateSeparator(new Thickness(0, 15)));

            // A domestic line has no documents/goods choice, so its contents row is hidden.
            var contentsRow = CreateRow("buy_postage.contents");
            AddValue(contentsRow, 0, new Binding("ContentsName"));
            var contentsSeparator = CreateSeparator(new Thickness(0, 15));
            // The row and its separator bind IsVisible to the same value through "HasValue", so
            // they appear and disappear together. Binding only the row would leave an orphan grey
            // line.
            contentsRow.SetBinding(IsVisibleProperty, new Binding("ContentsName", converter: (IValueConverter)FindResource("HasValue")));
            contentsSeparator.SetBinding(IsVisibleProperty, new Binding("ContentsName", converter: (IValueConverter)FindResource("HasValue")));
            details.Children.Add(contentsRow);
            details.Children.Add(contentsSeparator);

            var weightRow = CreateRow("buy_postage.secondary_page.weight");
            AddValue(weightRow, 0, new Binding("WeightRange"));
            details.Children.Add(weightRow);
            details.Children.Add(CreateSeparator(new Thickness(0, 15)));

            var sizeRow = CreateRow("buy_postage.secondary_page.size");
            AddValue(sizeRow, 0, new Binding("SizeName"));
            AddValue(sizeRow, 1, new Binding("SizeDesc"));
            details.Children.Add(sizeRow);
            details.Children.Add(CreateSeparator(new Thickness(0, 15)));

            var priceRow = CreateRow("buy_postage.secondary_page.price");
            // Price goes through the "Decimal" converter with the string "True" as its parameter,
            // so any change to how prices display belongs in that converter.
            AddValue(priceRow, 0, new Binding("Price", converter: (IValueConverter)FindResource("Decimal"), converterParameter: "True"));
            details.Children.Add(priceRow);
            details.Children.Add(CreateSeparator(new Thickness(0, 15)));

            var referenceRow = CreateRow("buy_postage.secondary_page.your_ref");
            // This last row has no separator after it, so its bottom margin supplies the same
            // 15-unit gap that the other rows get from theirs.
            referenceRow.Margin = new Thickness(0, 0, 0, 15);
            var reference = new EditText();
            // The editor sits in column 1 of row 0, beside the caption, where a value label would
            // otherwise go.
            Grid.SetColumn(reference, 1);
            reference.SetBinding(EditText.TextProperty, new Binding("UserReference"));
            referenceRow.Children.Add(reference);
            details.Children.Add(referenceRow);

            root.Children.Add(details);
            return root;
        }

        private Grid CreateRow(string captionKey)
        {
            var grid = new Grid { ColumnSpacing = 0 };
            // With 2* and 4* columns, the caption takes one third of the row width and the values
            // take two thirds.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) });

            var caption = new Label
            {
                Style = (Style)FindResource("H4StrongLorredexBlue1"),
                VerticalTextAlignment = TextAlignment.Center
            };
            // The caption stays in row 0, column 0, so on two-value rows it lines up with the
            // first value.
            caption.SetBinding(Label.TextProperty, CreateTranslatedBinding(captionKey));
            grid.Children.Add(caption);
            return grid;
        }

        private void AddValue(Grid grid, int row, BindingBase binding)
        {
            var label = new Label();
            // Row 0 is the default, so only a second value line needs an explicit row. That value
            // stacks under the first in column 1.
            if (row > 0)
            {
                Grid.SetRow(label, row);
            }
            Grid.SetColumn(label, 1);
            label.SetBinding(Label.TextProperty, binding);
            label.Style = (Style)FindResource("H4Charcoal");
            grid.Children.Add(label);
        }

        private BoxView CreateSeparator(Thickness margin)
        {
            // A 1-unit-high BoxView serves as a horizontal rule. The margin passed in sets the
            // space above and below it.
            return new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = (Color)FindResource("LightGrey1"),
                Margin = margin
            };
        }

        private Binding CreateTranslatedBinding(string key)
        {
            // The path is Locale and the key rides along as the converter parameter, so the text
            // is recomputed whenever the bound Locale raises a change.
            return new Binding("Locale", converter: (IValueConverter)FindResource("Translator"), converterParameter: key);
        }

        /// <summary>
        /// Returns null when neither dictionary has the key. Callers cast directly, so a missing
        /// Color throws on unboxing, while a missing Style just leaves the style unset.
        /// </summary>
        private object FindResource(string key)
        {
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
