// Stands in for ZXing.Net.Mobile.Forms.ZXingDefaultOverlay (package not served here): the frame drawn over
// the camera view. None of its texts or buttons is used by the app.
using Xamarin.Forms;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingDefaultOverlay : Grid
    {
    }
}
