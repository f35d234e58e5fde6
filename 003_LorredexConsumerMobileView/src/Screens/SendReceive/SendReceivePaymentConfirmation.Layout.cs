/*
 * Builds a content view whose constructors load the XAML layout and, on short screens, change the
 * aspect ratio of its image. A private method produces a DataTemplate for a postage confirmation
 * card: an envelope graphic overlaid with a postage code, a bound code, and size and weight
 * details, plus an expiry line underneath. Every text piece is bound to properties of whatever
 * binding context the created grid receives. Titles are translated through the Locale binding.
 * Styles, converters and sizes are looked up through FindResource, which prefers the view's own
 * dictionary over the application's.
 */
using System;
using FFImageLoading.Svg.Forms;
using Lorredex.Consumer.Mobile.Model.Services;
using Lorredex.Consumer.Mobile.View.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.SendReceive
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendReceivePaymentConfirmation : ContentView
    {
        public SendReceivePaymentConfirmation()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to this(), so InitializeComponent runs first and image exists before its aspect
        /// ratio changes; the string and callback arguments are not read in this body.
        /// </summary>
        public SendReceivePaymentConfirmation(string nvs, Action forwardPressed) : this()
        {
            // Only screens whose reported height is at most 667 get a 1.25 aspect ratio; taller
            // screens keep the value from the XAML.
            if(PhoneDimensions.Height <= 667)
                image.AspectRatio = 1.25;
        }

        private DataTemplate CreateConfirmationTemplate()
        {
            // The lambda runs each time the template creates content, so each item gets its own
            // grid, spans and bindings. The resource lookups below also happen then, not when this
            // method is called.
            return new DataTemplate(() =>
            {
                var translator = (IValueConverter)FindResource("Translator");
                var toggle = (IValueConverter)FindResource("Toggle");
                // The cast requires the "14px" resource to be stored as a double; any other type
                // throws InvalidCastException when content is created.
                var fontSize = (double)FindResource("14px");

                var grid = new Grid
                {
                    WidthRequest = 250,
                    Margin = new Thickness(-10, 0),
                    HorizontalOptions = LayoutOptions.Center,
                    Padding = new Thickness(10)
                };
                // Row 0 is fixed at 140 high and holds the envelope and the three overlays, which
                // are added without a row and so stack in it; row 1 sizes to the expiry line.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(140) });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var envelope = new SvgCachedImage
                {
                    Source = new FFImageLoading.Forms.EmbeddedResourceImageSource(
                        new Uri("resource://Lorredex.Consumer.Mobile.View.assets.icons.confirmations.1_envelope.svg")),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Fill,
                    Aspect = Aspect.AspectFit
                };
                grid.Children.Add(envelope);

                var postageCodeTitle = new Span();
                // Binding to Locale with a fixed translation key as the converter parameter
                // re-translates the title whenever Locale changes.
                postageCodeTitle.SetBinding(Span.TextProperty, new Binding("Locale", converter: translator, converterParameter: "send_receive.send_receive.confirmation.postage_code"));
                var index = new Span();
                index.SetBinding(Span.TextProperty, new Binding("Index"));
                var indexLabel = new Label
                {
                    Style = (Style)FindResource("H3Charcoal"),
                    Padding = new Thickness(10),
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Start,
                    FormattedText = new FormattedString
                    {
                        Spans = { postageCodeTitle, new Span { Text = " " }, index }
                    }
                };
                // Start/Start pins this label to the top-left of the envelope; codeLabel uses
                // End/Start for the top-right, and details sits at the bottom.
                grid.Children.Add(indexLabel);

                var codeLabel = new Label
                {
                    Style = (Style)FindResource("H3StrongBlue1"),
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                    Padding = new Thickness(10)
                };
                codeLabel.SetBinding(Label.TextProperty, new Binding("Code"));
                grid.Children.Add(codeLabel);

                var details = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.End,
                    Padding = new Thickness(10),
                    Spacing = 0
                };

                var sizeDescriptionLabel = new Label { Style = (Style)FindResource("H4Charcoal") };
                // This label and maxSizeLabel both follow HasDimensions, but this one goes through
                // the Toggle converter while maxSizeLabel binds the flag unconverted.
                sizeDescriptionLabel.SetBinding(IsVisibleProperty, new Binding("HasDimensions", converter: toggle));
                sizeDescriptionLabel.SetBinding(Label.TextProperty, new Binding("SizeDescription"));
                details.Children.Add(sizeDescriptionLabel);

                var maxWeightTitle = new Span { FontFamily = "ExoSemiBold", FontSize = fontSize };
                maxWeightTitle.SetBinding(Span.TextProperty, new Binding("Locale", converter: translator, converterParameter: "send_receive.send_receive.confirmation.max_weight"));
                var maxWeight = new Span();
                maxWeight.SetBinding(Span.TextProperty, new Binding("MaxWeight"));
                var weightUnit = new Span();
                weightUnit.SetBinding(Span.TextProperty, new Binding("WeightUnit"));
                var maxWeightLabel = new Label
                {
                    Style = (Style)FindResource("H4Charcoal"),
                    FormattedText = new FormattedString
                    {
                        Spans = { maxWeightTitle, new Span { Text = " " }, maxWeight, weightUnit }
                    }
                };
                details.Children.Add(maxWeightLabel);

                var maxSizeTitle = new Span { FontFamily = "ExoSemiBold", FontSize = fontSize };
                maxSizeTitle.SetBinding(Span.TextProperty, new Binding("Locale", converter: translator, converterParameter: "send_receive.send_receive.confirmation.max_size"));
                var maxLength = new Span();
                maxLength.SetBinding(Span.TextProperty, new Binding("MaxLength"));
                var maxWidth = new Span();
                maxWidth.SetBinding(Span.TextProperty, new Binding("MaxWidth"));
                var maxHeight = new Span();
                maxHeight.SetBinding(Span.TextProperty, new Binding("MaxHeight"));
                // With MaxLength 30, MaxWidth 20 and MaxHeight 10, the spans read as the title, a
                // space, then "30cm x 20cm x 10cm". The unit here is fixed text, unlike the bound
                // WeightUnit.
                var maxSizeLabel = new Label
                {
                    Style = (Style)FindResource("H4Charcoal"),
                    FormattedText = new FormattedString
                    {
                        Spans =
                        {
                            maxSizeTitle,
                            new Span { Text = " " },
                            maxLength,
                            new Span { Text = "cm x " },
                            maxWidth,
                            new Span { Text = "cm x " },
                            maxHeight,
                            new Span { Text = "cm" }
                        }
                    }
                };
                maxSizeLabel.SetBinding(IsVisibleProperty, new Binding("HasDimensions"));
                details.Children.Add(maxSizeLabel);

                grid.Children.Add(details);

                var expiryTitle = new Span { FontFamily = "ExoSemiBold" };
                expiryTitle.SetBinding(Span.TextProperty, new Binding("Locale", converter: translator, converterParameter: "send_receive.send_receive.confirmation.expiry"));
                var expiryDate = new Span();
                // The format gives a two-digit day and month and a four-digit year separated by
                // slashes, whatever Locale holds.
                expiryDate.SetBinding(Span.TextProperty, new Binding("ExpiryDate", stringFormat: "{0:dd/MM/yyyy}"));
                var expiryLabel = new Label
                {
                    Style = (Style)FindResource("H3Charcoal"),
                    FormattedText = new FormattedString
                    {
                        Spans = { expiryTitle, new Span { FontFamily = "ExoSemiBold", Text = ": " }, expiryDate }
                    }
                };
                // Row 1 keeps the expiry line below the card instead of overlaying the envelope.
                Grid.SetRow(expiryLabel, 1);
                grid.Children.Add(expiryLabel);

                return grid;
            });
        }

        private object FindResource(string key)
        {
            // The view's own dictionary is checked first, so a local key overrides an
            // application-wide one of the same name. A null Resources falls straight through to
            // the application dictionary.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
