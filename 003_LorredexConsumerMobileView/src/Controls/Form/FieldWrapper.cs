/*
 * Stacks a title label above a holder view, and the ContentProperty attribute sends any XAML child
 * content into Field, that is, into the holder. The title's text is bound to Label. The holder is
 * a separate ContentView, so replacing the field leaves the title in place.
 */
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Controls.Form
{
    /// <summary>
    /// A field's title above the field itself (the wrapper's Content).
    /// </summary>
    [ContentProperty(nameof(Field))]
    public class FieldWrapper : ContentView
    {
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(FieldWrapper), null);

        /// <summary>
        /// Field reads and writes this holder's Content, so Field is a plain property and not a
        /// bindable one.
        /// </summary>
        private readonly ContentView fieldHolder = new ContentView();

        public FieldWrapper()
        {
            var title = new Label();
            title.SetDynamicResource(StyleProperty, "FormFieldTitle");
            title.SetBinding(Xamarin.Forms.Label.TextProperty, new Binding(nameof(Label), source: this));

            Content = new StackLayout { Spacing = 5, Children = { title, fieldHolder } };
        }

        public string Label { get => (string)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }

        public Xamarin.Forms.View Field { get => fieldHolder.Content; set => fieldHolder.Content = value; }
    }
}
