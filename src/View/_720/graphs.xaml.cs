/*
 * Code-behind for the graph page. Like EcoMode, its ID_ dependency property fires the shared IDSet
 * event on change, and OnSetID accepts an id only when it matches this view's ID_ and one of two
 * fixed values, then stores it in the GrapModel. On load, an existing plot model is rebuilt from
 * scratch.
 */
using System;
using System.Windows;
using Termostat6.Data;
using Termostat6.Model;

namespace Termostat6.View._720
{
    /// <summary>
    /// Interaction logic for graphs.xaml
    /// </summary>
    public partial class Graphs
    {
        public long ID_
        {
            get { return (long)GetValue(ID_Property); }
            set { SetValue(ID_Property,value); }
        }

        public static readonly DependencyProperty ID_Property =
            DependencyProperty.Register("ID_", typeof(long), typeof(Graphs),
                new FrameworkPropertyMetadata(0L, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIDSet));

        private static void OnIDSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var id = (long)e.NewValue;
            App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.IDSet.ToString(), new UEventPools.ElementEventArgs(id));
        }

        private void OnSetID(object sender, System.EventArgs e)
        {
            var id = e.GetLongValueFromEventArg_2();
            // These two accepted values differ from EcoMode's, so an id meant for one view is
            // ignored by the other.
            if (id == ID_ && (id == 2695938514 || id == 2695938770 ))
            {
                ((GrapModel) DataContext).ID=id;
            }
        }

        public Graphs()
        {
            try
            {
                // Any exception from removing the handler is ignored, so subscription always
                // follows.
                App.Eventpool.UnSubscribe(EventPoolEnum.EventPoolAllowedEvents.IDSet.ToString(), OnSetID);
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch (System.Exception)
            {
            }
            App.Eventpool.Subscribe(EventPoolEnum.EventPoolAllowedEvents.IDSet.ToString(), OnSetID);

            InitializeComponent();
        }

        private void PlotView_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            var model = (GrapModel) DataContext;
            // The rebuild runs only when a plot model already exists; on a first load with
            // GraphModel null, nothing is done here.
            if (model.GraphModel!=null)
            {
                // The model is cleared and the plot redrawn empty before SetGraphModel and
                // Addpoints rebuild it. The second InvalidatePlot then draws the new points.
                model.GraphModel = null;
                GraphPlotV.InvalidatePlot();
                model.SetGraphModel();
                model.Addpoints();
                GraphPlotV.InvalidatePlot();
            }
        }
    }
}
