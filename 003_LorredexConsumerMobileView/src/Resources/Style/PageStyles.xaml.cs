using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Resources.Style
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageStyles : ResourceDictionary
    {
        public PageStyles()
        {
            // Loads the markup styles, whose colours come from the White and LorredexBlue1 keys
            // looked up at runtime.
            InitializeComponent();
        }
    }
}
