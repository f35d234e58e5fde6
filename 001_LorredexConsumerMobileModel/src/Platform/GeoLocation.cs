/*
 * Holds a location and its accuracy, both as strings.
 */
namespace Lorredex.Consumer.Mobile.Model.Platform
{
    public class GeoLocation
    {
        public string LatLong { get; set; }
        public string Accuracy { get; set; }
    }
}
