/*
 * Reads the tail of the event archives as a queued job. Start passes the argument, unboxed to int,
 * to GetEventsArhivesTail on a worker task, using protocolDev when CTi is 0 or protocolFile
 * otherwise, and waits up to ten minutes. A finished task signals BlockingQueue.are and calls
 * GetTailEventsArhivesCompleat. A timeout or fault signals are and fires GetEventsArhivesBreak.
 */
using System;
using System.Threading.Tasks;

namespace Termostat6.Queues.Jobs {
	internal class JobGetTailEventsArhives:BarsBlueTooth.Queues.aJob {

		protected		object		argument;
		

		private void Start( ) {
			App.ErrorReport("Get Tail Events Arhives start", "",Termostat.Common.Interfaces.MsgType.Info);
			
			Termostat6.Drivers.Protocol			proto = App.protocol;
			if (App.CTi == 0) {
				proto = App.protocolDev;
			} else {
				proto = App.protocolFile;
			}
			var task = Task.Factory.StartNew(() => proto.GetEventsArhivesTail((int) argument));
			bool		is_task_stoped = false;
			try {
				// The 600000 ms limit is fixed and, unlike the bordered reads, not taken from
				// App.GetWaitTime.
				if (Task.WaitAny(new[] { task, Task.Delay(600000) }) == 0) {
					task.Wait();
					is_task_stoped = true;
					BarsBlueTooth.Queues.BlockingQueue.are.Set();
					proto.GetTailEventsArhivesCompleat();
				} else {
					is_task_stoped = true;
					BarsBlueTooth.Queues.BlockingQueue.are.Set();
					App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetEventsArhivesBreak.ToString());
				}
			} catch (AggregateException ae) {
				is_task_stoped=true;
				BarsBlueTooth.Queues.BlockingQueue.are.Set();
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetEventsArhivesBreak.ToString());
			}
			if (!is_task_stoped) {
				BarsBlueTooth.Queues.BlockingQueue.are.Set();
			}
			
			
		}

		public JobGetTailEventsArhives( ) {
			
			ActionWrappers_ = new Action(Start);
		}
		public JobGetTailEventsArhives(object _argument)
		{
			this.argument = _argument;
			this.ActionWrappers_ = new Action(Start);
		}
	}
}
