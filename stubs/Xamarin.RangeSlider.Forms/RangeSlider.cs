// Stands in for Xamarin.Forms.RangeSlider's RangeSlider: a slider with a lower and an upper thumb
// between MinimumValue and MaximumValue. A drag (the host's, through Drag) raises DragStarted, the
// changed values' events and DragCompleted.
using System;
using Xamarin.Forms;

namespace Xamarin.RangeSlider.Forms
{
    /// <summary>
    /// Picks a range of values.
    /// </summary>
    public class RangeSlider : View
    {
        private float _lowerValue;
        private float _upperValue;

        public event EventHandler DragStarted;
        public event EventHandler DragCompleted;
        public event EventHandler LowerValueChanged;
        public event EventHandler UpperValueChanged;

        public float MinimumValue { get; set; }
        public float MaximumValue { get; set; }
        public float StepValue { get; set; }
        public bool StepValueContinuously { get; set; }
        public double TextSize { get; set; }
        public Color TextColor { get; set; }

        public float LowerValue
        {
            get { return _lowerValue; }
            set
            {
                if (_lowerValue == value)
                    return;
                _lowerValue = value;
                LowerValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public float UpperValue
        {
            get { return _upperValue; }
            set
            {
                if (_upperValue == value)
                    return;
                _upperValue = value;
                UpperValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Drags the thumbs to lower and upper, kept within the range and lower not above upper.
        /// </summary>
        public void Drag(float lower, float upper)
        {
            DragStarted?.Invoke(this, EventArgs.Empty);
            lower = Math.Max(MinimumValue, Math.Min(lower, MaximumValue));
            LowerValue = lower;
            UpperValue = Math.Max(lower, Math.Min(upper, MaximumValue));
            DragCompleted?.Invoke(this, EventArgs.Empty);
        }
    }
}
