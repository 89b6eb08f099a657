/*
 * A plain mutable record holding a number, a timestamp, two 16-bit values and before/after byte
 * arrays, with no validation.
 */
using System;

namespace Termostat6.Data
{
    public class AdmEventsRecordL
    {
        public int num { get; set; }
        public DateTime DT { get; set; }
        public UInt16 Code { get; set; }
        public UInt16 Channal { get; set; }
        /// <summary>
        /// Both arrays stay null until they are assigned, so check them before reading their
        /// length.
        /// </summary>
        public byte[] oldValue { get; set; }
        public byte[] newValue { get; set; }
    }
}
