/*
 * Code-behind for a horizontally scrolling brochure list page: tapping back navigates through the
 * shared navigation service, and scrolling near the right edge asks the bound view model to load
 * more.
 */
using Lorredex.Consumer.Mobile.ViewModel;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Velverel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Velverel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BrochuresListPage : ContentPage
    {
        /// <summary>
        /// Distance in device units from the right end of the content at which loading more is
        /// triggered.
        /// </summary>
        private double scrollTolerance = 40;

        public BrochuresListPage()
        {
            InitializeComponent();
        }

        private async void NavigateBack_Tapped(object sender, EventArgs e)
        {
            await MainViewModel.Navigation.NavigateBack();
        }

        private void OnScrolled(object sender, ScrolledEventArgs e)
        {
            ScrollView scrollView = sender as ScrollView;

            // E.g. content 1000 wide, view 300, padding 20: loading starts once ScrollX reaches
            // 640.
            if (scrollView.ContentSize.Width - (scrollView.Width + scrollView.Padding.HorizontalThickness) - scrollTolerance <= e.ScrollX)
            {
                if (BindingContext is BrochuresListViewModel viewModel)
                {
                    if (viewModel.IsBusy == false)
                    {
                        viewModel.LoadMoreCommand.Execute(null);
                    }
                }
            }
        }
    }
}
