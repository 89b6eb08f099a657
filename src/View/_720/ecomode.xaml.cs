/*
 * Code-behind for the economy-mode page, linking its ID_ dependency property to the EcoModel
 * through the shared IDSet event. A change of ID_ fires IDSet with the new value. Every subscribed
 * view, Graphs included, receives it in OnSetID. OnSetID passes the id to the model only when it
 * equals this view's own ID_ and is one of two fixed values.
 */
using System.Windows;
using UEventPools;
using Termostat6.Model;
using Termostat6.Data;
using Termostat6.Win;

namespace Termostat6.View._720
{
    /// <summary>
    /// Interaction logic for ecomode.xaml
    /// </summary>
    public partial class EcoMode
    {
        public EcoMode()
        {
            try
            {
                // Any exception from removing the handler is swallowed, so the constructor still
                // goes on to subscribe.
                App.Eventpool.UnSubscribe(EventPoolEnum.EventPoolAllowedEvents.IDSet.ToString(), OnSetID);
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch (System.Exception)
            {
            }
            App.Eventpool.Subscribe(EventPoolEnum.EventPoolAllowedEvents.IDSet.ToString(), OnSetID);
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var win = new CalendarWindow((EcoModel) DataContext);
            win.ShowDialog();
        }

        public long ID_
        {
            get { return (long)GetValue(ID_Property); }
            set { SetValue(ID_Property, value); }
        }

        public static readonly DependencyProperty ID_Property =
            DependencyProperty.Register("ID_", typeof(long), typeof(EcoMode),
                new FrameworkPropertyMetadata(0L, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIDSet));

        private static void OnIDSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var id = (long)e.NewValue;
            // OnIDSet is static and has no instance, so the id reaches the model only by coming
            // back through the event pool to OnSetID.
            App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.IDSet.ToString(), new ElementEventArgs(id));
        }

        private void OnSetID(object sender, System.EventArgs e)
        {
            var id = e.GetLongValueFromEventArg_2();
            // The equality check filters out ids fired by other views, such as Graphs, which raise
            // the same IDSet event.
            if (id == ID_ && (id == 2695938515 || id == 2695938771 ))
            {
                ((EcoModel) DataContext).ID=id;
            }
        }
    }
}
