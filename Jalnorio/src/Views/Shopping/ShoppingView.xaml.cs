/*
 * Code-behind for a Xamarin.Forms content view whose layout is defined in XAML and compiled at
 * build time.
 */
using FormsToolkit;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Jalnorio.Views.Shopping
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShoppingView : ContentView
    {
        public ShoppingView()
        {
            // Builds the element tree declared in the XAML, and named elements stay null until
            // this call has run.
            InitializeComponent();
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
        }

        private void TabView_SelectionChanged(object sender, Xamarin.CommunityToolkit.UI.Views.TabSelectionChangedEventArgs e)
        {
        }
    }
}
