/*
 * Android renderer for FlyoutPage that resizes the drawer view holding the flyout and clears the
 * dimming scrim. The base renderer does not expose that drawer view, so it is read by reflection
 * each time the element changes. It is then given new layout parameters sized from the display.
 */
using Android.Content;
using Xamarin.Forms;
using Xamarin.Essentials;
using Color = Xamarin.Forms.Color;

using Xamarin.Forms.Platform.Android;
using Android.Views;
using System.Reflection;
using AndroidX.DrawerLayout.Widget;

[assembly: ExportRenderer(typeof(FlyoutPage), typeof(Lorredex.Consumer.Mobile.View.Droid.CustomRenderers.FlyoutPageCustomRenderer))]

namespace Lorredex.Consumer.Mobile.View.Droid.CustomRenderers
{
    class FlyoutPageCustomRenderer : FlyoutPageRenderer
    {
        public FlyoutPageCustomRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(VisualElement oldElement, VisualElement newElement)
        {
            base.OnElementChanged(oldElement, newElement);

            // Reads the private _flyoutLayout field of the base renderer; if that field is absent,
            // GetField returns null and the next line throws.
            FieldInfo fieldInfo = GetType().BaseType.GetField("_flyoutLayout", BindingFlags.NonPublic | 
            BindingFlags.Instance);
            ViewGroup flyoutLayout = (ViewGroup)fieldInfo.GetValue(this);
            DrawerLayout.LayoutParams layoutParamsLayout = new DrawerLayout.LayoutParams((flyoutLayout.LayoutParameters));
            FlyoutPage element = newElement as FlyoutPage;

            // MainDisplayInfo reports pixels, so the flyout spans the full screen width.
            layoutParamsLayout.Width = (int)DeviceDisplay.MainDisplayInfo.Width;
            layoutParamsLayout.Height = (int)DeviceDisplay.MainDisplayInfo.Height - 42 - 83;
            layoutParamsLayout.Gravity = 3;// 3 means @androidGravity=left,appcompatrtlHack=Gravity.left
            flyoutLayout.LayoutParameters = layoutParamsLayout;

            // A transparent scrim leaves the page behind the open flyout undimmed.
            this.SetScrimColor(Color.Transparent.ToAndroid());
        }
    }
}
