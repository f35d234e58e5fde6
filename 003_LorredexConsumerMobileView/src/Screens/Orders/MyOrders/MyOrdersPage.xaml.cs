/*
 * Builds in code the item template for the page's OrdersLayout, so each bound order renders as a
 * grid with an icon, from/to names, track and view buttons, reference, date and a divider. The
 * constructor registers LoadOrderItemTemplate as the DataTemplate factory, which runs once per
 * item. Styles and converters are looked up through FindResource, first in the page's resources
 * and then in the application's. Each row binds to its order, while the buttons reach page-level
 * commands and the locale through the element named PageRoot.
 */
using FFImageLoading.Svg.Forms;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Orders.MyOrders;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Orders.MyOrders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyOrdersPage : ContentPage
    {
        public MyOrdersPage()
        {
            InitializeComponent();
            // Passing the method instead of a built view makes the DataTemplate call it for every
            // item, so no visual tree is shared between orders.
            BindableLayout.SetItemTemplate(OrdersLayout, new DataTemplate(LoadOrderItemTemplate));
        }

        /// <summary>
        /// Page resources take precedence over application resources with the same key; an unknown
        /// key yields null, and the casts at the call sites then pass null on.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        private object LoadOrderItemTemplate()
        {
            // Item bindings default to the order itself, so this element's BindingContext is the
            // only route the buttons have to the page's commands and Locale.
            var pageRoot = FindByName("PageRoot");

            // Horizontal padding is 55 on tablets and 35 otherwise; the top padding is 20 on both.
            var grid = new Grid
            {
                Padding = Device.Idiom == TargetIdiom.Tablet
                    ? new Thickness(55, 20, 55, 0)
                    : new Thickness(35, 20, 35, 0)
            };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // The fixed 11-unit third row holds only the divider.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(11) });

            var icon = new SvgCachedImage
            {
                HeightRequest = 50,
                WidthRequest = 50,
                Margin = new Thickness(-15, 0, 10, 0),
                VerticalOptions = LayoutOptions.Start
            };
            // The "." path hands the whole order to the MyOrdersIcon converter, which chooses the
            // icon source.
            icon.SetBinding(SvgCachedImage.SourceProperty,
                new Binding(".", converter: (IValueConverter)FindResource("MyOrdersIcon")));
            grid.Children.Add(icon);

            var namesLayout = new StackLayout
            {
                Spacing = 3,
                Margin = new Thickness(0, 0, 0, 8)
            };
            Grid.SetColumn(namesLayout, 1);

            var fromLabel = new Label
            {
                Style = (Style)FindResource("H4LorredexBlue1"),
                Margin = new Thickness(0, 0, 0, 2)
            };
            fromLabel.SetBinding(Label.TextProperty, "FromName");
            namesLayout.Children.Add(fromLabel);

            var toLabel = new Label
            {
                Style = (Style)FindResource("H4LorredexBlue1")
            };
            toLabel.SetBinding(Label.TextProperty, "ToName");
            namesLayout.Children.Add(toLabel);

            grid.Children.Add(namesLayout);

            var buttonsLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 20
            };
            Grid.SetColumn(buttonsLayout, 2);

            var trackButton = new Button
            {
                Style = (Style)FindResource("PrimaryButton"),
                WidthRequest = 40,
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.Start
            };
            // Visibility depends only on what the HasValue converter returns for TrackingCode; the
            // view button has no such binding.
            trackButton.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("TrackingCode", converter: (IValueConverter)FindResource("HasValue")));
            trackButton.SetBinding(Button.CommandProperty,
                new Binding("BindingContext.TrackCommand", source: pageRoot));
            // The command receives the order that this row is bound to, so one page-level command
            // serves every row.
            trackButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
            // Binding to Locale rather than a fixed string lets the text be translated again
            // whenever Locale raises a change; the key is passed as the converter parameter.
            trackButton.SetBinding(Button.TextProperty,
                new Binding("BindingContext.Locale",
                    converter: (IValueConverter)FindResource("Translator"),
                    converterParameter: "my_orders.track",
                    source: pageRoot));
            Grid.SetColumn(trackButton, 2);
            buttonsLayout.Children.Add(trackButton);

            var viewButton = new Button
            {
                Style = (Style)FindResource("PrimaryButton"),
                WidthRequest = 40,
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.Start
            };
            viewButton.SetBinding(Button.CommandProperty,
                new Binding("BindingContext.ViewCommand", source: pageRoot));
            viewButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
            viewButton.SetBinding(Button.TextProperty,
                new Binding("BindingContext.Locale",
                    converter: (IValueConverter)FindResource("Translator"),
                    converterParameter: "my_orders.view",
                    source: pageRoot));
            Grid.SetColumn(viewButton, 2);
            buttonsLayout.Children.Add(viewButton);

            grid.Children.Add(buttonsLayout);

            var referenceLabel = new Label
            {
                Style = (Style)FindResource("H4"),
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetRow(referenceLabel, 1);
            Grid.SetColumnSpan(referenceLabel, 2);
            referenceLabel.SetBinding(Label.TextProperty, "OrderReference");
            grid.Children.Add(referenceLabel);

            var dateLabel = new Label
            {
                Style = (Style)FindResource("H4"),
                HorizontalOptions = LayoutOptions.End
            };
            // Shares row 1 with the reference label, which spans two columns aligned Start, while
            // this label spans all three aligned End, so the two sit at opposite edges.
            Grid.SetRow(dateLabel, 1);
            Grid.SetColumnSpan(dateLabel, 3);
            // The "d" format gives the short date pattern of the current culture, so the time of
            // day is not shown.
            dateLabel.SetBinding(Label.TextProperty, new Binding("CreatedDateTime", stringFormat: "{0:d}"));
            grid.Children.Add(dateLabel);

            var divider = new BoxView
            {
                Style = (Style)FindResource("Divider"),
                Margin = new Thickness(-15, 0),
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(divider, 2);
            Grid.SetColumnSpan(divider, 3);
            grid.Children.Add(divider);

            return grid;
        }
    }
}
