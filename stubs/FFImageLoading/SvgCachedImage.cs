// Stands in for FFImageLoading.Svg.Forms.SvgCachedImage (package not served here): an image whose source
// is usually an embedded SVG ("resource://…svg"). It is a CachedImage; what draws the SVG is the host's
// concern.
using FFImageLoading.Forms;

namespace FFImageLoading.Svg.Forms
{
    public class SvgCachedImage : CachedImage
    {
    }
}
