using FormsToolkit;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalnorio.Views.Dashboard
{
    /// <summary>
    /// The page after sign-in: the map, shopping and profile tabs.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardPage : ContentPage
    {
        private const int ShoppingTab = 1;
        private bool firstAppearing = true;

        public DashboardPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The map starts on the first appearing; every appearing reloads the pending orders, and
        /// an accepted order (App.RedirectToShopping) opens the shopping tab.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (firstAppearing)
            {
                firstAppearing = false;
                mapView.InitMap();
            }
            MessagingService.Current.SendMessage("updatePendingLists");
            if (((App)Application.Current).RedirectToShopping())
            {
                tabView.SelectedIndex = ShoppingTab;
            }
        }
    }
}
