/*
 * Code-behind for a Xamarin.Forms content view whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalnorio.Views.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransactionsView : ContentView
    {
        public TransactionsView()
        {
            // Named XAML elements exist only after this call.
            InitializeComponent();
        }
    }
}
