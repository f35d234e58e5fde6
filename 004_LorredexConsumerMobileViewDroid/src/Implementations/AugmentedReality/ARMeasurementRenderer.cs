/*
 * Placeholder Android renderer for ARMeasurementView: constructing it shows a not-yet-available
 * alert and then finishes the view instead of rendering anything.
 */
using Android.Content;

using Lorredex.Consumer.Mobile.ViewModel;
using Lorredex.Consumer.Mobile.View.Controls.AugmentedReality;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ARMeasurementView), typeof(Lorredex.Consumer.Mobile.View.Droid.Implementations.AugmentedReality.ARMeasurementRenderer))]

namespace Lorredex.Consumer.Mobile.View.Droid.Implementations.AugmentedReality
{
    class ARMeasurementRenderer : ViewRenderer<ARMeasurementView, Android.Widget.TextView>
    {
        public ARMeasurementRenderer(Context context) : base(context)
        {
            alert();
        }

        /// <summary>
        /// async void lets the constructor start it without waiting; Finish runs only after the
        /// awaited alert call completes.
        /// </summary>
        private async void alert() 
        {
            await MainViewModel.Navigation.ShowAlert("Coming Soon", "AR is not currently ready for Android", "OK");
            this.Element.Finish();
        }
    }
}
