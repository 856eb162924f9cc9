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

        // The compiled client compares coordinates with these operators.
        public static bool operator ==(GeoCoordinate left, GeoCoordinate right)
        {
            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
            {
                return ReferenceEquals(left, right);
            }
            return left.Latitude.Equals(right.Latitude) && left.Longitude.Equals(right.Longitude);
        }

        public static bool operator !=(GeoCoordinate left, GeoCoordinate right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            return this == obj as GeoCoordinate;
        }

        public override int GetHashCode()
        {
            return Latitude.GetHashCode() ^ Longitude.GetHashCode();
        }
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
