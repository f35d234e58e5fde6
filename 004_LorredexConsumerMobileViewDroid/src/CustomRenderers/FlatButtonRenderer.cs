/*
 * Button renderer whose draw override only defers to the base class, so it draws exactly like
 * ButtonRenderer wherever it is used.
 */
using Android.Content;
using Xamarin.Forms.Platform.Android;

namespace Lorredex.Consumer.Mobile.View.Droid.CustomRenderers
{
    public class FlatButtonRenderer : ButtonRenderer
    {
        public FlatButtonRenderer(Context context) : base(context) { }

        protected override void OnDraw(Android.Graphics.Canvas canvas)
        {
            base.OnDraw(canvas);
        }
    }
}
