/*
 * Sets up the app at startup. It creates a Temp folder under the documents directory, builds a
 * single ApiService, restores that service's key from secure storage and registers the service for
 * dependency lookup, then shows a LoadingPage inside a NavigationPage. Connectivity changes and
 * "updateInternetConnection" messages both broadcast the current internet state. Losing internet
 * pushes a NoInternetPage modal unless one is already on top. A one-shot flag lets other code ask
 * for a redirect to shopping, and reading the flag clears it.
 */
using DataLib.Models;
using DataLib.Services;
using FormsToolkit;
using System;
using System.IO;
using System.Threading.Tasks;
using Jalnorio.ServiceMessages;
using Jalnorio.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Jalnorio
{
    public partial class App : Application
    {
        private readonly ApiService apiService;
        /// <summary>
        /// Set by one RedirectToShopping overload and used up by the other.
        /// </summary>
        private bool shoppingRedirect;
        public NavigationPage NavPage { get; private set; }
        public static object ParentWindow { get; set; }
        public NetworkAccess LastNetState { get; set; }

        public void RedirectToShopping(bool redirect)
        {
            this.shoppingRedirect = redirect;
        }

        /// <summary>
        /// Returns the flag and resets it, so a second call returns false until the flag is set
        /// again.
        /// </summary>
        public bool RedirectToShopping()
        {
            var res = this.shoppingRedirect;
            this.shoppingRedirect = false;
            return res;
        }

        public App()
        {
            InitializeComponent();

            string folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Temp");
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            apiService = new ApiService();
            // The key JSON is saved under "apikey", the same key that InitApi reads back on a
            // later launch.
            apiService.OnSaveKey += (json) => { SaveStorageValue("apikey", json); };
            // InitApi is async void and awaits secure storage, so the constructor can go on to
            // registration and set MainPage before the key is restored.
            InitApi();

            Xamarin.Forms.DependencyService.RegisterSingleton<ApiService>(apiService);

            FormsToolkit.MessagingService.Current.Subscribe<FormsToolkit.IMessagingService>("updateInternetConnection", (service) =>
            {
                SendConnectionState();
            });

            Connectivity.ConnectivityChanged += (object o, ConnectivityChangedEventArgs e) =>
            {
                SendConnectionState();
                // Only the topmost modal is checked; with two modals open, the page at index 1 is
                // the one inspected.
                int count = MainPage.Navigation.ModalStack.Count;
                Page page = null;
                if (count > 0)
                {
                    page = MainPage.Navigation.ModalStack[count - 1];
                }

                // Any state other than full Internet counts as offline, including
                // ConstrainedInternet and Local.
                if (e.NetworkAccess != NetworkAccess.Internet)
                {
                    if (!(page is NoInternetPage))
                    {
                        MainPage.Navigation.PushModalAsync(new NoInternetPage());
                    }
                }
            };

            MainPage = NavPage = new NavigationPage(new LoadingPage());
        }

        void SendConnectionState()
        {
            FormsToolkit.MessagingService.Current.SendMessage<ConnectionStateMessage>("internetConnection",
            new ConnectionStateMessage { HasInternetConnection = Connectivity.NetworkAccess == NetworkAccess.Internet });
        }

        /// <summary>
        /// Because this is async void, callers cannot await the write or see its failures.
        /// </summary>
        public async void SaveStorageValue(string key, string value)
        {
            await SecureStorage.SetAsync(key, value);
        }
        public async Task<string> GetStorageValue(string key)
        {
            return await SecureStorage.GetAsync(key);
        }

        async void InitApi()
        {
            var emptyKey = new ApiKey() { Key = "" };
            try
            {
                var json = await GetStorageValue("apikey");
                if (json != null)
                {
                    // The method returns early only when ImportKey accepts the JSON. A missing
                    // value, a rejected import or any exception all fall through to the empty key.
                    if (apiService.ImportKey(json))
                    {
                        return;
                    }
                }
            }
            catch (Exception)
            {
            }
            apiService.ApiKey = emptyKey;
        }

        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
