using System.Reflection;
using OxyPlot;

namespace Termostat6.Model
{
    /// <summary>
    /// A PlotModel that a new view may take over: PlotModel refuses a second view ("already in use by some other
    /// PlotView control"), so the old view is let go before the new one is attached.
    /// </summary>
    public class ViewResolvingPlotModel : PlotModel, IPlotModel
    {
        private static readonly MethodInfo attach = typeof(PlotModel).GetMethod("OxyPlot.IPlotModel.AttachPlotView", BindingFlags.Instance | BindingFlags.NonPublic);

        void IPlotModel.AttachPlotView(IPlotView plotView)
        {
            if (plotView != null && PlotView != null && !ReferenceEquals(plotView, PlotView))
                attach.Invoke(this, new object[] { null });
            attach.Invoke(this, new object[] { plotView });
        }
    }
}
