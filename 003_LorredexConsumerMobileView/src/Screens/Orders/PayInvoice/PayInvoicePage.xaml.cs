/*
 * Xamarin.Forms page code-behind that builds its compiled XAML layout and, on a tap, asks
 * MainViewModel.Navigation to go back.
 */
namespace Lorredex.Consumer.Mobile.View.Screens.Orders.PayInvoice;

using Lorredex.Consumer.Mobile.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PayInvoicePage : ContentPage
{
    public PayInvoicePage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Async void fits the event-handler signature, so whoever raises the tap cannot await the
    /// navigation.
    /// </summary>
    private async void NavigateBack_Tapped(object sender, EventArgs e)
    {
        await MainViewModel.Navigation.NavigateBack();
    }

}
