using System;

namespace UEventPools
{
    /// <summary>
    /// The 'multicast delegate' capable of 
    /// </summary>
    /// <param name="sender">The sender object</param>
    /// <param name="e">The EventArgs parameters to pass (C#)</param>
    public delegate void MulticastDelegate(object sender, EventArgs e);
    /// <summary>
    /// Unlike MulticastDelegate above, takes a string name and ElementEventArgs, not sender and
    /// EventArgs.
    /// </summary>
    public delegate void AsyncMethodCaller(String name, ElementEventArgs param);
}
