/*
 * Hosts a web view page that sends custom-scheme links to the main view model to open externally
 * and redirects later local file links to a web host.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;

namespace Lorredex.Consumer.Mobile.View.Screens.Utility
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HTMLPage : ContentPage
	{
		bool IsInitialLoad = true;
		public HTMLPage()
		{
			InitializeComponent();
		}
		void WebView_Navigated(object sender, WebNavigatedEventArgs e) { }

		void WebView_Navigating(object sender, WebNavigatingEventArgs e)
		{
			if(e.Url.StartsWith("postaappin://"))
			{
				e.Cancel = true;
				ViewModel.MainViewModel.Instance.OpenExternalLink(e.Url);
			}

			// IsInitialLoad is cleared after every navigation, so only later file links are
			// cancelled and reloaded from the web host with the same path.
			if (e.Url.StartsWith("file:///") && !IsInitialLoad)
			{
				e.Cancel = true;
				(sender as WebView).Source = e.Url.Replace("file:///", "http://www.company-site.example/");
			}
			IsInitialLoad = false;
		}

		async void NavigateBack_Tapped(object sender, EventArgs e)
		{
			await ViewModel.MainViewModel.Navigation.NavigateBack();
		}
	}
}
