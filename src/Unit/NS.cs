/*
 * Plain data record for one entry with a timestamp, code, text and channel fields; DTstr renders
 * DT as day.month.year and 24-hour time with seconds.
 */
using System;

namespace Termostat6.Unit
{
    public class NS
    {
        public int num { get; set; }
        public DateTime DT { get; set; }
        public string DTstr { get { return DT.ToString("dd.MM.yyyy HH:mm:ss"); } }
        public UInt16 Code { get; set; }
        public String Text { get; set; }
        
        public UInt16 Channal { get; set; }
        public byte Сontour { get; set; }
        public byte NumT { get; set; }
        public byte Tcod { get; set; }
        
        public byte SR { get; set; }
        public string ChannalStr { get; set; }
    }
}
