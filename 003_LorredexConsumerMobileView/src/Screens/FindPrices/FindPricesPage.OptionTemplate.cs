/*
 * Adds a page-to-source command property and a template that wraps an option view in a grid.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.FindPrices
{
    public partial class FindPricesPage : ContentPage
	{
		/// <summary>
		/// OneWayToSource bindings push this property's value out to the bound source, not into the
		/// page.
		/// </summary>
		public static BindableProperty ShowServiceOptionsCommandProperty = BindableProperty.Create(nameof(ShowServiceOptionsCommand), typeof(ICommand), typeof(FindPricesPage), null, BindingMode.OneWayToSource);

		private DataTemplate CreateOptionTemplate()
		{
			return new DataTemplate(() =>
			{
				// Tablets get 20 units of bottom padding between options; other devices get none.
				var grid = new Grid
				{
					Padding = Device.Idiom == TargetIdiom.Tablet ? new Thickness(0, 0, 0, 20) : new Thickness(0)
				};
				grid.Children.Add(new FindPricesOption());
				return grid;
			});
		}
	}
}
