/*
 * Code-behind for the diagnostics page. Each button handler forwards a click either to the
 * Diagnostics object held in DataContext or to the app-wide event pool. Most handlers first fire
 * OnStatusBarMsgCame with a status text, so the status bar changes before the model call starts.
 * Both time-setting handlers ask a yes/no question through App.ErrorReportMSG and stop if it is
 * declined. The synchronise and read-time handlers never touch the model and only fire events for
 * subscribers elsewhere.
 */
using Termostat.Common.Interfaces;
using Termostat6.Model;
using UEventPools;

namespace Termostat6.View._720
{
    /// <summary>
    /// Interaction logic for diagnostica.xaml
    /// </summary>
    public partial class Diagnostica
    {
        public Diagnostica()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The status message is raised before EraseArchive so it shows while the erase runs.
            // DataContext must hold a Diagnostics instance for the model call to be made.
            App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarMsgCame.ToString(), new ElementEventArgs("Удаление архивов"));
            (DataContext as Diagnostics).EraseArchive();
        }

        private void Button_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarMsgCame.ToString(), new ElementEventArgs("Удаление журнала событий"));
            (DataContext as Diagnostics).EraseLog();
        }

        /// <summary>
        /// Unlike the erase handlers, factory reset posts no status message before calling the
        /// model.
        /// </summary>
        private void Button_Click_2(object sender, System.Windows.RoutedEventArgs e)
        {
            (DataContext as Diagnostics).FactoryBack();
        }


        private void ChSerNum_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarMsgCame.ToString(), new ElementEventArgs("Установка Заводского номера"));
            (DataContext as Diagnostics).SerNumChanged();
        }

        private void SetTimeButton1_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // A negative answer returns before any status message or model call, so nothing is
            // started. The prompt warns that archives must be deleted after the time is set.
            if (!App.ErrorReportMSG("Нажата кнопка установки времени.\nПосле установки необходимо удалить архивы.\nПродолжить?", "", MsgType.Question))
            {
                return;
            }
            App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarMsgCame.ToString(), new ElementEventArgs("установка времени"));
            (DataContext as Diagnostics).OnSetTimeButton();
        }
        private void SinchButton1_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarMsgCame.ToString(), new ElementEventArgs("Синхронизация времени"));
            // The view passes no arguments and waits for no result; whatever subscribes to
            // SynchTime does the work.
            App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.SynchTime.ToString());
        }

        private void GetTimeButton1_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarMsgCame.ToString(), new ElementEventArgs("Чтение времени"));
            App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetTime.ToString());
        }

        /// <summary>
        /// The update and calibration handlers below call the model directly, with no status
        /// message.
        /// </summary>
        private void Update_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            (DataContext as Diagnostics).UpdateValues();
        }

        private void Button_Click_4(object sender, System.Windows.RoutedEventArgs e)
        {
            (DataContext as Diagnostics).KeyCalibrate();
        }

        private void Button_Click_5(object sender, System.Windows.RoutedEventArgs e)
        {
            (DataContext as Diagnostics).RrefCalibrate();
        }

        private void Button_Click_6(object sender, System.Windows.RoutedEventArgs e)
        {
            (DataContext as Diagnostics).OffsetCalibrate();
        }

        private void Button_Click_3(object sender, System.Windows.RoutedEventArgs e)
        {
            (DataContext as Diagnostics).Quartzcalibr();
        }

        private void SetDevPCTimeButton1_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Same confirmation flow as the manual time setting, but the prompt and status text
            // refer to setting the time from the PC, and the model call is OnSetDevPCTimeButton.
            if (!App.ErrorReportMSG("Нажата кнопка установки времени с ПК.\nПосле установки необходимо удалить архивы.\nПродолжить?", "", MsgType.Question))
            {
                return;
            }
            App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarMsgCame.ToString(), new ElementEventArgs("установка времени с ПК"));
            (DataContext as Diagnostics).OnSetDevPCTimeButton();
        }
    }
}
