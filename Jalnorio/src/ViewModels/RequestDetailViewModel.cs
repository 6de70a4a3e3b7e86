/*
 * Holds one request and a one-time copy of its items in an observable collection. Later changes to
 * request.ItemList are therefore not reflected.
 */
using System.Collections.ObjectModel;
using DataLib.Models;
using Xamarin.Essentials;

namespace Jalnorio.ViewModels
{
    class RequestDetailViewModel : ViewModelBase
    {
        public ObservableCollection<Item> Items { get; set; }
        public SList Request { get; }

        public RequestDetailViewModel(SList request)
        {
            Request = request;
            Items = new ObservableCollection<Item>(request.ItemList);
        }
    }
}
