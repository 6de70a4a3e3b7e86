using DataLib.Models;
using Jalnorio.ViewModels.Shopping;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalnorio.Views.Shopping
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProcessPage : ContentPage
    {
        public ProcessPage(SList list)
        {
            InitializeComponent();
            BindingContext = new ProcessViewModel(Navigation, list);
        }
    }
}
