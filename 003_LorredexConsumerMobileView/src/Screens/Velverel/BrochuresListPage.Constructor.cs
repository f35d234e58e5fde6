/*
 * Constructs a Xamarin.Forms content page whose XAML markup is compiled at build time.
 */
using Lorredex.Consumer.Mobile.Model;
using Lorredex.Consumer.Mobile.ViewModel;
using Lorredex.Consumer.Mobile.ViewModel.BindabaleModelsPU;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Velverel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BrochuresListPage : ContentPage
	{        
        public BrochuresListPage ()
		{
			// Builds the page's controls from its XAML, so named elements stay null until this
			// call returns.
			InitializeComponent ();
		}
    }
}
