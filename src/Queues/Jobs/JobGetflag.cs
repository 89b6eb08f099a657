/*
 * Reads the flag as a queued job, running Getflag on a worker task and waiting at most 1000 ms.
 * Success signals BlockingQueue.are and calls GetflagCompleat; a timeout or fault signals are and
 * fires GetflagBreak.
 */
using System;
using System.Threading.Tasks;

namespace Termostat6.Queues.Jobs {
	internal class JobGetflag:BarsBlueTooth.Queues.aJob {

		protected		object		argument;
		

		private void Start( ) {
			App.ErrorReport("Get flag start", "",Termostat.Common.Interfaces.MsgType.Info);
			Termostat6.Drivers.Protocol			proto = App.protocol;
			// With a CTi other than 0 the job stays on App.protocol; there is no protocolFile
			// branch here.
			if (App.CTi == 0) {
				proto = App.protocolDev;
			}
			var task = Task.Factory.StartNew(() => proto.Getflag());
			bool		is_task_stoped = false;
			try {
				if (Task.WaitAny(new[] { task, Task.Delay(1000) }) == 0) {
					task.Wait();
					is_task_stoped = true;
					BarsBlueTooth.Queues.BlockingQueue.are.Set();
					proto.GetflagCompleat();
				} else {
					is_task_stoped = true;
					BarsBlueTooth.Queues.BlockingQueue.are.Set();
					App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetflagBreak.ToString());
				}
			} catch (AggregateException ae) {
				is_task_stoped=true;
				BarsBlueTooth.Queues.BlockingQueue.are.Set();
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetflagBreak.ToString());
			}
			if (!is_task_stoped) {
				BarsBlueTooth.Queues.BlockingQueue.are.Set();
			}
		}

		/// <summary>
		/// The parameterless constructor leaves argument null, which Start never reads.
		/// </summary>
		public JobGetflag( ) {
			
			ActionWrappers_ = new Action(Start);
		}
		public JobGetflag(object _argument)
		{
			this.argument = _argument;
			this.ActionWrappers_ = new Action(Start);
		}

	}
}
