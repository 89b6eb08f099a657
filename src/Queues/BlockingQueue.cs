using System.Collections.Concurrent;
using System.Threading;

namespace BarsBlueTooth.Queues {
	/// <summary>
	/// Runs the queued jobs one at a time on one worker thread: the next job starts once the running one has set <see cref="are"/>.
	/// </summary>
	public static class BlockingQueue {

		public static	AutoResetEvent					are		= new AutoResetEvent(false);
		private static	BlockingCollection<aJob>		jobs	= new BlockingCollection<aJob>();

		static BlockingQueue( ) {
			new Thread(Work) { IsBackground = true, Name = "BlockingQueue" }.Start();
		}

		public static void Add(aJob job) {
			jobs.Add(job);
		}

		private static void Work( ) {
			foreach (aJob job in jobs.GetConsumingEnumerable()) {
				job.Run();
				are.WaitOne();
			}
		}
	}
}
