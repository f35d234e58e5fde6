/*
 * Builds in code the data template for one group of track-and-trace results: a tappable grey
 * header with a translated caption and the group's index, and below it a grid listing the group's
 * items through a bindable layout. Tapping the header runs the group's ToggleGroupVisibility
 * command, and the ShowItem value then both shows or hides the items grid and turns the dropdown
 * arrow. Colours, styles and the translator converter are looked up through FindStaticResource,
 * page first and then application.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Lorredex.Consumer.Mobile.ViewModel.Models;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.TrackTrace;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.TrackTrace
{
    public partial class TrackTraceResultsPage : ContentPage
    {
        private DataTemplate CreateResultGroupTemplate()
        {
            // The factory runs once per rendered group, so each group gets its own header,
            // trigger, style and bindings, all resolved against that group's binding context.
            return new DataTemplate(() =>
            {
                var groupLayout = new StackLayout { Spacing = 15d };

                var header = new Frame
                {
                    BackgroundColor = (Color)FindStaticResource("PaleGrey"),
                    CornerRadius = 0f,
                    HasShadow = false,
                    BorderColor = (Color)FindStaticResource("LightGrey1"),
                    Padding = new Thickness(18d, 0d),
                    HeightRequest = 40d
                };
                var headerTap = new TapGestureRecognizer();
                // The command is found by name on the group's binding context when the binding
                // resolves.
                headerTap.SetBinding(TapGestureRecognizer.CommandProperty, "ToggleGroupVisibility");
                header.GestureRecognizers.Add(headerTap);

                var headerGrid = new Grid { ColumnSpacing = 20d };
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20d) });
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                // While ShowItem is false the arrow is rotated 180 degrees, so its direction
                // follows the collapsed or expanded state.
                var arrowTrigger = new DataTrigger(typeof(SvgCachedImage))
                {
                    Binding = new Binding("ShowItem"),
                    Value = "False"
                };
                arrowTrigger.Setters.Add(new Setter { Property = VisualElement.RotationProperty, Value = 180d });
                var arrowStyle = new Style(typeof(SvgCachedImage));
                arrowStyle.Triggers.Add(arrowTrigger);

                var arrow = new SvgCachedImage();
                // The icon comes from an embedded resource URI, turned into an image source by the
                // FFImageLoading converter.
                arrow.SetValue(CachedImage.SourceProperty, new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://Lorredex.Consumer.Mobile.View.assets.icons.form.dropdown_arrow.svg"));
                arrow.VerticalOptions = LayoutOptions.Center;
                arrow.Style = arrowStyle;
                headerGrid.Children.Add(arrow);

                var title = new Label
                {
                    Style = (Style)FindStaticResource("H3StrongBlue3"),
                    VerticalOptions = LayoutOptions.Center
                };
                // The arrow stays in the fixed 20-unit column 0, and the title fills the
                // star-sized column 1.
                Grid.SetColumn(title, 1);

                var titleText = new FormattedString();
                var captionSpan = new Span();
                // The caption comes from the Translator converter with the key as parameter, and
                // is re-translated whenever the bound Locale value changes.
                captionSpan.SetBinding(Span.TextProperty, new Binding("Locale", converter: (IValueConverter)FindStaticResource("Translator"), converterParameter: "track_trace.item"));
                titleText.Spans.Add(captionSpan);
                // A literal space joins caption and index, so a caption of "Item" and Index 3
                // reads "Item 3".
                titleText.Spans.Add(new Span { Text = " " });
                var indexSpan = new Span();
                indexSpan.SetBinding(Span.TextProperty, "Index");
                titleText.Spans.Add(indexSpan);
                title.FormattedText = titleText;
                headerGrid.Children.Add(title);

                header.Content = headerGrid;
                groupLayout.Children.Add(header);

                var itemsGrid = new Grid { VerticalOptions = LayoutOptions.Start };
                itemsGrid.SetBinding(VisualElement.IsVisibleProperty, "ShowItem");
                itemsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60d) });
                itemsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                // A 1-unit vertical line, centred in the 60-unit first column and starting 12
                // units down.
                var line = new BoxView
                {
                    BackgroundColor = (Color)FindStaticResource("LightGrey1"),
                    WidthRequest = 1d,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0d, 12d, 0d, 0d)
                };
                itemsGrid.Children.Add(line);

                var itemsLayout = new StackLayout { Spacing = 15d };
                itemsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Items");
                // The items span both columns, and because they are added after the line they draw
                // over it.
                Grid.SetColumnSpan(itemsLayout, 2);
                BindableLayout.SetItemTemplate(itemsLayout, CreateResultItemTemplate());
                itemsGrid.Children.Add(itemsLayout);

                groupLayout.Children.Add(itemsGrid);
                return groupLayout;
            });
        }

        /// <summary>
        /// Checks the page's own dictionary first; if the key is absent there, the application
        /// dictionary's indexer is used, which throws for a missing key.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }
    }
}
