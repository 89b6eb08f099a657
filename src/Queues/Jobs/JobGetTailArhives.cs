/*
 * Reads the tail of the archives as a queued job, passing the stored argument as an int to
 * GetArhivesTail on a worker task. It uses protocolDev when CTi is 0 and protocolFile otherwise,
 * and waits up to 600000 ms, ten minutes. Success signals BlockingQueue.are and calls
 * GetTailArhivesCompleat, while a timeout or fault signals are and fires GetArhivesBreak.
 */
using System;
using System.Threading.Tasks;

namespace Termostat6.Queues.Jobs {
	public class JobGetTailArhives:BarsBlueTooth.Queues.aJob {

		protected		object		argument;
		

		private void Start( ) {
			App.ErrorReport("Get Tail Arhives start", "",Termostat.Common.Interfaces.MsgType.Info);
			
			Termostat6.Drivers.Protocol			proto = App.protocol;
			if (App.CTi == 0) {
				proto = App.protocolDev;
			} else {
				proto = App.protocolFile;
			}
			// The unboxing happens inside the task: if the job was built with the parameterless
			// constructor, argument is null and unboxing it throws, so the task faults and the
			// break event fires.
			var task = Task.Factory.StartNew(() => proto.GetArhivesTail((int) argument));
			bool		is_task_stoped = false;
			try {
				if (Task.WaitAny(new[] { task, Task.Delay(600000) }) == 0) {
					task.Wait();
					is_task_stoped = true;
					BarsBlueTooth.Queues.BlockingQueue.are.Set();
					proto.GetTailArhivesCompleat();
				} else {
					is_task_stoped = true;
					BarsBlueTooth.Queues.BlockingQueue.are.Set();
					App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetArhivesBreak.ToString());
				}
			} catch (AggregateException ae) {
				is_task_stoped=true;
				BarsBlueTooth.Queues.BlockingQueue.are.Set();
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetArhivesBreak.ToString());
			}
			if (!is_task_stoped) {
				BarsBlueTooth.Queues.BlockingQueue.are.Set();
			}
			
			
		}

		public JobGetTailArhives( ) {
			
			ActionWrappers_ = new Action(Start);
		}
		public JobGetTailArhives(object _argument)
		{
			this.argument = _argument;
			this.ActionWrappers_ = new Action(Start);
		}
	}
}
