/*
 * Code-behind for a compiled XAML page; its one behavior is a tap handler that awaits the shared
 * navigation held on MainViewModel to go back a screen.
 */
using System;
using Lorredex.Consumer.Mobile.ViewModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Security
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePasswordPage : ContentPage
    {
        #region Constructors

        public ChangePasswordPage()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Declared async void to fit the EventHandler signature, so no caller can await it.
        /// </summary>
        private async void NavigateBack_Tapped(object sender, EventArgs e)
        {
            await MainViewModel.Navigation.NavigateBack();
        }

        #endregion
    }
}
