using System.Threading.Tasks;
using System.Windows.Input;
using FormsToolkit;
using MvvmHelpers.Commands;
using Jalnorio.ServiceMessages;
using Jalnorio.Views.Dashboard;
using Jalnorio.Views.Forms;
using Xamarin.Forms;

namespace Jalnorio.ViewModels.Forms
{
    /// <summary>
    /// Signs the courier in. The buttons follow the connection state, which is asked for at once.
    /// </summary>
    public class LoginViewModel : ViewModelBase
    {
        private string email;
        private string password;
        private bool buttonsEnabled = true;

        public LoginViewModel(INavigation navigation)
        {
            Navigation = navigation;
            LoginCommand = new AsyncCommand(Login);
            OpenRegisterCommand = new AsyncCommand(() => Navigation.PushModalAsync(new RegisterPage()));

            MessagingService.Current.Subscribe<ConnectionStateMessage>("internetConnection", (IMessagingService service, ConnectionStateMessage state) =>
            {
                ButtonsEnabled = state.HasInternetConnection;
            });
            MessagingService.Current.SendMessage("updateInternetConnection");
        }

        public INavigation Navigation { get; }

        public ICommand LoginCommand { get; }

        public ICommand OpenRegisterCommand { get; }

        public string Email
        {
            get => email;
            set => SetProperty(ref email, value);
        }

        public string Password
        {
            get => password;
            set => SetProperty(ref password, value);
        }

        public bool ButtonsEnabled
        {
            get => buttonsEnabled;
            set => SetProperty(ref buttonsEnabled, value);
        }

        private async Task Login()
        {
            IsBusy = true;
            bool success = await API.TryLogin(Email, Password);
            IsBusy = false;
            if (success)
            {
                Application.Current.MainPage = new NavigationPage(new DashboardPage());
            }
            else
            {
                ShowToast("Přihlášení se nezdařilo, zkontrolujte e-mail a heslo");
            }
        }
    }
}
