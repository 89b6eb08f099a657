// Stand-in for DynamicDataDisplay (not served on NuGet): the graphs a ChartPlotter holds, only what this program uses.
// Graph n of the plotter takes colour n / 2 (the pages pair a marker graph with a line graph per series).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay.DataSources;

namespace Microsoft.Research.DynamicDataDisplay
{
    public abstract class PointsGraph : FrameworkElement
    {
        public static readonly DependencyProperty DataSourceProperty =
            DependencyProperty.Register("DataSource", typeof(IPointDataSource), typeof(PointsGraph),
                new PropertyMetadata(null, OnDataSourceChanged));

        private static readonly Brush[] Colours =
            { Brushes.Red, Brushes.Blue, Brushes.Green, Brushes.DarkOrange, Brushes.Purple };

        public IPointDataSource DataSource
        {
            get => (IPointDataSource)GetValue(DataSourceProperty);
            set => SetValue(DataSourceProperty, value);
        }

        private static void OnDataSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var graph = (PointsGraph)d;
            if (e.OldValue is IPointDataSource oldSource)
                oldSource.DataChanged -= graph.OnDataChanged;
            if (e.NewValue is IPointDataSource newSource)
                newSource.DataChanged += graph.OnDataChanged;
            graph.OnDataChanged(null, EventArgs.Empty);
        }

        // Every graph redraws: the points of one change the area all of them share.
        private void OnDataChanged(object sender, EventArgs e) =>
            Dispatcher.BeginInvoke(new Action(() => (VisualTreeHelper.GetParent(this) as ChartPlotter)?.Redraw()));

        internal IEnumerable<Point> DataPoints() =>
            (DataSource?.GetPoints() ?? new List<Point>()).Where(p => double.IsFinite(p.X) && double.IsFinite(p.Y));

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (!(VisualTreeHelper.GetParent(this) is ChartPlotter plotter))
                return;
            var v = plotter.Visible;
            if (v.IsEmpty)
                return;
            var points = DataPoints().Select(p => plotter.ToScreen(v, p)).ToList();
            Draw(drawingContext, points, Colours[plotter.Children.IndexOf(this) / 2 % Colours.Length]);
        }

        protected abstract void Draw(DrawingContext drawingContext, List<Point> points, Brush brush);
    }

    public class LineGraph : PointsGraph
    {
        public double StrokeThickness { get; set; } = 1;

        protected override void Draw(DrawingContext drawingContext, List<Point> points, Brush brush)
        {
            var pen = new Pen(brush, StrokeThickness);
            for (int i = 1; i < points.Count; i++)
                drawingContext.DrawLine(pen, points[i - 1], points[i]);
        }
    }

    /// <summary>
    /// This stub always draws each point as a filled circle of radius 3; the library's
    /// MarkerPointsGraph draws with its Marker and draws nothing when no Marker is set.
    /// </summary>
    public class MarkerPointsGraph : PointsGraph
    {
        protected override void Draw(DrawingContext drawingContext, List<Point> points, Brush brush)
        {
            foreach (var p in points)
                drawingContext.DrawEllipse(brush, null, p, 3, 3);
        }
    }
}

namespace Microsoft.Research.DynamicDataDisplay.Charts
{
    // Shows the data coordinates under the mouse; XTextMapping turns x into its text.
    public class CursorCoordinateGraph : FrameworkElement
    {
        private Point? cursor;

        public Func<double, string> XTextMapping { get; set; } = x => x.ToString("G6", CultureInfo.CurrentCulture);

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            cursor = e.GetPosition(this);
            InvalidateVisual();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            cursor = null;
            InvalidateVisual();
        }

        /// <summary>
        /// This stub shows only the coordinates as text beside the mouse; the library's
        /// CursorCoordinateGraph also draws lines through the cursor.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
            if (cursor == null || !(VisualTreeHelper.GetParent(this) is ChartPlotter plotter))
                return;
            var v = plotter.Visible;
            if (v.IsEmpty)
                return;
            var p = plotter.ToData(v, cursor.Value);
            var text = new FormattedText(XTextMapping(p.X) + "; " + p.Y.ToString("F1", CultureInfo.CurrentCulture),
                CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 12, Brushes.Black,
                VisualTreeHelper.GetDpi(this).PixelsPerDip);
            drawingContext.DrawText(text, new Point(cursor.Value.X + 10, cursor.Value.Y - 18));
        }
    }
}
