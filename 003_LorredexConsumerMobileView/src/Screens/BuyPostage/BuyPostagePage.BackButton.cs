/*
 * Routes the postage page's back-button click to its bound view model, which performs the backward
 * navigation.
 */
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.BuyPostage;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.BuyPostage
{
  public partial class BuyPostagePage : ContentPage
  {
    /// <summary>
    /// Does nothing when the binding context is null or not a BuyPostageViewModel.
    /// </summary>
    private async void BackButton_Clicked(object sender, System.EventArgs e)
    {
      (BindingContext as BuyPostageViewModel)?.NavigateBackwards();
    }
  }
}
