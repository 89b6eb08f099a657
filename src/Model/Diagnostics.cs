/*
 * Holds the diagnostic values shown on screen and turns user actions into device requests. The
 * properties are plain auto-properties filled from outside, so bindings see new values only after
 * calculate raises a notification for each of them. Each action fires a named event on
 * App.Eventpool with a single parameter. Most actions first fire status-bar text. Factory reset
 * and the calibrations ask the user first and send nothing on No.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Termostat.Common.Interfaces;
using Termostat.ContentClasess;
using Termostat6.Unit;
using UEventPools;
using E = EventPoolEnum.EventPoolAllowedEvents;

namespace Termostat6.Model
{
    /// <summary>
    /// Диагностика: калибровка AI, сопротивления и температуры датчиков, ток АЦП, время и заводской номер прибора, калибровочные константы.
    /// </summary>
    public class Diagnostics : BaseModel
    {
        public Diagnostics()
        {
            // There are two analog inputs numbered 1 and 2 and five sensor rows numbered 1 to 5. K
            // and Rref start as six and two zeros.
            AIs = new[] { new Kalibpoint(1), new Kalibpoint(2) };
            curDatT = new ObservableCollection<CurDatTSteam>();
            for (int i = 0; i < 5; i++)
                curDatT.Add(new CurDatTSteam(i + 1));
            SerNum = new EXTContent<string> { Name = "Заводской номер", UndoValue = new Stack<string>(), RedoValue = new Stack<string>() };
            K = new uint[6];
            Rref = new float[2];
        }

        public Kalibpoint[] AIs { get; set; }
        // DataConvert.FromL заменяет датчики по одному: таблица видит каждую замену
        public ObservableCollection<CurDatTSteam> curDatT { get; set; }
        /// <summary>
        /// Ток АЦП, мА.
        /// </summary>
        public float Iadc { get; set; }
        public DateTime CurrentDtime { get; set; }
        public EXTContent<string> SerNum { get; set; }
        public uint[] K { get; set; }
        public float Offset { get; set; }
        public float[] Rref { get; set; }
        public uint Hz { get; set; }
        public uint offset_2 { get; set; }

        /// <summary>
        /// Показать значения, записанные из прибора.
        /// </summary>
        public void calculate()
        {
            OnPropertyChanged(() => AIs);
            OnPropertyChanged(() => curDatT);
            OnPropertyChanged(() => Iadc);
            OnPropertyChanged(() => CurrentDtime);
            OnPropertyChanged(() => SerNum);
            OnPropertyChanged(() => K);
            OnPropertyChanged(() => Offset);
            OnPropertyChanged(() => Rref);
            OnPropertyChanged(() => Hz);
            OnPropertyChanged(() => offset_2);
        }

        // команды прибору (ProtocolDev): удаление — CMD_Delete (0 архивы, 1 журнал), заводские настройки — команда 16,
        // номер — 22, время — SetTime, калибровка ключей / Rref — команда 17, смещения — 67, кварца — 19 (CMD)
        public void EraseArchive()
        {
            Request(E.CMD_Delete, 0);
        }

        public void EraseLog()
        {
            Request(E.CMD_Delete, 1);
        }

        public void FactoryBack()
        {
            if (!App.ErrorReportMSG("Восстановить заводские настройки прибора?", "", MsgType.Question)) return;
            Request(E.OnStatusBarMsgCame, "Восстановление заводских настроек");
            Request(E.SetCMD16, null);
        }

        public void SerNumChanged()
        {
            Request(E.SetSerNum, SerNum.StrValue);
        }

        /// <summary>
        /// Установить время, введённое в поле времени прибора.
        /// </summary>
        public void OnSetTimeButton()
        {
            // The time typed into the field is sent as DateTime ticks. The next method sends the
            // PC's local time at the moment of the click instead.
            Request(E.SetTime, CurrentDtime.Ticks);
        }

        public void OnSetDevPCTimeButton()
        {
            Request(E.SetTime, DateTime.Now.Ticks);
        }

        public void UpdateValues()
        {
            Request(E.OnStatusBarMsgCame, "Чтение диагностики");
            Request(E.GetDiagnostic, null);
        }

        public void KeyCalibrate()
        {
            Calibrate("Калибровка ключей", E.Calibrate, 0);
        }

        public void RrefCalibrate()
        {
            Calibrate("Калибровка Rref", E.Calibrate, 1);
        }

        public void OffsetCalibrate()
        {
            // Offset calibration passes channel 0 and value 0. Key and Rref calibration share one
            // request and are told apart by the parameter 0 or 1.
            Calibrate("Калибровка смещения", E.OffsetCalibrate, new CMD_param { ch = 0, Value = 0f });
        }

        public void Quartzcalibr()
        {
            Calibrate("Калибровка кварца", E.CMD, 19);
        }

        private static void Calibrate(string text, E request, object param)
        {
            // ErrorReportMSG returns true only for Yes here. A No answer ends the call before any
            // status text or request is fired.
            if (!App.ErrorReportMSG("Выбранное действие повлияет на\nметрологические характеристики прибора\nПродолжить?", "Калибровка", MsgType.Question)) return;
            Request(E.OnStatusBarMsgCame, text);
            Request(request, param);
        }

        private static void Request(E tag, object param)
        {
            // The event name is the enum member as text. Subscribers get param wrapped in
            // ElementEventArgs, which may be an int, a string, ticks, a CMD_param or null.
            App.Eventpool.FireEvent(tag.ToString(), new ElementEventArgs(param));
        }
    }
}
