/*
 * Builds the postage confirmation view in code: a framed card whose text comes from a translator
 * converter over the bound Locale, with the order data, visibility and commands bound to the
 * binding context.
 */
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Screens.BuyPostage.Payment
{
    public partial class BuyPostageConfirmation : ContentView
    {
        private void InitializeComponent()
        {
            var rootGrid = new Grid
            {
                Padding = Device.Idiom == TargetIdiom.Tablet ? new Thickness(0, 50) : new Thickness(0, 20)
            };

            var headerGrid = new Grid();
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = Device.Idiom == TargetIdiom.Tablet ? new GridLength(2, GridUnitType.Star) : new GridLength(20)
            });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(8, GridUnitType.Star)
            });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = Device.Idiom == TargetIdiom.Tablet ? new GridLength(2, GridUnitType.Star) : new GridLength(20)
            });

            var headerFrame = new Frame
            {
                BackgroundColor = (Color)GetResource("White"),
                BorderColor = (Color)GetResource("LightGrey1"),
                CornerRadius = 0,
                Padding = new Thickness(0)
            };
            Grid.SetColumn(headerFrame, 1);

            var headerStackLayout = new StackLayout { Spacing = 0 };

            // Order reference
            var orderReferenceGrid = new Grid { Margin = new Thickness(30, 17) };
            orderReferenceGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            orderReferenceGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var lorredexIcon = new SvgCachedImage
            {
                HeightRequest = 24,
                WidthRequest = 79,
                Source = ImageFromResource("resource://Lorredex.Consumer.Mobile.View.assets.icons.confirmations.conf_logo.svg")
            };
            orderReferenceGrid.Children.Add(lorredexIcon);

            var orderNumberLabel = new Label
            {
                Style = (Style)GetResource("H4"),
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(orderNumberLabel, 1);
            var orderIdCaptionSpan = new Span();
            orderIdCaptionSpan.SetBinding(Span.TextProperty, Translation("send_receive.send_receive.confirmation.lorredex_id"));
            var orderIdSeparatorSpan = new Span { Text = ": " };
            var orderIdSpan = new Span();
            orderIdSpan.SetBinding(Span.TextProperty, new Binding("OrderReferenceCallbackId"));
            var orderNumberText = new FormattedString();
            orderNumberText.Spans.Add(orderIdCaptionSpan);
            orderNumberText.Spans.Add(orderIdSeparatorSpan);
            orderNumberText.Spans.Add(orderIdSpan);
            orderNumberLabel.FormattedText = orderNumberText;
            orderReferenceGrid.Children.Add(orderNumberLabel);
            headerStackLayout.Children.Add(orderReferenceGrid);

            headerStackLayout.Children.Add(new BoxView
            {
                BackgroundColor = (Color)GetResource("LightGrey1"),
                HeightRequest = 1
            });

            // Customs requirements, shown only when a CN22 form is needed
            var customRequirementFrameStyle = new Style(typeof(Frame))
            {
                BasedOn = (Style)GetResource("PanelLorredexBlue3")
            };
            var hasCn22Trigger = new DataTrigger(typeof(Frame))
            {
                Binding = new Binding("HasCN22"),
                Value = "True"
            };
            hasCn22Trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            customRequirementFrameStyle.Triggers.Add(hasCn22Trigger);
            customRequirementFrameStyle.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });

            var customRequirementRowBlueFrame = new Frame { Style = customRequirementFrameStyle };
            var customRequirementStackLayout = new StackLayout();

            var customRequirement = new Label
            {
                Style = (Style)GetResource("H2StrongWhite"),
                HorizontalOptions = LayoutOptions.Center
            };
            customRequirement.SetBinding(Label.TextProperty, Translation("buy_postage.confirmation_page.custom_requirements"));
            customRequirementStackLayout.Children.Add(customRequirement);

            var customRequirementGrid = new Grid
            {
                ColumnSpacing = 12,
                Margin = new Thickness(0, 15)
            };
            customRequirementGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(24) });
            customRequirementGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var customRequirementIcon = new SvgCachedImage
            {
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 24,
                WidthRequest = 24,
                Source = ImageFromResource("resource://Lorredex.Consumer.Mobile.View.assets.icons.confirmations.customs_alert.svg")
            };
            customRequirementGrid.Children.Add(customRequirementIcon);

            var customRequirementsTitleLabel = new Label { Style = (Style)GetResource("BodyBoldWhite") };
            Grid.SetColumn(customRequirementsTitleLabel, 1);
            customRequirementsTitleLabel.SetBinding(Label.TextProperty, Translation("buy_postage.confirmation_page.customs_description"));
            customRequirementGrid.Children.Add(customRequirementsTitleLabel);

            var step1NumberLabel = new Label
            {
                Style = (Style)GetResource("BodyWhite"),
                Text = "1.",
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(step1NumberLabel, 1);
            customRequirementGrid.Children.Add(step1NumberLabel);

            var step1Label = new Label { Style = (Style)GetResource("BodyWhite") };
            Grid.SetRow(step1Label, 1);
            Grid.SetColumn(step1Label, 1);
            step1Label.SetBinding(Label.TextProperty, Translation("buy_postage.confirmation_page.customs_1"));
            customRequirementGrid.Children.Add(step1Label);

            var step2NumberLabel = new Label
            {
                Style = (Style)GetResource("BodyWhite"),
                Text = "2.",
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(step2NumberLabel, 2);
            customRequirementGrid.Children.Add(step2NumberLabel);

            var step2Label = new Label { Style = (Style)GetResource("BodyWhite") };
            Grid.SetRow(step2Label, 2);
            Grid.SetColumn(step2Label, 1);
            step2Label.SetBinding(Label.TextProperty, Translation("buy_postage.confirmation_page.customs_2"));
            customRequirementGrid.Children.Add(step2Label);

            customRequirementStackLayout.Children.Add(customRequirementGrid);

            var downloadCn22Button = new Button { Style = (Style)GetResource("TransparentButton") };
            downloadCn22Button.SetBinding(Button.TextProperty, Translation("buy_postage.confirmation_page.download_cn22"));
            downloadCn22Button.SetBinding(Button.CommandProperty, new Binding("DownloadCN22Command"));
            customRequirementStackLayout.Children.Add(downloadCn22Button);

            customRequirementRowBlueFrame.Content = customRequirementStackLayout;
            headerStackLayout.Children.Add(customRequirementRowBlueFrame);

            // How to send
            var orderingPostageLabel = new Label
            {
                Style = (Style)GetResource("H2StrongLorredexBlue1"),
                Margin = new Thickness(0, 17),
                HorizontalOptions = LayoutOptions.Center
            };
            orderingPostageLabel.SetBinding(Label.TextProperty, Translation("send_receive.send_receive.confirmation.how_to_send"));
            headerStackLayout.Children.Add(orderingPostageLabel);

            headerStackLayout.Children.Add(new BoxView
            {
                BackgroundColor = (Color)GetResource("LightGrey1"),
                HeightRequest = 1
            });

            var orderingPostageGrid = new Grid
            {
                ColumnSpacing = 20,
                Margin = new Thickness(30, 20),
                RowSpacing = 0
            };
            orderingPostageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            orderingPostageGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(41) });
            orderingPostageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            orderingPostageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            orderingPostageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var orderingPostageStepsNumberLabel = new Label { Style = (Style)GetResource("Body") };
            orderingPostageStepsNumberLabel.SetBinding(Label.TextProperty, Translation("send_receive.send_receive.confirmation.how_to_send_postage_codes"));
            orderingPostageGrid.Children.Add(orderingPostageStepsNumberLabel);

            var postageCodesSeparator = new BoxView
            {
                BackgroundColor = (Color)GetResource("LightGrey1"),
                HeightRequest = 1,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(-30, 0)
            };
            Grid.SetRow(postageCodesSeparator, 1);
            orderingPostageGrid.Children.Add(postageCodesSeparator);

            var postageCodesLayout = new StackLayout();
            postageCodesLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("PostageCodes"));
            Grid.SetRow(postageCodesLayout, 2);
            var postageCodeTemplateLoader = new PostageCodeTemplate();
            var postageCodeTemplate = new DataTemplate(postageCodeTemplateLoader.LoadDataTemplate);
            postageCodeTemplateLoader.parentValues = new object[]
            {
                postageCodeTemplate, postageCodesLayout, orderingPostageGrid, headerStackLayout, headerFrame, headerGrid, rootGrid, this
            };
            postageCodeTemplateLoader.root = this;
            BindableLayout.SetItemTemplate(postageCodesLayout, postageCodeTemplate);
            orderingPostageGrid.Children.Add(postageCodesLayout);

            // Post office hand-in
            var orderingPostageRowBlueFrame = new Frame
            {
                Style = (Style)GetResource("PanelLorredexBlue3"),
                Margin = new Thickness(-30, 20, -30, 0)
            };
            Grid.SetRow(orderingPostageRowBlueFrame, 4);

            var orderNumberMainGrid = new Grid
            {
                ColumnSpacing = 20,
                RowSpacing = 20
            };
            orderNumberMainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            orderNumberMainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            orderNumberMainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(45) });
            orderNumberMainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var postIcon = new SvgCachedImage
            {
                HeightRequest = 24,
                WidthRequest = 24,
                Source = ImageFromResource("resource://Lorredex.Consumer.Mobile.View.assets.icons.confirmations.a_post_office.svg")
            };
            orderNumberMainGrid.Children.Add(postIcon);

            var handingOverInstructionsLabel = new Label { Style = (Style)GetResource("BodyWhite") };
            Grid.SetColumn(handingOverInstructionsLabel, 1);
            handingOverInstructionsLabel.SetBinding(Label.TextProperty, Translation("send_receive.send_receive.confirmation.postage_hand_in_instructions"));
            orderNumberMainGrid.Children.Add(handingOverInstructionsLabel);

            var findPostOfficeButton = new Button { Style = (Style)GetResource("TransparentButton") };
            Grid.SetColumnSpan(findPostOfficeButton, 2);
            Grid.SetRow(findPostOfficeButton, 1);
            findPostOfficeButton.SetBinding(Button.CommandProperty, new Binding(
                "BindingContext.FindPostOfficeCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(BuyPostagePage))));
            findPostOfficeButton.SetBinding(Button.TextProperty, Translation("send_receive.send_receive.confirmation.find_post_office"));
            orderNumberMainGrid.Children.Add(findPostOfficeButton);

            orderingPostageRowBlueFrame.Content = orderNumberMainGrid;
            orderingPostageGrid.Children.Add(orderingPostageRowBlueFrame);

            // Order history hint for signed-in users
            var orderInfoLabel = new Label
            {
                Style = (Style)GetResource("Body"),
                Padding = new Thickness(0, 20, 0, 20)
            };
            Grid.SetRow(orderInfoLabel, 5);
            orderInfoLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoggedIn"));
            var accessLaterSpan = new Span();
            accessLaterSpan.SetBinding(Span.TextProperty, Translation("send_receive.send_receive.confirmation.postage_access_later"));
            var orderInfoSeparatorSpan = new Span { Text = " " };
            var myOrdersSpan = new Span
            {
                FontFamily = "ExoSemiBold",
                TextColor = (Color)GetResource("LorredexBlue1")
            };
            myOrdersSpan.SetBinding(Span.TextProperty, Translation("buy_postage.confirmation_page.my_lorredex_orders"));
            var orderInfoText = new FormattedString();
            orderInfoText.Spans.Add(accessLaterSpan);
            orderInfoText.Spans.Add(orderInfoSeparatorSpan);
            orderInfoText.Spans.Add(myOrdersSpan);
            orderInfoLabel.FormattedText = orderInfoText;
            orderingPostageGrid.Children.Add(orderInfoLabel);

            headerStackLayout.Children.Add(orderingPostageGrid);
            headerFrame.Content = headerStackLayout;
            headerGrid.Children.Add(headerFrame);
            rootGrid.Children.Add(headerGrid);
            Content = rootGrid;
        }

        private static object GetResource(string key)
        {
            return Application.Current.Resources[key];
        }

        private static Binding Translation(string key)
        {
            // The text key travels as the converter parameter, so each label is translated again
            // whenever the bound Locale changes.
            return new Binding("Locale", converter: (IValueConverter)GetResource("Translator"), converterParameter: key);
        }

        private static ImageSource ImageFromResource(string path)
        {
            return (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString(path);
        }
    }
}
