using DataLib;
using DataLib.Models;
using Jalnorio.ViewModels.Shopping;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalnorio.Views.Shopping
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompletedView : ContentView
    {
        private readonly CompletedViewModel _viewModel;

        public CompletedView()
        {
            InitializeComponent();

            // Pull-to-refresh in the XAML runs this view model's DataRefreshCommand and shows its
            // IsBusy state.
            BindingContext = _viewModel = new CompletedViewModel();
        }
    }
}
