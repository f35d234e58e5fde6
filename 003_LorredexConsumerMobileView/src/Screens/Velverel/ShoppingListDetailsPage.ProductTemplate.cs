/*
 * Builds, in code, the visual tree for one shopping-list product row: a two-column grid with a top
 * divider, the product name, price and offer end date on the left, and a bought checkbox above a
 * delete action on the right. LoadDataTemplate creates the controls and binds them to properties
 * of whatever binding context the row later receives. Styles, converters and sizes come from
 * FindResource, which searches parentValues before the running application's resources. If
 * parentValues is not set, only application-wide resources are found.
 */
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Screens.Velverel {
    
    
    public partial class ShoppingListDetailsPage : ContentPage {
        
        private sealed partial class RetailerTemplate {
    
            internal sealed partial class ProductTemplate {
                /// <summary>
                /// Searched in order by FindResource; the first element or Application whose
                /// Resources contain a key wins, so earlier entries take precedence.
                /// </summary>
                internal object[] parentValues;
                internal ShoppingListDetailsPage root;

                /// <summary>
                /// Each call builds a fresh grid, so rows share no control instances. A missing
                /// style or converter key yields null, but a missing "12px" key makes the unboxing
                /// cast to double throw.
                /// </summary>
                internal object LoadDataTemplate() {
                    var grid = new Grid { HeightRequest = 100d };
                    // Tablets split the row 9*:3*, so the text column gets 75% of the width; other
                    // idioms use 6*:3*, which gives it two thirds.
                    grid.ColumnDefinitions.Add(new ColumnDefinition {
                        Width = Device.Idiom == TargetIdiom.Tablet
                            ? new GridLength(9d, GridUnitType.Star)
                            : new GridLength(6d, GridUnitType.Star)
                    });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3d, GridUnitType.Star) });

                    var divider = new BoxView {
                        Style = (Style)FindResource("Divider"),
                        VerticalOptions = LayoutOptions.Start
                    };
                    // The divider spans both columns and sits at the top of the 100-unit row,
                    // separating it from the row above.
                    Grid.SetColumnSpan(divider, 2);
                    grid.Children.Add(divider);

                    var infoStack = new StackLayout {
                        Spacing = 10d,
                        Padding = new Thickness(15d, 13d)
                    };

                    var nameLabel = new Label {
                        Style = (Style)FindResource("Body"),
                        LineBreakMode = LineBreakMode.TailTruncation,
                        MaxLines = 1
                    };
                    nameLabel.SetBinding(Label.TextProperty, new Binding("ProductItemName"));
                    infoStack.Children.Add(nameLabel);

                    var priceLabel = new Label();
                    // Price visibility depends on IsCustomItem passed through the "Toggle"
                    // converter; the offer label below uses the same binding, so both show or hide
                    // together.
                    priceLabel.SetBinding(VisualElement.IsVisibleProperty,
                        new Binding("IsCustomItem", converter: (IValueConverter)FindResource("Toggle")));
                    priceLabel.Style = (Style)FindResource("H4StrongLorredexBlue1");
                    priceLabel.SetBinding(Label.TextProperty,
                        new Binding("Price", converter: (IValueConverter)FindResource("Decimal"), converterParameter: "true", stringFormat: "kr. {0}"));
                    infoStack.Children.Add(priceLabel);

                    var offerLabel = new Label();
                    offerLabel.SetBinding(VisualElement.IsVisibleProperty,
                        new Binding("IsCustomItem", converter: (IValueConverter)FindResource("Toggle")));
                    offerLabel.Style = (Style)FindResource("H4");
                    offerLabel.FontSize = (double)FindResource("12px");
                    // The offer line is three spans: the translated text, a literal space, and
                    // ValidUntil as a short date ("{0:d}") in the current culture.
                    var offerText = new FormattedString();
                    var offerUntilSpan = new Span();
                    offerUntilSpan.SetBinding(Span.TextProperty,
                        new Binding("Locale", converter: (IValueConverter)FindResource("Translator"), converterParameter: "velverel.edit_list.offer_until"));
                    offerText.Spans.Add(offerUntilSpan);
                    offerText.Spans.Add(new Span { Text = " " });
                    var validUntilSpan = new Span();
                    validUntilSpan.SetBinding(Span.TextProperty, new Binding("ValidUntil", stringFormat: "{0:d}"));
                    offerText.Spans.Add(validUntilSpan);
                    offerLabel.FormattedText = offerText;
                    infoStack.Children.Add(offerLabel);

                    grid.Children.Add(infoStack);

                    var boughtStack = new StackLayout {
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.Start,
                        Padding = new Thickness(0d, 9d)
                    };
                    // The bought and delete stacks share column 1 and the only row; Start and End
                    // vertical options keep them from overlapping.
                    Grid.SetColumn(boughtStack, 1);

                    var boughtCheckBox = new CheckBox();
                    // CheckBox.IsChecked binds two-way by default, so ticking the box writes
                    // IsBought back to the row's context.
                    boughtCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsBought"));
                    boughtStack.Children.Add(boughtCheckBox);

                    var boughtLabel = new Label { Style = (Style)FindResource("H4StrongCharcoal") };
                    boughtLabel.SetBinding(Label.TextProperty,
                        new Binding("Locale", converter: (IValueConverter)FindResource("Translator"), converterParameter: "velverel.edit_list.bought"));
                    boughtLabel.VerticalOptions = LayoutOptions.Center;
                    boughtStack.Children.Add(boughtLabel);

                    grid.Children.Add(boughtStack);

                    var deleteStack = new StackLayout {
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.End,
                        Padding = new Thickness(0d, 14d)
                    };
                    Grid.SetColumn(deleteStack, 1);

                    // The tap recognizer sits on the whole stack, so tapping either the icon or
                    // the label runs RemoveCommand; no command parameter is passed.
                    var removeTap = new TapGestureRecognizer();
                    removeTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("RemoveCommand"));
                    deleteStack.GestureRecognizers.Add(removeTap);

                    var deleteIcon = new SvgCachedImage();
                    deleteIcon.SetValue(FFImageLoading.Forms.CachedImage.SourceProperty,
                        new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://Lorredex.Consumer.Mobile.View.assets.icons.velverel.lists.delete_grey.svg"));
                    deleteIcon.HeightRequest = 15d;
                    deleteIcon.WidthRequest = 15d;
                    deleteIcon.Margin = new Thickness(8d, 0d);
                    deleteStack.Children.Add(deleteIcon);

                    var deleteLabel = new Label { Style = (Style)FindResource("H4") };
                    deleteLabel.SetBinding(Label.TextProperty,
                        new Binding("Locale", converter: (IValueConverter)FindResource("Translator"), converterParameter: "velverel.edit_list.delete"));
                    deleteLabel.VerticalOptions = LayoutOptions.Center;
                    deleteStack.Children.Add(deleteLabel);

                    grid.Children.Add(deleteStack);

                    return grid;
                }

                /// <summary>
                /// Returns the first match: for each parent in order, that element's or
                /// application's Resources, then Application.Current.Resources; returns null when
                /// no dictionary has the key.
                /// </summary>
                private object FindResource(string key) {
                    if (parentValues != null) {
                        foreach (object parent in parentValues) {
                            if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object elementValue))
                                return elementValue;
                            if (parent is Application application && application.Resources != null && application.Resources.TryGetValue(key, out object applicationValue))
                                return applicationValue;
                        }
                    }
                    if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out object currentValue))
                        return currentValue;
                    return null;
                }
            }
        }
    }
}
