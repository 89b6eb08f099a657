/*
 * Holds one snapshot of a thermocontroller's current state — measurements, valve and contour
 * statuses, masks and timers — as plain settable properties with no logic.
 */
using System;

namespace Termostat6.Data
{
    public class CurrentL
    {
        public uint mask_ns_out { get; set; }
        public int Conf { get; set; }
        /// <summary>
        /// No array has an initializer, so each stays null until something assigns it, and this
        /// class fixes no lengths.
        /// </summary>
        public int[] SR { get; set; }
        public DateTime DT { get; set; }
        public uint[] ads_ch { get; set; }
        public float[] R_ch { get; set; }
        public float[] Ti { get; set; }
        public float[] Kvi { get; set; }
        public float[] Vi { get; set; }
        public float Tchip { get; set; }
        public float[] adc_rezalt { get; set; }
        public uint Status { get; set; }
        public uint[] st_vlv { get; set; }
        public uint[] st_contur { get; set; }
        public uint[] ns_mask { get; set; }
        public uint[] ns_sys { get; set; }
        public uint[] type_rool { get; set; }
        public float[] time_hs_vlv { get; set; }
        public uint[] vlv_timer { get; set; }
        public float[] T { get; set; }
        public float[] Kv { get; set; }
        public float[] P { get; set; }
        public float[] T1p { get; set; }
        public float[] T2p { get; set; }
        public float[] time_last_vlv { get; set; }
        public uint[] _typeSens { get; set; }

        /// <summary>
        /// Sensor types are kept as bytes, separate from the uint array _typeSens. Nothing in this
        /// class keeps the two in step.
        /// </summary>
        public byte[]  TypeSens { get; set; }
        public uint[] cnt_rele_sec { get; set; }
    }
}
