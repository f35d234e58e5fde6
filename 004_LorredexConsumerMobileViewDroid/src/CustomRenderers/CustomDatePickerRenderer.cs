/*
 * Registers a renderer for every Xamarin.Forms DatePicker on Android. It swaps the native
 * control's background for a transparent drawable, which hides the platform's default field
 * styling.
 */
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(DatePicker), typeof(Lorredex.Consumer.Mobile.View.Droid.CustomRenderers.CustomDatePickerRenderer))]

namespace Lorredex.Consumer.Mobile.View.Droid.CustomRenderers
{
    public class CustomDatePickerRenderer : DatePickerRenderer
    {
        public CustomDatePickerRenderer(Context ctx) : base(ctx)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            base.OnElementChanged(e);

            // The native view exists only after the base call, so the background is replaced after
            // it and skipped while Control is null.
            if (Control != null)
            {
                var gd = new Android.Graphics.Drawables.GradientDrawable();
                gd.SetColor((int)Android.Graphics.Color.Transparent);
                Control.Background = gd;
            }
        }
    }
}
