/*
 * Code-behind for the general page, bound to App.GMModel. Its two time buttons only fire
 * status-bar and time events on the event pool, and the remaining button calls Period on the
 * model.
 */
using Termostat6.Model;

namespace Termostat6.View._720
{
    /// <summary>
    /// Interaction logic for general.xaml
    /// </summary>
    public partial class General
    {
        public GeneralModel Model
        {
            get { return this.model; }
            // Setting Model also replaces DataContext, so the XAML bindings always follow the
            // current model.
            set { this.model = value; this.DataContext = this.model; }
        }

        private GeneralModel model;

        public General()
        {
            // Model is assigned before InitializeComponent, so the DataContext is already in place
            // when the XAML bindings are built.
            this.Model = App.GMModel;
            InitializeComponent();
        }

        private void GetTimeButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarMsgCame.ToString(), new UEventPools.ElementEventArgs("Чтение времени"));
            // The actual read is done by whatever subscribes to GetTime; this view only posts the
            // status text first.
            App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetTime.ToString());
        }

        private void SinchButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarMsgCame.ToString(), new UEventPools.ElementEventArgs("Синхронизация времени"));
            App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.SynchTime.ToString());
        }

        private void SetTimeButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Model.Period();
        }
    }
}
