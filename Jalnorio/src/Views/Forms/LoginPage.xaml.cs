/*
 * Shows a login screen bound to a LoginViewModel built over this page's Navigation; the second
 * constructor can also fill in credentials and start logging in at once.
 */
namespace Jalnorio.Views.Forms
{
    using Jalnorio.ViewModels.Forms;
    using Xamarin.Forms;

    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class LoginPage : Xamarin.Forms.ContentPage
    {

        private readonly LoginViewModel _viewModel;
        public LoginPage()
        {
            InitializeComponent();
            BindingContext = _viewModel = new LoginViewModel(Navigation);
        }

        public LoginPage(string Email, string Password)
        {
            InitializeComponent();
            BindingContext = _viewModel = new LoginViewModel(Navigation);
            // If either value is null or empty, nothing is filled in and no login starts.
            if (!string.IsNullOrEmpty(Email) && !string.IsNullOrEmpty(Password))
            {
                _viewModel.Email = Email;
                _viewModel.Password = Password;
                // The view model already holds Email and Password here, so the command runs with
                // them.
                _viewModel.LoginCommand.Execute(null);
            }
        }
    }
}
