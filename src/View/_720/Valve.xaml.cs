/*
 * Code-behind for a valve control. Setting its ID_ dependency property broadcasts the id through
 * the application event pool as IDSet. Every subscribed Valve receives that broadcast in OnSetID,
 * and only the instance whose own ID_ matches copies the id into its VelveModel DataContext.
 * Subscription is made in the constructor, renewed on Loaded and removed on Unloaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Termostat6.Model;
using UEventPools;
using Termostat6.Data;

namespace Termostat6.View._720
{
    /// <summary>
    /// Interaction logic for Valve.xaml
    /// </summary>
    public partial class Valve : UserControl
    {
        /// <summary>
        /// Свойство ID_
        /// </summary>
        public long ID_
        {
            get { return (long)GetValue(ID_Property); }
            set { SetValue(ID_Property, value); }
        }

        public static readonly DependencyProperty ID_Property = DependencyProperty.Register("ID_", typeof(long),
           typeof(Valve), new FrameworkPropertyMetadata((long)0,
                       FrameworkPropertyMetadataOptions.None | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                       new PropertyChangedCallback(OnIDSet)));
        /// <summary>
        /// Static, so it does not update the control directly. It fires IDSet and relies on the
        /// subscribed instances to pick the id up.
        /// </summary>
        static private void OnIDSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            long id = (long)e.NewValue;
            App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.IDSet.ToString(), new ElementEventArgs(id));
        }




        public Valve()
        {
            try
            {
                // Any exception from this unsubscribe is caught and ignored, so the subscription
                // below still runs.
                App.Eventpool.UnSubscribe(EventPoolEnum.EventPoolAllowedEvents.IDSet.ToString(), new UEventPools.MulticastDelegate(OnSetID));
            }
            catch (Exception)
            {
            }
            App.Eventpool.Subscribe(EventPoolEnum.EventPoolAllowedEvents.IDSet.ToString(), new UEventPools.MulticastDelegate(OnSetID));
            InitializeComponent();
        }

        private void OnSetID(object sender, EventArgs e)
        {
            // A zero id is ignored even if ID_ is also zero, so controls that keep the default
            // never write to their model. The DataContext must be a VelveModel, otherwise the cast
            // throws.
            long id = DataConvert.GetLongValueFromEventArg_2(e);
            if (id != 0 && id == ID_)
                ((VelveModel)DataContext).ID = id;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes and then subscribes again, following the constructor's order; unlike in
            // the constructor, an exception from UnSubscribe is not caught here.
            App.Eventpool.UnSubscribe(EventPoolEnum.EventPoolAllowedEvents.IDSet.ToString(), new UEventPools.MulticastDelegate(OnSetID));
            App.Eventpool.Subscribe(EventPoolEnum.EventPoolAllowedEvents.IDSet.ToString(), new UEventPools.MulticastDelegate(OnSetID));
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            App.Eventpool.UnSubscribe(EventPoolEnum.EventPoolAllowedEvents.IDSet.ToString(), new UEventPools.MulticastDelegate(OnSetID));
        }
    }
}
