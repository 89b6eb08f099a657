/*
 * Checks that the static queue's worker runs one job at a time and blocks after each job until
 * BlockingQueue.are is set.
 */
using System;
using System.Collections.Concurrent;
using BarsBlueTooth.Queues;
using Xunit;

namespace Termostat6.Tests
{
    public class BlockingQueueTests
    {
        private class Job : aJob
        {
            public Job(Action action)
            {
                // This sets the protected field that aJob.Run invokes.
                ActionWrappers_ = action;
            }
        }

        [Fact]
        public void JobsRunInOrderEachAfterThePreviousSetsAre()
        {
            var ran = new BlockingCollection<string>();
            BlockingQueue.Add(new Job(() => ran.Add("first")));
            BlockingQueue.Add(new Job(() => { ran.Add("second"); BlockingQueue.are.Set(); }));
            BlockingQueue.Add(new Job(() => { ran.Add("third"); BlockingQueue.are.Set(); }));

            Assert.True(ran.TryTake(out var job, 5000));
            Assert.Equal("first", job);
            Assert.False(ran.TryTake(out job, 300)); // the first job has not let the next one start

            // This releases the worker after the first job. The second and third jobs set are
            // themselves, so they run back to back.
            BlockingQueue.are.Set();
            Assert.True(ran.TryTake(out job, 5000));
            Assert.Equal("second", job);
            Assert.True(ran.TryTake(out job, 5000));
            Assert.Equal("third", job);
        }
    }
}
