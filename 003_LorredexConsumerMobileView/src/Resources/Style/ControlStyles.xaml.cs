using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Resources.Style
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ControlStyles : ResourceDictionary
    {
		public ControlStyles()
		{

			// Without this call the dictionary holds none of its XAML styles.
			InitializeComponent();

		}

	}
}
