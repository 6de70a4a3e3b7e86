/*
 * Backs the contractor's list of pending orders. Per-order commands receive the SList as their
 * parameter. UpdateList reloads the orders from the server. The other commands open the camera,
 * process and goods-return pages, launch map navigation, or send a templated SMS. A subscription
 * made in the constructor clears the list when the internet connection drops and reloads it when
 * the connection returns. Each action ignores a null parameter and reports problems through
 * toasts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DataLib.Models;
using DataLib.Services;
using MvvmHelpers;
using Xamarin.Forms;
using FormsToolkit;
using Jalnorio.ServiceMessages;
using System.Collections.Specialized;
using DataLib.Responses;
using Jalnorio.Views.Shopping;

namespace Jalnorio.ViewModels.Shopping
{
    public class PendingViewModel : ViewModelBase
    {
        public ObservableRangeCollection<SList> Items { get; set; }

        public ObservableRangeCollection<SMSTemplate> SMSTemplates { get; set; }

        public ICommand RefreshCommand { get; set; }

        public ICommand LaunchNavigation { get; set; }

        public ICommand SendMessage { get; set; }

        public ICommand GoShopping { get; set; }

        public ICommand ReturnGoods { get; set; }

        public ICommand LaunchCamera { get; set; }

        public INavigation Navigation { get; }

        public PendingViewModel(INavigation navigation)
        {
            Items = new ObservableRangeCollection<SList>();
            SMSTemplates = new ObservableRangeCollection<SMSTemplate>();
            RefreshCommand = new Command(UpdateList);
            LaunchNavigation = new Command(LaunchNavi);
            SendMessage = new Command((o) => SendSMS(o));
            GoShopping = new Command(OpenProcess);
            ReturnGoods = new Command(OpenReturn);
            LaunchCamera = new Command((o) => OpenCamera(o));

            Navigation = navigation;

            // On a lost connection the list is cleared and a toast is shown. On a restored
            // connection a toast is shown and the list is fully reloaded through RefreshCommand.
            MessagingService.Current.Subscribe<ConnectionStateMessage>("internetConnection", (IMessagingService mservice, ConnectionStateMessage state) =>
            {
                if (!state.HasInternetConnection)
                {
                    Items.Clear();
                    ShowToast("Připojení k Internetu bylo přerušeno");
                    return;
                }
                ShowToast("Připojení k Internetu bylo obnoveno");
                RefreshCommand.Execute(null);
            });
        }

        /// <summary>
        /// The camera and process pages are pushed modally with the selected list. The parameter is
        /// cast directly, so it must be an SList.
        /// </summary>
        private async void OpenCamera(object o)
        {
            if (o == null) { return; }

            SList list = (SList)o;

            await Navigation.PushModalAsync(new CameraPage(list));
        }

        /// <summary>
        /// The current list state is fetched from the server first, because the return page opens
        /// only in STATE_BEFORERETURN. Any other state gets an explanatory toast instead.
        /// </summary>
        private async void OpenReturn(object obj)
        {
            if (obj == null) { return; }
            try
            {
                SList list = (SList)obj;

                StateResponse response = await API.GetListStateAsync(list.Id);

                if (response.Error)
                {
                    ShowToast(response.Status);
                    return;
                }

                // State is turned into text and parsed as an int before it is compared with the
                // enum value. Text that is not an integer makes int.Parse throw, and the catch
                // turns that into a generic toast.
                if (int.Parse(response.State.ToString()) == (int)ApiService.ListState.STATE_BEFORERETURN)
                {
                    await Navigation.PushModalAsync(new GoodsReturnPage(list));
                }
                else
                {
                    ShowToast("Nejprve potvrďte, že jste nakoupili zboží.");
                }
            }
            catch (Exception ex)
            {
                ShowToast("Něco se nepovedlo.");
            }
        }

        private async void OpenProcess(object obj)
        {
            if (obj == null) { return; }

            SList list = (SList)obj;

            await Navigation.PushModalAsync(new ProcessPage(list));
        }

        /// <summary>
        /// Get SMS templates from server and display actionsheet to choose one
        /// </summary>
        private async void SendSMS(object obj)
        {
            if (obj == null) { return; }

            SList list = (SList)obj;

            SMSResponse response = await API.GetSMSTemplates();

            // An error response ends the action without any toast.
            if (response.Error)
            {
                return;
            }

            SMSTemplates.ReplaceRange(response.Items);

            string[] templates = SMSTemplates.Select(c => c.Text).ToArray();

            // The action sheet lists the template texts. Tapping the cancel button returns its own
            // caption, which is handled the same as an empty choice.
            string selected = await Xamarin.Forms.Application.Current.MainPage.DisplayActionSheet("Vyberte tvar SMS", "Zavřít", null, templates);

            if (string.IsNullOrEmpty(selected) || selected == "Zavřít")
            {
                return;
            }

            // The chosen text is mapped back to its template id. This lookup requires exactly one
            // template with that text.
            int templateId = SMSTemplates.Where(c => c.Text == selected).Single().Id;

            CompleteResponse sendResponse = await API.SendMessageAsync(list.Id, templateId);

            // Success requires both no error flag and a true Success flag.
            if (!sendResponse.Error && sendResponse.Success)
            {
                ShowToast("Zákazníkovi byla odeslána SMS");
            }
            else
            {
                ShowToast("Nepodařilo se odeslat SMS");
            }

        }

        private async void LaunchNavi(object o)
        {
            if (o == null) { return; }
            try
            {
                // The map opens in driving mode. A missing location or a failed map launch is
                // caught and reported with a toast.
                SList list = o as SList;
                Xamarin.Essentials.Location location = list.GetLocation();

                Xamarin.Essentials.MapLaunchOptions options = new Xamarin.Essentials.MapLaunchOptions
                {
                    NavigationMode = Xamarin.Essentials.NavigationMode.Driving,
                    Name = "Zákazník"
                };

                await Xamarin.Essentials.Map.OpenAsync(location, options);
            }
            catch (Exception ex)
            {
                ShowToast("Nepodařilo se otevřít navigaci");
            }
        }

        async void UpdateList()
        {
            try
            {
                IsBusy = true;
                // If the request throws, Clear never runs and the previous orders stay. Otherwise
                // the new orders replace the old ones with a single range notification.
                SList[] requests = await API.GetContractorRequests();
                Items.Clear();
                List<SList> list = new List<SList>();
                foreach (SList l in requests)
                {
                    list.Add(l);
                }
                Items.AddRange(list, System.Collections.Specialized.NotifyCollectionChangedAction.Add);
            }
            catch (Exception ex)
            {
                ShowToast(ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
