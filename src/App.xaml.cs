using System.Diagnostics;
using System.Text;
using System.Windows;
using Termostat.Common.Interfaces;
using UEventPools;

namespace Termostat6
{
    /// <summary>
    /// The program's start: holds what every part of the program shares.
    /// </summary>
    public partial class App : Application
    {
        public static IEventPool Eventpool;
        public static Model.СontourModel[] Сontours;
        public static Model.GeneralModel GMModel;
        public static volatile bool Cancellation;

        protected override void OnStartup(StartupEventArgs e)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Eventpool = new EventPool();
            base.OnStartup(e);
        }

        /// <summary>
        /// Logs a message; a warning is also shown to the user.
        /// </summary>
        public static void ErrorReport(string text, string caption, MsgType type)
        {
            Trace.WriteLine(string.Format("{0} {1}: {2}", type, caption, text));
            if (type == MsgType.Warning)
                ErrorReportMSG(text, caption, type);
        }

        /// <summary>
        /// Shows a message (from any thread); true when the user answers Yes or OK.
        /// </summary>
        public static bool ErrorReportMSG(string text, string caption, MsgType type)
        {
            return Current.Dispatcher.Invoke(() =>
            {
                MessageBoxResult r = MessageBox.Show(text, caption,
                    type == MsgType.Question ? MessageBoxButton.YesNo : MessageBoxButton.OK,
                    type == MsgType.Question ? MessageBoxImage.Question : type == MsgType.Warning ? MessageBoxImage.Warning : MessageBoxImage.Information);
                return r == MessageBoxResult.Yes || r == MessageBoxResult.OK;
            });
        }
    }
}
