/*
 * Wraps a TrackedEntry in a frame and binds the entry's text, placeholder, password mode, label,
 * tracking and return command to this view's bindable properties. Typing flows into the entry,
 * which can trim it to AllowedCharacters, and then back into Text through the two-way binding. A
 * change to Text or to IsValid recolours the border. A change to Keyboard or to StartWithCapital
 * recomputes the entry's keyboard. Focus can select the whole text when SelectOnFocus is set.
 */
using Lorredex.Consumer.Mobile.View.Model.Controls;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Controls.Form
{
    /// <summary>
    /// Framed single-line text field. Label names the field in the user activity record; the frame
    /// turns red when text has been entered that IsValid rejects.
    /// </summary>
    public class EditText : ContentView
    {
        /// <summary>
        /// Text shares OnValidityChanged with IsValid, because the red border depends on both
        /// values.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(EditText), null, BindingMode.TwoWay, propertyChanged: OnValidityChanged);
        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(EditText), null);
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(EditText), null);
        /// <summary>
        /// Defaults to true, so a field whose IsValid is never bound is never marked.
        /// </summary>
        public static readonly BindableProperty IsValidProperty = BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(EditText), true, propertyChanged: OnValidityChanged);
        public static readonly BindableProperty IsPasswordProperty = BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(EditText), false);
        /// <summary>
        /// Keyboard and StartWithCapital both call OnKeyboardChanged, because the entry's keyboard
        /// is worked out from both.
        /// </summary>
        public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(EditText), Keyboard.Default, propertyChanged: OnKeyboardChanged);
        public static readonly BindableProperty StartWithCapitalProperty = BindableProperty.Create(nameof(StartWithCapital), typeof(bool), typeof(EditText), false, propertyChanged: OnKeyboardChanged);
        /// <summary>
        /// On by default; the value goes straight to the TrackedEntry along with Label.
        /// </summary>
        public static readonly BindableProperty TrackValueProperty = BindableProperty.Create(nameof(TrackValue), typeof(bool), typeof(EditText), true);
        public static readonly BindableProperty SubmitCommandProperty = BindableProperty.Create(nameof(SubmitCommand), typeof(ICommand), typeof(EditText), null);
        public static readonly BindableProperty SelectOnFocusProperty = BindableProperty.Create(nameof(SelectOnFocus), typeof(bool), typeof(EditText), false);
        public static readonly BindableProperty AllowedCharactersProperty = BindableProperty.Create(nameof(AllowedCharacters), typeof(string), typeof(EditText), null);

        /// <summary>
        /// Kept as a field because OnValidityChanged changes its border colour after construction.
        /// </summary>
        private readonly Frame frame;
        /// <summary>
        /// Kept as a field because the focus, filter and keyboard handlers all act on it directly.
        /// </summary>
        private readonly TrackedEntry entry;

        public EditText()
        {
            entry = new TrackedEntry { BackgroundColor = Color.Transparent };
            // Edits made in the entry write back into Text, which then runs OnValidityChanged.
            entry.SetBinding(Entry.TextProperty, new Binding(nameof(Text), BindingMode.TwoWay, source: this));
            entry.SetBinding(Entry.PlaceholderProperty, new Binding(nameof(Placeholder), source: this));
            entry.SetBinding(Entry.IsPasswordProperty, new Binding(nameof(IsPassword), source: this));
            entry.SetBinding(TrackedEntry.LabelProperty, new Binding(nameof(Label), source: this));
            entry.SetBinding(TrackedEntry.TrackValueProperty, new Binding(nameof(TrackValue), source: this));
            entry.SetBinding(Entry.ReturnCommandProperty, new Binding(nameof(SubmitCommand), source: this));
            entry.Focused += OnEntryFocused;
            entry.TextChanged += OnEntryTextChanged;

            frame = new Frame
            {
                Padding = new Thickness(10, 0),
                CornerRadius = 0,
                HasShadow = false,
                BorderColor = Color.FromHex("#C4C9D0"),
                Content = entry,
            };
            Content = frame;
        }

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
        public string Label { get => (string)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
        public bool IsValid { get => (bool)GetValue(IsValidProperty); set => SetValue(IsValidProperty, value); }
        public bool IsPassword { get => (bool)GetValue(IsPasswordProperty); set => SetValue(IsPasswordProperty, value); }
        public Keyboard Keyboard { get => (Keyboard)GetValue(KeyboardProperty); set => SetValue(KeyboardProperty, value); }
        public bool StartWithCapital { get => (bool)GetValue(StartWithCapitalProperty); set => SetValue(StartWithCapitalProperty, value); }
        public bool TrackValue { get => (bool)GetValue(TrackValueProperty); set => SetValue(TrackValueProperty, value); }
        /// <summary>
        /// Run when the keyboard's return key is pressed in the field.
        /// </summary>
        public ICommand SubmitCommand { get => (ICommand)GetValue(SubmitCommandProperty); set => SetValue(SubmitCommandProperty, value); }
        /// <summary>
        /// Selects the whole text when the field gets focus, so typing replaces it.
        /// </summary>
        public bool SelectOnFocus { get => (bool)GetValue(SelectOnFocusProperty); set => SetValue(SelectOnFocusProperty, value); }
        /// <summary>
        /// The characters the field takes; any other is dropped as it is typed. Null takes every character.
        /// </summary>
        public string AllowedCharacters { get => (string)GetValue(AllowedCharactersProperty); set => SetValue(AllowedCharactersProperty, value); }

        private void OnEntryFocused(object sender, FocusEventArgs e)
        {
            if (SelectOnFocus)
            {
                entry.CursorPosition = 0;
                // Selects from 0 to the end of the text; an empty or null text gives a selection
                // length of 0.
                entry.SelectionLength = entry.Text?.Length ?? 0;
            }
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            // Example: with AllowedCharacters "0123456789", typing "12a3" sets the entry to "123".
            // Setting the text raises TextChanged again, but every character is now allowed, so
            // the filter stops after one pass.
            if (AllowedCharacters != null && e.NewTextValue != null && !e.NewTextValue.All(AllowedCharacters.Contains))
            {
                entry.Text = new string(e.NewTextValue.Where(AllowedCharacters.Contains).ToArray());
            }
        }

        /// <summary>
        /// An empty field is not marked, so a form does not open full of red frames.
        /// </summary>
        private static void OnValidityChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var editText = (EditText)bindable;
            // Example: IsValid false with Text "ab" turns the border red; IsValid false with empty
            // Text keeps the grey border.
            bool showError = !editText.IsValid && !string.IsNullOrEmpty(editText.Text);
            editText.frame.BorderColor = showError ? Color.FromHex("#BF0000") : Color.FromHex("#C4C9D0");
        }

        /// <summary>
        /// StartWithCapital swaps the default keyboard for one that capitalises sentences.
        /// </summary>
        private static void OnKeyboardChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var editText = (EditText)bindable;
            // StartWithCapital affects only the default keyboard. A numeric keyboard stays
            // numeric, and the entry keeps its own keyboard until one of the two properties
            // changes.
            editText.entry.Keyboard = editText.StartWithCapital && editText.Keyboard == Keyboard.Default
                ? Keyboard.Create(KeyboardFlags.CapitalizeSentence)
                : editText.Keyboard;
        }
    }
}
