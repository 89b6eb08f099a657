/*
 * Subscribes a handler to each request, completion and break event in its constructor. A request
 * becomes a JobCall or a dedicated job on BlockingQueue, which runs jobs one at a time. On
 * completion the result is copied from the protocol into the models through UI(), which waits for
 * the window thread, and Done then clears the status text. A break goes through Warn, or through
 * NoConnection when connecting fails, which also resets the source. App.CTi selects the device (0)
 * or the document protocol through Proto(). firstRead decides whether settings replace the shown
 * values, and polling keeps a single current-values loop.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using BarsBlueTooth.Queues;
using Termostat.Common.Interfaces;
using Termostat6.Common;
using Termostat6.Data;
using Termostat6.Drivers;
using Termostat6.Queues.Jobs;
using Termostat6.Unit;
using UEventPools;
using E = EventPoolEnum.EventPoolAllowedEvents;

namespace Termostat6.Queues {
	/// <summary>
	/// Ставит в очередь задание каждого запроса страниц и моделей; по окончании задания переносит результат протокола в модели
	/// (в потоке окна) и снимает текст строки состояния (пустой OnStatusBarMsgCame), при неудаче предупреждает пользователя.
	/// </summary>
	public class RequestDispatcher {

		// настройки читаются после подключения (FromL) или заново (SetnewFromL: отличия от показанных — изменения)
		private				bool				firstRead;
		// задание текущих значений стоит в очереди или ждёт периода опроса
		private volatile	bool				polling;
		/// <summary>
		/// One translator serves every current-values poll. It is passed to current.FromL each
		/// time.
		/// </summary>
		private				VLVTranslator		vlv = new VLVTranslator();

		public RequestDispatcher( ) {
			// Connect sets CTi to 0 and the device protocol before the 5000 ms connection job is
			// queued.
			On(E.ConnectToDev, (s, e) => Connect(0, new JobCall("Connection dev", () => App.protocolDev.ReadStart(), App.protocolDev.ReadStartCompleat, E.ConnetionDevBreak, 5000)));
			On(E.OpenFile, (s, e) => Connect(2, new JobCall("Open File", App.protocolFile.OpenStart_, App.protocolFile.OpenStartCompleat, E.OpenFileBreak, 3000)));
			// After a connect or open, settings are read with firstRead still true from Connect,
			// so the models take them as read.
			On(E.ConnetionDevComleat, (s, e) => BlockingQueue.Add(new JobGetSettings()));
			On(E.OpenFileComleat, (s, e) => BlockingQueue.Add(new JobGetSettings()));
			On(E.ConnetionDevBreak, (s, e) => NoConnection("Прибор 720 не найден"));
			On(E.OpenFileBreak, (s, e) => NoConnection("Документ не открыт"));
			// A settings read requested by the user clears firstRead. Values then go through
			// SetnewFromL, and a failure gives a warning instead of a disconnection.
			On(E.GetSettings, (s, e) => { firstRead = false; BlockingQueue.Add(new JobGetSettings()); });
			On(E.ReadSettingsCompleat, ReadSettingsCompleat);
			On(E.ReadSettingsBreak, (s, e) => { if (firstRead) NoConnection("Настройки не прочитаны"); else Warn("Настройки не прочитаны"); });
			On(E.SaveToDev, (s, e) => Add("Save To Dev", App.protocolDev.SaveToDev, App.protocolDev.SaveToDevCompleat, E.SaveToDevBreak, 30000));
			On(E.SaveToDevCompleat, (s, e) => { UI(() => { foreach (var c in App.Сontours) c.FlagClear(); }); Done(); App.ErrorReportMSG("Настройки записаны в прибор", "", MsgType.Info); });
			// WriteResult -3 and -1 choose specific messages, and any other value gives the
			// general one.
			On(E.SaveToDevBreak, (s, e) => Warn(App.protocolDev.WriteResult == -3 ? "Запись настроек в прибор запрещена"
				: App.protocolDev.WriteResult == -1 ? "Настройки прибора не отличаются от записываемых" : "Настройки в прибор не записаны"));
			On(E.CreateFile, CreateFile);
			On(E.CreateFileCompleat, (s, e) => { Done(); App.ErrorReportMSG("Настройки сохранены в документ", "", MsgType.Info); });
			Warn(E.CreateFileBreak, "Документ не записан");
			On(E.GetDevID, (s, e) => Add("Get Dev ID", App.protocolDev.GetDevID, App.protocolDev.GetDevIDCompleat, E.GetDevIDBreak, 5000));
			On(E.GetDevIDCompleat, GetDevIDCompleat);
			Warn(E.GetDevIDBreak, "Сведения о приборе не прочитаны");

			// The clock value is cleared to DateTime.MinValue before the job; GetTimeCompleat
			// copies whatever App.CurrentDtime holds when it runs.
			On(E.GetTime, (s, e) => { App.CurrentDtime = DateTime.MinValue; BlockingQueue.Add(new JobGetTime()); });
			On(E.SynchTime, SynchTime);
			// The ticks are taken from the event before queueing and captured by the job's lambda.
			// The timeout is 600000 ms.
			On(E.SetTime, (s, e) => { long ticks = (long)Param(e); Add("Set Time", () => App.protocolDev.SetTime(ticks), App.protocolDev.SetTimeCompleat, E.SetTimeBreak, 600000); });
			On(E.GetTimeCompleat, GetTimeCompleat);
			Warn(E.GetTimeBreak, "Время прибора не прочитано");
			// после установки часы прибора читаются заново
			On(E.SetTimeCompleat, (s, e) => App.Eventpool.FireEvent(E.GetTime.ToString()));
			Warn(E.SetTimeBreak, "Время прибора не установлено");

			// While a poll is queued or waiting, another GetCurrent only clears the status text,
			// so at most one loop runs.
			On(E.GetCurrent, (s, e) => { if (polling) Done(); else { polling = true; BlockingQueue.Add(CurrentJob()); } });
			On(E.GetCurrentCompleat, GetCurrentCompleat);
			// A failed poll ends the loop. It clears polling and the current model's LoadArhiveNow
			// before warning.
			On(E.GetCurrentBreak, (s, e) => { polling = false; UI(() => App.currentModel.LoadArhiveNow = false); Warn("Текущие значения не прочитаны"); });

			On(E.GetDiagnostic, (s, e) => Add("Get Diagnostic", App.protocolDev.GetDiagnosticValues, App.protocolDev.GetDiagnosticCompleat, E.GetDiagnosticBreak, 10000));
			On(E.GetDiagnosticCompleat, (s, e) => { UI(() => App.diagnostics.FromL(App.protocolDev.diag)); Done(); });
			Warn(E.GetDiagnosticBreak, "Диагностика не прочитана");
			On(E.SetSerNum, (s, e) => { string sn = (string)Param(e); Add("Set SerNum", () => App.protocolDev.SetSerNum(sn), App.protocolDev.SetSerNumCompleat, E.SetSerNumBreak, 5000); });
			On(E.SetSerNumCompleat, (s, e) => { UI(() => App.diagnostics.SerNum.SetValue_n((string)Param(e))); Done(); });
			Warn(E.SetSerNumBreak, "Заводской номер не установлен");
			On(E.CMD, (s, e) => { int cmd = (int)Param(e); Add("CMD", () => App.protocolDev.CMD(cmd), App.protocolDev.CMDCompleat, E.CMDBreak, 3000); });
			On(E.CMD_Delete, (s, e) => { int arh = (int)Param(e); Add("CMD Delete", () => App.protocolDev.CMD_Delete(arh), App.protocolDev.CMDCompleat, E.CMDBreak, 3000); });
			On(E.CMDCompleat, (s, e) => Done());
			Warn(E.CMDBreak, "Команда не выполнена");
			On(E.SetCMD16, (s, e) => Add("Set CMD16", App.protocolDev.SetCMD16, App.protocolDev.SetCMD16Compleat, E.SetCMD16Break, 3000));
			On(E.SetCMD16Compleat, (s, e) => Done());
			Warn(E.SetCMD16Break, "Команда не выполнена");
			On(E.Calibrate, (s, e) => { int ch = (int)Param(e); Add("Calibrate", () => App.protocolDev.Calibrate(ch), App.protocolDev.CalibrateCompleat, E.JobCalibrateBreak, 3000); });
			On(E.CalibrateCompleat, (s, e) => Done());
			Warn(E.JobCalibrateBreak, "Калибровка не выполнена");
			On(E.OffsetCalibrate, (s, e) => { CMD_param p = e.GetCMD_paramFromEventArg(); Add("Offset Calibrate", () => App.protocolDev.OffsetCalibrate(p), App.protocolDev.OffsetCalibrateCompleat, E.OffsetCalibrateBreak, 3000); });
			On(E.OffsetCalibrateCompleat, (s, e) => Done());
			Warn(E.OffsetCalibrateBreak, "Калибровка не выполнена");
			On(E.SendMin, (s, e) => { CMD_param p = e.GetCMD_paramFromEventArg(); Add("Send Min", () => App.protocolDev.SendMin(p), App.protocolDev.SendMinCompleat, E.SendMinBreak, 6000); });
			On(E.SendMax, (s, e) => { CMD_param p = e.GetCMD_paramFromEventArg(); Add("Send Max", () => App.protocolDev.SendMax(p), App.protocolDev.SendMaxCompleat, E.SendMaxBreak, 6000); });
			On(E.SendMinCompleat, SendCompleat);
			On(E.SendMaxCompleat, SendCompleat);
			Warn(E.SendMinBreak, "Градуировка не выполнена");
			Warn(E.SendMaxBreak, "Градуировка не выполнена");

			// The timeout depends on the source; see HourlyTimeout.
			On(E.GetArhives, (s, e) => { Protocol p = Proto(); Add("Get Arhives", p.GetArhives, p.GetArhivesCompleat, E.GetArhivesBreak, HourlyTimeout()); });
			On(E.GetArhivesRange, (s, e) => {
				Protocol p = Proto();
				// The Arhparam is read from the event here, on the firing thread, and captured for
				// the job.
				Arhparam arh = e.EventConvertArhP();
				Add("Get Arhives With Border", () => p.GetArhivesWithBorder(arh), p.GetArhivesCompleat, E.GetArhivesBreak, HourlyTimeout());
			});
			On(E.GetTopArhives, (s, e) => BlockingQueue.Add(new JobGetTopArhives(Param(e))));
			On(E.GetTailArhives, (s, e) => BlockingQueue.Add(new JobGetTailArhives(Param(e))));
			On(E.GetRangeArhives, (s, e) => BlockingQueue.Add(new JobGetRange()));
			On(E.GetArhivesComleat, GetArhivesComleat);
			On(E.GetArhivesBreak, (s, e) => { UI(() => App.hourModel.LoadArhiveNow = false); Warn("Часовой архив не прочитан"); });
			On(E.GetRangeArhivesCompleat, (s, e) => Range((b, end) => { App.hourModel.Begin = b; App.hourModel.End = end; }));
			Warn(E.GetRangeBreak, "Границы часового архива не прочитаны");

			On(E.GetNSArhives, (s, e) => BlockingQueue.Add(new JobGetNSArhives()));
			On(E.GetNSArhivesRange, (s, e) => BlockingQueue.Add(new JobGetNSArhivesWithBorder(e.EventConvertArhP())));
			On(E.GetTopNSArhives, (s, e) => BlockingQueue.Add(new JobGetTopNSArhives(Param(e))));
			On(E.GetTailNSArhives, (s, e) => BlockingQueue.Add(new JobGetTailNSArhives(Param(e))));
			On(E.GetRangeNSArhives, (s, e) => BlockingQueue.Add(new JobGetRangeNS()));
			On(E.GetNSArhivesComleat, (s, e) => {
				// The buffer is taken before the UI call, and its conversion to models runs on the
				// window thread.
				List<NSL> buffer = Proto().NSArhivBuffer;
				UI(() => { App.NSModel.Result = buffer.FromL(); App.NSModel.Update(); App.NSModel.LoadArhiveNow = false; });
				Done();
			});
			On(E.GetNSArhivesBreak, (s, e) => { UI(() => App.NSModel.LoadArhiveNow = false); Warn("Архив НС не прочитан"); });
			On(E.GetRangeNSArhivesCompleat, (s, e) => Range((b, end) => { App.NSModel.Begin = b; App.NSModel.End = end; }));
			Warn(E.GetRangeNSBreak, "Границы архива НС не прочитаны");

			On(E.GetEventsArhives, (s, e) => {
				Protocol p = Proto();
				// A device read waits App.GetWaitTime(204672), and any other source waits 2000 ms.
				Add("Get Events Arhives", p.GetEventsArhives, p.GetTopEventsArhivesCompleat, E.GetEventsArhivesBreak, App.CTi == 0 ? App.GetWaitTime(204672) : 2000);
			});
			On(E.GetEventsArhivesRange, (s, e) => BlockingQueue.Add(new JobGetEventsArhivesWithBorder(e.EventConvertArhP())));
			On(E.GetTopEventsArhives, (s, e) => BlockingQueue.Add(new JobGetTopEventsArhives(Param(e))));
			On(E.GetTailEventsArhives, (s, e) => BlockingQueue.Add(new JobGetTailEventsArhives(Param(e))));
			On(E.GetRangeEventsArhives, (s, e) => BlockingQueue.Add(new JobGetRangeEvents()));
			On(E.GetEventsArhivesComleat, (s, e) => {
				List<AdmEventsRecordL> buffer = Proto().EventsRecordBuffer;
				UI(() => { App.EventsRecordModel.Result = buffer.FromL(); App.EventsRecordModel.Update(); App.EventsRecordModel.LoadArhiveNow = false; });
				Done();
			});
			On(E.GetEventsArhivesBreak, (s, e) => { UI(() => App.EventsRecordModel.LoadArhiveNow = false); Warn("Журнал событий не прочитан"); });
			On(E.GetRangeEventsArhivesCompleat, (s, e) => Range((b, end) => { App.EventsRecordModel.Begin = b; App.EventsRecordModel.End = end; }));
			Warn(E.GetRangeEventsBreak, "Границы журнала событий не прочитаны");
		}

		// подключение: 0 прибор, 2 документ; затем задание connect (ReadStart / OpenStart_), по его завершении — настройки
		private void Connect(int cti, JobCall connect) {
			// CTi and App.protocol are set before the job is queued, so Proto() in later handlers
			// picks the same source.
			App.CTi = cti;
			App.protocol = cti == 0 ? (Protocol) App.protocolDev : App.protocolFile;
			firstRead = true;
			BlockingQueue.Add(connect);
		}

		private void NoConnection(string text) {
			// CTi -1 makes Proto() return the document protocol, like CTi 2.
			App.CTi = -1;
			App.protocol = App.protocolFile;
			Warn(text);
		}

		private void ReadSettingsCompleat(object sender, EventArgs e) {
			Protocol p = Proto();
			UI(() => {
				// A first read replaces the shown values (FromL, SetValue_n). A re-read assigns
				// new values (SetnewFromL, Value) so that differences show as changes.
				if (firstRead) {
					App.GMModel.FromL(p.Settings);
					App.Сontours[0].FromL(p.Profile1, 1);
					App.Сontours[1].FromL(p.Profile2, 2);
					App.GMModel.DIs[0].FromL(p.Profile1);
					App.GMModel.DIs[1].FromL(p.Profile2);
					App.GMModel.type_4_20.SetValue_n((int) p.Profile1.type_4_20);
					App.GMModel.type_4_20_2.SetValue_n((int) p.Profile2.type_4_20);
				} else {
					App.GMModel.SetnewFromL(p.Settings);
					App.Сontours[0].SetnewFromL(p.Profile1, 1);
					App.Сontours[1].SetnewFromL(p.Profile2, 2);
					App.GMModel.DIs[0].SetnewFromL(p.Profile1);
					App.GMModel.DIs[1].SetnewFromL(p.Profile2);
					App.GMModel.type_4_20.Value = (int) p.Profile1.type_4_20;
					App.GMModel.type_4_20_2.Value = (int) p.Profile2.type_4_20;
				}
			});
			Done();
		}

		// документ с настройками: имя положено окном в FileDevSettings/FileName
		private void CreateFile(object sender, EventArgs e) {
			// The name is read when the event fires, not when the job runs.
			string name = App.iuniversalSettings.Getbykey("FileDevSettings", "FileName");
			// Here the follow-up fires CreateFileCompleat itself rather than calling a protocol
			// method.
			Add("Create File", () => App.protocolFile.CreateFile(name), () => App.Eventpool.FireEvent(E.CreateFileCompleat.ToString()), E.CreateFileBreak, 3000);
		}

		private void GetDevIDCompleat(object sender, EventArgs e) {
			Dictionary<string, string> id = App.protocolDev.DevId;
			// The Dictionary indexer throws if any of the five keys is missing. The window is
			// opened with Show, so the handler does not wait for it to close.
			UI(() => new Win.AboutDev(new Win.models.AboutDevModel { SerName = id["SN"], Version = id["Version"], CRCPO = id["CRCPO"], dataPO = id["DevData"], CRCMH = id["CRCCFG"] }).Show());
			Done();
		}

		// синхронизация кончается, как чтение времени: часы прибора в App.CurrentDtime (у документа часов нет)
		private void SynchTime(object sender, EventArgs e) {
			Protocol p = Proto();
			// Clearing the clock runs inside the job just before GetSynchTime. Completion and
			// failure reuse the time-read path, GetTimeCompleat and GetTimeBreak.
			Add("Synch Time", () => { App.CurrentDtime = DateTime.MinValue; p.GetSynchTime(); }, p.GetTimeCompleat, E.GetTimeBreak, 600000);
		}

		private void GetTimeCompleat(object sender, EventArgs e) {
			// The time is copied here so that the UI action uses the value present when the
			// handler ran.
			DateTime time = App.CurrentDtime;
			UI(() => {
				App.diagnostics.CurrentDtime = time;
				App.diagnostics.calculate();
				App.GMModel.CurrentDtime = time;
			});
			Done();
		}

		private JobCall CurrentJob( ) {
			return new JobCall("Get Current", App.protocolDev.GetCurrent, App.protocolDev.GetCurrentCompleat, E.GetCurrentBreak, 10000);
		}

		// новое показание: в начало таблиц контуров и реле, в конец сводной и графиков ДТ1..ДТ4; хранится PointCount последних;
		// пока опрос идёт (LoadArhiveNow), следующее — через InterrogationPeriod секунд
		private void GetCurrentCompleat(object sender, EventArgs e) {
			CurrentL current = App.protocolDev.current;
			int period = 0;
			UI(() => {
				CurrentModel m = App.currentModel;
				// Selected1 is set only on the first poll, when no archive exists yet.
				bool first = m.qHArchive == null;
				m.qHArchive = current.FromL(m.qHArchive, vlv);
				if (first)
					m.Selected1 = true;
				int count = m.PointCount.Value;
				// hArchive0 and the graphs drop from the front and the other tables from the end,
				// because the new reading goes to their opposite ends. With count 100 and 101
				// rows, hArchive0 loses index 0 and the others lose their last row.
				Trim(m.qHArchive.hArchive0, count, true);
				Trim(m.qHArchive.hArchive1, count, false);
				Trim(m.qHArchive.hArchive2, count, false);
				Trim(m.qHArchive.hArchiveR1, count, false);
				Trim(m.qHArchive.hArchiveR2, count, false);
				// The last row of hArchive0 is the newest reading; its T[0]..T[3] feed the four
				// graphs.
				HCurrent h = m.qHArchive.hArchive0[m.qHArchive.hArchive0.Count - 1];
				var series = new[] { m.Value1, m.Value2, m.Value3, m.Value4 };
				for (int i = 0; i < series.Length; i++) {
					series[i].Collection.Add(new GraphPoint(h.DT, h.T[i]));
					Trim(series[i].Collection, count, true);
				}
				// The period is read on the window thread and used after UI() returns.
				period = m.InterrogationPeriod.Value;
			});
			// The status text is cleared before the wait, so the window is not shown as busy
			// between polls.
			Done();
			// After period seconds (for example, 5 gives 5000 ms) the next poll is queued if the
			// page is still polling. Otherwise polling is cleared, so the next GetCurrent starts a
			// new loop.
			Task.Delay(period * 1000).ContinueWith(t => {
				if (App.currentModel.LoadArhiveNow)
					BlockingQueue.Add(CurrentJob());
				else
					polling = false;
			});
		}

		private static void Trim<T>(ObservableCollection<T> list, int count, bool oldestFirst) {
			// Removes one row at a time until at most count remain; count 0 empties the list.
			while (list.Count > count)
				list.RemoveAt(oldestFirst ? 0 : list.Count - 1);
		}

		// градуировка канала AI (1, 2): новые коэффициенты A, B
		private void SendCompleat(object sender, EventArgs e) {
			Drivers.MDev.ProtocolDev p = App.protocolDev;
			UI(() => {
				// sending is the channel number 1 or 2, so it maps to AIs[0] or AIs[1].
				App.diagnostics.AIs[p.sending - 1].A = p.A;
				App.diagnostics.AIs[p.sending - 1].B = p.B;
			});
			Done();
		}

		// часовой архив: таблицы и графики температур t11, t21, tнв, tпм, t5 (ДТ1..ДТ5 сводной таблицы)
		private void GetArhivesComleat(object sender, EventArgs e) {
			// A null buffer is replaced by an empty list, so FromL always gets a list.
			List<HArchiveL> buffer = Proto().HourArhivBuffer ?? new List<HArchiveL>();
			UI(() => {
				Model.Archiv.HourArchModel m = App.hourModel;
				m.qHArchive = buffer.FromL(m.qHArchive);
				var series = new[] { m.Value1, m.Value2, m.Value3, m.Value4, m.Value5 };
				for (int i = 0; i < series.Length; i++) {
					// Each graph is cleared and rebuilt from every row of hArchive0, with graph i
					// taking TValues[i].
					series[i].Collection.Clear();
					foreach (HArchive h in m.qHArchive.hArchive0)
						series[i].Collection.Add(new GraphPoint(h.DT, h.TValues[i].Value));
				}
				m.LoadArhiveNow = false;
			});
			Done();
		}

		// первая и последняя даты архива
		private void Range(Action<DateTime, DateTime> set) {
			// DT_Rage holds the first date at index 0 and the last at index 1; the setter passed
			// in writes them to one model.
			DateTime[] range = Proto().DT_Rage;
			UI(() => set(range[0], range[1]));
			Done();
		}

		// прибор: 4336 записей по 519 байт линии (обмен 16 + 3 + 152 + 2 байт с тем же запасом ×3, что у архива НС и журнала); документ — 600000 мс
		private static int HourlyTimeout( ) {
			// For a device the value is App.GetWaitTime(2250384), which is 4336 × 519. A document
			// gets a fixed 600000 ms.
			return App.CTi == 0 ? App.GetWaitTime(4336 * 519) : 600000;
		}

		private static Protocol Proto( ) {
			// Only CTi 0 gives the device protocol. CTi 2 and -1 give the document protocol.
			return App.CTi == 0 ? (Protocol) App.protocolDev : App.protocolFile;
		}

		private static object Param(EventArgs e) {
			// The cast throws InvalidCastException if the event was fired without
			// ElementEventArgs.
			return ((ElementEventArgs) e).Param;
		}

		private static void On(E tag, UEventPools.MulticastDelegate handler) {
			App.Eventpool.Subscribe(tag.ToString(), handler);
		}

		private static void Add(string name, Action work, Action compleat, E breakEvent, int timeout) {
			BlockingQueue.Add(new JobCall(name, work, compleat, breakEvent, timeout));
		}

		private static void UI(Action action) {
			// Dispatcher.Invoke blocks until the action has run, so a Done() after UI() follows
			// the model update.
			Application.Current.Dispatcher.Invoke(action);
		}

		// операция окончена: окно снимает занятость
		private static void Done( ) {
			// An empty status message is the signal that the operation has ended.
			App.Eventpool.FireEvent(E.OnStatusBarMsgCame.ToString(), new ElementEventArgs(""));
		}

		private static void Warn(string text) {
			// The status is cleared first, so a failed operation does not leave the window busy.
			Done();
			App.ErrorReport(text, "", MsgType.Warning);
		}

		private static void Warn(E tag, string text) {
			// Ties a break event to a fixed warning text.
			On(tag, (s, e) => Warn(text));
		}
	}
}
