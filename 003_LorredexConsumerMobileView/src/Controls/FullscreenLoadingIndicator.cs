using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Controls
{
    /// <summary>
    /// Covers its cell with a half-transparent layer and a running activity indicator; the page
    /// binds IsVisible to its view model's IsBusy.
    /// </summary>
    public class FullscreenLoadingIndicator : ContentView
    {
        public FullscreenLoadingIndicator()
        {
            BackgroundColor = Color.FromHex("#80F0F1F1");
            var indicator = new ActivityIndicator
            {
                IsRunning = true,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
            };
            indicator.SetDynamicResource(ActivityIndicator.ColorProperty, "LorredexBlue1");
            Content = indicator;
        }
    }
}
