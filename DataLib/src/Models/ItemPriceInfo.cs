/*
 * Actual units, unit price and total for one item id; CompleteRequestAsync sends an array of these
 * as JSON.
 */
namespace DataLib.Models
{
    public class ItemPriceInfo
    {
        public int ItemId { get; set; }
        public double? RealUnits { get; set; }
        public double? RealUnitPrice { get; set; }
        public double? RealTotal { get; set; }

        public ItemPriceInfo(int itemId)
        {
            this.ItemId = itemId;
        }
    }
}
