using DataLib.Models;
using Xamarin.Forms;

namespace Jalnorio.Controls
{
    /// <summary>
    /// Earnings (zero or more) get PositiveTrans, payouts (below zero) NegativeTrans.
    /// </summary>
    public class TransactionDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate PositiveTrans { get; set; }

        public DataTemplate NegativeTrans { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return ((Transaction)item).Value >= 0 ? PositiveTrans : NegativeTrans;
        }
    }
}
