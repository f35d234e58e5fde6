/*
 * Shows a bold, 24 by 24 "?" label in the app's blue. A tap anywhere on the view sends the current
 * Text to the navigation service's tooltip popup.
 */
using Lorredex.Consumer.Mobile.ViewModel;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Controls.Form
{
    /// <summary>
    /// A small "?" that opens its Text in a tooltip popup.
    /// </summary>
    public class Tooltip : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Tooltip), null);

        public Tooltip()
        {
            var mark = new Label
            {
                Text = "?",
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                WidthRequest = 24,
                HeightRequest = 24,
            };
            mark.SetDynamicResource(Label.TextColorProperty, "LorredexBlue1");

            var tap = new TapGestureRecognizer();
            // Text is read when the tap happens, so a later change to the bound text is what the
            // popup shows.
            tap.Tapped += (s, e) => MainViewModel.Navigation.OpenTooltip(Text);
            // The recognizer sits on the whole view rather than only on the label, so taps in any
            // padding around the mark also open the popup.
            GestureRecognizers.Add(tap);

            Content = mark;
        }

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    }
}
