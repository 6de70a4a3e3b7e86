/*
 * Wraps one shopping list for a detail view and passes its totals, fee and item array straight
 * through from the SList.
 */
using DataLib.Models;
using DataLib.Services;
using Xamarin.Forms;
using Xamarin.CommunityToolkit;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.CommunityToolkit.UI.Views;
using Jalnorio.ViewModels;

namespace Jalnorio.ViewModels
{
    class DetailViewModel : ViewModelBase
    {
        SList shoppingList;

        public SList ShoppingList {
            get => shoppingList;
            set
            {
                shoppingList = value;
                OnPropertyChanged("ShoppingList");
            }
        }

        /// <summary>
        /// These pass-through properties raise no change notification of their own. Assigning
        /// ShoppingList announces only ShoppingList, so bindings to the totals update only when
        /// they re-read.
        /// </summary>
        public int TotalItems => ShoppingList.TotalItems;

        public double TotalPieces => ShoppingList.TotalPieces;

        public double TotalPrice => ShoppingList.TotalPrice;

        public double TotalWeight => ShoppingList.TotalWeight;

        public double Fee => ShoppingList.Fee;

        public Item[] Items
        {
            get => shoppingList.ItemList;
        }

        public DetailViewModel(SList sList)
        {
            ShoppingList = sList;

            // A null item array is replaced with an empty one, so Items never returns null for a
            // list passed in here.
            if(ShoppingList.ItemList == null)
            {
                ShoppingList.ItemList = new Item[0];
            }
        }

        public int GetId() {
            return ShoppingList.Id;
        }
    }
}
