/*
 * Pairs one ordered Item with the count and unit price actually bought, and computes the real
 * total from them.
 */
using DataLib.Models;
using MvvmHelpers;
using Xamarin.Forms;

namespace Jalnorio.ViewModels.Shopping
{
    public class ItemViewModel : ViewModelBase
    {
        public Item ItemObject { get; set; }

        double? realCount = null;

        /// <summary>
        /// Until a real count is set, the getter returns the ordered Count, so it never returns
        /// null. Setting null restores that fallback.
        /// </summary>
        public double? RealCount { 
            get => realCount == null ? Count : realCount; 
            set => SetProperty(ref realCount, value); 
        }

        public double? RealUnitPrice {
            get => realUnitPrice;
            set => SetProperty(ref realUnitPrice, value);
        }

        public double? RealTotal {
            get => realTotal;
            set => SetProperty(ref realTotal, value);
        }

        public double Count => ItemObject.Count;

        public string Name => ItemObject.Name;

        public string Note => ItemObject.Note;

        public string Unit => ItemObject.Unit;

        public double MaxPrice => ItemObject.MaxPrice;

        public string UnitPriceWord => ItemObject.UnitPriceWord;

        public string UnitWord => ItemObject.UnitWord;

        public ItemViewModel(Item item)
        {
            ItemObject = item;
        }

        double? realUnitPrice = null;

        /// <summary>
        /// Starts at 0, while realUnitPrice starts at null, so an untouched item reads as a zero
        /// total.
        /// </summary>
        double? realTotal = 0;

        /// <summary>
        /// Missing or NaN inputs are stored back as 0 before multiplying. Example: Count 3 with no
        /// real count and a unit price of 12.5 gives RealTotal 37.5. A NaN unit price becomes 0 and
        /// gives 0.
        /// </summary>
        public void UpdateRealTotalPrice()
        {
            if(RealCount == null || double.IsNaN(RealCount.Value))
            {
                RealCount = 0;
            }
            if(RealUnitPrice == null || double.IsNaN(RealUnitPrice.Value))
            {
                RealUnitPrice = 0;
            }
            RealTotal = RealCount * RealUnitPrice;
        }
    }
}
