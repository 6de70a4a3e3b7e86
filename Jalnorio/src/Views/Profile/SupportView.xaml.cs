using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Jalnorio.ViewModels;
using FormsToolkit;

namespace Jalnorio.Views.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SupportView : ContentView
    {
        private SupportViewModel _viewModel;

        public SupportView()
        {
            InitializeComponent();
            BindingContext = _viewModel = new SupportViewModel();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Whatever context a parent sets is replaced at once, so the XAML bindings (Message,
            // PreviewImage) always resolve against this view's own SupportViewModel.
            BindingContext = _viewModel;
        }

        private async Task PickFromGallery()
        {
            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                // The alert is not awaited, so the method returns while the dialog is still open.
                _ = Application.Current.MainPage.DisplayAlert("Nepovoleno", "Aplikace potřebuje přístup k úložišti", "OK");
                return;
            }

            var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
            {
                PhotoSize = PhotoSize.Medium
            });

            // A null file means the user cancelled the picker, so the previous attachment and
            // preview stay as they were.
            if (file == null)
                return;

            _viewModel.FilePath = file.Path;
            // The factory runs each time the Image loads the source and opens the file at
            // FilePath afresh, so the MediaFile is disposed at once. FilePath keeps the path for
            // sending.
            string path = file.Path;
            file.Dispose();
            _viewModel.PreviewImage = ImageSource.FromStream(() => File.OpenRead(path));
        }

        private async Task TakePhoto()
        {
            if (!CrossMedia.Current.IsTakePhotoSupported)
            {
                _ = Application.Current.MainPage.DisplayAlert("Nepovoleno", "Aplikace potřebuje přístup k fotoaparátu", "OK");
                return;
            }

            var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                AllowCropping = true,
                CompressionQuality = 80,
                PhotoSize = PhotoSize.Medium
            });

            // A null file means the camera was cancelled, so the previous attachment and preview
            // stay as they were.
            if (file == null)
                return;

            _viewModel.FilePath = file.Path;
            string path = file.Path;
            file.Dispose();
            _viewModel.PreviewImage = ImageSource.FromStream(() => File.OpenRead(path));
        }

        private async void SendMessage_Clicked(object sender, EventArgs e)
        {
            await _viewModel.SendMessage();
        }

        private async void PickFile_Clicked(object sender, EventArgs e)
        {
            var options = new string[]
            {
                "Vybrat z galerie", "Vyfotit"
            };

            // Choosing "Zavřít" returns that text, which matches no case below, so nothing is
            // done.
            var answer = await Application.Current.MainPage.DisplayActionSheet("Zvolte typ přílohy", "Zavřít", null, options);

            if (answer == null)
                return;

            // The case labels must match the strings in options exactly.
            switch (answer)
            {
                case "Vybrat z galerie":
                    await PickFromGallery();
                    break;
                case "Vyfotit":
                    await TakePhoto();
                    break;
            }
        }
    }
}
