/*
 * A user control that passes its ID_ value through the application event pool and, when a matching
 * ID comes back, writes it into its CorrectorModel data context. Setting ID_ fires the IDSet event
 * carrying the new value, and OnSetID handles IDSet events. The constructor subscribes OnSetID,
 * Loaded renews that subscription and calls the model's OnShemUpdate, and Unloaded removes it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;


namespace Termostat6.View._720
{
    /// <summary>
    /// Логика взаимодействия для Corector.xaml
    /// </summary>
    public partial class Corector : UserControl
    {
        public long ID_
        {
            get { return (long)GetValue(ID_Property); }
            set { SetValue(ID_Property, value); }
        }

        /// <summary>
        /// The default is 0 and binding is two-way by default; WPF calls OnIDSet only when the
        /// effective value changes, so assigning the same ID twice fires no second event.
        /// </summary>
        public static readonly DependencyProperty ID_Property = DependencyProperty.Register(
          "ID_", typeof(long), typeof(Corector), new FrameworkPropertyMetadata((long)0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIDSet, null));

        private static void OnIDSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            long id_value = (long)e.NewValue;
            App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.IDSet.ToString(), new UEventPools.ElementEventArgs(id_value));
        }

        private void OnSetID(object sender, EventArgs e)
        {
            long Id = Termostat6.Data.DataConvert.GetLongValueFromEventArg_2(e);
            // Zero counts as "no ID" and is ignored. Comparing with this control's own ID_ means
            // an IDSet event raised for another control does not touch this model.
            if (Id != 0 && Id == ID_)
                ((Model.CorrectorModel)DataContext).ID = Id;
        }


        public Corector()
        {

            try
            {
                // Any exception from unsubscribing is swallowed, so construction always goes on to
                // subscribe.
                App.Eventpool.UnSubscribe(EventPoolEnum.EventPoolAllowedEvents.IDSet.ToString(), new UEventPools.MulticastDelegate(OnSetID));
            }
            catch (Exception) { }
            App.Eventpool.Subscribe(EventPoolEnum.EventPoolAllowedEvents.IDSet.ToString(), new UEventPools.MulticastDelegate(OnSetID));

            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Unloaded removes the handler, so Loaded, which can run again after each Unloaded,
            // subscribes anew. The UnSubscribe before it covers the first Loaded, when the
            // constructor's subscription is still in place.
            App.Eventpool.UnSubscribe(EventPoolEnum.EventPoolAllowedEvents.IDSet.ToString(), new UEventPools.MulticastDelegate(OnSetID));
            App.Eventpool.Subscribe(EventPoolEnum.EventPoolAllowedEvents.IDSet.ToString(), new UEventPools.MulticastDelegate(OnSetID));
            ((Model.CorrectorModel)DataContext).OnShemUpdate();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                App.Eventpool.UnSubscribe(EventPoolEnum.EventPoolAllowedEvents.IDSet.ToString(), new UEventPools.MulticastDelegate(OnSetID));
            }
            catch (Exception) { }


        }
    }
}
