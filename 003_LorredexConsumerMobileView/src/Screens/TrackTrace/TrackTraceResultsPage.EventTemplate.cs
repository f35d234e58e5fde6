/*
 * Builds the code-side part of the track-and-trace results page: the constructor colours the page
 * and attaches a TrackTraceResultsViewModel built with the page's Navigation. CreateEventTemplate
 * wraps CreateEventView in a DataTemplate, so a fresh two-row grid is built for each item that
 * uses the template. Every colour, style and font size comes through LookupResource, which tries
 * the page's Resources first and the application's second. In the second row, two labels share one
 * cell and their bound visibility decides which one shows.
 */
using Lorredex.Consumer.Mobile.View.Screens.TrackTrace;
using Lorredex.Consumer.Mobile.ViewModel.Screens.TrackTrace;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Screens.TrackTrace
{
    public partial class TrackTraceResultsPage : ContentPage
    {
        public TrackTraceResultsPage()
        {
            // This runs before the first lookup so that Resources loaded by InitializeComponent
            // can be found.
            InitializeComponent();

            // Reads the page's Resources, falling back to the application-level Resources.
            BackgroundColor = (Color)LookupResource("LorredexLightBlue");

            BindingContext = new TrackTraceResultsViewModel(Navigation);
        }

        /// <summary>
        /// Each caller casts the returned object, so the stored value must have exactly that type:
        /// a boxed double for "13px" and "14px", a Color for colours, or the cast throws.
        /// </summary>
        private object LookupResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        private DataTemplate CreateEventTemplate()
        {
            // The factory lambda runs each time the template creates a view, so no event shares
            // controls with another.
            return new DataTemplate(() => CreateEventView());
        }

        private Xamarin.Forms.View CreateEventView()
        {
            var grid = new Grid { RowSpacing = 0 };
            // Column 0 is a fixed 60 units for the dot, and column 1 takes the remaining width.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // A CornerRadius of 6 on a 12 by 12 box is half its side, which draws the box as a
            // circle.
            var dot = new BoxView
            {
                HeightRequest = 12,
                WidthRequest = 12,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = (Color)LookupResource("LorredexBlue1"),
                CornerRadius = new CornerRadius(6)
            };
            // The dot has no row or column set, so it sits in row 0, column 0, beside the date.
            grid.Children.Add(dot);

            var dateLabel = new Label
            {
                Style = (Style)LookupResource("H4"),
                TextColor = (Color)LookupResource("MidGreyText"),
                FontSize = (double)LookupResource("13px")
            };
            dateLabel.SetBinding(Label.TextProperty, "EventDateTime");
            Grid.SetColumn(dateLabel, 1);
            dateLabel.HeightRequest = 25;
            grid.Children.Add(dateLabel);

            var locationLabel = new Label
            {
                Style = (Style)LookupResource("Body"),
                TextColor = (Color)LookupResource("LorredexBlue3"),
                FontSize = (double)LookupResource("14px"),
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(0, 0, 0, 30)
            };
            // The label only shows when HasLocation is true.
            locationLabel.SetBinding(VisualElement.IsVisibleProperty, "HasLocation");
            Grid.SetRow(locationLabel, 1);
            Grid.SetColumn(locationLabel, 1);
            // The spans join description and location, so "Delivered" and "Depot" render as
            // "Delivered (Depot)".
            var formattedText = new FormattedString();
            var descriptionSpan = new Span();
            descriptionSpan.SetBinding(Span.TextProperty, "EventDescription");
            formattedText.Spans.Add(descriptionSpan);
            formattedText.Spans.Add(new Span { Text = " (" });
            var locationSpan = new Span();
            locationSpan.SetBinding(Span.TextProperty, "LocationName");
            formattedText.Spans.Add(locationSpan);
            formattedText.Spans.Add(new Span { Text = ")" });
            locationLabel.FormattedText = formattedText;
            grid.Children.Add(locationLabel);

            var descriptionLabel = new Label
            {
                Style = (Style)LookupResource("Body"),
                TextColor = (Color)LookupResource("LorredexBlue3"),
                FontSize = (double)LookupResource("14px"),
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(0, 0, 0, 30)
            };
            descriptionLabel.SetBinding(Label.TextProperty, "EventDescription");
            // The Toggle converter sits between HasLocation and this label's visibility, which
            // lets it differ from the location label in the same cell.
            descriptionLabel.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("HasLocation", converter: (IValueConverter)LookupResource("Toggle")));
            Grid.SetRow(descriptionLabel, 1);
            Grid.SetColumn(descriptionLabel, 1);
            grid.Children.Add(descriptionLabel);

            return grid;
        }
    }
}
