/*
 * A modal page that dismisses itself once internet access is back. It closes either when a
 * connectivity change reports internet or when the return command finds the current state online.
 * It subscribes on construction and unsubscribes before popping.
 */
using System.Windows.Input;
using Jalnorio;
using Jalnorio.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalnorio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoInternetPage : ContentPage
    {
        public ICommand ReturnCommand { get; set; }

        public NoInternetPage()
        {
            InitializeComponent();
            BindingContext = this;
            ReturnCommand = new Command(() => {
                // Passing None leaves the check to the live Connectivity.NetworkAccess value
                // alone.
                TryClose(NetworkAccess.None);
            });
            // The bindings were set up in InitializeComponent before the command existed, so they
            // must be told to re-read it.
            OnPropertyChanged(nameof(ReturnCommand));

            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
        }

        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            TryClose(e.NetworkAccess);
        }

        public void TryClose(NetworkAccess networkAccess)
        {
            if (networkAccess == NetworkAccess.Internet || Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                // A closed page no longer listens, so a later change does not reach it.
                Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
                Navigation.PopModalAsync();
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true swallows the hardware back button, so the page can't be dismissed
            // while offline.
            return true;
        }
    }
}
