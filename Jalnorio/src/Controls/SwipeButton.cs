using System;
using Xamarin.Forms;

namespace Jalnorio.Controls
{
    /// <summary>
    /// A track with a thumb that follows a horizontal pan, the fill bar behind it. A pan that ends
    /// at the track's end raises SlideCompleted; after any pan the thumb goes back to the start.
    /// </summary>
    public class SwipeButton : ContentView
    {
        public static readonly BindableProperty ThumbProperty =
            BindableProperty.Create(nameof(Thumb), typeof(View), typeof(SwipeButton), null, propertyChanged: Rebuild);

        public static readonly BindableProperty TrackBarProperty =
            BindableProperty.Create(nameof(TrackBar), typeof(View), typeof(SwipeButton), null, propertyChanged: Rebuild);

        public static readonly BindableProperty FillBarProperty =
            BindableProperty.Create(nameof(FillBar), typeof(View), typeof(SwipeButton), null, propertyChanged: Rebuild);

        readonly Grid track = new Grid();
        double thumbX;

        public SwipeButton()
        {
            var pan = new PanGestureRecognizer();
            pan.PanUpdated += Pan_Updated;
            GestureRecognizers.Add(pan);
            Content = track;
        }

        public event EventHandler SlideCompleted;

        public View Thumb
        {
            get => (View)GetValue(ThumbProperty);
            set => SetValue(ThumbProperty, value);
        }

        public View TrackBar
        {
            get => (View)GetValue(TrackBarProperty);
            set => SetValue(TrackBarProperty, value);
        }

        public View FillBar
        {
            get => (View)GetValue(FillBarProperty);
            set => SetValue(FillBarProperty, value);
        }

        static void Rebuild(BindableObject bindable, object oldValue, object newValue)
        {
            var button = (SwipeButton)bindable;
            button.track.Children.Clear();
            foreach (View view in new[] { button.TrackBar, button.FillBar, button.Thumb })
            {
                if (view == null) continue;
                if (view != button.TrackBar) view.HorizontalOptions = LayoutOptions.Start;
                button.track.Children.Add(view);
            }
            button.MoveThumb(0);
        }

        void MoveThumb(double x)
        {
            thumbX = Math.Max(0, Math.Min(x, Width - (Thumb?.Width ?? 0)));
            if (Thumb != null) Thumb.TranslationX = thumbX;
            if (FillBar != null) FillBar.WidthRequest = thumbX + (Thumb?.Width ?? 0) / 2;
        }

        void Pan_Updated(object sender, PanUpdatedEventArgs e)
        {
            switch (e.StatusType)
            {
                case GestureStatus.Running:
                    MoveThumb(e.TotalX);
                    break;
                case GestureStatus.Completed:
                case GestureStatus.Canceled:
                    bool atEnd = Thumb != null && thumbX > 0 && thumbX >= Width - Thumb.Width;
                    MoveThumb(0);
                    if (atEnd && e.StatusType == GestureStatus.Completed) SlideCompleted?.Invoke(this, EventArgs.Empty);
                    break;
            }
        }
    }
}
