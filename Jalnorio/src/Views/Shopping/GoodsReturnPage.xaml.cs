using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DataLib.Models;
using Jalnorio.ViewModels.Shopping;

namespace Jalnorio.Views.Shopping
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GoodsReturnPage : ContentPage
    {
        // ViewModel
        private readonly GoodsReturnViewModel _viewModel;

        /// <summary>
        /// Vytvoří novou instanci stránky.
        /// </summary>
        /// <param name="list">Přebíraný nákup.</param>
        public GoodsReturnPage(SList list)
        {
            // Inicializace komponent
            InitializeComponent();

            // Vytvoření modelu pohledu
            BindingContext = _viewModel = new GoodsReturnViewModel(Navigation, list);
        }

        /// <summary>
        /// Událost je volána při načtení stránky.
        /// </summary>
        protected override void OnAppearing()
        {
            // Základní událost
            base.OnAppearing();

            // Fokus do políčka
            priceEntry.Focus();
        }

        /// <summary>
        /// Událost je vyvolána při změně ceny.
        /// </summary>
        private void Price_Changed(object sender, TextChangedEventArgs e)
        {
            // Je-li číslo validní - předání do View modelu
            if (double.TryParse(e.NewTextValue, out double result))
                _viewModel.PriceTotal = result;

            // V opačném případě je číslo nevalidní
            else _viewModel.ShowToast("neplatné číslo");
        }
    }
}
