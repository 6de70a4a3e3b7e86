/*
 * Common base for the view models. It lazily provides the ApiService, holds an error message and
 * shows toasts on the current main page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using MvvmHelpers;
using System.Runtime.Serialization;
using FormsToolkit;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.CommunityToolkit.Extensions;
using DataLib.Services;
using DataLib.Models;

namespace Jalnorio.ViewModels
{
    /// <summary>
    /// Preserve with AllMembers keeps the linker from removing any member of this class.
    /// </summary>
    [Preserve(AllMembers = true)]
    [DataContract]
    public class ViewModelBase : BaseViewModel
    {
        /// <summary>
        /// Resolved from DependencyService on first read and cached in api, so later reads on the
        /// same instance return the same service.
        /// </summary>
        public ApiService API
        {
            get {
                if (api == null) { api = DependencyService.Get<ApiService>(); }
                return api;
            }
        }

        private ApiService api;

        public string errorMessage;

        public string ErrorMessage
        {
            get => errorMessage;
            set => SetProperty(ref errorMessage, value);
        }

        /// <summary>
        /// Derived from ErrorMessage but not announced when ErrorMessage changes, so a binding sees
        /// the new value only when it re-reads.
        /// </summary>
        public bool IsErrorVisible => !string.IsNullOrEmpty(ErrorMessage);

        /// <summary>
        /// Async void, so callers continue at once without waiting. The toast shows black text on
        /// WhiteSmoke, and duration is in seconds, 4 by default.
        /// </summary>
        public async void ShowToast(string text, int duration = 4)
        {
            MessageOptions messageOptions = new MessageOptions
            {
                Foreground = Color.Black,
                Font = Font.Default,
                Message = text
            };

            ToastOptions options = new ToastOptions
            {
                MessageOptions = messageOptions,
                Duration = TimeSpan.FromSeconds(duration),
                BackgroundColor = Color.WhiteSmoke,
                IsRtl = false,
            };

            await Application.Current.MainPage.DisplayToastAsync(options);
        }
    }
}
