// Stand-in for OxyPlot.Wpf (not served on NuGet): only the PlotView this program uses (Model, InvalidatePlot).
// The PlotModel is drawn by OxyPlot.SkiaSharp's PngExporter into a bitmap, again on InvalidatePlot and on resize.
using System;
using System.IO;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using OxyPlot.SkiaSharp;

[assembly: XmlnsDefinition("http://oxyplot.org/wpf", "OxyPlot.Wpf")]

namespace OxyPlot.Wpf
{
    public class PlotView : FrameworkElement, IPlotView
    {
        public static readonly DependencyProperty ModelProperty =
            DependencyProperty.Register("Model", typeof(PlotModel), typeof(PlotView),
                new PropertyMetadata(null, (d, e) => ((PlotView)d).OnModelChanged((PlotModel)e.OldValue, (PlotModel)e.NewValue)));

        private ImageSource image;

        public PlotModel Model
        {
            get => (PlotModel)GetValue(ModelProperty);
            set => SetValue(ModelProperty, value);
        }

        public PlotModel ActualModel => Model;
        Model IView.ActualModel => Model;
        public IController ActualController => null;
        public OxyRect ClientArea => new OxyRect(0, 0, ActualWidth, ActualHeight);

        // The model's own InvalidatePlot reaches this view through the attachment.
        private void OnModelChanged(PlotModel oldModel, PlotModel newModel)
        {
            if (oldModel != null)
                ((IPlotModel)oldModel).AttachPlotView(null);
            if (newModel != null)
                ((IPlotModel)newModel).AttachPlotView(this);
            InvalidatePlot();
        }

        // The exporter updates the model's data itself before it renders.
        public void InvalidatePlot(bool updateData = true)
        {
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() => InvalidatePlot(updateData)));
                return;
            }
            image = null;
            var model = Model;
            if (model != null && ActualWidth >= 1 && ActualHeight >= 1)
            {
                var dpi = VisualTreeHelper.GetDpi(this);
                using var stream = new MemoryStream();
                new PngExporter
                {
                    Width = (int)(ActualWidth * dpi.DpiScaleX),
                    Height = (int)(ActualHeight * dpi.DpiScaleY),
                    Dpi = (float)dpi.PixelsPerInchX
                }.Export(model, stream);
                stream.Position = 0;
                image = BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
            InvalidateVisual();
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            InvalidatePlot();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (image != null)
                drawingContext.DrawImage(image, new Rect(RenderSize));
        }

        // This stand-in has no controller, tracker or zoom: nothing asks it to show them.
        void IPlotView.HideTracker() { }
        void IPlotView.ShowTracker(TrackerHitResult trackerHitResult) { }
        void IView.HideZoomRectangle() { }
        void IView.ShowZoomRectangle(OxyRect rectangle) { }
        void IView.SetCursorType(CursorType cursorType) { }

        void IPlotView.SetClipboardText(string text) => Clipboard.SetText(text);
    }
}
