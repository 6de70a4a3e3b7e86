/*
 * Holds the completed shopping lists for binding. The refresh command fetches them from the API
 * and swaps in a new collection. If the fetch fails, the old rows stay and a toast is shown.
 */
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
        private ObservableCollection<SList> items = new ObservableCollection<SList>();

        public ObservableCollection<SList> Items
        {
            get => items;
            set => SetProperty(ref items, value);
        }


        public ICommand DataRefreshCommand { get; set; }

        public CompletedViewModel()
        {
            DataRefreshCommand = new Command(DataRefresh);
        }

        /// <summary>
        /// Async void because it backs a plain Command, so every exception is caught here. IsBusy
        /// is reset whether the fetch succeeds or fails.
        /// </summary>
        public async void DataRefresh()
        {
            try
            {
                var lists = await API.GetCompletedRequests();
                Items.Clear();
                // This assigns a new collection object; the property's change notification moves
                // the bindings to it.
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
