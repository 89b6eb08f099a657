/*
 * Runs a bordered event-archive read as a queued job. Start picks the device or file protocol,
 * runs GetEventsArhivesWithBorder on a worker task with the stored argument, and waits up to a
 * timeout. Whichever branch ends the wait signals BlockingQueue.are. Success then calls
 * GetEventsArhivesWithBorderCompleat, while a timeout or a faulted task fires
 * GetEventsArhivesBreak.
 */
using System;
using System.Threading.Tasks;

namespace Termostat6.Queues.Jobs {
	internal class JobGetEventsArhivesWithBorder:BarsBlueTooth.Queues.aJob {

		protected		object		argument;
		

		private void Start( ) {
			App.ErrorReport("Get Events Arhives With Border start", "",Termostat.Common.Interfaces.MsgType.Info);

			Termostat6.Drivers.Protocol			proto = App.protocol;
			int								ReadTimeout = 2000;
			if (App.CTi == 0) {
				proto = App.protocolDev;
				// With CTi 0 the timeout comes from App.GetWaitTime; otherwise the 2000 ms default
				// stays and the file protocol is used.
				ReadTimeout = App.GetWaitTime(204672);
			} else {
				proto = App.protocolFile;
			}
			// The argument is cast to Arhparam inside the task, so a wrong type faults the task
			// and ends in the break event rather than throwing here.
			var task = Task.Factory.StartNew(() => proto.GetEventsArhivesWithBorder((Termostat6.Common.Arhparam) argument));
			bool		is_task_stoped = false;
			try {
				if (Task.WaitAny(new[] { task, Task.Delay(ReadTimeout) }) == 0) {
					task.Wait();
					is_task_stoped = true;
					BarsBlueTooth.Queues.BlockingQueue.are.Set();
					proto.GetEventsArhivesWithBorderCompleat();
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

		public JobGetEventsArhivesWithBorder( ) {
			
			ActionWrappers_ = new Action(Start);
		}
		public JobGetEventsArhivesWithBorder(object _argument)
		{
			this.argument = _argument;
			this.ActionWrappers_ = new Action(Start);
		}

	}
}
