/*
 * Builds the main window, which creates the two contour models and the general model, wires the
 * menu actions to pool events and shows progress and connection state. Each menu action puts a
 * status text on the pool and then fires its request event. Handlers such as OnStatusBarMsgCame
 * switch the busy mask on or off from that text. OnReadSettingsCompleat swaps in a new tree
 * builder and device page whenever settings finish loading. All pool callbacks reach the UI
 * through Dispatcher.BeginInvoke.
 */
using System;
using System.IO;
using System.Windows;
using Microsoft.Win32;
using EventPoolEnum;
using UEventPools;

namespace Termostat6
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            // The App.Сontours array and the general model are filled before InitializeComponent,
            // so XAML bindings that reach App already find them.
            App.Сontours = new Model.СontourModel[2];
            App.Сontours[0] = new Model.СontourModel(1);
            App.Сontours[0].ID = 10531009;
            App.Сontours[1] = new Model.СontourModel(2);
            App.Сontours[1].ID = 10531010;
            App.GMModel = new Model.GeneralModel();

            InitializeComponent();
            // after the dispatcher (App): the settings are in the models when the tree is built
            App.Eventpool.Subscribe(EventPoolAllowedEvents.OnStatusBarMsgCame.ToString(), OnStatusBarMsgCame);
            App.Eventpool.Subscribe(EventPoolAllowedEvents.OnStatusBarArchProgress.ToString(), OnStatusBarArchProgress);
            App.Eventpool.Subscribe(EventPoolAllowedEvents.ReadSettingsCompleat.ToString(), OnReadSettingsCompleat);
            ShowConnection();
        }

        /// <summary>
        /// The open and save dialogs share this filter, so both offer only .720 files.
        /// </summary>
        private const string FileFilter = "Файлы 720 (*.720)|*.720";
        /// <summary>
        /// Only one builder lives at a time: each finished settings read disposes the old one
        /// before a new one is made.
        /// </summary>
        private Tree.Tree_Builder treeBuilder;
        /// <summary>
        /// Holds the running operation's text so progress updates can add a count to it without the
        /// count building up.
        /// </summary>
        private string busyMsg;

        private void button_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void ConnectToDEV_1_Click(object sender, RoutedEventArgs e)
        {
            Request("Подключение к прибору", EventPoolAllowedEvents.ConnectToDev);
        }

        private void ConnectToFile_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog { Filter = FileFilter };
            // A cancelled dialog returns before anything is stored or fired.
            if (dialog.ShowDialog(this) != true)
                return;
            // The name goes into settings before OpenFile fires, so the handler can read it there;
            // ShowConnection later reads the same key.
            App.iuniversalSettings.Setbykey("FileOpenSettings", "FileName", dialog.FileName);
            Request("Открытие файла", EventPoolAllowedEvents.OpenFile);
        }

        private void SaveFile0_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new SaveFileDialog { Filter = FileFilter, DefaultExt = ".720" };
            if (dialog.ShowDialog(this) != true)
                return;
            // This uses a different key from opening (FileDevSettings), so saving does not change
            // which file counts as the open one.
            App.iuniversalSettings.Setbykey("FileDevSettings", "FileName", dialog.FileName);
            Request("Сохранение настроек в файл", EventPoolAllowedEvents.CreateFile);
        }

        // the mask covers the page's own stop button: it stops an archive reading the same way
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // This only sets the shared flag; the code that reads it decides when to stop.
            App.Cancellation = true;
        }

        private static void Request(string text, EventPoolAllowedEvents request)
        {
            // The status text goes first, so the busy mask is queued before the requested work can
            // report back.
            App.Eventpool.FireEvent(EventPoolAllowedEvents.OnStatusBarMsgCame.ToString(), new ElementEventArgs(text));
            App.Eventpool.FireEvent(request.ToString());
        }

        private void ShowConnection()
        {
            // CTi 0 shows the port, and a null Port leaves just the prefix; CTi 2 shows only the
            // file name without its folder; any other value means no connection.
            connecttypeitem.Content = App.CTi == 0 ? "Прибор, порт " + App.mb.Port?.PortName
                : App.CTi == 2 ? "Файл " + Path.GetFileName(App.iuniversalSettings.Getbykey("FileOpenSettings", "FileName"))
                : "Нет подключения";
        }

        // the events below come from worker threads
        // a text: an operation runs; an empty text: it has ended
        private void OnStatusBarMsgCame(object sender, EventArgs e)
        {
            // A Param that is not a string becomes null, which counts as empty and ends the busy
            // state.
            var text = ((ElementEventArgs)e).Param as string;
            // BeginInvoke queues the update on the UI thread and returns, so the worker thread is
            // not blocked.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                busyMsg = busytext.Text = text;
                BusyIndicator.IsBusy = !string.IsNullOrEmpty(text);
                // While an operation runs, the connection label shows its text; once it ends, the
                // label goes back to the connection description.
                if (BusyIndicator.IsBusy)
                    connecttypeitem.Content = text;
                else
                    ShowConnection();
            }));
        }

        private void OnStatusBarArchProgress(object sender, EventArgs e)
        {
            // The cast runs on the worker thread, and a Param of any other type throws there.
            var progress = (Unit.ArchProgressParam)((ElementEventArgs)e).Param;
            if (progress.needshow)
                Dispatcher.BeginInvoke(new Action(() => busytext.Text = busyMsg + "\nсчитано записей: " + progress.iCount));
        }

        private void OnReadSettingsCompleat(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // The old builder is disposed before it is replaced.
                if (treeBuilder != null)
                    treeBuilder.Dispose();
                treeBuilder = new Tree.Tree_Builder();
                BusyIndicator.Content = new View.Pages.PageDev720(treeBuilder);
                // While busy, the label keeps the running operation's text; OnStatusBarMsgCame
                // restores the connection text when that operation ends.
                if (!BusyIndicator.IsBusy)
                    ShowConnection();
            }));
        }
    }
}
