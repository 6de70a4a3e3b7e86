// Stand-in for Xamarin.CommunityToolkit (no registry here serves it): a range slider made around
// a Xamarin.Forms Slider for the upper value, snapped to StepValue.
using System;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    public class RangeSlider : ContentView
    {
        public static readonly BindableProperty UpperValueProperty =
            BindableProperty.Create(nameof(UpperValue), typeof(double), typeof(RangeSlider), 0.0, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((RangeSlider)bindable).OnUpperValueChanged());

        public static readonly BindableProperty LowerValueLabelStyleProperty =
            BindableProperty.Create(nameof(LowerValueLabelStyle), typeof(Style), typeof(RangeSlider), null);

        public static readonly BindableProperty UpperValueLabelStyleProperty =
            BindableProperty.Create(nameof(UpperValueLabelStyle), typeof(Style), typeof(RangeSlider), null);

        public static readonly BindableProperty TrackHighlightColorProperty =
            BindableProperty.Create(nameof(TrackHighlightColor), typeof(Color), typeof(RangeSlider), Color.Default,
                propertyChanged: (bindable, oldValue, newValue) => ((RangeSlider)bindable).slider.MinimumTrackColor = (Color)newValue);

        readonly Slider slider = new Slider();

        public RangeSlider()
        {
            slider.ValueChanged += (o, e) => UpperValue = StepValue > 0 ? Math.Round(e.NewValue / StepValue) * StepValue : e.NewValue;
            Content = slider;
        }

        public event EventHandler UpperValueChanged;

        public double UpperValue
        {
            get => (double)GetValue(UpperValueProperty);
            set => SetValue(UpperValueProperty, value);
        }

        public Style LowerValueLabelStyle
        {
            get => (Style)GetValue(LowerValueLabelStyleProperty);
            set => SetValue(LowerValueLabelStyleProperty, value);
        }

        public Style UpperValueLabelStyle
        {
            get => (Style)GetValue(UpperValueLabelStyleProperty);
            set => SetValue(UpperValueLabelStyleProperty, value);
        }

        public Color TrackHighlightColor
        {
            get => (Color)GetValue(TrackHighlightColorProperty);
            set => SetValue(TrackHighlightColorProperty, value);
        }

        public double LowerValue { get; set; }

        public double LowerThumbSize { get; set; }

        public double UpperThumbSize { get; set; }

        public double StepValue { get; set; }

        public double TrackSize { get; set; }

        public Color TrackColor
        {
            get => slider.MaximumTrackColor;
            set => slider.MaximumTrackColor = value;
        }

        public double MinimumValue
        {
            get => slider.Minimum;
            set { slider.Minimum = value; slider.Value = UpperValue; }
        }

        public double MaximumValue
        {
            get => slider.Maximum;
            set { slider.Maximum = value; slider.Value = UpperValue; }
        }

        void OnUpperValueChanged()
        {
            slider.Value = UpperValue;
            UpperValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
