/*
 * Displays a brochure page. Leaving by either the hardware back button or the tapped back control
 * deletes the file at the view model's PDFPath. Scrolling horizontally near the right end asks the
 * view model to load more products.
 */
using System;
using Lorredex.Consumer.Mobile.ViewModel;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Velverel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Velverel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewBrochurePage : ContentPage
    {
        /// <summary>
        /// Margin in layout units before the true right edge at which loading starts, so products
        /// are requested just before the end is reached.
        /// </summary>
        private double scrollTolerance = 40;
        public ViewBrochurePage()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            MainViewModel.StorageHelper.DeleteFile((BindingContext as ViewBrochureViewModel).PDFPath);
            return base.OnBackButtonPressed();
        }

        private async void NavigateBack_Tapped(object sender, EventArgs e)
        {
            MainViewModel.StorageHelper.DeleteFile((BindingContext as ViewBrochureViewModel).PDFPath);
            await MainViewModel.Navigation.NavigateBack();
        }

        private void OnScrolled(object sender, ScrolledEventArgs e)
        {
            var scrollView = sender as ScrollView;
            // With content 1000 wide, view 300, total horizontal padding 20 and tolerance 40, this
            // is 640, so any ScrollX of 640 or more triggers a load.
            var realScrollableWidth = scrollView.ContentSize.Width - scrollView.Width - scrollView.Padding.HorizontalThickness - scrollTolerance;
            if (realScrollableWidth <= e.ScrollX)
            {

                var viewModel = BindingContext as ViewBrochureViewModel;
                // Scroll events arriving while the view model is busy are ignored and issue no
                // further command.
                if (viewModel != null && !viewModel.IsBusy)
                {
                    viewModel.LoadMoreProductsCommand.Execute(null);
                }
            }
        }
    }
}
