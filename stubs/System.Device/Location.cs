// Run-time stand-in for the location device (System.Device) under Mono, which lacks it: the members the REST
// client touches, with a watcher that never knows a position. Copied beside the test and example binaries only.
namespace System.Device.Location
{
    public class GeoCoordinate
    {
        public static readonly GeoCoordinate Unknown = new GeoCoordinate();

        public double Latitude { get; private set; } = double.NaN;
        public double Longitude { get; private set; } = double.NaN;
        public bool IsUnknown { get { return double.IsNaN(Latitude) || double.IsNaN(Longitude); } }
    }

    public class GeoPosition<T>
    {
        public T Location { get; set; }
    }

    public class GeoCoordinateWatcher
    {
        public GeoPosition<GeoCoordinate> Position { get; } = new GeoPosition<GeoCoordinate> { Location = GeoCoordinate.Unknown };
    }
}
