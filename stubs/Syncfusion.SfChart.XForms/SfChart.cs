// Stands in for Syncfusion's SfChart: the chart is drawn by the platform; here it holds its series
// (with their bound ItemsSource and X/Y paths), axes and behaviours, and hands its BindingContext
// down to them so that their bindings resolve and the host can print the data.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    /// <summary>
    /// How a pie groups its small slices.
    /// </summary>
    public enum PieGroupMode
    {
        Value,
        Percentage,
        Angle
    }

    /// <summary>
    /// The colours of the series.
    /// </summary>
    public enum ChartColorPalette
    {
        Metro,
        Custom,
        None,
        Natural,
        Pineapple,
        TomotoSpectrum,
        RedChrome,
        PurpleChrome,
        BlueChrome,
        GreenChrome,
        Elite,
        SandyBeach,
        LightCandy
    }

    /// <summary>
    /// A list of colours (a palette's brushes).
    /// </summary>
    public class ChartColorCollection : List<Color>
    {
    }

    /// <summary>
    /// The colours a series' points take.
    /// </summary>
    public class ChartColorModel : BindableObject
    {
        public ChartColorPalette Palette { get; set; }
        public List<Color> CustomBrushes { get; set; } = new List<Color>();
    }

    /// <summary>
    /// A marker drawn at each point of a line.
    /// </summary>
    public class ChartDataMarker : BindableObject
    {
    }

    /// <summary>
    /// A set of points drawn from ItemsSource's items through XBindingPath and YBindingPath.
    /// </summary>
    public abstract class ChartSeries : BindableObject
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ChartSeries), null);

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public string XBindingPath { get; set; }
        public string YBindingPath { get; set; }
        public bool EnableAnimation { get; set; }
    }

    /// <summary>
    /// A pie.
    /// </summary>
    public class PieSeries : ChartSeries
    {
        public bool ExplodeOnTouch { get; set; }
        public PieGroupMode GroupMode { get; set; }
        public ChartColorModel ColorModel { get; set; }
    }

    /// <summary>
    /// A line.
    /// </summary>
    public class LineSeries : ChartSeries
    {
        public Color Color { get; set; }
        public double[] StrokeDashArray { get; set; }
        public ChartDataMarker DataMarker { get; set; }
    }

    /// <summary>
    /// An axis' title.
    /// </summary>
    public class ChartAxisTitle : BindableObject
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(ChartAxisTitle), null);

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }

    /// <summary>
    /// How an axis' labels are written.
    /// </summary>
    public class ChartAxisLabelStyle : BindableObject
    {
        public static readonly BindableProperty LabelFormatProperty =
            BindableProperty.Create(nameof(LabelFormat), typeof(string), typeof(ChartAxisLabelStyle), null);

        public string LabelFormat
        {
            get { return (string)GetValue(LabelFormatProperty); }
            set { SetValue(LabelFormatProperty, value); }
        }
    }

    /// <summary>
    /// An axis; its title and label style get its BindingContext.
    /// </summary>
    public abstract class ChartAxis : BindableObject
    {
        private ChartAxisTitle _title;

        public ChartAxisTitle Title
        {
            get { return _title; }
            set { _title = SfChart.Adopt(this, value); }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            SfChart.Adopt(this, _title);
        }
    }

    /// <summary>
    /// An axis of categories (years).
    /// </summary>
    public class CategoryAxis : ChartAxis
    {
    }

    /// <summary>
    /// An axis of numbers.
    /// </summary>
    public class NumericalAxis : ChartAxis
    {
        private ChartAxisLabelStyle _labelStyle;

        public ChartAxisLabelStyle LabelStyle
        {
            get { return _labelStyle; }
            set { _labelStyle = SfChart.Adopt(this, value); }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            SfChart.Adopt(this, _labelStyle);
        }
    }

    /// <summary>
    /// A way to interact with the chart.
    /// </summary>
    public abstract class ChartBehavior : BindableObject
    {
    }

    /// <summary>
    /// Zooming and panning.
    /// </summary>
    public class ChartZoomPanBehavior : ChartBehavior
    {
    }

    /// <summary>
    /// The chart's series.
    /// </summary>
    public class ChartSeriesCollection : ObservableCollection<ChartSeries>
    {
    }

    /// <summary>
    /// The chart's behaviours.
    /// </summary>
    public class ChartBehaviorCollection : ObservableCollection<ChartBehavior>
    {
    }

    /// <summary>
    /// A chart of one or more series.
    /// </summary>
    [ContentProperty(nameof(Series))]
    public class SfChart : View
    {
        private ChartAxis _primaryAxis;
        private ChartAxis _secondaryAxis;

        public SfChart()
        {
            Series.CollectionChanged += OnPartsAdded;
            ChartBehaviors.CollectionChanged += OnPartsAdded;
        }

        public ChartSeriesCollection Series { get; } = new ChartSeriesCollection();
        public ChartBehaviorCollection ChartBehaviors { get; } = new ChartBehaviorCollection();

        public ChartAxis PrimaryAxis
        {
            get { return _primaryAxis; }
            set { _primaryAxis = Adopt(this, value); }
        }

        public ChartAxis SecondaryAxis
        {
            get { return _secondaryAxis; }
            set { _secondaryAxis = Adopt(this, value); }
        }

        /// <summary>
        /// Gives part the owner's BindingContext; returns part.
        /// </summary>
        internal static T Adopt<T>(BindableObject owner, T part) where T : BindableObject
        {
            if (part != null)
                SetInheritedBindingContext(part, owner.BindingContext);
            return part;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var series in Series)
                Adopt(this, series);
            foreach (var behavior in ChartBehaviors)
                Adopt(this, behavior);
            Adopt(this, _primaryAxis);
            Adopt(this, _secondaryAxis);
        }

        private void OnPartsAdded(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (BindableObject part in e.NewItems ?? new BindableObject[0])
                Adopt(this, part);
        }
    }
}
