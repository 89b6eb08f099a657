/*
 * Holds one event log entry: its array position, timestamp, numeric code, text and channel, plus
 * old and new values both as raw bytes and as display strings.
 */
using System;



namespace Termostat6.Unit
{
   public class EventsRecord
    {
        /// <summary>
        /// Номер записи в массиве
        /// </summary>
        public int num { get; set; }
        public DateTime DT { get; set; }
        /// <summary>
        /// Built from DT on every read, so it always matches DT; HH gives a 24-hour clock.
        /// </summary>
        public String DTstr { get { return DT.ToString("dd.MM.yyyy HH:mm:ss"); } }
        public ushort Code { get; set; }
        public string Text { get; set; }
        public ushort Ch { get; set; }
        public string ChStr { get; set; }
        public byte[] oldValue { get; set; }
        public string OldValueStr { get; set; }
        public byte[] newValue { get; set; }
        public string NewValueStr { get; set; }
        public string OldValueShort { get; set; }
        public string NewValueShort { get; set; }
    }
}
