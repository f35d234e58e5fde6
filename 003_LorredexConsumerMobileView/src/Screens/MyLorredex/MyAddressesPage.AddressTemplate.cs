/*
 * Builds, in code, the visual for one address row: a grid with an edit icon, a stack of address
 * details, two overlapping favourite icons and a translated caption, ending with a divider.
 * Address fields bind to the row's own binding context, the address item. Commands and the locale
 * bind to the enclosing MyAddressesPage's BindingContext, found by ancestor search. Styles and
 * converters are looked up through GetResource, which prefers page resources over application
 * resources.
 */
using System;
using Lorredex.Consumer.Mobile.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.MyLorredex
{
    public partial class MyAddressesPage : ContentPage
    {
        /// <summary>
        /// Returns the page-level resource when the page dictionary exists and holds the key;
        /// otherwise it reads Application.Current.Resources, so a page entry shadows an application
        /// entry with the same key.
        /// </summary>
        object GetResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }

        Grid LoadDataTemplate()
        {
            var editAddressTap = new TapGestureRecognizer();
            // Inside the row the BindingContext is the address item, so the command is taken from
            // the MyAddressesPage ancestor's BindingContext; without the relative source the path
            // would be resolved against the item.
            editAddressTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(
                path: "BindingContext.EditAddressCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(MyAddressesPage))));
            // Path "." passes the whole address item as the command parameter, so the page command
            // knows which row was tapped.
            editAddressTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

            // No Grid row or column is set on this image, so it falls into the default cell, row 0
            // column 0, to the left of the details.
            var editAddressImage = new FFImageLoading.Svg.Forms.SvgCachedImage
            {
                Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://Lorredex.Consumer.Mobile.View.assets.icons.address_book.address_book.svg"),
                HeightRequest = 30,
                VerticalOptions = LayoutOptions.Start,
                GestureRecognizers =
                {
                    editAddressTap,
                },
            };

            // The name is built from two bound spans with a literal space between them. FirstName
            // "A" and LastName "B" render as "A B".
            var firstNameSpan = new Span();
            firstNameSpan.SetBinding(Span.TextProperty, new Binding("FirstName"));
            var lastNameSpan = new Span();
            lastNameSpan.SetBinding(Span.TextProperty, new Binding("LastName"));

            var nameLabel = new Label
            {
                Style = (Style)GetResource("Body"),
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        firstNameSpan,
                        new Span
                        {
                            Text = " ",
                        },
                        lastNameSpan,
                    }
                }
            };

            var addressLineLabel = new Label
            {
                Style = (Style)GetResource("Body"),
            };
            addressLineLabel.SetBinding(Label.TextProperty, new Binding("AddressLine1"));

            var postcodeLabel = new Label
            {
                Style = (Style)GetResource("Body"),
            };
            postcodeLabel.SetBinding(Label.TextProperty, new Binding("Postcode"));

            var countryLabel = new Label
            {
                Style = (Style)GetResource("Body"),
            };
            // CountryName passes through the Translator converter with no converter parameter, so
            // the converter receives the stored value itself.
            countryLabel.SetBinding(Label.TextProperty, new Binding(
                path: "CountryName",
                converter: (IValueConverter)GetResource("Translator")
            ));

            var contactNumberLabel = new Label
            {
                Style = (Style)GetResource("Body"),
            };
            // The string format wraps the bound value: a ContactNumber of "0123" displays as "Tel:
            // 0123".
            contactNumberLabel.SetBinding(Label.TextProperty, new Binding(
                path: "ContactNumber",
                stringFormat: "Tel: {0}"
            ));

            var details = new StackLayout
            {
                Spacing = 0,
                Children =
                {
                    nameLabel,
                    addressLineLabel,
                    postcodeLabel,
                    countryLabel,
                    contactNumberLabel,
                }
            };
            // The details stack goes in column 1 of row 0, the star-sized column, so it takes the
            // width the icon column leaves.
            Grid.SetColumn(details, 1);

            // This uses the same ancestor-bound ToggleFavouriteCommand with the item as parameter
            // as the selected icon below, so tapping either icon invokes the same command.
            var favouriteTap = new TapGestureRecognizer();
            favouriteTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(
                path: "BindingContext.ToggleFavouriteCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(MyAddressesPage))));
            favouriteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

            var favouriteImage = new FFImageLoading.Svg.Forms.SvgCachedImage
            {
                Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://Lorredex.Consumer.Mobile.View.assets.icons.address_book.favourites.svg"),
                HeightRequest = 30,
                VerticalOptions = LayoutOptions.Start,
                GestureRecognizers =
                {
                    favouriteTap,
                },
            };
            // Both favourite images occupy row 1, column 0 and overlap; their IsVisible bindings
            // decide which one shows.
            Grid.SetRow(favouriteImage, 1);
            // Visibility comes from IsFavourite passed through the "Toggle" converter, while the
            // selected image binds IsFavourite directly.
            favouriteImage.SetBinding(VisualElement.IsVisibleProperty, new Binding
            {
                Path = "IsFavourite",
                Converter = (IValueConverter)GetResource("Toggle")
            });

            var favouriteSelectedTap = new TapGestureRecognizer();
            favouriteSelectedTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(
                path: "BindingContext.ToggleFavouriteCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(MyAddressesPage))));
            favouriteSelectedTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

            var favouriteSelectedImage = new FFImageLoading.Svg.Forms.SvgCachedImage
            {
                Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://Lorredex.Consumer.Mobile.View.assets.icons.address_book.favourites_onclick.svg"),
                HeightRequest = 30,
                VerticalOptions = LayoutOptions.Start,
                GestureRecognizers =
                {
                    favouriteSelectedTap,
                },
            };
            Grid.SetRow(favouriteSelectedImage, 1);
            // With no converter, IsFavourite true makes this selected icon visible.
            favouriteSelectedImage.SetBinding(VisualElement.IsVisibleProperty, new Binding
            {
                Path = "IsFavourite",
            });

            var favouriteLabel = new Label
            {
                Style = (Style)GetResource("Body"),
                VerticalTextAlignment = TextAlignment.Center,
            };
            Grid.SetRow(favouriteLabel, 1);
            Grid.SetColumn(favouriteLabel, 1);
            // The text binds to the page view model's Locale, with the resource key passed as the
            // converter parameter to Translator. A Locale change that notifies re-runs the
            // conversion and refreshes the caption.
            favouriteLabel.SetBinding(Label.TextProperty, new Binding(
                path: "BindingContext.Locale",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(MyAddressesPage)),
                converterParameter: "address_book.favourite",
                converter: (IValueConverter)GetResource("Translator")
            ));

            // The divider sits in row 2 across both columns. VerticalOptions End pins it to the
            // bottom of that fixed 21-unit row.
            var divider = new BoxView
            {
                Style = (Style)GetResource("Divider"),
                VerticalOptions = LayoutOptions.End,
            };
            Grid.SetRow(divider, 2);
            Grid.SetColumnSpan(divider, 2);

            // Tablets get horizontal padding of 50 and other idioms 20, with 10 vertically in both
            // cases. The columns are auto, sized to the icons, and star for the rest; the rows are
            // auto, auto and a fixed 21 for the divider.
            Grid grid = new Grid
            {
                ColumnSpacing = 20,
                Padding = Device.Idiom == TargetIdiom.Tablet ? new Thickness(50, 10) : new Thickness(20, 10),
                ColumnDefinitions = new ColumnDefinitionCollection()
                {
                    new ColumnDefinition{ Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto")},
                    new ColumnDefinition{ Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*")},
                },
                RowDefinitions = new RowDefinitionCollection()
                {
                    new RowDefinition{ Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto")},
                    new RowDefinition{ Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto")},
                    new RowDefinition{ Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("21")},
                },
                Children =
                {
                    editAddressImage,
                    details,
                    favouriteImage,
                    favouriteSelectedImage,
                    favouriteLabel,
                    divider,
                },
            };

            return grid;
        }
    }
}
