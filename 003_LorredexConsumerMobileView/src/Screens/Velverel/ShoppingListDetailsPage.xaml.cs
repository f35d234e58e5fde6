/*
 * Code-behind for a page built from XAML: a back tap goes to the shared navigation service, and a
 * second handler scrolls the scroll view to the end of its content.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Lorredex.Consumer.Mobile.ViewModel;
using FFImageLoading.Svg.Forms;
using FFImageLoading.Forms;
using ZXing;
using Xamarin.Essentials;
using Lorredex.Consumer.Mobile.View.Helpers;
using ZXing.Net.Mobile.Forms;

namespace Lorredex.Consumer.Mobile.View.Screens.Velverel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShoppingListDetailsPage : ContentPage
    {
        ContentPage PageRoot;
        ScrollView Scroll;

        public ShoppingListDetailsPage()
        {
            InitializeComponent();
        }


        private async void NavigateBack_Tapped(object sender, EventArgs e)
        {
            await MainViewModel.Navigation.NavigateBack();
        }

        private async void ScrollToManualItems(object sender, EventArgs e)
        {
            var contentHeight = Scroll.ContentSize.Height;
            var height = Scroll.Height + Scroll.Padding.VerticalThickness;
            // Offset that puts the viewport's bottom at the content's end, e.g. content 1500, view
            // 600 plus 40 padding gives 860; shorter content gives a negative value.
            var scrollingValue = contentHeight - height;


            await Scroll.ScrollToAsync(0, scrollingValue, true);
        }
    }
}
