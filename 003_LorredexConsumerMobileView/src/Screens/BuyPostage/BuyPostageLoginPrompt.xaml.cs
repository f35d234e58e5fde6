/*
 * Code-behind for a content view whose radio-button handler opens the login screen through
 * MainViewModel.Navigation.
 */
using Lorredex.Consumer.Mobile.ViewModel;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Shared;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.BuyPostage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BuyPostageLoginPrompt : ContentView
    {
        public BuyPostageLoginPrompt()
        {
            InitializeComponent();
        }

        async void RadioButton_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // CheckedChanged fires on both checking and unchecking, so only a true Value navigates
            // and clearing the button does nothing.
            if (e.Value)
                await MainViewModel.Navigation.NavigateTo(ScreenType.Login);
        }
    }
}
