// Stands in for ZXing.Mobile.MobileBarcodeScanningOptions (package not served here). The app names the
// ZXing.Mobile namespace but sets no scanning option.
namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
    }
}
