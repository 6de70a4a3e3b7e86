using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DataLib.Models;
using MvvmHelpers;
using MvvmHelpers.Commands;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.GoogleMaps.Clustering;

namespace Jalnorio.ViewModels.Home
{
    /// <summary>
    /// The open orders within SearchDistance metres of the map's centre, listed nearest first and
    /// pinned with the order as the pin's Tag.
    /// </summary>
    public class MapViewModel : ViewModelBase
    {
        private const string LastLocationKey = "lastLocation";
        private readonly ClusteredMap map;
        private int searchDistance;
        private SList selectedList;

        public MapViewModel(ClusteredMap map, int searchDistance)
        {
            this.map = map;
            this.searchDistance = searchDistance;
            Lists = new ObservableRangeCollection<SList>();
            FindMeCommand = new AsyncCommand(FindMe);
            RefreshCommand = new AsyncCommand(Refresh);
        }

        public ObservableRangeCollection<SList> Lists { get; }

        public ICommand FindMeCommand { get; }

        public ICommand RefreshCommand { get; }

        public Location MapCenter { get; private set; }

        public SList SelectedList
        {
            get => selectedList;
            set => SetProperty(ref selectedList, value);
        }

        public int SearchDistance
        {
            get => searchDistance;
            set => SetProperty(ref searchDistance, value);
        }

        public void SetCenter(Location center)
        {
            MapCenter = center;
        }

        public void EnableMyLocation()
        {
            map.MyLocationEnabled = true;
        }

        public void UpdateRadius()
        {
            if (MapCenter == null) return;
            map.Circles.Clear();
            map.Circles.Add(new Circle
            {
                Center = new Position(MapCenter.Latitude, MapCenter.Longitude),
                Radius = Distance.FromMeters(SearchDistance)
            });
        }

        public Task SaveLastLocation(Location location)
        {
            return SecureStorage.SetAsync(LastLocationKey, JsonConvert.SerializeObject(location));
        }

        /// <summary>
        /// Moves the camera to the phone's location, else to the last saved centre; the map's
        /// camera idle then sets the centre.
        /// </summary>
        private async Task FindMe()
        {
            Location location = await Geolocation.GetLastKnownLocationAsync() ?? await Geolocation.GetLocationAsync();
            if (location == null)
            {
                string saved = await SecureStorage.GetAsync(LastLocationKey);
                if (saved == null) return;
                location = JsonConvert.DeserializeObject<Location>(saved);
            }
            map.MoveCamera(CameraUpdateFactory.NewPositionZoom(new Position(location.Latitude, location.Longitude), 13));
        }

        private async Task Refresh()
        {
            if (MapCenter == null) return;
            Location center = MapCenter;
            SList[] lists = await API.GetRequestsInDistance(center.Latitude, center.Longitude, SearchDistance);

            map.Pins.Clear();
            foreach (SList list in lists)
            {
                Location location = list.GetLocation();
                list.Distance = Location.CalculateDistance(center, location, DistanceUnits.Kilometers);
                map.Pins.Add(new Pin { Label = list.Address, Position = new Position(location.Latitude, location.Longitude), Tag = list });
            }
            Lists.ReplaceRange(lists.OrderBy(l => l.Distance));
        }
    }
}
