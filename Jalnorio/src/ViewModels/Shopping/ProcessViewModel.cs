using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DataLib.Models;
using DataLib.Services;
using FormsToolkit;
using MvvmHelpers.Commands;
using Newtonsoft.Json;
using Jalnorio.Views.Shopping;
using Xamarin.Forms;

namespace Jalnorio.ViewModels.Shopping
{
    /// <summary>
    /// The shopping of one order: the real count and unit price of each item give its total, and
    /// "bought" keeps the prices for the hand-over and moves the order to STATE_BEFORERETURN.
    /// </summary>
    public class ProcessViewModel : ViewModelBase
    {
        private readonly SList list;

        public ProcessViewModel(INavigation navigation, SList list)
        {
            Navigation = navigation;
            this.list = list;
            Items = list.ItemList.Select(item => new ItemViewModel(item)).ToList();
            foreach (ItemViewModel item in Items)
            {
                item.PropertyChanged += Item_PropertyChanged;
            }
            OpenCardsCommand = new AsyncCommand(() => Navigation.PushModalAsync(new CardsPage()));
            BoughtCommand = new AsyncCommand(Bought);
        }

        public INavigation Navigation { get; }

        public List<ItemViewModel> Items { get; }

        public double RealTotalPrice => Items.Sum(item => item.RealTotal ?? 0);

        public ICommand OpenCardsCommand { get; }

        public ICommand BoughtCommand { get; }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ItemViewModel.RealTotal))
            {
                OnPropertyChanged(nameof(RealTotalPrice));
            }
            else if (e.PropertyName == nameof(ItemViewModel.RealCount) || e.PropertyName == nameof(ItemViewModel.RealUnitPrice))
            {
                ((ItemViewModel)sender).UpdateRealTotalPrice();
            }
        }

        /// <summary>
        /// The prices go into Application.Properties under the list's id, where
        /// GoodsReturnViewModel reads them; an error keeps the page open.
        /// </summary>
        private async Task Bought()
        {
            ItemPriceInfo[] prices = Items.Select(item => new ItemPriceInfo(item.ItemObject.Id)
            {
                RealUnits = item.RealCount,
                RealUnitPrice = item.RealUnitPrice,
                RealTotal = item.RealTotal
            }).ToArray();
            Application.Current.Properties[list.Id.ToString()] = JsonConvert.SerializeObject(prices);

            var response = await API.SetStateAsync(list.Id, ApiService.ListState.STATE_BEFORERETURN);
            if (response.Error || !response.Success)
            {
                ShowToast(response.Status);
                return;
            }
            MessagingService.Current.SendMessage("updatePendingLists");
            await Navigation.PopModalAsync();
        }
    }
}
