/*
 * Runs one protocol call as a queue job. Start runs work on a task and waits at most timeout
 * milliseconds. If the task finishes first without fault, it sets BlockingQueue.are and then runs
 * compleat. On timeout or fault it sets are and fires breakEvent. Setting are first lets the
 * queue's worker start the next job while the follow-up runs.
 */
using System;
using System.Threading.Tasks;

namespace Termostat6.Queues.Jobs {
	/// <summary>
	/// Задание из одного вызова протокола: work, затем его завершение compleat; по тайм-ауту или исключению в work — событие breakEvent.
	/// </summary>
	internal class JobCall:BarsBlueTooth.Queues.aJob {

		protected		string		name;
		protected		Action		work;
		protected		Action		compleat;
		protected		EventPoolEnum.EventPoolAllowedEvents		breakEvent;
		protected		int			timeout;

		private void Start( ) {
			App.ErrorReport(name + " start", "",Termostat.Common.Interfaces.MsgType.Info);
			var task = Task.Factory.StartNew(work);
			// WaitAny returns 0 only when work's task ended before the delay. A faulted task is
			// treated like a timeout.
			if ((Task.WaitAny(new[] { task, Task.Delay(timeout) }) == 0) && !task.IsFaulted) {
				// are is set before compleat, so handlers that compleat triggers can queue further
				// jobs without waiting on this one.
				BarsBlueTooth.Queues.BlockingQueue.are.Set();
				compleat();
			} else {
				BarsBlueTooth.Queues.BlockingQueue.are.Set();
				App.Eventpool.FireEvent(breakEvent.ToString());
			}
		}

		public JobCall(string _name, Action _work, Action _compleat, EventPoolEnum.EventPoolAllowedEvents _breakEvent, int _timeout)
		{
			this.name = _name;
			this.work = _work;
			this.compleat = _compleat;
			this.breakEvent = _breakEvent;
			this.timeout = _timeout;
			// The base job is given Start as its action, so the call, its timing and its follow-up
			// all happen inside Start.
			this.ActionWrappers_ = new Action(Start);
		}

	}
}
