/*
 * Home screen that pads its header to clear the iOS top safe area, positions an oversized
 * background image from the page height, and switches the app locale when a language is picked;
 * the locale call is awaited but its result is not used.
 */
using Lorredex.Consumer.Mobile.ViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        private double maxImageHeight = 2100;
        private double maxImageWidth = 2800;

        public HomePage() => InitializeComponent();

        protected override void OnAppearing()
        {
            base.OnAppearing();

            Thickness margin = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(On<Xamarin.Forms.PlatformConfiguration.iOS>());
            // Only the top inset is kept, so the header drops below the status area without
            // gaining side or bottom padding.
            margin.Left = 0;
            margin.Right = 0;
            margin.Bottom = 0;
            Header.Padding = margin;
            Controls.AppHeader.DefaultPadding = margin;
        }


        /// <summary>
        /// The image is scaled to page height, then shifted left by all its excess width. For
        /// example, Height 700 gives factor 3 and scaled width 933.3, so on Width 400 the left
        /// margin is -533.3.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Get background scale factor
            double factor = maxImageHeight / Height;

            // Calculate the background free size and move to the center
            double offset = (maxImageWidth / factor) - Width;

            // Move the background to the center
            BGImage.Margin = new Thickness(-offset, 0, 0, 0);
        }

        private async void FaroeseSelected(object sender, EventArgs e)
        {
            await MainViewModel.SetAppLocale("fo");
        }

        private async void EnglishSelected(object sender, EventArgs e)
        {
            await MainViewModel.SetAppLocale("en");
        }


    }
}
