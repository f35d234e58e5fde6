/*
 * A toolbar content view that keeps a dark-mode flag and two highlight flags as bindable property
 * values, so XAML bindings and styles can set them through GetValue and SetValue.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IconToolbar : ContentView
    {
        public IconToolbar()
        {
            // Loads the compiled XAML layout, which must happen before any element declared there
            // is used.
            InitializeComponent();
        }

        public bool IsDarkMode
        {
            get
            {
                // GetValue returns object, so the stored value is cast back to bool.
                return (bool)GetValue(IconToolbar.IsDarkModeProperty);
            }
            set
            {
                SetValue(IconToolbar.IsDarkModeProperty, value);
            }
        }

        /// <summary>
        /// Uses the same pattern as IsDarkMode but with its own property key, so each highlight
        /// flag can change independently.
        /// </summary>
        public bool HighlightMenu4
        {
            get
            {
                return (bool)GetValue(IconToolbar.HighlightMenu4Property);
            }
            set
            {
                SetValue(IconToolbar.HighlightMenu4Property, value);
            }
        }

        public bool HighlightMenu5
        {
            get
            {
                return (bool)GetValue(IconToolbar.HighlightMenu5Property);
            }
            set
            {
                SetValue(IconToolbar.HighlightMenu5Property, value);
            }
        }
    }
}
