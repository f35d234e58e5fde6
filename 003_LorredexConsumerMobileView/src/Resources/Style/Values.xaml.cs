/*
 * Builds a resource dictionary whose entries are loaded from its compiled XAML markup on
 * construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Resources.Style
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Values : ResourceDictionary
    {
        public Values()
        {
            InitializeComponent();
        }
    }
}
