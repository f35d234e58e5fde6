/*
 * Builds two equal-width buttons in a grid with no gap between them and keeps State as the single
 * value they share. Each button's click sets State, and the property-changed callback then swaps
 * the two buttons' styles. The selected side gets the primary style and the other side gets the
 * secondary style.
 */
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Controls.Form
{
    /// <summary>
    /// Two-way switch drawn as two buttons side by side: State true selects Label1, false selects
    /// Label2.
    /// </summary>
    public class ToggleButton : ContentView
    {
        public static readonly BindableProperty Label1Property = BindableProperty.Create(nameof(Label1), typeof(string), typeof(ToggleButton), null);
        public static readonly BindableProperty Label2Property = BindableProperty.Create(nameof(Label2), typeof(string), typeof(ToggleButton), null);
        /// <summary>
        /// TwoWay passes a click back to the bound value; propertyChanged runs only on a real
        /// change, so clicking the side already selected restyles nothing.
        /// </summary>
        public static readonly BindableProperty StateProperty = BindableProperty.Create(nameof(State), typeof(bool), typeof(ToggleButton), false, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((ToggleButton)b).Refresh());

        private readonly Button button1;
        private readonly Button button2;

        public ToggleButton()
        {
            button1 = new Button();
            button1.SetBinding(Button.TextProperty, new Binding(nameof(Label1), source: this));
            // The left button always sets true and the right button always sets false; neither one
            // flips the current value.
            button1.Clicked += (s, e) => State = true;

            button2 = new Button();
            button2.SetBinding(Button.TextProperty, new Binding(nameof(Label2), source: this));
            button2.Clicked += (s, e) => State = false;

            var grid = new Grid { ColumnSpacing = 0 };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.Children.Add(button1, 0, 0);
            grid.Children.Add(button2, 1, 0);
            Content = grid;

            // The default false raises no propertyChanged, so this call applies the first styles:
            // button2 primary and button1 secondary.
            Refresh();
        }

        public string Label1 { get => (string)GetValue(Label1Property); set => SetValue(Label1Property, value); }
        public string Label2 { get => (string)GetValue(Label2Property); set => SetValue(Label2Property, value); }
        public bool State { get => (bool)GetValue(StateProperty); set => SetValue(StateProperty, value); }

        private void Refresh()
        {
            // Both styles are dynamic resources, so a change to the app's button styles reaches
            // both buttons.
            button1.SetDynamicResource(StyleProperty, State ? "PrimaryButton" : "SecondaryButton");
            button2.SetDynamicResource(StyleProperty, State ? "SecondaryButton" : "PrimaryButton");
        }
    }
}
