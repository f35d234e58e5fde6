/*
 * Builds, in code, the item template for the menu's entries, so each bound item becomes a two-row
 * grid. The top row holds a grey arrow icon and the item's translated title; the bottom row holds
 * a divider. Each item is expected to expose `Command` and `Title`. Styles and the converter are
 * read from the application resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Svg.Forms;
using Lorredex.Consumer.Mobile.View.Controls;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels;

namespace Lorredex.Consumer.Mobile.View.Screens
{
    public partial class MyLorredexMenu : ContentView
    {
        private DataTemplate LoadDataTemplate()
        {
            // The factory runs once for each item shown, so every entry gets its own views and its
            // own resource lookups. All three keys must exist in the application resources.
            var dataTemplate = new DataTemplate(() =>
            {
                var grid = new Grid();
                grid.RowSpacing = 0;
                grid.RowDefinitions.Add(new RowDefinition { Height = Device.Idiom == TargetIdiom.Tablet ? 60 : 58 });
                // The string "1" converts to an absolute height of one unit, which is a thin strip
                // for the divider.
                grid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("1") });

                var tapGestureRecognizer = new TapGestureRecognizer();
                // The recognizer sits on the whole grid, so a tap anywhere in the entry, the
                // divider included, runs the item's `Command`.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("Command"));
                grid.GestureRecognizers.Add(tapGestureRecognizer);

                var stackLayout = new StackLayout
                {

                    Orientation = StackOrientation.Horizontal,
                    Spacing = 20,
                    Padding = Device.Idiom == TargetIdiom.Tablet ? new Thickness(80, 0, 0, 0) : new Thickness(30, 0, 0, 0),
                };


                stackLayout.SetValue(Grid.RowProperty, 0);
                stackLayout.Children.Add(new SvgCachedImage()
                {
                    Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://Lorredex.Consumer.Mobile.View.assets.icons.menu.menu_arrow_grey.svg"),
                    HeightRequest = 40,
                    WidthRequest = 10,

                });

                var label = new Label
                {
                    Style = (Style)Application.Current.Resources["H3LorredexBlue1"],
                    VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"),
                };
                // The raw `Title` goes through the Translator converter before it is shown.
                label.SetBinding(Label.TextProperty, new Binding("Title", converter: (IValueConverter)Application.Current.Resources["Translator"]));
                stackLayout.Children.Add(label);

                grid.Children.Add(stackLayout);

                var boxView = new BoxView()
                {
                    Style = (Style)Application.Current.Resources["Divider"],
                };

                boxView.SetValue(Grid.RowProperty, 1);
                grid.Children.Add(boxView);

                return grid;
            });

            return dataTemplate;
        }
    }
}
