/*
 * When RefreshCommand runs, loads the request lists from the ApiService registered with
 * DependencyService, then clears IsRefreshing.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using DataLib.Models;
using DataLib.Services;
using Xamarin.Essentials;

namespace Jalnorio.ViewModels
{
    class RequestsListViewModel : ViewModelBase
    {
        public ObservableCollection<SList> Items { get; set; }

        public Command RefreshCommand { get; set; }

        bool isRefreshing = false;

        public bool IsRefreshing
        {
            get => isRefreshing;
            set
            {
                isRefreshing = value;
                OnPropertyChanged("IsRefreshing");
            }
        }

        public RequestsListViewModel()
        {
            Items = new ObservableCollection<SList>();
            RefreshCommand = new Command(UpdateList);
        }

        private async void UpdateList()
        {
            var requests = await DependencyService.Get<ApiService>().GetRequests();
            // Old items are cleared only when at least one request arrives, so an empty answer
            // keeps the previous list. New items are then added one at a time, and each addition
            // raises its own change.
            if (requests.Length >= 1)
            {
                Items.Clear();
            }
            foreach (SList list in requests)
            {
                Items.Add(list);
            }
            IsRefreshing = false;
        }
    }
}
