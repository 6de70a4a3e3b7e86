/*
 * Binds the pending shopping view to its own view model and refreshes that model when an update
 * message arrives.
 */
using System;
using FormsToolkit;
using Jalnorio.ViewModels.Shopping;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalnorio.Views.Shopping
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PendingView : ContentView
    {
        private readonly PendingViewModel _viewModel;
        public PendingView()
        {
            InitializeComponent();
            BindingContext = _viewModel = new PendingViewModel(Navigation);
            // Each "updatePendingLists" message re-runs the view model's RefreshCommand with no
            // parameter.
            MessagingService.Current.Subscribe<IMessagingService>("updatePendingLists", service =>
            {
                _viewModel.RefreshCommand.Execute(null);
            });
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Puts the view's own view model back after any context change, so a context set from
            // outside does not replace it.
            BindingContext = _viewModel;
        }
    }
}
