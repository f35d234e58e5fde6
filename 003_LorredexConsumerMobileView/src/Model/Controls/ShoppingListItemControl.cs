/*
 * Builds a fixed-width product card in code: a three-row grid inside a flat, square-cornered
 * frame. Every part binds to the inherited BindingContext by property name (ImageData, Name,
 * Price, IsBusy, AddToListCommand), so the card shows whatever product object the surrounding list
 * hands it. The image, the plus badge and the spinner all sit in row 0, and children added later
 * draw over earlier ones. Styles and colours are dynamic resources, so they follow the app's
 * resource dictionary while the app runs.
 */
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Model.Controls
{
    /// <summary>
    /// One product card of a brochure: picture, name and price; a tap adds it to the active
    /// shopping list (the product's AddToListCommand). While the product is busy a spinner covers
    /// the card.
    /// </summary>
    public class ShoppingListItemControl : ContentView
    {
        public ShoppingListItemControl()
        {
            WidthRequest = 130;

            var image = new Image { HeightRequest = 90, Aspect = Aspect.AspectFit };
            image.SetBinding(Image.SourceProperty, new Binding("ImageData", converter: new Resources.Converter.Base64ImageConverter()));

            var plus = new Label { Text = "+", HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Start };
            plus.SetDynamicResource(StyleProperty, "H1White");
            plus.SetDynamicResource(Label.BackgroundColorProperty, "LorredexBlue1");

            var name = new Label();
            name.SetDynamicResource(StyleProperty, "H4Charcoal");
            name.SetBinding(Label.TextProperty, "Name");

            var price = new Label();
            price.SetDynamicResource(StyleProperty, "H4StrongLorredexBlue1");
            // DecimalConverter with parameter "true" always gives two decimals, and the string
            // format then adds the prefix: a Price of 12.5 shows as "kr. 12.50".
            price.SetBinding(Label.TextProperty, new Binding("Price", converter: new Resources.Converter.DecimalConverter(), converterParameter: "true", stringFormat: "kr. {0}"));

            var busy = new ActivityIndicator { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
            busy.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            busy.SetBinding(IsVisibleProperty, "IsBusy");

            var grid = new Grid { RowSpacing = 5 };
            // The fixed 90 matches the image's HeightRequest; the name and price rows size to
            // their text.
            grid.RowDefinitions.Add(new RowDefinition { Height = 90 });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.Children.Add(image, 0, 0);
            grid.Children.Add(plus, 0, 0);
            grid.Children.Add(name, 0, 1);
            grid.Children.Add(price, 0, 2);
            // Added last so that, while IsBusy is true, the spinner draws above the image and
            // badge in the shared cell.
            grid.Children.Add(busy, 0, 0);

            var frame = new Frame { Padding = 10, HasShadow = false, CornerRadius = 0, Content = grid };
            frame.SetDynamicResource(Frame.BorderColorProperty, "LightGrey1");
            var tap = new TapGestureRecognizer();
            // The recognizer is on the frame, so a tap anywhere on the card runs the bound
            // product's command.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, "AddToListCommand");
            frame.GestureRecognizers.Add(tap);

            Content = frame;
        }
    }
}
