/*
 * Drives the page that closes one order. Address, customer name and price limit come straight from
 * the SList, and CompleteCommand sends the entered price and PIN to the server.
 */
using DataLib.Models;
using DataLib.Services;
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;
using FormsToolkit;

namespace Jalnorio.ViewModels.Shopping
{
    /// <summary>
    /// Completes an order using the paid price, the customer PIN and the item prices
    /// that ProcessViewModel stores in app properties under the list id.
    /// </summary>
    public class GoodsReturnViewModel : ViewModelBase
    {
        /// <summary>
        /// Used to close the modal page after a successful completion.
        /// </summary>
        public INavigation Navigation { get; }
        public SList List { get; }

        public double? PriceTotal { get; set; }
        public string Pin { get; set; }

        public string Address => List.Address;

        public string FullName => List.CustomerName;

        /// <summary>
        /// Exposed for binding. CompleteOrder does not compare PriceTotal against it.
        /// </summary>
        public double MaxAllowedPrice => List.TotalPrice;

        public ICommand CompleteCommand { get; set; }

        public GoodsReturnViewModel(INavigation navigation, SList list)
        {
            CompleteCommand = new Command(CompleteOrder);
            Navigation = navigation;
            List = list;
        }

        private async void CompleteOrder()
        {
            try
            {
                // IsBusy is raised before validation and cleared in the outer finally, which also
                // runs on the early return below.
                IsBusy = true;

                // A missing or NaN price stops here with a toast. Pin is not checked locally and
                // is passed on as entered.
                if(!PriceTotal.HasValue || double.IsNaN(PriceTotal.Value))
                {
                    ShowToast("Vyplňte cenu nákupu a PIN", 3);
                    return;
                }

                // If no prices were stored for this list, null is sent.
                Application.Current.Properties.TryGetValue(List.Id.ToString(), out object pricesJson);

                // Failures from the call land in the inner catch, which toasts the exception text
                // and keeps the page open. This includes an InvalidCastException when the stored
                // value is not a string.
                try { 
                    var response = await API.CompleteRequestAsync(List.Id, PriceTotal.Value, Pin, (string)pricesJson);

                    // On success the updatePendingLists message is sent and the modal page is
                    // closed without awaiting it. Otherwise the server status is toasted and the
                    // page stays open.
                    if (response.Success)
                    {
                        ShowToast("Nákup dokončen");
                        MessagingService.Current.SendMessage("updatePendingLists");
                        Navigation.PopModalAsync();
                    }
                    else
                    {
                        ShowToast(response.Status);
                    }
                }
                catch(Exception ex)
                {
                    ShowToast("Nákup se nepodařilo dokončit - " + ex.Message);
                }
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
