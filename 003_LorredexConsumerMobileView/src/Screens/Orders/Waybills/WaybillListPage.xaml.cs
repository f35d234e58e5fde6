/*
 * Builds the visual template for one waybill row in code and resolves its styles and converters
 * from resources. GetResource looks up each style or converter, checking the page's own resources
 * before the application-wide ones. CreateWaybillItemView lays out a three-row grid showing the
 * shipment-type icon, manifest and import/export type, tracking and date text, a track icon, a
 * view button and a divider. Item fields bind against whatever BindingContext the row receives.
 * Commands and the button caption bind to the page's own BindingContext instead.
 */
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Orders.Waybills
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WaybillListPage : ContentPage
    {
        public WaybillListPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Page-level entries win over application entries with the same key; when neither holds
        /// the key, null is returned and the caller's cast yields null.
        /// </summary>
        private object GetResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        private Grid CreateWaybillItemView()
        {
            // Columns are icon (Auto), details (Star, takes the leftover width) and actions
            // (Auto); the fixed 11-unit third row is reserved for the divider.
            var grid = new Grid
            {
                Padding = new Thickness(35, 20, 35, 0),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(11) }
                }
            };

            // No column is set, so it sits in column 0; the -25 right margin lets the details
            // column start 25 units closer to the icon.
            var typeIcon = new SvgCachedImage
            {
                HeightRequest = 50,
                WidthRequest = 70,
                Margin = new Thickness(0, 0, -25, 0),
                VerticalOptions = LayoutOptions.Start
            };
            // The ShipmentType value is turned into an image source by the WaybillIcon converter.
            typeIcon.SetBinding(SvgCachedImage.SourceProperty,
                new Binding("ShipmentType", converter: (IValueConverter)GetResource("WaybillIcon")));
            grid.Children.Add(typeIcon);

            var infoStack = new StackLayout
            {
                Spacing = 3,
                Margin = new Thickness(0, 0, 0, 8)
            };
            Grid.SetColumn(infoStack, 1);

            var manifestLabel = new Label
            {
                Style = (Style)GetResource("H4LorredexBlue1"),
                Margin = new Thickness(0, 0, 0, 2)
            };
            manifestLabel.SetBinding(Label.TextProperty, new Binding("ManifestNo"));
            infoStack.Children.Add(manifestLabel);

            var typeLabel = new Label
            {
                Style = (Style)GetResource("H4LorredexBlue1")
            };
            // The WaybillImportExportType converter turns the combined import/export value into
            // the displayed text.
            typeLabel.SetBinding(Label.TextProperty,
                new Binding("ImportExportServiceTypeCombine", converter: (IValueConverter)GetResource("WaybillImportExportType")));
            infoStack.Children.Add(typeLabel);
            grid.Children.Add(infoStack);

            var actionStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 20
            };
            Grid.SetColumn(actionStack, 2);

            var trackIcon = new SvgCachedImage
            {
                Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter()
                    .ConvertFromInvariantString("resource://Lorredex.Consumer.Mobile.View.assets.icons.menu_footer.m_track_b.svg"),
                HeightRequest = 50,
                WidthRequest = 60,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(-20, -12, -15, 0)
            };
            Grid.SetColumn(trackIcon, 2);
            // The HasValue converter decides visibility from TrackingCode, so the icon shows only
            // when the converter reports a value.
            trackIcon.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("TrackingCode", converter: (IValueConverter)GetResource("HasValue")));

            var trackTap = new TapGestureRecognizer();
            // Binding "." passes the row's whole data item, not one property, as the command
            // parameter.
            trackTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            // With source set to the page, the path reaches the page's BindingContext, so
            // TrackCommand is looked up there rather than on the row item.
            trackTap.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("BindingContext.TrackCommand", source: this));
            trackIcon.GestureRecognizers.Add(trackTap);
            actionStack.Children.Add(trackIcon);

            var viewButton = new Button
            {
                Style = (Style)GetResource("PrimaryButton"),
                WidthRequest = 40,
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.Start
            };
            // ViewCommand is taken from the page's BindingContext, like the track command, and
            // receives the row item as its parameter.
            viewButton.SetBinding(Button.CommandProperty,
                new Binding("BindingContext.ViewCommand", source: this));
            viewButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
            // The caption is produced by the Translator converter from the page's Locale with the
            // key waybill_list.view, so it is recomputed when that binding updates.
            viewButton.SetBinding(Button.TextProperty,
                new Binding("BindingContext.Locale",
                    converter: (IValueConverter)GetResource("Translator"),
                    converterParameter: "waybill_list.view",
                    source: this));
            Grid.SetColumn(viewButton, 2);
            actionStack.Children.Add(viewButton);
            grid.Children.Add(actionStack);

            var trackingLabel = new Label
            {
                Style = (Style)GetResource("H4"),
                HorizontalOptions = LayoutOptions.Start
            };
            // The tracking label spans columns 0–1 and is left-aligned, while the date spans all
            // three columns and is right-aligned, so both share row 1 at opposite edges.
            Grid.SetRow(trackingLabel, 1);
            Grid.SetColumnSpan(trackingLabel, 2);
            trackingLabel.SetBinding(Label.TextProperty, new Binding("TrackingNo"));
            grid.Children.Add(trackingLabel);

            var dateLabel = new Label
            {
                Style = (Style)GetResource("H4"),
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(dateLabel, 1);
            Grid.SetColumnSpan(dateLabel, 3);
            dateLabel.SetBinding(Label.TextProperty, new Binding("ShipmentDate"));
            grid.Children.Add(dateLabel);

            // The -15 horizontal margin stretches the divider 15 units into the grid's 35-unit
            // side padding on each side.
            var divider = new BoxView
            {
                Style = (Style)GetResource("Divider"),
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
