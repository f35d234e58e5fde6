/*
 * Registers renderers for TrackedEntry and TrackedEditor. Once the base renderer has created the
 * native text view, each one replaces that view's background with a transparent GradientDrawable,
 * removing the default Android field background. The two classes differ only in the element type
 * they handle.
 */
using Lorredex.Consumer.Mobile.View.Model.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(TrackedEntry), typeof(Lorredex.Consumer.Mobile.View.Droid.CustomRenderers.CustomEntryRenderer))]
[assembly: ExportRenderer(typeof(TrackedEditor), typeof(Lorredex.Consumer.Mobile.View.Droid.CustomRenderers.CustomEditorRenderer))]

namespace Lorredex.Consumer.Mobile.View.Droid.CustomRenderers
{
    public class CustomEntryRenderer : EntryRenderer
    {
        /// <summary>
        /// Casts the base element to TrackedEntry; the cast would throw for a plain Entry, which is
        /// why this renderer is registered only for TrackedEntry.
        /// </summary>
        public TrackedEntry Element { get => (TrackedEntry)base.Element; }

        public CustomEntryRenderer(Android.Content.Context ctx) : base(ctx)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                // A GradientDrawable with a transparent fill draws nothing, so only the
                // Forms-level styling stays visible.
                var gd = new Android.Graphics.Drawables.GradientDrawable();
                gd.SetColor((int)Android.Graphics.Color.Transparent);
                Control.Background = gd;
            }
        }
    }

    public class CustomEditorRenderer : EditorRenderer
    {
        public new Editor Element => base.Element;

        public CustomEditorRenderer(Android.Content.Context ctx) : base(ctx)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                var gd = new Android.Graphics.Drawables.GradientDrawable();
                gd.SetColor((int)Android.Graphics.Color.Transparent);
                Control.Background = gd;
            }
        }
    }
}
