/*
 * Puts a TrackedEditor inside the same square, shadowless frame that EditText uses, with text and
 * placeholder bound to this view. Text is two-way, so edits in the editor reach the bound view
 * model. The grey border never changes, because this control has no validation state.
 */
using Lorredex.Consumer.Mobile.View.Model.Controls;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Controls.Form
{
    /// <summary>
    /// Framed multi-line text field.
    /// </summary>
    public class MultilineEditText : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(MultilineEditText), null, BindingMode.TwoWay);
        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(MultilineEditText), null);

        public MultilineEditText()
        {
            // FillAndExpand lets the editor take whatever height the parent gives this control.
            var editor = new TrackedEditor { BackgroundColor = Color.Transparent, VerticalOptions = LayoutOptions.FillAndExpand };
            editor.SetBinding(Editor.TextProperty, new Binding(nameof(Text), BindingMode.TwoWay, source: this));
            editor.SetBinding(Editor.PlaceholderProperty, new Binding(nameof(Placeholder), source: this));

            Content = new Frame
            {
                Padding = new Thickness(10, 0),
                CornerRadius = 0,
                HasShadow = false,
                BorderColor = Color.FromHex("#C4C9D0"),
                Content = editor,
            };
        }

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
    }
}
