// Stand-in for Xamarin.CommunityToolkit (no registry here serves it): a toast is printed as a
// line "toast: <message>".
using System;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views.Options
{
    public class MessageOptions
    {
        public string Message { get; set; }

        public Color Foreground { get; set; }

        public Font Font { get; set; }
    }

    public class ToastOptions
    {
        public MessageOptions MessageOptions { get; set; }

        public TimeSpan Duration { get; set; }

        public Color BackgroundColor { get; set; }

        public bool IsRtl { get; set; }
    }
}

namespace Xamarin.CommunityToolkit.Extensions
{
    public static class ToastExtensions
    {
        public static Task DisplayToastAsync(this VisualElement element, ToastOptions options)
        {
            Console.WriteLine("toast: " + options.MessageOptions?.Message);
            return Task.CompletedTask;
        }
    }
}
