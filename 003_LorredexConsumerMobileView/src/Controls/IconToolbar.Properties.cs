/*
 * Registers three boolean bindable properties on the toolbar view with Xamarin.Forms so XAML and
 * data bindings can set them; each defaults to false.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Controls
{
    public partial class IconToolbar : ContentView
    { 
        /// <summary>
        /// The registered name "IsDarkMode" is what bindings and XAML resolve against.
        /// </summary>
        public static BindableProperty IsDarkModeProperty =
                    BindableProperty.Create("IsDarkMode",
                                          typeof(bool),
                                          typeof(IconToolbar),
                                          false);

        /// <summary>
        /// Stays false unless set or bound.
        /// </summary>
        public static BindableProperty HighlightMenu4Property =
                    BindableProperty.Create("HighlightMenu4",
                                          typeof(bool),
                                          typeof(IconToolbar),
                                          false);

        /// <summary>
        /// Registered separately from HighlightMenu4, so the two values are independent.
        /// </summary>
        public static BindableProperty HighlightMenu5Property =
                    BindableProperty.Create("HighlightMenu5",
                                          typeof(bool),
                                          typeof(IconToolbar),
                                          false);
    }
}
