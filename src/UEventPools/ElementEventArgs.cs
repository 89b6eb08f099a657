using System;

namespace UEventPools
{
    /// <summary>
    /// EventArgs that carry one value (a flag, an id, a text, a request's parameters) through the event pool.
    /// </summary>
    public class ElementEventArgs : EventArgs
    {
        public ElementEventArgs(object param)
        {
            Param = param;
        }

        public object Param { get; private set; }

        /// <summary>
        /// The flag the event carries; false when it carries none.
        /// </summary>
        public static bool GetBoolValueFromEventArg(EventArgs e)
        {
            var param = e as ElementEventArgs;
            return param != null && param.Param is bool && (bool)param.Param;
        }
    }
}
