/*
 * Builds one product card for the list in code, as a bordered frame around a two-column grid:
 * name, price and retailer text on the left, and the product image with an add badge on the right.
 * Colours, styles and converters are looked up by key, first in the page's resources and then in
 * the application's. Sizes switch on whether the device is a tablet. Most bindings read the item's
 * properties, while the brochure command and the locale are read from the page's binding context
 * through PageRoot.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Velverel
{
    public partial class ProductsListPage : ContentPage
    {
        /// <summary>
        /// The page's own dictionary is checked first, so a key defined there shadows the
        /// application-level entry. A key found in neither falls through to the application
        /// dictionary's indexer, which throws rather than returning null.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Any idiom other than Tablet, including Phone and Desktop, gets the second value;
        /// ByIdiom(160, 130) gives 130 on a phone.
        /// </summary>
        private static double ByIdiom(double tablet, double otherwise)
        {
            return Device.Idiom == TargetIdiom.Tablet ? tablet : otherwise;
        }

        private Xamarin.Forms.View CreateProductTemplate()
        {
            var frame = new Frame
            {
                BackgroundColor = (Color)FindResource("White"),
                HasShadow = false,
                CornerRadius = 0f,
                BorderColor = (Color)FindResource("LightGrey1"),
                Padding = new Thickness(15d)
            };

            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            // The image column has a fixed width of 160 or 130, and the star column to its left
            // takes whatever width remains.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ByIdiom(160, 130)) });

            var infoStack = new StackLayout { Spacing = 8d };
            var brochureTap = new TapGestureRecognizer();
            // The command path starts at BindingContext but is resolved against PageRoot, so it
            // reaches the page's view model rather than the item. The parameter "." passes the
            // item itself to the command.
            brochureTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ViewBrochureCommand", source: PageRoot));
            brochureTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            infoStack.GestureRecognizers.Add(brochureTap);

            var nameLabel = new Label { Style = (Style)FindResource("H4Charcoal") };
            nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
            infoStack.Children.Add(nameLabel);

            var priceLabel = new Label { Style = (Style)FindResource("H4StrongLorredexBlue1") };
            // The price first goes through the Decimal converter with the string "true" as its
            // parameter, and the converted value is then placed into "kr. {0}".
            priceLabel.SetBinding(Label.TextProperty, new Binding("Price",
                converter: (IValueConverter)FindResource("Decimal"),
                converterParameter: "true",
                stringFormat: "kr. {0}"));
            infoStack.Children.Add(priceLabel);
            // No row or column is set, so this stack sits in cell 0,0, and the retailer row added
            // below shares that same cell.
            grid.Children.Add(infoStack);

            // VerticalOptions End pins the retailer row to the bottom of the shared cell.
            // InputTransparent lets taps on it reach the info stack underneath, so the brochure
            // tap also works over this row.
            var retailerStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10d,
                VerticalOptions = LayoutOptions.End,
                InputTransparent = true
            };

            var brochureIcon = new FFImageLoading.Svg.Forms.SvgCachedImage
            {
                HeightRequest = 24d,
                WidthRequest = 17d
            };
            // The string is turned into an image source by FFImageLoading's converter, which loads
            // the SVG from an embedded resource.
            brochureIcon.SetValue(FFImageLoading.Forms.CachedImage.SourceProperty,
                new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://Lorredex.Consumer.Mobile.View.assets.icons.velverel.product.brochure_b.svg"));
            retailerStack.Children.Add(brochureIcon);

            var retailerTextStack = new StackLayout { Spacing = 0d };

            var retailerLabel = new Label
            {
                Style = (Style)FindResource("H4"),
                FontSize = (double)FindResource("12px")
            };
            retailerLabel.SetBinding(Label.TextProperty, new Binding("RetailerName"));
            retailerTextStack.Children.Add(retailerLabel);

            var offerLabel = new Label
            {
                Style = (Style)FindResource("H4"),
                FontSize = (double)FindResource("12px")
            };
            var offerText = new FormattedString();
            var offerUntilSpan = new Span();
            // The source is the page's Locale, with the text key passed as the converter
            // parameter, so the caption is re-translated whenever Locale changes.
            offerUntilSpan.SetBinding(Span.TextProperty, new Binding("BindingContext.Locale",
                converter: (IValueConverter)FindResource("Translator"),
                converterParameter: "velverel.products.offer_until",
                source: PageRoot));
            offerText.Spans.Add(offerUntilSpan);
            offerText.Spans.Add(new Span { Text = " " });
            var offerDateSpan = new Span();
            // "{0:d}" renders the date with the current culture's short date pattern.
            offerDateSpan.SetBinding(Span.TextProperty, new Binding("OfferUntilDate", stringFormat: "{0:d}"));
            offerText.Spans.Add(offerDateSpan);
            offerLabel.FormattedText = offerText;
            retailerTextStack.Children.Add(offerLabel);

            retailerStack.Children.Add(retailerTextStack);
            grid.Children.Add(retailerStack);

            var imageFrame = new Frame
            {
                Padding = new Thickness(0d),
                HeightRequest = ByIdiom(109, 89),
                BorderColor = (Color)FindResource("LightGrey1"),
                HasShadow = false,
                CornerRadius = 0f
            };
            Grid.SetColumn(imageFrame, 1);

            var imageGrid = new Grid();
            var addTap = new TapGestureRecognizer();
            // This binding has no source, so the command comes from the item and is invoked
            // without a parameter.
            addTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("AddToListCommand"));
            imageGrid.GestureRecognizers.Add(addTap);

            var productImage = new Image { Margin = new Thickness(1d) };
            productImage.SetBinding(Image.SourceProperty, new Binding("ImageData",
                converter: (IValueConverter)FindResource("Base64Image")));
            imageGrid.Children.Add(productImage);

            // The badge's Style setter gives LorredexBlue1 by default. While AddedToList matches
            // "True", this trigger overrides it with Charcoal, and when the flag no longer matches
            // the default returns.
            var addedTrigger = new DataTrigger(typeof(BoxView))
            {
                Binding = new Binding("AddedToList", BindingMode.TwoWay),
                Value = "True"
            };
            addedTrigger.Setters.Add(new Setter
            {
                Property = VisualElement.BackgroundColorProperty,
                Value = FindResource("Charcoal")
            });
            var badgeStyle = new Style(typeof(BoxView));
            badgeStyle.Triggers.Add(addedTrigger);
            badgeStyle.Setters.Add(new Setter
            {
                Property = VisualElement.BackgroundColorProperty,
                Value = FindResource("LorredexBlue1")
            });

            var badge = new BoxView
            {
                HeightRequest = ByIdiom(32, 28),
                WidthRequest = ByIdiom(32, 28),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                Style = badgeStyle
            };
            imageGrid.Children.Add(badge);

            // The style inherits H1White, and its trigger halves the "+" opacity while AddedToList
            // matches "True".
            var plusStyle = new Style(typeof(Label))
            {
                BasedOn = (Style)FindResource("H1White")
            };
            var plusTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("AddedToList", BindingMode.TwoWay),
                Value = "True"
            };
            plusTrigger.Setters.Add(new Setter
            {
                Property = VisualElement.OpacityProperty,
                Value = 0.5
            });
            plusStyle.Triggers.Add(plusTrigger);

            // The label has the same size and alignment as the badge in the same grid cell, so the
            // "+" is centred on top of the box.
            var plusLabel = new Label
            {
                HeightRequest = ByIdiom(32, 28),
                WidthRequest = ByIdiom(32, 28),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                Text = "+",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Style = plusStyle
            };
            imageGrid.Children.Add(plusLabel);

            // The busy overlay is added last, so it draws above the image, badge and "+". Because
            // it is bound to IsBusy, it shows only while the item is busy.
            var busyGrid = new Grid();
            busyGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy"));

            // The grey layer at half opacity dims the image beneath it and does not hide it.
            var backgroundElement = new Grid
            {
                StyleId = "BackgroundElement",
                BackgroundColor = (Color)FindResource("GreyBackground"),
                Opacity = 0.5
            };
            busyGrid.Children.Add(backgroundElement);

            var busyIndicator = new ActivityIndicator
            {
                Color = (Color)FindResource("LorredexBlue1"),
                WidthRequest = 30d,
                HeightRequest = 30d,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));
            busyGrid.Children.Add(busyIndicator);

            imageGrid.Children.Add(busyGrid);
            imageFrame.Content = imageGrid;
            grid.Children.Add(imageFrame);

            frame.Content = grid;
            return frame;
        }
    }
}
