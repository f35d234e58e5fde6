/*
 * Part of the send/receive page that offers a scroll-to-top command to bindings and passes
 * back-button presses to the page's view model.
 */
using Lorredex.Consumer.Mobile.View.Screens.TrackTrace;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive;
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Command = Lorredex.Consumer.Mobile.ViewModel.Base.Command;

namespace Lorredex.Consumer.Mobile.View.Screens.SendReceive
{
	public partial class SendReceivePage : ContentPage
	{
		/// <summary>
		/// OneWayToSource means the command value flows from the page to the bound view-model
		/// property, not back; it starts as null.
		/// </summary>
		public static BindableProperty ScrollToTopCommandProperty = BindableProperty.Create(nameof(ScrollToTopCommand), typeof(Command), typeof(SendReceivePage), null, BindingMode.OneWayToSource);
		
		/// <summary>
		/// Does nothing when BindingContext is null or is not a SendReceiveViewModel.
		/// </summary>
		private async void OnBackButtonPressed(object sender, EventArgs e)
		{
			(BindingContext as SendReceiveViewModel)?.NavigateBackwards();
		}
	}
}
