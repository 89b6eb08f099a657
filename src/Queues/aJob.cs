using System;

namespace BarsBlueTooth.Queues {
	/// <summary>
	/// A job of the queue: its action runs on the queue's worker and lets the next job start with BlockingQueue.are.Set().
	/// </summary>
	public abstract class aJob {

		protected		Action		ActionWrappers_;

		internal void Run( ) {
			ActionWrappers_();
		}
	}
}
