/*
 * Code-behind for a page whose only behaviour is returning to the previous screen, through the
 * navigation object reached via MainViewModel, when its back control is tapped.
 */
using System;
using Lorredex.Consumer.Mobile.Model;
using Lorredex.Consumer.Mobile.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Security
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ForgottenPasswordPage : ContentPage
	{
		public ForgottenPasswordPage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The handler is async void to fit the event-handler signature, so the awaited navigation
		/// cannot be awaited by whoever raises the event.
		/// </summary>
		private async void NavigateBack_Tapped(object sender, EventArgs e)
        {
            await MainViewModel.Navigation.NavigateBack();
        }
	}
}
