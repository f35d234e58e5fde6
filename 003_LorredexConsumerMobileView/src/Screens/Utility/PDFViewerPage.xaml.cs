/*
 * Page code-behind that builds its XAML layout on construction and, when its tap handler runs,
 * returns to the previous screen through the navigation object held on MainViewModel.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Lorredex.Consumer.Mobile.ViewModel;
using Lorredex.Consumer.Mobile.View.Model;

namespace Lorredex.Consumer.Mobile.View.Screens.Utility
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PDFViewerPage : ContentPage
    {
        public PDFViewerPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Async void matches the event-handler signature; nothing can await it.
        /// </summary>
        private async void NavigateBack_Tapped(object sender, EventArgs e)
        {
            await MainViewModel.Navigation.NavigateBack();
        }
    }
}
