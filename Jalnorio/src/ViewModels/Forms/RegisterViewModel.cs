using System.Threading.Tasks;
using System.Windows.Input;
using MvvmHelpers.Commands;
using Jalnorio.Views.Forms;
using Xamarin.Forms;

namespace Jalnorio.ViewModels.Forms
{
    /// <summary>
    /// Registers a courier account; the new courier is signed in at once.
    /// </summary>
    public class RegisterViewModel : ViewModelBase
    {
        private string email;
        private string password;

        public RegisterViewModel()
        {
            RegisterCommand = new AsyncCommand(Register);
            GoLoginCommand = new AsyncCommand(() => Application.Current.MainPage.Navigation.PopModalAsync());
        }

        public ICommand RegisterCommand { get; }

        public ICommand GoLoginCommand { get; }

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

        public bool CanRegister => !string.IsNullOrEmpty(Email) && !string.IsNullOrEmpty(Password);

        private async Task Register()
        {
            var response = await API.RegisterAsync(Email, Password);
            if (response.Error)
            {
                ShowToast(response.Status);
                return;
            }
            Application.Current.MainPage = new LoginPage(Email, Password);
        }
    }
}
