// Stand-in for Xamarin.Forms.GoogleMaps (no registry here serves it): a map that draws nothing.
// Like a real map settling, a camera move sets CameraPosition and then raises CameraIdled; the
// first layout applies InitialCameraUpdate that way. The phone stand-in taps a pin with
// SendPinClicked.
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace Xamarin.Forms.GoogleMaps
{
    public enum MapType
    {
        Street,
        Satellite,
        Hybrid,
        None,
    }

    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }

    public struct Distance
    {
        Distance(double meters)
        {
            Meters = meters;
        }

        public double Meters { get; }

        public static Distance FromMeters(double meters) => new Distance(meters);
    }

    public class CameraPosition
    {
        public CameraPosition(Position target, double zoom)
        {
            Target = target;
            Zoom = zoom;
        }

        public Position Target { get; }

        public double Zoom { get; }
    }

    /// <summary>XAML gives "lat, lon, zoom, rotation, tilt".</summary>
    [TypeConverter(typeof(CameraUpdateConverter))]
    public class CameraUpdate
    {
        internal CameraUpdate(CameraPosition position)
        {
            Position = position;
        }

        internal CameraPosition Position { get; }
    }

    public class CameraUpdateConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            double[] parts = value.Split(',').Select(p => double.Parse(p.Trim(), CultureInfo.InvariantCulture)).ToArray();
            return CameraUpdateFactory.NewPositionZoom(new Position(parts[0], parts[1]), parts[2]);
        }
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewPositionZoom(Position position, double zoom) => new CameraUpdate(new CameraPosition(position, zoom));
    }

    public class Pin
    {
        public string Label { get; set; }

        public Position Position { get; set; }

        public object Tag { get; set; }
    }

    public class Circle
    {
        public Position Center { get; set; }

        public Distance Radius { get; set; }
    }

    public class CameraIdledEventArgs : EventArgs
    {
        internal CameraIdledEventArgs(CameraPosition position)
        {
            Position = position;
        }

        public CameraPosition Position { get; }
    }

    public class PinClickedEventArgs : EventArgs
    {
        internal PinClickedEventArgs(Pin pin)
        {
            Pin = pin;
        }

        public Pin Pin { get; }
    }

    public class InfoWindowClickedEventArgs : EventArgs
    {
        internal InfoWindowClickedEventArgs(Pin pin)
        {
            Pin = pin;
        }

        public Pin Pin { get; }
    }

    public class Map : View
    {
        bool laidOut;

        public event EventHandler<CameraIdledEventArgs> CameraIdled;

        public event EventHandler<PinClickedEventArgs> PinClicked;

        public event EventHandler<InfoWindowClickedEventArgs> InfoWindowClicked;

        public MapType MapType { get; set; }

        public CameraUpdate InitialCameraUpdate { get; set; }

        public CameraPosition CameraPosition { get; private set; }

        public bool MyLocationEnabled { get; set; }

        public ObservableCollection<Pin> Pins { get; } = new ObservableCollection<Pin>();

        public ObservableCollection<Circle> Circles { get; } = new ObservableCollection<Circle>();

        public void MoveCamera(CameraUpdate cameraUpdate)
        {
            CameraPosition = cameraUpdate.Position;
            Device.BeginInvokeOnMainThread(() => CameraIdled?.Invoke(this, new CameraIdledEventArgs(cameraUpdate.Position)));
        }

        /// <summary>The phone stand-in's tap on a pin.</summary>
        public void SendPinClicked(Pin pin)
        {
            PinClicked?.Invoke(this, new PinClickedEventArgs(pin));
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (!laidOut && InitialCameraUpdate != null)
            {
                laidOut = true;
                MoveCamera(InitialCameraUpdate);
            }
        }
    }
}
