/*
 * Reads the device settings as a queued job. When CTi is 0, the wait limit is built from six block
 * sizes passed through App.GetWaitTime plus a port read timeout; otherwise protocolFile is used
 * with 3000 ms. ReadSettings runs on a worker task. Success signals BlockingQueue.are and then
 * calls ReadSettingsCompleat, while a timeout or fault signals are and fires ReadSettingsBreak.
 */
using System;
using System.Threading.Tasks;

namespace Termostat6.Queues.Jobs {
	internal class JobGetSettings:BarsBlueTooth.Queues.aJob {

		protected		object		argument;
		

		private void Start( ) {
			App.ErrorReport("Connection Get Settings start", "",Termostat.Common.Interfaces.MsgType.Info);

			int ReadTimeout = 10;

			ushort	GUST_sRamEnd = 0x005E;
			ushort	GKRU       = 0x00C8;
			ushort	GT_COP     = 0x0120;
			ushort	GT_COM     = 0x0190;
			ushort	GTK_JU     = 0x01E8;
			int		sinx8 = 150;
			ushort	GT_Collector		= 0x0120;
			ushort	GT_COP_End			= 0x0170;
			ushort	GSKALIBAR  = 0x01E8;
			ushort	GSDATE	    		= 0x0238;
			// Each size is the gap between two of the offsets above: GKRU 150-94=56, GT_COP
			// 0x120-0xC8=88, GT_COM 0x170-0x120=80, GTK_JU 0x1E8-0x190=88, GSKALIBAR
			// 0x238-0x1E8=80, and the first block is 0x5E=94.
			int		size_GUST_sRamEnd = GUST_sRamEnd;
			int		size_GKRU         = (ushort) (sinx8 - GUST_sRamEnd);
			int		size_GT_COP       = (ushort) (GT_Collector - GKRU);
			int		size_GT_COM       = (ushort) (GT_COP_End - GT_COP);
			int		size_GTK_JU       = (ushort) (GSKALIBAR - GT_COM);
			int		size_GSKALIBAR    = (ushort) (GSDATE - GTK_JU);

			
			ReadTimeout = 3000;
			Termostat6.Drivers.Protocol			proto = App.protocol;
			if (App.CTi == 0) {
				proto = App.protocolDev;
				// Each size is scaled by 10 before GetWaitTime, so 94 becomes 940, and the six
				// waits are summed; App.mb.Port.ReadTimeout is added once on top.
				int		all_request_waittime = App.GetWaitTime(size_GUST_sRamEnd*10) + App.GetWaitTime(size_GKRU*10) + App.GetWaitTime(size_GT_COP*10) + App.GetWaitTime(size_GT_COM*10) + App.GetWaitTime(size_GTK_JU*10) + App.GetWaitTime(size_GSKALIBAR*10)+App.mb.Port.ReadTimeout;
				ReadTimeout = all_request_waittime;
			} else {
				proto = App.protocolFile;
			}
			var task = Task.Factory.StartNew(() => proto.ReadSettings());
			bool		is_task_stoped = false;
			try {
				if (Task.WaitAny(new[] { task, Task.Delay(ReadTimeout) }) == 0) {
					task.Wait();
					is_task_stoped = true;
					BarsBlueTooth.Queues.BlockingQueue.are.Set();
					proto.ReadSettingsCompleat();
				} else {
					is_task_stoped = true;
					BarsBlueTooth.Queues.BlockingQueue.are.Set();
					App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.ReadSettingsBreak.ToString());
				}
			} catch (AggregateException ae) {
				is_task_stoped=true;
				BarsBlueTooth.Queues.BlockingQueue.are.Set();
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.ReadSettingsBreak.ToString());
			}
			if (!is_task_stoped) {
				BarsBlueTooth.Queues.BlockingQueue.are.Set();
			}
		}

		public JobGetSettings( ) {
			
			ActionWrappers_ = new Action(Start);
		}
		public JobGetSettings(object _argument)
		{
			this.argument = _argument;
			this.ActionWrappers_ = new Action(Start);
		}

	}
}
