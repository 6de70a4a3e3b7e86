/*
 * Shows a start-up page whose appearing handler awaits a key check from its view model. On success
 * the app's root becomes a navigation page holding the dashboard, and otherwise a login page is
 * pushed onto this page's navigation stack.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Jalnorio.ViewModels;
using Jalnorio.Views.Dashboard;
using Jalnorio.Views.Forms;

namespace Jalnorio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingPage : ContentPage
    {
        private readonly LoadingViewModel _viewModel;
        public LoadingPage()
        {
            InitializeComponent();
            BindingContext = _viewModel = new LoadingViewModel();
        }

        async void ContentPage_Appearing(System.Object sender, System.EventArgs e)
        {
            if(await _viewModel.CheckKey())
            {
                // Replacing MainPage instead of pushing discards this page, so back navigation
                // cannot return to it.
                Application.Current.MainPage =  new NavigationPage(new DashboardPage());
            }
            else
            {
                await Navigation.PushAsync(new LoginPage());
            }
            
        }
    }
}
