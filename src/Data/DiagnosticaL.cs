/*
 * Holds diagnostic values as plain properties with public setters and no logic of its own. No
 * array is created here, so each array stays null until the code filling the object assigns it.
 */
using System;

namespace Termostat6.Data
{
    /// <summary>
    /// Диагностика: заводская калибровка (регистры 0..99) и измерения (2008.., 2484.., 2500..).
    /// </summary>
    public class DiagnosticaL
    {
        /// <summary>
        /// Nothing here fixes the array lengths, so code reading an element must check that the
        /// array is assigned and long enough.
        /// </summary>
        public float[] Rref { get; set; }
        public uint[] ads_fsr { get; set; }
        public uint[] ads_ofs { get; set; }
        public uint[] ch_ofs { get; set; }
        public float k_K { get; set; }
        public float k_B { get; set; }
        public float k_K_2 { get; set; }
        public float k_B_2 { get; set; }
        public float Offset { get; set; }
        public string sn { get; set; }
        public DateTime DT { get; set; }
        public uint[] ads_ch { get; set; }
        public float[] R_ch { get; set; }
        public float[] Ti { get; set; }
        public float[] Kvi { get; set; }
        public float[] Vi { get; set; }
        public float[] adc_rezalt { get; set; }
        public float Tchip { get; set; }
        public float Iadc { get; set; }
        public uint Hz { get; set; }
        public uint offset_2 { get; set; }
    }
}
