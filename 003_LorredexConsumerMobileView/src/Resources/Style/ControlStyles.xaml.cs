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

			// Radio buttons: the ring with a dot that shows when checked, one copy a button from RadioButtonTemplate.
			Add(new Xamarin.Forms.Style(typeof(RadioButton))
			{
				Setters = { new Setter { Property = RadioButton.ControlTemplateProperty, Value = new ControlTemplate(() => new RadioButtonTemplate { root = this, parentValues = new object[] { this } }.LoadDataTemplate()) } }
			});
		}

	}
}
