/*
 * Builds, in code, the visual tree for one product cell on the brochure page: a framed image with
 * an add badge and busy overlay, then name and price labels. LoadDataTemplate creates the controls
 * and binds them to the cell's binding context (ImageData, AddedToList, IsBusy, Name, Price,
 * AddToListCommand). Sizes come from OnIdiom, which picks its first value on tablets and its
 * second elsewhere. Styles, colours and converters come from FindResource, which searches
 * parentValues before the application's resources and throws when neither holds the key.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Velverel
{
    public partial class ViewBrochurePage : ContentPage
    {
        private sealed partial class ProductTemplate
        {
            /// <summary>
            /// Each call builds a fresh set of controls and returns the root StackLayout, so no
            /// cell shares an element instance with another.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var layout = new StackLayout
                {
                    WidthRequest = OnIdiom(186d, 130d),
                    Spacing = 10d
                };
                // Each cell's tree gets its own scope, so the "BackgroundElement" name registered
                // below belongs to this cell alone instead of being registered again in a scope
                // shared by every cell.
                var nameScope = new NameScope();
                NameScope.SetNameScope(layout, nameScope);

                var frame = new Frame
                {
                    Style = (Style)FindResource("BorderFrame"),
                    BorderColor = (Color)FindResource("LightGrey1"),
                    HasShadow = false
                };
                var tapGestureRecognizer = new TapGestureRecognizer();
                // A tap anywhere on the frame runs the context's AddToListCommand. No
                // CommandParameter is bound, so the command sees only its own context.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("AddToListCommand"));
                frame.GestureRecognizers.Add(tapGestureRecognizer);

                // No rows or columns are defined, so every child shares the one cell and is
                // layered in the order added. The busy overlay, added last, is drawn on top.
                var contentGrid = new Grid();

                var image = new Image
                {
                    HeightRequest = OnIdiom(127d, 89d)
                };
                // ImageData passes through the "Base64Image" converter before it becomes the image
                // source.
                image.SetBinding(Image.SourceProperty, new Binding("ImageData", converter: (IValueConverter)FindResource("Base64Image")));
                image.Margin = new Thickness(1d);
                contentGrid.Children.Add(image);

                var addBox = new BoxView
                {
                    HeightRequest = OnIdiom(32d, 28d),
                    WidthRequest = OnIdiom(32d, 28d),
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start
                };
                // While AddedToList matches, this trigger's setter overrides the style's base
                // LorredexBlue1 background with Charcoal; when it stops matching, the base colour
                // returns.
                var addBoxTrigger = new DataTrigger(typeof(BoxView))
                {
                    Binding = new Binding("AddedToList", BindingMode.TwoWay),
                    Value = "True"
                };
                addBoxTrigger.Setters.Add(new Setter
                {
                    Property = VisualElement.BackgroundColorProperty,
                    Value = FindResource("Charcoal")
                });
                var addBoxStyle = new Style(typeof(BoxView));
                addBoxStyle.Triggers.Add(addBoxTrigger);
                addBoxStyle.Setters.Add(new Setter
                {
                    Property = VisualElement.BackgroundColorProperty,
                    Value = FindResource("LorredexBlue1")
                });
                addBox.Style = addBoxStyle;
                contentGrid.Children.Add(addBox);

                var plusLabel = new Label
                {
                    HeightRequest = OnIdiom(32d, 28d),
                    WidthRequest = OnIdiom(32d, 28d),
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                    Text = "+",
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                var plusStyle = new Style(typeof(Label))
                {
                    BasedOn = (Style)FindResource("H1White")
                };
                // While AddedToList matches, the "+" drops to half opacity over the Charcoal
                // badge. The H1White base style still supplies the label's other text styling.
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
                plusLabel.Style = plusStyle;
                contentGrid.Children.Add(plusLabel);

                // Visible only while IsBusy is true. Its grey background at half opacity dims the
                // image and badge underneath while the centred indicator spins.
                var busyGrid = new Grid();
                busyGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy"));

                var backgroundElement = new Grid();
                nameScope.RegisterName("BackgroundElement", backgroundElement);
                backgroundElement.StyleId = "BackgroundElement";
                backgroundElement.BackgroundColor = (Color)FindResource("GreyBackground");
                backgroundElement.Opacity = 0.5;
                busyGrid.Children.Add(backgroundElement);

                var activityIndicator = new ActivityIndicator();
                activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));
                activityIndicator.Color = (Color)FindResource("LorredexBlue1");
                activityIndicator.WidthRequest = 30d;
                activityIndicator.HeightRequest = 30d;
                activityIndicator.HorizontalOptions = LayoutOptions.Center;
                activityIndicator.VerticalOptions = LayoutOptions.Center;
                busyGrid.Children.Add(activityIndicator);

                contentGrid.Children.Add(busyGrid);
                frame.Content = contentGrid;
                layout.Children.Add(frame);

                var nameLabel = new Label
                {
                    Style = (Style)FindResource("H4Charcoal")
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
                // A fixed height keeps the price label at the same offset in every cell, however
                // long or short the name is.
                nameLabel.HeightRequest = 40d;
                layout.Children.Add(nameLabel);

                var priceLabel = new Label
                {
                    Style = (Style)FindResource("H4StrongLorredexBlue1")
                };
                // StringFormat applies to the converter's output. For example, if the "Decimal"
                // converter (parameter "true") returns "49,95", the label shows "kr. 49,95".
                priceLabel.SetBinding(Label.TextProperty, new Binding(
                    "Price",
                    converter: (IValueConverter)FindResource("Decimal"),
                    converterParameter: "true",
                    stringFormat: "kr. {0}"));
                layout.Children.Add(priceLabel);

                return layout;
            }

            /// <summary>
            /// For example, OnIdiom(186, 130) gives 186 on a tablet and 130 on a phone, desktop, TV
            /// or any other idiom.
            /// </summary>
            private static double OnIdiom(double tablet, double defaultValue)
            {
                return Device.Idiom == TargetIdiom.Tablet ? tablet : defaultValue;
            }

            /// <summary>
            /// Walks parentValues in order and skips entries that are not resource providers or
            /// whose resources were never created. The first match wins, so a key in an earlier
            /// parent shadows the same key in later parents and in the application.
            /// </summary>
            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        if (parent is IResourcesProvider provider
                            && provider.IsResourcesCreated
                            && provider.Resources.TryGetValue(key, out var value))
                        {
                            return value;
                        }
                    }
                }

                // With no current application, the lookup goes straight to the exception below.
                var applicationResources = Application.Current?.Resources;
                if (applicationResources != null && applicationResources.TryGetValue(key, out var applicationValue))
                {
                    return applicationValue;
                }

                // A missing key throws instead of returning null, so the casts in LoadDataTemplate
                // never receive null from this method.
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
