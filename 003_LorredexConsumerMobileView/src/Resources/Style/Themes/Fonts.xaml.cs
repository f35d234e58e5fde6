/*
 * Code-behind for a compiled XAML resource dictionary.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Resources.Style.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Fonts : ResourceDictionary
    {
        public Fonts()
        {
            // Loads the entries declared in the XAML; without this call the dictionary stays
            // empty.
            InitializeComponent();
        }
    }
}
