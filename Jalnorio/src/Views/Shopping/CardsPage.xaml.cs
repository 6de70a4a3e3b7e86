using System;
using Jalnorio.ViewModels.Shopping;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalnorio.Views.Shopping
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CardsPage : ContentPage
    {
        private readonly CardsViewModel _viewModel;

        public CardsPage()
        {
            InitializeComponent();

            BindingContext = _viewModel = new CardsViewModel();
        }

        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            _viewModel.UpdateCommand.Execute(null);
        }

        private async void CollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing SelectedItem below re-raises this event with an empty selection, which must
            // not open a page.
            if (e.CurrentSelection.Count == 0)
            {
                return;
            }

            // Selection is cleared afterwards so that tapping the same card again still fires this
            // event.
            await Navigation.PushModalAsync(new ImagePage(e.CurrentSelection[0] as DataLib.Models.Coupon));
            (sender as CollectionView).SelectedItem = null;
        }
    }
}
