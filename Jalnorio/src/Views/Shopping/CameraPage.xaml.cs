/*
 * Code-behind for a modal Xamarin.Forms page where photos for a shopping list are taken, kept on
 * the device, deleted and uploaded. Taking a photo checks camera support and the camera and
 * storage permissions, then moves the captured file into a per-id folder under app data and adds
 * its path to the view model's Photos. Appearing and deleting a photo both call the view model's
 * LoadPhotos, and continuing uploads through the view model, closing the page only when that
 * succeeds.
 */
using System;
using System.IO;
using Jalnorio.ViewModels.Shopping;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DataLib.Models;

namespace Jalnorio.Views.Shopping
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CameraPage : ContentPage
	{
		readonly CameraViewModel _viewModel;
		readonly SList slist;
		public CameraPage(SList slist)
		{
			InitializeComponent();
            // One view model instance is both the binding context and the object the handlers
            // call, so changes made in code reach the bound view.
            BindingContext = _viewModel = new CameraViewModel(slist);
			this.slist = slist;
		}

        private async void OpenCamera_Clicked(object sender, EventArgs e)
        {
            if (!Plugin.Media.CrossMedia.Current.IsCameraAvailable || !Plugin.Media.CrossMedia.Current.IsTakePhotoSupported)
            {
                DisplayAlert("Nelze", "Nepodorované zařízení", "OK");
                return;
            }

            // Each permission is checked before it is requested, so a system prompt appears only
            // for permissions not yet granted.
            var permCamera = await Permissions.CheckStatusAsync<Permissions.Camera>();
            if (permCamera != PermissionStatus.Granted)
                permCamera = await Permissions.RequestAsync<Permissions.Camera>();
            var permStorageW = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
            if (permStorageW != PermissionStatus.Granted)
                permStorageW = await Permissions.RequestAsync<Permissions.StorageWrite>();
            var permStorageR = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
            if (permStorageR != PermissionStatus.Granted)
                permStorageR = await Permissions.RequestAsync<Permissions.StorageRead>();

            // A missing permission is asked for first. Each one still refused offers the settings
            // screen and stops.
            if (permCamera != PermissionStatus.Granted)
            {
                if (await DisplayAlert("Povolení", "Aplikace potřebuje přístup ke kameře", "Otevřít nastavení", "Zavřít"))
                    AppInfo.ShowSettingsUI();
                return;
            }

            if (permStorageR != PermissionStatus.Granted || permStorageW != PermissionStatus.Granted)
            {
                if (await DisplayAlert("Povolení", "Aplikace potřebuje přístup k souborům", "Otevřít nastavení", "Zavřít"))
                    AppInfo.ShowSettingsUI();
                return;
            }

            var options = new Plugin.Media.Abstractions.StoreCameraMediaOptions
            {
                CustomPhotoSize = 95,
                CompressionQuality = 80,
                AllowCropping = true,
            };
            var photo = await Plugin.Media.CrossMedia.Current.TakePhotoAsync(options);

            // A null result means no photo came back, for example when the user cancels the
            // camera, and nothing is stored.
            if (photo == null)
                return;

            // Uloží fotku do složky a nastaví pole
            var file = Path.GetFileName(photo.Path);
            // Photos are grouped by the view model's id and keep their original file name, for
            // example AppDataDirectory/_photos/42/IMG_1.jpg for id 42.
            string dir = Path.Combine(FileSystem.AppDataDirectory, "_photos", _viewModel.GetId().ToString());

            var path = Path.Combine(dir, file);

            // CreateDirectory does nothing when the folder already exists, so later captures reuse
            // it.
            Directory.CreateDirectory(dir);

            // Copy overwrites a file of the same name in the target folder, and the plugin's own
            // file is deleted afterwards so only the app-data copy remains.
            File.Copy(photo.Path, path, true);
            File.Delete(photo.Path);

            photo.Dispose();
            _viewModel.Photos.Add(path);
        }

        /// <summary>
        /// Returning true stops the default back handling, so the hardware back button closes this
        /// modal page instead.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Navigation.PopModalAsync();
            return true;
        }

        private async void Photo_Tapped(object sender, EventArgs e)
        {
            if(await DisplayAlert("Smazat?", "Smazat fotografii?", "Ano", "Ne"))
            {
                // The tapped Image's file source holds the photo's full path, and the file is
                // removed from disk before the list is reloaded.
                File.Delete((((sender as Image).Source as FileImageSource).File));
                _viewModel.LoadPhotos();
            }  
        }

        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            _viewModel.LoadPhotos();
        }

        private async void Continue_Clicked(object sender, EventArgs e)
        {
            if (!_viewModel.CanContinue)
            {
                _viewModel.ShowToast("Fotografie účtenky je nutná k odevzdání a dokončení nákupu.", 4);
                return;
            }

            // IsBusy stays set during the upload. On failure the page stays open so the user can
            // retry.
            IsBusy = true;

            var uploaded = await _viewModel.UploadPhotos();

            if(uploaded)
            {
               
                await DisplayAlert("Úspěch", "Odeslání bylo dokončeno, nyní se můžete vrátit s nákupem k zákazníkovi", "ok");
                await Navigation.PopModalAsync();
            }
            else
            {
                await DisplayAlert("Problém při odesílání", "Odeslání fotek se nepodařilo, zkontrolujte Vaše připojení k Internetu a akci zopakujte", "ok");
            }

            IsBusy = false;
        }

        /// <summary>
        /// Closes the modal page without uploading anything.
        /// </summary>
        private async void CloseWindow(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }
	}
}
