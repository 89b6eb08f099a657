/*
 * Reads the NS archives as a queued job. Start picks the device protocol with a GetWaitTime-based
 * timeout when CTi is 0, or the file protocol with 2000 ms otherwise, and runs GetNSArhives on a
 * worker task. If the task finishes first, BlockingQueue.are is signalled and GetNSArhivesCompleat
 * runs. On a timeout or fault, are is signalled and GetNSArhivesBreak fires.
 */
using System;
using System.Threading.Tasks;

namespace Termostat6.Queues.Jobs {
	internal class JobGetNSArhives:BarsBlueTooth.Queues.aJob {

		/// <summary>
		/// Stored by the second constructor but not read by Start, which calls GetNSArhives with no
		/// argument.
		/// </summary>
		protected		object		argument;
		

		private void Start( ) {
			App.ErrorReport("Get NS Arhives start", "",Termostat.Common.Interfaces.MsgType.Info);

			Termostat6.Drivers.Protocol			proto = App.protocol;
			int								ReadTimeout = 2000;
			if (App.CTi == 0) {
				proto = App.protocolDev;
				ReadTimeout = App.GetWaitTime(198912);
			} else {
				proto = App.protocolFile;
			}
			var task = Task.Factory.StartNew(() => proto.GetNSArhives());
			bool		is_task_stoped = false;
			try {
				// WaitAny returns 0 only when the protocol task wins; task.Wait then rethrows any
				// fault from it as the AggregateException caught below.
				if (Task.WaitAny(new[] { task, Task.Delay(ReadTimeout) }) == 0) {
					task.Wait();
					is_task_stoped = true;
					BarsBlueTooth.Queues.BlockingQueue.are.Set();
					proto.GetNSArhivesCompleat();
				} else {
					is_task_stoped = true;
					BarsBlueTooth.Queues.BlockingQueue.are.Set();
					App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetNSArhivesBreak.ToString());
				}
			} catch (AggregateException ae) {
				is_task_stoped=true;
				BarsBlueTooth.Queues.BlockingQueue.are.Set();
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetNSArhivesBreak.ToString());
			}
			if (!is_task_stoped) {
				BarsBlueTooth.Queues.BlockingQueue.are.Set();
			}
		}

		public JobGetNSArhives( ) {
			
			ActionWrappers_ = new Action(Start);
		}
		public JobGetNSArhives(object _argument)
		{
			this.argument = _argument;
			this.ActionWrappers_ = new Action(Start);
		}

	}
}
