using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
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

        public static ModBus.ModbusMaster mb;
        public static IUniversalSettings iuniversalSettings;
        public static Drivers.Protocol protocol;
        public static Drivers.MDev.ProtocolDev protocolDev;
        public static Drivers.FDEV.ProtocolFile protocolFile;
        // the connection: 0 device, 2 file, -1 none (DataConvert.ConnectionTypeTOi)
        public static int CTi = -1;
        public static bool DataPoValid;
        public static DateTime CurrentDtime;
        public static Model.Archiv.HourArchModel hourModel;
        public static Model.Archiv.NsArchBaseModel NSModel;
        public static Model.Archiv.EventsRecordArhModel EventsRecordModel;
        public static Unit.CurrentModel currentModel;
        public static Model.Diagnostics diagnostics;

        /// <summary>
        /// The computed temperatures (T1p / T2p, 1-based: 1 T11, 2 T2, 3 Тпм, 4 ГВС) a contour shows, by [configuration-1][scheme 0..11].
        /// </summary>
        public static readonly List<int>[][] numlistTp1 = Tplists(1), numlistTp2 = Tplists(2);

        // Schemes 1..8 regulate heating (СО), 9..11 hot water (ГВС); the sensors of each configuration are in Unit/Profile.cs:
        // contour 1 is ГВС in configurations 4 and 9, contour 2 is СО in 8, ГВС in 5, 6, 7, 9 and absent in 1..4;
        // Тпм is in 1 and 3, a return sensor (K1Т2 / K2Т2) in all but 7 and 9 (contour 1) and in 8 (contour 2).
        private static List<int>[][] Tplists(int contour)
        {
            var lists = new List<int>[9][];
            for (int cfg = 1; cfg <= 9; cfg++)
            {
                bool co = contour == 1 ? cfg != 4 && cfg != 9 : cfg == 8;
                bool gvs = contour == 1 ? !co : cfg >= 5 && !co;
                bool back = contour == 1 ? cfg != 7 && cfg != 9 : cfg == 8;
                lists[cfg - 1] = new List<int>[12];
                for (int sr = 0; sr < 12; sr++)
                {
                    var l = lists[cfg - 1][sr] = new List<int>();
                    if (co && sr >= 1 && sr <= 8)
                    {
                        l.Add(1);
                        if (back) l.Add(2);
                        if (contour == 1 && (cfg == 1 || cfg == 3)) l.Add(3);
                    }
                    if (gvs && sr >= 9)
                    {
                        if (sr == 11 && back) l.Add(2);
                        l.Add(4);
                    }
                }
            }
            return lists;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Eventpool = new EventPool();
            iuniversalSettings = new Common.UniversalSettings(Path.Combine(AppContext.BaseDirectory, "Termostat-2K.ini"));
            mb = new ModBus.ModbusMaster();
            protocolDev = new Drivers.MDev.ProtocolDev { Device = new Drivers.MDev.MechanismDev(iuniversalSettings) };
            protocolFile = new Drivers.FDEV.ProtocolFile { Device = new Drivers.FDEV.FileDev(iuniversalSettings) };
            // with no connection (CTi != 0) the jobs take the file protocol
            protocol = protocolFile;
            hourModel = new Model.Archiv.HourArchModel();
            NSModel = new Model.Archiv.NsArchBaseModel();
            EventsRecordModel = new Model.Archiv.EventsRecordArhModel();
            currentModel = new Unit.CurrentModel();
            diagnostics = new Model.Diagnostics();
            // subscribes to the requests before the main window does
            new Queues.RequestDispatcher();
            base.OnStartup(e);
        }

        /// <summary>
        /// Time (ms) the line takes to carry the given number of bytes (10 bits each) at the port's baud rate.
        /// </summary>
        public static int GetWaitTime(int bytes)
        {
            return (int)(bytes * 10000L / mb.Port.BaudRate);
        }

        /// <summary>
        /// Writes the bytes of an exchange to the debug output.
        /// </summary>
        public static void printconsol(byte[] data, string prefix = "")
        {
            Debug.WriteLine(prefix + BitConverter.ToString(data));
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
