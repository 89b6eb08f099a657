/*
 * Reads the tail of the NS archives as a queued job, passing the argument as an int to
 * GetNSArhivesTail on a worker task. It uses protocolDev when CTi is 0 and protocolFile otherwise,
 * and allows up to 600000 ms. Success signals BlockingQueue.are and then calls
 * GetTailNSArhivesCompleat, while a timeout or fault signals are and fires GetNSArhivesBreak.
 */
using System;
using System.Threading.Tasks;

namespace Termostat6.Queues.Jobs {
	internal class JobGetTailNSArhives:BarsBlueTooth.Queues.aJob {

		protected		object		argument;
		

		private void Start( ) {
			
			App.ErrorReport("Get Tail NS Arhives start", "",Termostat.Common.Interfaces.MsgType.Info);
			
			Termostat6.Drivers.Protocol			proto = App.protocol;
			if (App.CTi == 0) {
				proto = App.protocolDev;
			} else {
				proto = App.protocolFile;
			}
			var task = Task.Factory.StartNew(() => proto.GetNSArhivesTail((int) argument));
			bool		is_task_stoped = false;
			try {
				if (Task.WaitAny(new[] { task, Task.Delay(600000) }) == 0) {
					task.Wait();
					is_task_stoped = true;
					BarsBlueTooth.Queues.BlockingQueue.are.Set();
					proto.GetTailNSArhivesCompleat();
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

		public JobGetTailNSArhives( ) {
			
			ActionWrappers_ = new Action(Start);
		}
		/// <summary>
		/// Expects a boxed int; any other value makes the unboxing inside Start's task fail and
		/// ends in the break event.
		/// </summary>
		public JobGetTailNSArhives(object _argument)
		{
			this.argument = _argument;
			this.ActionWrappers_ = new Action(Start);
		}
	}
}
