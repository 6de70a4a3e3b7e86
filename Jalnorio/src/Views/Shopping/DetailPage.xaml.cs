/*
 * Shows one shopping request and lets the user accept it, either with a button or by completing a
 * slide gesture. Both routes lead to the same confirmation dialog. If the user confirms, the page
 * asks ApiService to take the request by the view model's id, redirects the app to shopping,
 * reports the result and closes the modal page.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Jalnorio.ViewModels;
using DataLib.Models;
using DataLib.Services;

namespace Jalnorio.Views.Shopping
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailPage : ContentPage
    {
        private readonly DetailViewModel _viewModel;
        public DetailPage(SList item)
        {
            InitializeComponent();

            // The view model is also kept in a field so AcceptDialog can read the request id
            // later.
            BindingContext = _viewModel = new DetailViewModel(item);
        }

        private void AcceptOrder(object sender, EventArgs e)
        {
            AcceptDialog();
        }

        private async void AcceptDialog()
        {

            var answer = await DisplayAlert("Přijmout nákup?", "Chcete závazně přijmout tento nákup?", "Ano", "Ne, zavřít");
            if (answer)
            {
                var apiService = DependencyService.Get<ApiService>();
                // IsBusy covers only the network call and is cleared before any dialog is shown.
                IsBusy = true;
                var success = await apiService.TakeRequest(_viewModel.GetId());
                string message;
                if (success)
                {
                    message = "Přijali jste nákup";
                }
                else
                {
                    message = "Nákup se nepodařilo přijmout";
                }
                IsBusy = false;
                (Application.Current as App).RedirectToShopping(true);
                await DisplayAlert($"Nákup č. {_viewModel.GetId()}", message, "ok");
                await Navigation.PopModalAsync();
            }
        }

        private void Handle_SlideCompleted(object sender, EventArgs e)
        {
            AcceptDialog();
            
        }
    }
}
