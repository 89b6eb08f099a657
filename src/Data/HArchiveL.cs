/*
 * Holds one hour-archive record as plain properties. Protocol.HourArhivBuffer is a list of these,
 * and its count decides whether the hour-archive read reports completion.
 */
using System;

namespace Termostat6.Data
{
    /// <summary>
    /// Запись часового архива.
    /// </summary>
    public class HArchiveL
    {
        public int num { get; set; }
        public DateTime DateAndTime { get; set; }
        public uint Cfg { get; set; }
        public ushort[] SR { get; set; }
        public ushort sens_mask { get; set; }
        public ushort regim_pump { get; set; }
        public uint[] Ns { get; set; }
        /// <summary>
        /// typeSens and typeSensStr are separate arrays, and nothing here keeps them the same
        /// length or in step.
        /// </summary>
        public byte[] typeSens { get; set; }
        public string[] typeSensStr { get; set; }
        public float[] T { get; set; }
        public float[] Tmax { get; set; }
        public float[] Tmin { get; set; }
        public float[] Kv { get; set; }
        public float[] KvMax { get; set; }
        public float[] KvMin { get; set; }
        public float[] P { get; set; }
        public float[] PMax { get; set; }
        public float[] PMin { get; set; }
        public uint[] Cnt_Rele_sec { get; set; }
    }
}
