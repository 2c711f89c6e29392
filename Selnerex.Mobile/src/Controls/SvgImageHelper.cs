/*
 * Keeps an image source for a view and reports each change to listeners. Source can be set
 * directly or through SourceProperty, and both routes end in the same setter. That setter raises
 * SourceChanging at once when the value differs. For a URI source it also starts a one-shot timer,
 * which invalidates the view's measure only if that source is still current and has a Uri. The
 * image-handler interface always reports success without loading anything.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Selnerex.Mobile.Controls
{
    [Preserve(AllMembers = true)]
    [Xamarin.Forms.TypeConverter(typeof(ImageSourceConverter))]
    public class SvgImageHelper : View, IImageSourceHandler
    {
        #region Fields

        /// <summary>
        /// Source reads this field, not the bindable value, so both the property and SourceProperty
        /// see whatever the setter last stored.
        /// </summary>
        private ImageSource _source;

        #endregion

        #region Bindable Propeties
        public ImageSource Source
        {
            get { return _source; }
            set
            {
                // Assigning the current source again does nothing: no event is raised and no timer
                // is started.
                if (_source != value)
                {
                    _source = value;
                    SourceChanging?.Invoke(this, new SourceChangingEventArgs(value));

                    if (value is UriImageSource uriImageSource)
                    {
                        // With caching on, the delay is the source's cache validity; otherwise a
                        // negative one-millisecond span is passed.
                        Device.StartTimer(uriImageSource.CachingEnabled ? uriImageSource.CacheValidity : new TimeSpan(0, 0, 0, 0, -1), () =>
                        {
                            // If a newer source was set before the timer fired, this check fails,
                            // so only the current URI source causes a re-measure.
                            if (_source == value && (uriImageSource.Uri != null))
                                OnSourceChanged();
                            // Returning false stops the timer after this single run.
                            return false;
                        });
                    }
                }
            }
        }

        /// <summary>
        /// The propertyChanging callback forwards each new value into Source before the bindable
        /// value is stored, so bindings reach the setter's event and timer logic.
        /// </summary>
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(
            propertyName: nameof(Source),
            returnType: typeof(ImageSource),
            declaringType: typeof(SvgImageHelper),
            defaultValue: null, defaultBindingMode: BindingMode.OneWay,
            propertyChanging: (BindableObject bindable, object oldValue, object newValue) =>
                ((SvgImageHelper)bindable).Source = (ImageSource)newValue);

        /// <summary>
        /// Marks the icon of the selected tab of a tab bar, so it is drawn in the selected colour.
        /// </summary>
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(
            nameof(IsSelected), typeof(bool), typeof(SvgImageHelper), false);

        #endregion

        public event EventHandler<SourceChangingEventArgs> SourceChanging;

        #region Task<bool> IImageSourceHandler.LoadImageAsync(ImageSource imagesource, float scale)

        Task<bool> IImageSourceHandler.LoadImageAsync(ImageSource imagesource, float scale)
        {
            // Returns a task that completes with true and loads nothing.
            return Task.Run(() => true);
        }

        #endregion

        #region Private methods

        private void OnSourceChanged()
        {
            InvalidateMeasure();
        }

        #endregion
    }
}
