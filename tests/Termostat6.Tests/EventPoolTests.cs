/*
 * Tests EventPool through its public calls only. Handlers subscribed under a string tag run in
 * subscription order when that tag fires, and each receives the sender and args given to
 * FireEvent. UnSubscribe and UnPublish stop those calls. ElementEventArgs carries a bool that
 * reads back as false from any other EventArgs.
 */
using System;
using System.Collections.Generic;
using UEventPools;
using Xunit;

namespace Termostat6.Tests
{
    public class EventPoolTests
    {
        [Fact]
        public void FiredTagReachesItsSubscribersWithSenderAndArgs()
        {
            var pool = new EventPool();
            var got = new List<string>();
            var sender = new object();
            var args = new ElementEventArgs(true);
            // Assert.Same checks identity, so the pool must hand the handler the very sender and
            // args objects, not copies.
            pool.Subscribe("GetTime", (s, e) => { Assert.Same(sender, s); Assert.Same(args, e); got.Add("first"); });
            pool.Subscribe("GetTime", (s, e) => got.Add("second"));
            pool.Subscribe("SynchTime", (s, e) => got.Add("other tag"));

            pool.FireEvent("GetTime", sender, args);

            // Only the two GetTime handlers ran, in the order they subscribed; the SynchTime
            // handler stayed silent.
            Assert.Equal(new[] { "first", "second" }, got);
            Assert.True(ElementEventArgs.GetBoolValueFromEventArg(args));
            Assert.False(ElementEventArgs.GetBoolValueFromEventArg(EventArgs.Empty));
        }

        [Fact]
        public void UnSubscribeAndUnPublishStopTheCalls()
        {
            var pool = new EventPool();
            pool.Subscribe("IDSet", Count);
            pool.UnSubscribe("IDSet", Count); // another delegate instance for the same method, as the views pass it
            pool.FireEvent("IDSet");
            Assert.Equal(0, calls);

            pool.Subscribe("eSetValueEvent", Count);
            pool.UnPublish("eSetValueEvent");
            pool.FireEvent("eSetValueEvent", EventArgs.Empty);
            Assert.Equal(0, calls);

            // Subscribing again after UnPublish works as before: the next fire reaches Count
            // exactly once.
            pool.Subscribe("eSetValueEvent", Count);
            pool.FireEvent("eSetValueEvent", new object());
            Assert.Equal(1, calls);
        }

        /// <summary>
        /// xUnit builds a new class instance for each test, so this counter starts at zero in every
        /// test.
        /// </summary>
        private int calls;

        private void Count(object sender, EventArgs e)
        {
            calls++;
        }
    }
}
