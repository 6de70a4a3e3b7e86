/*
 * Shows the profile area by binding a new AccountViewModel, starting both of its refresh commands
 * on construction, and clearing any list selection as soon as it is made.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Jalnorio.ViewModels;

namespace Jalnorio.Views.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileView : ContentView
    {
        private readonly AccountViewModel _viewModel;

        public ProfileView()
        {
            InitializeComponent();
            BindingContext = _viewModel = new AccountViewModel();
            // Both commands run once, with no parameter, as soon as the view is created.
            _viewModel.RefreshCommand.Execute(null);
            _viewModel.RefreshTransactions.Execute(null);
        }

        /// <summary>
        /// Resetting the selection leaves no row highlighted, so tapping the same row again raises
        /// the event again.
        /// </summary>
        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
        }
    }
}
