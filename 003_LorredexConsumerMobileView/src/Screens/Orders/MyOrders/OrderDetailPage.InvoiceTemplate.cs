/*
 * Builds in code the visual tree for one invoice row on the order detail page. It is a two-column
 * grid with a thin full-width separator on top. Below it, file name and company name labels sit on
 * the left, and a translated delete caption with a tappable close icon sits on the right. The name
 * labels bind to the row's own binding context. The caption and the remove command bind through
 * PageRoot to the page's view model.
 */
using Xamarin.Forms;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;

namespace Lorredex.Consumer.Mobile.View.Screens.Orders.MyOrders {
    public partial class OrderDetailPage {

        private object LoadInvoiceTemplate() {
            // Uses the page's dictionary when it exists and holds the key, otherwise the
            // application-wide dictionary.
            object Resource(string key) =>
                Resources != null && Resources.TryGetValue(key, out var value)
                    ? value
                    : Application.Current.Resources[key];

            var grid = new Grid {
                Padding = new Thickness(0, 0, 0, 15),
                ColumnSpacing = 10d,
                RowSpacing = 15d
            };
            // Row 0 exists only for the separator and is fixed at height 1, matching its
            // HeightRequest; row 1 sizes to its content.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // The star column absorbs the remaining width, so the actions column keeps its natural
            // size beside long file names.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var separator = new BoxView {
                BackgroundColor = (Color)Resource("LightGrey1"),
                HeightRequest = 1d
            };
            // With no row or column set, the separator sits in row 0, column 0, and spanning 2
            // stretches it across both columns.
            Grid.SetColumnSpan(separator, 2);
            grid.Children.Add(separator);

            var details = new StackLayout { Spacing = 0d };
            Grid.SetRow(details, 1);

            var fileNameLabel = new Label { Style = (Style)Resource("H4Charcoal") };
            fileNameLabel.SetBinding(Label.TextProperty, new Binding("FileName"));
            details.Children.Add(fileNameLabel);

            var companyNameLabel = new Label { Style = (Style)Resource("H4Charcoal") };
            companyNameLabel.SetBinding(Label.TextProperty, new Binding("CompanyName"));
            details.Children.Add(companyNameLabel);

            grid.Children.Add(details);

            var actions = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10d,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(actions, 1);
            Grid.SetColumn(actions, 1);

            var deleteLabel = new Label { Style = (Style)Resource("H4LorredexBlue1") };
            // Sourcing from PageRoot reads the page's Locale rather than the row's item; the
            // Translator converter turns the parameter key into text for that locale.
            deleteLabel.SetBinding(Label.TextProperty, new Binding("BindingContext.Locale") {
                Source = PageRoot,
                Converter = (IValueConverter)Resource("Translator"),
                ConverterParameter = "send_receive.send_receive.step_three.delete"
            });
            actions.Children.Add(deleteLabel);

            // A vertical margin of -15 offsets the 30-unit height, so the icon's layout height is
            // 0 and row 1's auto height is not inflated.
            var closeIcon = new SvgCachedImage {
                HeightRequest = 30d,
                WidthRequest = 30d,
                Margin = new Thickness(0d, -15d)
            };
            closeIcon.SetValue(CachedImage.SourceProperty, new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://Lorredex.Consumer.Mobile.View.assets.icons.find_prices.panel.close_blue_70.svg"));

            var removeTap = new TapGestureRecognizer();
            removeTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.FileUploadViewModel.RemoveInvoiceCommand") {
                Source = PageRoot
            });
            // "." passes the row's own binding context, so the page-level RemoveInvoiceCommand
            // receives the specific invoice tapped.
            removeTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            // Only the icon carries the tap; the delete caption itself has no gesture.
            closeIcon.GestureRecognizers.Add(removeTap);
            actions.Children.Add(closeIcon);

            grid.Children.Add(actions);
            return grid;
        }
    }
}
