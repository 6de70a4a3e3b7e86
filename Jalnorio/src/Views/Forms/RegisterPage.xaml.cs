/*
 * Registration page code-behind: it binds a new view model, closes itself as a modal on back
 * press, and on the register button runs the register command or shows a toast.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Jalnorio.ViewModels.Forms;

namespace Jalnorio.Views.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterPage : ContentPage
    {
        readonly RegisterViewModel _viewModel;

        public RegisterPage()
        {
            InitializeComponent();

            // The field holds the same instance as the binding context, so the click handler reads
            // the state the form edits.
            BindingContext = _viewModel = new RegisterViewModel();
        }

        protected override bool OnBackButtonPressed()
        {
            Navigation.PopModalAsync();
            // Returning true marks the back press handled, so only the unawaited modal pop
            // navigates.
            return true;
        }

        void Register_Clicked(object sender, EventArgs e)
        {
            if (_viewModel.CanRegister)
            {
                _viewModel.RegisterCommand.Execute(null);
            }
            else
            {
                _viewModel.ShowToast("Zadejte Email a stejná hesla");
            }
        }
    }
}
