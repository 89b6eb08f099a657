// Stand-in for DynamicDataDisplay (not served on NuGet): the plotter, its legend and the date axis, only what this
// program uses. The plotter lays its graphs over its whole area and maps the bounds of all their points onto it.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay.Charts;

[assembly: XmlnsDefinition("http://research.microsoft.com/DynamicDataDisplay/1.0", "Microsoft.Research.DynamicDataDisplay")]
[assembly: XmlnsDefinition("http://research.microsoft.com/DynamicDataDisplay/1.0", "Microsoft.Research.DynamicDataDisplay.Charts")]
[assembly: XmlnsDefinition("http://research.microsoft.com/DynamicDataDisplay/1.0", "Microsoft.Research.DynamicDataDisplay.DataSources")]

namespace Microsoft.Research.DynamicDataDisplay
{
    public class ChartPlotter : Panel
    {
        public ChartPlotter()
        {
            Background = Brushes.White;
            ClipToBounds = true;
        }

        public HorizontalDateTimeAxis MainHorizontalAxis { get; set; }

        public Legend Legend { get; } = new Legend();

        public bool NewLegendVisible { get; set; }

        // The data area shown: the bounds of every graph's points, widened by 5% (or by 1 where they are flat).
        internal Rect Visible
        {
            get
            {
                var r = Rect.Empty;
                foreach (var p in Children.OfType<PointsGraph>().SelectMany(g => g.DataPoints()))
                    r.Union(p);
                if (!r.IsEmpty)
                    r.Inflate(r.Width > 0 ? r.Width * 0.05 : 1, r.Height > 0 ? r.Height * 0.05 : 1);
                return r;
            }
        }

        internal Point ToScreen(Rect v, Point p) =>
            new Point((p.X - v.X) / v.Width * ActualWidth, (v.Bottom - p.Y) / v.Height * ActualHeight);

        internal Point ToData(Rect v, Point s) =>
            new Point(v.X + s.X / ActualWidth * v.Width, v.Bottom - s.Y / ActualHeight * v.Height);

        internal void Redraw()
        {
            foreach (UIElement child in Children)
                child.InvalidateVisual();
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (UIElement child in Children)
                child.Measure(availableSize);
            return new Size();
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement child in Children)
                child.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }

    public class Legend : FrameworkElement
    {
        public double LegendLeft { get; set; }
    }
}

namespace Microsoft.Research.DynamicDataDisplay.Charts
{
    // x of a date: days since DateTime.MinValue.
    public class HorizontalDateTimeAxis : FrameworkElement
    {
        private const double MaxDays = 3652058;

        public double ConvertToDouble(DateTime dateTime) => (double)dateTime.Ticks / TimeSpan.TicksPerDay;

        public DateTime ConvertFromDouble(double value) =>
            new DateTime((long)(Math.Clamp(value, 0, MaxDays) * TimeSpan.TicksPerDay));
    }
}
