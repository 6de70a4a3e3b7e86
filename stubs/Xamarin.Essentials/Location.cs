// Stand-in for Xamarin.Essentials (the served 1.8.1 throws off a phone for the services the app
// uses): a point on the earth and the great-circle distance between two.
using System;

namespace Xamarin.Essentials
{
    public enum DistanceUnits
    {
        Kilometers,
        Miles,
    }

    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public static double CalculateDistance(Location locationStart, Location locationEnd, DistanceUnits units)
        {
            double rad = Math.PI / 180;
            double dLat = (locationEnd.Latitude - locationStart.Latitude) * rad;
            double dLon = (locationEnd.Longitude - locationStart.Longitude) * rad;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(locationStart.Latitude * rad) * Math.Cos(locationEnd.Latitude * rad) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            double kilometers = 6371 * 2 * Math.Asin(Math.Sqrt(a));
            return units == DistanceUnits.Kilometers ? kilometers : kilometers / 1.609344;
        }
    }
}
