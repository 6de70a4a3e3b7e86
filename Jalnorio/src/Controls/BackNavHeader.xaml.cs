/*
 * Shows a header whose label mirrors the bindable TitleText property and whose close handler pops
 * the current modal page with animation. Each change to TitleText, by code or binding, runs the
 * static callback that copies the new value into labelTitle.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalnorio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BackNavHeader : ContentView
    {
        /*~ ^^^^^^^^^^^^^^^Properties^^^^^^^^^^^^^^^ ~*/

        public string TitleText
        {
            get => (string)GetValue(TitleTextProperty);
            set => SetValue(TitleTextProperty, value);
        }

        /// <summary>
        /// The default is an empty string and the binding is two-way.
        /// </summary>
        public static readonly BindableProperty TitleTextProperty =
               BindableProperty.Create(nameof(TitleText), typeof(string), typeof(BackNavHeader), "", BindingMode.TwoWay,
                  propertyChanged: TitleTextPropertyChanged);

        public BackNavHeader()
        {
            // This builds labelTitle, which the change callback writes to.
            InitializeComponent();
        }

        /*~ ^^^^^^^^^^^^^^^Methods^^^^^^^^^^^^^^^ ~*/
        private async void CloseWindow(object sender, EventArgs e)
        {
            // The handler is async void to fit the event-handler signature.
            await Navigation.PopModalAsync(true);
        }

        // Run Whenever any recive new data
        private static void TitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((BackNavHeader)bindable).labelTitle.Text = newValue?.ToString();
        }
    }
}
