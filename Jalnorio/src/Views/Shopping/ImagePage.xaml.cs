/*
 * Shows one coupon on a page titled with its shop name, exposing the coupon's full URI as Source
 * for binding.
 */
using DataLib.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalnorio.Views.Shopping
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImagePage : ContentPage
    {
        public string Source { get; set; }
        public ImagePage(Coupon coupon)
        {
            InitializeComponent();

            Title = coupon.ShopName;
            Source = coupon.FullUri;
            // Source raises no change notification, so it must be set before the page becomes its
            // own binding context.
            BindingContext = this;
        }
    }
}
