/*
 * Holds a support message, an optional attachment path and its preview image, and sends them
 * through the API. ClearValues and a successful send both reset the three fields to the same empty
 * state.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Jalnorio.ViewModels
{
    public class SupportViewModel : ViewModelBase
    {
        private string message = "";
        private ImageSource previewImage;
        private string filePath;

        public ImageSource PreviewImage
        {
            get => previewImage;
            set => SetProperty(ref previewImage, value);
        }

        public string Message
        {
            get => message;
            set => SetProperty(ref message, value);
        }

        public string FilePath
        {
            get => filePath;
            set => SetProperty(ref filePath, value);
        }

        public void ClearValues()
        {
            Message = "";
            FilePath = null;
            PreviewImage = null;
        }

        public async Task<bool> SendMessage()
        {
            // Empty text stops the send with a toast and returns false.
            if (string.IsNullOrEmpty(message))
            {
                ShowToast("Vyplňte text zprávy");
                return false;
            }

            // A null response counts as a failure, as does Success being false. In both cases the
            // entered values are kept.
            if ((await API.SendSupportMessage(Message, FilePath))?.Success ?? false)
            {
                ShowToast("Zpráva odeslána");
                FilePath = null;
                Message = "";
                PreviewImage = null;
                return true;
            }
            ShowToast("Zprávu se nepodařilo odeslat");
            return false;
        }
    }
}
