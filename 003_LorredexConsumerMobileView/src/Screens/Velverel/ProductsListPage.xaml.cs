/*
 * Code-behind for a product list page: tapping back asks the shared navigation to go back, and
 * scrolling near the end of the scroll view asks the bound products view model to load more items.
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
    public partial class ProductsListPage : ContentPage
    {
        /// <summary>
        /// Gap before the true end at which loading starts; with content height 1000, view height
        /// 600 and no padding, loading starts once ScrollY reaches 360.
        /// </summary>
        const double scrollTolerance = 40.0;
        ContentPage PageRoot;

        /// <summary>
        /// Loads the product template that the page builds for each item of the products layout.
        /// </summary>
        private sealed class ProductTemplateLoader
        {
            internal object[] parentValues;
            internal ProductsListPage root;

            /// <summary>
            /// Hands the work to the owning page, so root must be set before the first call.
            /// </summary>
            internal object LoadDataTemplate() => root.CreateProductTemplate();
        }

        public ProductsListPage()
        {
            InitializeComponent();
        }

        async void NavigateBack_Tapped(object sender, EventArgs e)
        {
            await MainViewModel.Navigation.NavigateBack();
        }

        void OnScrolled(object sender, ScrolledEventArgs e)
        {
            ScrollView view = sender as ScrollView;
            var scrollableHeight = view.ContentSize.Height - (view.Height + view.Padding.VerticalThickness) - scrollTolerance;
            var isPageEnded = scrollableHeight <= e.ScrollY;

            if (isPageEnded)
            {
                var vm = BindingContext as ProductsListViewModel;
                // Scroll events keep firing while the offset stays near the end, so the busy check
                // stops the load command from being run again during a load.
                if (vm != null && !vm.IsBusy)
                {
                    vm.LoadMoreCommand.Execute(null);
                }
            }
        }
    }
}
