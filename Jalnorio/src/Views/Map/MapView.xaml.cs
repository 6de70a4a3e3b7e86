/*
 * Shows a clustered Google map with a list of shopping lists and keeps the map's view model in
 * step with camera moves and a radius slider. Tapping a pin, its info window or a list entry opens
 * that shopping list's detail page modally. The first camera idle triggers a locate-me step. Later
 * idles move the search center, recompute the radius, refresh the data and store the position.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.GoogleMaps.Clustering;
using DataLib.Models;
using System;
using System.Linq;
using Jalnorio.ViewModels.Home;
using Jalnorio.ViewModels.Shopping;
using Jalnorio.Views.Shopping;
using Xamarin.Forms.Xaml;

namespace Jalnorio.Views.Map
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapView : ContentView
    {
        private bool firstAppear = true;
        public readonly MapViewModel _viewModel;
        /// <summary>
        /// Lets the first camera-idle event run the locate-me command instead of treating the map's
        /// starting position as a user move.
        /// </summary>
        bool firstInit = true;

        public MapView()
        {
            InitializeComponent();

            try
            {
                customMap.ClusterOptions.SetMinimumClusterSize(15);
                // The view model receives the map control itself, and its Lists collection then
                // feeds the shopping-list view.
                BindingContext = _viewModel = new MapViewModel(customMap, 2500);
                shoppinglists.ItemsSource = _viewModel.Lists;

                customMap.PinClicked += CustomMap_PinClicked;
                customMap.InfoWindowClicked += CustomMap_InfoWindowClicked;
            }
            catch (Exception ex)
            {
            }
        }

        private void CustomMap_InfoWindowClicked(object sender, InfoWindowClickedEventArgs e)
        {
            // Pins carry their shopping list in Tag, so pin taps and info-window taps lead to the
            // same detail page.
            OpenDetail(e.Pin.Tag as SList);
        }

        private void CustomMap_PinClicked(object sender, PinClickedEventArgs e)
        {
            OpenDetail(e.Pin.Tag as SList);
        }

        private async void Map_CameraIdled(object sender, CameraIdledEventArgs e)
        {
            if(firstInit)
            {
                _viewModel.FindMeCommand.Execute(null);
                firstInit = false;
                return;
            }

            var newPosition = new Location(e.Position.Target.Latitude, e.Position.Target.Longitude);

            // An exact match means the camera settled on the same center, for example after a tap
            // that did not pan, so no refresh or save happens.
            if (_viewModel.MapCenter != null && _viewModel.MapCenter.Latitude == newPosition.Latitude
                && _viewModel.MapCenter.Longitude == newPosition.Longitude)
            {
                return;
            }

            // Center and radius are updated before the refresh runs; saving the position is
            // awaited only after the refresh has been started.
            _viewModel.SetCenter(newPosition);
            _viewModel.UpdateRadius();
            _viewModel.RefreshCommand.Execute(false);

            await _viewModel.SaveLastLocation(newPosition);
        }



        /// <summary>
        /// Async void, so callers cannot await the permission checks or know when they finish.
        /// </summary>
        public async void InitMap()
        {
            if (firstAppear)
            {
                firstAppear = false;
            }

            // The when-in-use permission is checked first; "always" also counts, since either
            // grants location access. With neither, when-in-use is asked for.
            var locationAccess = (await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>()) == PermissionStatus.Granted;

            if (!locationAccess)
            {
                locationAccess = (await Permissions.CheckStatusAsync<Permissions.LocationAlways>()) == PermissionStatus.Granted;
            }

            if (!locationAccess)
            {
                locationAccess = (await Permissions.RequestAsync<Permissions.LocationWhenInUse>()) == PermissionStatus.Granted;
            }

            // Only with granted access is the user's location shown and the map moved to it;
            // otherwise the map stays where it is.
            if (locationAccess)
            {
                _viewModel.EnableMyLocation();
                _viewModel.FindMeCommand.Execute(false);
            }
        }

        private void Shoppinglists_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SList selectedList = null;

            // Only the first selected item is used, and items that are not SList are ignored.
            var selectedObject = e.CurrentSelection.FirstOrDefault();

            if(selectedObject is SList)
            {
                selectedList = selectedObject as SList;
            }

            if (selectedList != null)
            {
                // Clearing the selection afterwards lets the same list be tapped again, since
                // SelectionChanged fires only when the selection changes.
                OpenDetail(selectedList);
                (sender as CollectionView).SelectedItem = null;
            }
        }

        async void OpenDetail(SList list)
        {
            await Navigation.PushModalAsync(new DetailPage(list));
        }

        void Handle_SlideCompleted(object sender, System.EventArgs e)
        {
            // The slider changes only the radius, so the center is kept; the refresh gets null
            // here instead of the camera path's false.
            _viewModel?.UpdateRadius();
            _viewModel?.RefreshCommand.Execute(null);
        }
    }
}
