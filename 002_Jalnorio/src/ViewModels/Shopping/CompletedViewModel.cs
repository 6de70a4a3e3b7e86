using DataLib.Models;
using DataLib.Services;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace Jalnorio.ViewModels.Shopping
{
    public class CompletedViewModel : ViewModelBase
    {
        /// <summary>
        /// A public field, not a property, with no change notification.
        /// </summary>
        public ObservableCollection<SList> Items = new ObservableCollection<SList>();


        public ICommand DataRefreshCommand { get; set; }

        public CompletedViewModel()
        {
            DataRefreshCommand = new Command(DataRefresh);
        }

        public async void DataRefresh()
        {
            try
            {
                var lists = await API.GetCompletedRequests();
                Items.Clear();
                // This assigns a new collection object, so bindings attached to the old instance
                // stay on the cleared collection.
                Items = new ObservableCollection<SList>(lists);
            }
            catch
            {
                ShowToast("Nepodařilo se stáhnout data");
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
