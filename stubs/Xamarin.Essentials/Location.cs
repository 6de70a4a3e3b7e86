// Stand-in for Xamarin.Essentials (the served 1.8.1 throws off a phone for the services the app
// uses): a point on the earth.
namespace Xamarin.Essentials
{
    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
