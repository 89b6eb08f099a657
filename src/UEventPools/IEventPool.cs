using System;

namespace UEventPools
{
    /// <summary>
    /// The public interface defining 
    /// </summary>
    public interface IEventPool
    {
        /// <summary>
        /// Publish a Tag on which events can be fired
        /// </summary>
        /// <param name="tags">The string tag or tags to Publish</param>
        void Publish(params string[] tags);

        /// <summary>
        /// UnPublish a Tag
        /// </summary>
        /// <param name="tags">The string tag or tags to unPublish</param>
        void UnPublish(params string[] tags);

        /// <summary>
        /// Subscribe to an event
        /// </summary>
        /// <param name="tag">The name of the event to fire</param>
        /// <param name="eventHandler">Your event handler</param>
        /// <param name="loose">True creates a weak data type for 'loose' referencing of the delegate</param>
        void Subscribe(string tag, EventHandler eventHandler, bool loose);

        /// <summary>
        /// Subscribe to an event
        /// </summary>
        /// <param name="tag">The name of the event to fire</param>
        /// <param name="curdelegate">The custom event delegate prototype</param>
        void Subscribe(string tag, MulticastDelegate curdelegate);

        /// <summary>
        /// UnSubscribe from an Event
        /// </summary>
        /// <param name="tag">The name of the event to fire</param>
        /// <param name="curdelegate">The custom event delegate prototype</param>
        void UnSubscribe(string tag, MulticastDelegate curdelegate);

        /// <summary>
        /// Fire an event 
        /// </summary>
        /// <param name="tag">The name of the event to fire</param>
        void FireEvent(string tag);

        /// <summary>
        /// Fire an event with an EventArgs arg
        /// </summary>
        /// <param name="tag">The name of the event to fire</param>
        /// <param name="args">The EventArgs parameters to pass in the firing</param>
        void FireEvent(string tag, EventArgs args);

        /// <summary>
        /// Fire an event
        /// </summary>
        /// <param name="tag">The name of the event to fire</param>
        /// <param name="sender">The sender of type Object</param>
        void FireEvent(string tag, object sender);

        /// <summary>
        /// Fire an event
        /// </summary>
        /// <param name="tag">>The name of the event to fire</param>
        /// <param name="sender">The sender of type Object</param>
        /// <param name="args">The EventArgs parameters to pass in the firing </param>
        void FireEvent(string tag, object sender, EventArgs args);
    }
}
