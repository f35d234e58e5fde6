/*
 * Builds the send/receive address step in code: an instruction label with a tappable find-prices
 * span, then a "from" section and a "to" section. Each section has a three-choice radio group
 * bound to FromAddress or ToAddress and three detail views below it. Data triggers on those same
 * two properties disable, in one group, a choice already taken in the other, and show only the
 * detail view that matches the current selection. All text is bound to Locale through the shared
 * Translator converter.
 */
using System;
using System.Collections.Generic;
using Lorredex.Consumer.Mobile.Model.Enum.SendReceive;
using Lorredex.Consumer.Mobile.View.Controls.Form;
using Lorredex.Consumer.Mobile.View.Screens.SendReceive.Addresses;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.SendReceive
{
    public partial class SendReceiveAddresses : ContentView
    {
        /// <summary>
        /// Kept as fields so other members can reach the two logistics radios; they are created in
        /// InitializeComponent and handed to CreateAddressGroup, which sets their value and style.
        /// </summary>
        RadioButton FromLogisticsRadio;
        RadioButton ToLogisticsRadio;

        /// <summary>
        /// The separator between the sections gets its own style: the base setter shows it, and the
        /// trigger hides it while FromAddress is Unselected.
        /// </summary>
        private void InitializeComponent()
        {
            var root = new StackLayout
            {
                BackgroundColor = GetResource<Color>("GreyBackground"),
                Padding = Device.Idiom == TargetIdiom.Tablet ? new Thickness(50, 30) : new Thickness(30),
                Spacing = 0
            };

            var instructionsSpan = new Span();
            instructionsSpan.SetBinding(Span.TextProperty, Translate("send_receive.send_receive.step_one.instructions"));
            var findPricesSpan = new Span { TextColor = GetResource<Color>("LorredexBlue1") };
            findPricesSpan.SetBinding(Span.TextProperty, Translate("send_receive.send_receive.step_one.find_prices"));
            var instructionsText = new FormattedString();
            instructionsText.Spans.Add(instructionsSpan);
            instructionsText.Spans.Add(new Span { Text = " " });
            instructionsText.Spans.Add(findPricesSpan);

            var instructionsLabel = new Label { Style = GetResource<Style>("H3"), FormattedText = instructionsText };
            var findPricesTap = new TapGestureRecognizer();
            findPricesTap.Tapped += FindPrices_Tapped;
            instructionsLabel.GestureRecognizers.Add(findPricesTap);
            root.Children.Add(instructionsLabel);

            root.Children.Add(CreateSeparator(new Thickness(0, 24, 0, 15)));

            root.Children.Add(CreateHeading("send_receive.send_receive.step_one.from"));
            FromLogisticsRadio = new RadioButton();
            root.Children.Add(CreateAddressGroup("FromAddress", "ToAddress", FromLogisticsRadio, FromLogisticsTextTap));
            root.Children.Add(CreateSeparator(new Thickness(0, 20)));
            AddAddressViews(root, "FromAddressDetails", "FromAddress");

            var middleSeparator = CreateSeparator(new Thickness(0, 20));
            var hiddenWithoutSender = new DataTrigger(typeof(BoxView))
            {
                Binding = new Binding("FromAddress"),
                Value = SendReceiveAddressType.Unselected
            };
            hiddenWithoutSender.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            var middleSeparatorStyle = new Style(typeof(BoxView));
            middleSeparatorStyle.Triggers.Add(hiddenWithoutSender);
            middleSeparatorStyle.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            middleSeparator.Style = middleSeparatorStyle;
            root.Children.Add(middleSeparator);

            root.Children.Add(CreateHeading("send_receive.send_receive.step_one.to"));
            ToLogisticsRadio = new RadioButton();
            root.Children.Add(CreateAddressGroup("ToAddress", "FromAddress", ToLogisticsRadio, ToLogisticsTextTap));
            root.Children.Add(CreateSeparator(new Thickness(0, 20)));
            AddAddressViews(root, "ToAddressDetails", "ToAddress");

            Content = root;
        }

        private static T GetResource<T>(string key)
        {
            // A key that is absent, or that holds a different type, makes this throw rather than
            // return a default.
            return (T)Application.Current.Resources[key];
        }

        private static Binding Translate(string key)
        {
            // The path is Locale and the key travels as the converter parameter, so each Locale
            // change re-runs the converter for that key.
            return new Binding("Locale", converter: GetResource<IValueConverter>("Translator"), converterParameter: key);
        }

        private static BoxView CreateSeparator(Thickness margin)
        {
            return new BoxView
            {
                BackgroundColor = GetResource<Color>("LightGrey1"),
                HeightRequest = 1,
                Margin = margin
            };
        }

        private static Label CreateHeading(string key)
        {
            var heading = new Label { Style = GetResource<Style>("H2StrongLorredexBlue1") };
            heading.SetBinding(Label.TextProperty, Translate(key));
            return heading;
        }

        private static StackLayout CreateAddressGroup(string addressPath, string otherAddressPath, RadioButton logisticsRadio, EventHandler logisticsTextTapped)
        {
            var group = new StackLayout
            {
                Style = GetResource<Style>("RadioButtonContainer"),
                Margin = new Thickness(0, 17, 0, 0)
            };
            // The group name equals the path, so the from and to radios form two separate
            // exclusive sets instead of one.
            group.SetBinding(RadioButtonGroup.SelectedValueProperty, addressPath);
            group.SetValue(RadioButtonGroup.GroupNameProperty, addressPath);

            // Only the account and logistics choices get the style that disables them when taken
            // by the other side; NewAddress does not, so both sides may pick it at once.
            var accountRadio = new RadioButton
            {
                Value = SendReceiveAddressType.AccountAddress,
                Style = CreateRadioStyle(otherAddressPath, SendReceiveAddressType.AccountAddress)
            };
            accountRadio.SetBinding(RadioButton.ContentProperty, Translate("send_receive.send_receive.step_one.account_address.account_address"));
            group.Children.Add(accountRadio);

            var newAddressRadio = new RadioButton { Value = SendReceiveAddressType.NewAddress };
            newAddressRadio.SetBinding(RadioButton.ContentProperty, Translate("send_receive.send_receive.step_one.new_or_from_address_book"));
            group.Children.Add(newAddressRadio);

            var logisticsRow = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };

            // Only iOS gets an entry; on other platforms the padding falls back to the default
            // Thickness of zero.
            var iosPadding = new OnPlatform<Thickness>();
            iosPadding.Platforms.Add(new On { Platform = new List<string> { Device.iOS }, Value = new Thickness(0, 0, -6, 0) });
            var logisticsStyle = CreateRadioStyle(otherAddressPath, SendReceiveAddressType.LorredexLogistics);
            logisticsStyle.Setters.Add(new Setter { Property = Xamarin.Forms.Layout.PaddingProperty, Value = iosPadding });
            logisticsRadio.Value = SendReceiveAddressType.LorredexLogistics;
            logisticsRadio.Style = logisticsStyle;
            logisticsRow.Children.Add(logisticsRadio);

            var depotLabel = new Label { Style = GetResource<Style>("RadioButtonText") };
            depotLabel.SetBinding(Label.TextProperty, Translate("send_receive.send_receive.step_one.depot"));
            var depotTap = new TapGestureRecognizer();
            // Tapping the depot text raises the handler passed in, either FromLogisticsTextTap or
            // ToLogisticsTextTap.
            depotTap.Tapped += logisticsTextTapped;
            depotLabel.GestureRecognizers.Add(depotTap);
            logisticsRow.Children.Add(depotLabel);

            var depotTooltip = new Tooltip { Margin = new Thickness(10, 0) };
            depotTooltip.SetBinding(Tooltip.TextProperty, Translate("send_receive.send_receive.step_one.depot_tooltip"));
            logisticsRow.Children.Add(depotTooltip);

            group.Children.Add(logisticsRow);
            return group;
        }

        private static Style CreateRadioStyle(string otherAddressPath, SendReceiveAddressType addressType)
        {
            // For example, with FromAddress set to AccountAddress, this trigger disables the
            // account radio in the "to" group.
            var takenByOther = new DataTrigger(typeof(RadioButton))
            {
                Binding = new Binding(otherAddressPath),
                Value = addressType
            };
            takenByOther.Setters.Add(new Setter { Property = VisualElement.IsEnabledProperty, Value = false });

            var style = new Style(typeof(RadioButton));
            style.Triggers.Add(takenByOther);
            // The base setter enables the radio, and the trigger overrides it only while the other
            // path holds this address type.
            style.Setters.Add(new Setter { Property = VisualElement.IsEnabledProperty, Value = true });
            return style;
        }

        private static void AddAddressViews(StackLayout root, string detailsPath, string addressPath)
        {
            var accountAddress = new AccountAddress();
            ShowForAddressType(accountAddress, detailsPath, addressPath, SendReceiveAddressType.AccountAddress);
            root.Children.Add(accountAddress);

            var newAddress = new NewAddress();
            ShowForAddressType(newAddress, detailsPath, addressPath, SendReceiveAddressType.NewAddress);
            root.Children.Add(newAddress);

            var logistics = new LorredexLogistics();
            ShowForAddressType(logistics, detailsPath, addressPath, SendReceiveAddressType.LorredexLogistics);
            root.Children.Add(logistics);
        }

        private static void ShowForAddressType(VisualElement addressView, string detailsPath, string addressPath, SendReceiveAddressType addressType)
        {
            // Each view's context becomes the details object, so its trigger cannot read
            // FromAddress or ToAddress directly.
            addressView.SetBinding(BindableObject.BindingContextProperty, detailsPath);

            // The trigger therefore climbs to the enclosing SendReceiveAddresses and reads the
            // address type from that view's BindingContext.
            var selected = new DataTrigger(addressView.GetType())
            {
                Binding = new Binding("BindingContext." + addressPath,
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(SendReceiveAddresses))),
                Value = addressType
            };
            selected.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });

            var style = new Style(addressView.GetType());
            style.Triggers.Add(selected);
            // Hidden by default, so with Unselected none of the three views shows, and at most one
            // shows otherwise.
            style.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            addressView.Style = style;
        }
    }
}
