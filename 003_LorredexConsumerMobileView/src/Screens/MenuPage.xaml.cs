/*
 * Shows the menu screen, exposing its binding context typed as MenuViewModel and copying the view
 * model's MenuTitle into the page title when assigned.
 */
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MenuPage : ContentPage
	{
		public MenuPage()
		{
			InitializeComponent();
		}

		public new MenuViewModel BindingContext
		{
			// The as cast gives null when the context holds any other type.
			get { return base.BindingContext as MenuViewModel; }

			set
			{
				base.BindingContext = value;
				Title = value.MenuTitle;
			}
		}
	}
}
