using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Resources.Style.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Colours : ResourceDictionary
    {
        public Colours()
        {
            // LorredexBlue1Brush reads LorredexBlue1 as a static resource, so keep that colour
            // declared above it.
            InitializeComponent();
        }
    }
}
