/*
 * Backs the account screen. It loads the user profile into label/value rows, loads the
 * transactions with their total, and offers logout, a website link and opening of a QR code image.
 * Each action is bound through a command created in the constructor. Both loaders reach the server
 * through the API property inherited from ViewModelBase. Both loaders report failures as toasts
 * and clear IsBusy in a finally block, but neither sets IsBusy itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Windows.Input;
using DataLib.Models;
using DataLib.Responses;
using FormsToolkit;
using MvvmHelpers;
using MvvmHelpers.Commands;
using Jalnorio.Interfaces;
using Jalnorio.Views.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Command = Xamarin.Forms.Command;

namespace Jalnorio.ViewModels
{
    /// <summary>
    /// One label/value row of the profile list. Text holds the label and Detail holds the value,
    /// which is null when the profile has no bank number.
    /// </summary>
    public class ProfileItemView
    {
        public string Text { get; set; }
        public string Detail { get; set; }
    }

    public class AccountViewModel : ViewModelBase
    {
        /// <summary>
        /// True after a successful transaction load that returned no items. A failed load leaves it
        /// unchanged.
        /// </summary>
        private bool showEmptyMessage;

        private double total = 0;
        /// <summary>
        /// Backing field of QRCodeSource. Because it is public, assigning it directly skips
        /// SetProperty and raises no change notification.
        /// </summary>
        public FileImageSource qrCodeSource;

        public AccountViewModel()
        {
            // The collections are created once here and are only cleared and refilled afterwards,
            // so bindings keep the same instances.
            Items = new ObservableRangeCollection<ProfileItemView>();
            Transactions = new ObservableRangeCollection<Transaction>();
            RefreshCommand = new Command(UpdateProfile);
            OpenWebCommand = new AsyncCommand(OpenWeb);
            ImageTappedCommand = new AsyncCommand(OpenImageWith);
            LogoutCommand = new Command(() => Logout());
            RefreshTransactions = new AsyncCommand(UpdateTransactions);
        }

        public ICommand RefreshCommand { get; set; }

        public ICommand ImageTappedCommand { get; set; }

        public ICommand LogoutCommand { get; set; }

        public ICommand OpenWebCommand { get; set; }
        
        public ICommand RefreshTransactions { get; set; }

        public bool ShowEmptyMessage
        {
            get => showEmptyMessage;
            set => SetProperty(ref showEmptyMessage, value);
        }

        public Profile Profile { get; private set; }

        public double Total
        {
            get => total;
            set => SetProperty(ref total, value);
        }

        public FileImageSource QRCodeSource
        {
            get => qrCodeSource;
            set => SetProperty(ref qrCodeSource, value);
        }
        
        public ObservableRangeCollection<Transaction> Transactions { get; set; }

        public ObservableRangeCollection<ProfileItemView> Items { get; set; }

        /// <summary>
        /// Deletes every value the app keeps in SecureStorage, then replaces the whole page stack
        /// with a fresh LoginPage.
        /// </summary>
        void Logout()
        {
            SecureStorage.RemoveAll();
            Application.Current.MainPage = new LoginPage();
        }

        private async Task OpenWeb()
        {
            await Launcher.TryOpenAsync("https://courier-shop.example/");
        }

        /// <summary>
        /// Requests write and read storage permission only when each is not already granted. If
        /// either is still refused, an alert is shown and nothing is copied.
        /// </summary>
        private async Task OpenImageWith()
        {
            PermissionStatus permWrite = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
            if (permWrite != PermissionStatus.Granted)
            {
                permWrite = await Permissions.RequestAsync<Permissions.StorageWrite>();
            }

            PermissionStatus permRead = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
            if (permRead != PermissionStatus.Granted)
            {
                permRead = await Permissions.RequestAsync<Permissions.StorageRead>();
            }

            if (permWrite != PermissionStatus.Granted || permRead != PermissionStatus.Granted)
            {
                Application.Current.MainPage.DisplayAlert("Chybí oprávnění", "Aplikace nemá oprávnění k souborům", "ok");
                return;
            }

            // The QR image file is copied under a fixed name into external storage, overwriting
            // any earlier copy, and the copy is then handed to IOpenWith as image/png.
            // QRCodeSource must already be set, because its File path is the source of the copy.
            string storagePath = DependencyService.Get<IDownloader>().GetExternalStoragePath();

            string qrFile = System.IO.Path.Combine(storagePath, "jalnorio_qr.png");

            System.IO.File.Copy(qrCodeSource.File, qrFile, true);

            // The copy is opened only if the launcher reports that file URIs can be opened;
            // otherwise the copied file stays in place without being shown.
            if (await Launcher.CanOpenAsync("file:///"))
            {
                DependencyService.Get<IOpenWith>().OpenUri(qrFile, "image/png");
            }
        }

        /// <summary>
        /// On an error response the status is toasted and the old transactions stay. On success the
        /// list is replaced, Total comes from the response, and the empty message shows only when
        /// zero items arrived.
        /// </summary>
        private async Task UpdateTransactions()
        {
            try
            {
                TransactionResponse response = await API.GetTransactionsAsync();
                if (response.Error)
                {
                    ShowToast(response.Status);
                    return;
                }
                Transactions.Clear();
                Transactions.AddRange(response.Items);
                Total = response.Total;
                ShowEmptyMessage = response.Items.Length == 0;
            }
            catch (Exception ex)
            {
                ShowToast(ex.Message);
            }
            finally
            {
                // Raised on every path, including errors and exceptions, so bindings re-read the
                // collection.
                OnPropertyChanged(nameof(Transactions));
                IsBusy = false;
            }
        }

        /// <summary>
        /// Async void because it is bound to a plain Command, so an exception is caught here and
        /// shown as a toast.
        /// </summary>
        private async void UpdateProfile()
        {
            try
            {
                ProfileResponse response = await API.GetProfileDataAsync();

                if (!response.Error)
                {
                    Profile = response.Profile;

                    Items.Clear();
                    List<ProfileItemView> items = new List<ProfileItemView>();

                    // Adds four fixed rows in order, built from Fullname, Email, BankNumber and
                    // Id. Only BankNumber tolerates null. A null Fullname or Email throws into the
                    // catch toast, and Items stays empty because it was already cleared.
                    items.Add(new ProfileItemView
                    {
                        Detail = Profile.Fullname.ToString(),
                        Text = "Jméno"
                    });

                    items.Add(new ProfileItemView
                    {
                        Detail = Profile.Email.ToString(),
                        Text = "E-mail"
                    });

                    items.Add(new ProfileItemView
                    {
                        Detail = Profile.BankNumber?.ToString(),
                        Text = "Bank. účet"
                    });

                    items.Add(new ProfileItemView
                    {
                        Detail = Profile.Id.ToString(),
                        Text = "ID účtu"
                    });

                    // The rows are built in a local list first and added with one range call, so
                    // the view gets a single Add notification instead of four.
                    Items.AddRange(items, NotifyCollectionChangedAction.Add);
                }
            }
            catch (Exception ex)
            {
                ShowToast(ex.Message);
            }
            finally
            {
                // Notifies even when the response failed or threw, so bindings re-read the previous
                // profile and the busy flag is always reset.
                OnPropertyChanged(nameof(Profile));
                IsBusy = false;
            }
        }
    }
}
