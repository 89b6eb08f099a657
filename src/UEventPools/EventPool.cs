/*
 * Keeps a list of handlers for each tag, with every read and write done under a lock on the one
 * dictionary. Subscribe creates the tag if needed and appends the handler. FireEvent copies the
 * list under the lock and calls the copy outside it, so a handler may subscribe or unsubscribe
 * during a fire without changing the current round. Firing a tag nobody has published does
 * nothing.
 */
using System;
using System.Collections.Generic;

namespace UEventPools
{
    /// <summary>
    /// The pool behind App.Eventpool: a tag names an event; its subscribers are called in the firing thread,
    /// in the order they subscribed. A tag is published by its first Subscribe or Publish.
    /// </summary>
    public class EventPool : IEventPool
    {
        private readonly Dictionary<string, List<MulticastDelegate>> tags = new Dictionary<string, List<MulticastDelegate>>();

        public void Publish(params string[] tags)
        {
            lock (this.tags)
                foreach (var tag in tags)
                    if (!this.tags.ContainsKey(tag))
                        this.tags[tag] = new List<MulticastDelegate>();
        }

        /// <summary>
        /// Removing a tag also drops its subscribers; a later Subscribe starts the tag again with
        /// an empty list.
        /// </summary>
        public void UnPublish(params string[] tags)
        {
            lock (this.tags)
                foreach (var tag in tags)
                    this.tags.Remove(tag);
        }

        public void Subscribe(string tag, EventHandler eventHandler, bool loose)
        {
            Subscribe(tag, new MulticastDelegate(eventHandler));
        }

        public void Subscribe(string tag, MulticastDelegate curdelegate)
        {
            lock (tags)
            {
                // Publish takes the same lock again, which works because a thread may re-enter a
                // lock it holds; an existing list is kept, so earlier subscribers remain.
                Publish(tag);
                // Duplicates are kept: a handler subscribed twice runs twice per fire.
                tags[tag].Add(curdelegate);
            }
        }

        /// <summary>
        /// List.Remove drops only the first equal entry; a fresh delegate for the same method and
        /// object compares equal, so DevTreeModel's Dispose removes what its constructor added.
        /// </summary>
        public void UnSubscribe(string tag, MulticastDelegate curdelegate)
        {
            lock (tags)
                if (tags.ContainsKey(tag))
                    tags[tag].Remove(curdelegate);
        }

        public void FireEvent(string tag)
        {
            FireEvent(tag, null, EventArgs.Empty);
        }

        public void FireEvent(string tag, EventArgs args)
        {
            FireEvent(tag, null, args);
        }

        public void FireEvent(string tag, object sender)
        {
            FireEvent(tag, sender, EventArgs.Empty);
        }

        public void FireEvent(string tag, object sender, EventArgs args)
        {
            MulticastDelegate[] subscribers;
            lock (tags)
            {
                if (!tags.ContainsKey(tag))
                    return;
                subscribers = tags[tag].ToArray();
            }
            // An exception from one handler stops the handlers after it and reaches the caller of
            // FireEvent.
            foreach (var subscriber in subscribers)
                subscriber(sender, args);
        }
    }
}
