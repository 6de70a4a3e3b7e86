/*
 * Loads the coupon list through UpdateCommand and reports failures through ErrorMessage instead of
 * a toast.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmHelpers;
using MvvmHelpers.Commands;
using DataLib.Models;
using DataLib.Services;
using System;

namespace Jalnorio.ViewModels.Shopping
{
    public class CardsViewModel : ViewModelBase
    {
        public ObservableRangeCollection<Coupon> Items { get; set; }

        public ICommand UpdateCommand { get; set; }

        public CardsViewModel()
        {
            Items = new ObservableRangeCollection<Coupon>();
            UpdateCommand = new AsyncCommand(UpdateItems);
        }

        async Task UpdateItems()
        {
            try
            {
                var response = await API.GetCoupons();
                
                // On an error response the status becomes ErrorMessage and the current coupons
                // stay. On success ReplaceRange swaps the whole content. Any exception sets a
                // fixed message, and IsBusy is cleared in every case.
                if (response.Error)
                {
                    ErrorMessage = response.Status;
                    return;
                }
                Items.ReplaceRange(response.Items);
            }
            catch
            {
                ErrorMessage = "chyba";
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
