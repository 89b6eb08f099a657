/*
 * One record of the НС archive; Protocol.NSArhivBuffer collects these for the НС archive events.
 */
using System;

namespace Termostat6.Data
{
    /// <summary>
    /// Запись архива НС.
    /// </summary>
    public class NSL
    {
        public int num { get; set; }
        public DateTime DT { get; set; }
        public UInt16 Channal { get; set; }
        public UInt16 Code { get; set; }
    }
}
