/*
 * Builds, in code, the view for one brochure in the page's list: a fixed-width frame holding a
 * grid with the cover image, a thin divider and a stack of publisher name and validity dates. The
 * nested template keeps a reference to its owning page so that bindings can reach the page's
 * binding context rather than the brochure's. Tapping an entry runs the page's
 * ViewBrochureCommand, and the date captions follow the page's Locale. Styles and converters are
 * looked up first in the page's resources, then in the application's.
 */
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Screens.Velverel {
    public partial class BrochuresListPage : ContentPage {

        private sealed class BrochureItemTemplate {

            private readonly BrochuresListPage pageRoot;

            internal BrochureItemTemplate(BrochuresListPage pageRoot) {
                this.pageRoot = pageRoot;
            }

            internal object LoadDataTemplate() {
                // Width is 404 on tablets and 212 elsewhere; the 20-unit right margin spaces
                // neighbouring entries.
                var frame = new Frame {
                    Margin = new Thickness(0, 0, 20, 0),
                    Padding = new Thickness(10),
                    WidthRequest = Device.Idiom == TargetIdiom.Tablet ? 404 : 212,
                    HasShadow = false,
                    CornerRadius = 0F
                };

                var tapGesture = new TapGestureRecognizer();
                // Using the page as source reaches the page's context, since the frame's own
                // context is the brochure item.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ViewBrochureCommand", source: pageRoot));
                // The path "." passes the whole brochure item to the command.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                frame.GestureRecognizers.Add(tapGesture);

                var grid = new Grid();
                // The star row takes all height left after the fixed 1-unit divider row and the
                // auto-sized details row.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var image = new Image();
                // If the Base64Image resource is missing, the cast yields null and the binding
                // runs with no converter.
                image.SetBinding(Image.SourceProperty, new Binding("ImageData", converter: (IValueConverter)FindResource("Base64Image")));
                image.Aspect = Aspect.AspectFit;
                grid.Children.Add(image);

                var divider = new BoxView {
                    Style = (Style)FindResource("Divider")
                };
                Grid.SetRow(divider, 1);
                grid.Children.Add(divider);

                var details = new StackLayout();
                Grid.SetRow(details, 2);

                var publisherLabel = new Label {
                    Style = (Style)FindResource("H3LorredexBlue1")
                };
                publisherLabel.SetBinding(Label.TextProperty, new Binding("PublisherName"));
                publisherLabel.Margin = new Thickness(0, 0, 0, 2);
                details.Children.Add(publisherLabel);

                details.Children.Add(CreateDateLabel("velverel.brochures.from", "ValidStart"));
                details.Children.Add(CreateDateLabel("velverel.brochures.until", "ValidEnd"));

                grid.Children.Add(details);
                frame.Content = grid;
                return frame;
            }

            /// <summary>
            /// Builds a label reading the translated caption, a space, then the bound date.
            /// </summary>
            private Label CreateDateLabel(string translationKey, string datePath) {
                var label = new Label {
                    Style = (Style)FindResource("H4")
                };
                // The 12px resource must exist as a double; unboxing null or another type throws.
                label.FontSize = (double)FindResource("12px");

                var captionSpan = new Span();
                // The translation key goes in as converter parameter, so the caption is recomputed
                // when the page's context reports a Locale change.
                captionSpan.SetBinding(Span.TextProperty, new Binding("BindingContext.Locale", converter: (IValueConverter)FindResource("Translator"), converterParameter: translationKey, source: pageRoot));

                var spaceSpan = new Span {
                    Text = " "
                };

                var dateSpan = new Span();
                // The format d gives the current culture's short date pattern.
                dateSpan.SetBinding(Span.TextProperty, new Binding(datePath, stringFormat: "{0:d}"));

                var formattedText = new FormattedString();
                formattedText.Spans.Add(captionSpan);
                formattedText.Spans.Add(spaceSpan);
                formattedText.Spans.Add(dateSpan);
                label.FormattedText = formattedText;
                return label;
            }

            /// <summary>
            /// Page resources win over application resources with the same key; null when neither
            /// has it.
            /// </summary>
            private object FindResource(string key) {
                if (pageRoot != null && pageRoot.Resources != null && pageRoot.Resources.TryGetValue(key, out var value))
                    return value;
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                    return value;
                return null;
            }
        }
    }
}
