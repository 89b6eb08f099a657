/*
 * Holds the device's general settings as plain properties for Protocol.Settings. type_cfgc counts
 * from 1, and App.numlistTp1 and numlistTp2 have entries for configurations 1..9.
 */
namespace Termostat6.Data
{
    /// <summary>
    /// Общие установки прибора (регистры 0..149); type_cfgc - номер конфигурации с 1.
    /// </summary>
    public class SettingsL
    {
        public byte[] head { get; set; }
        public string sn { get; set; }
        public uint Adress { get; set; }
        public uint speed { get; set; }
        public uint time_shift { get; set; }
        public uint mask_ns_out { get; set; }
        public uint type_cfgc { get; set; }
        public uint type_TC { get; set; }
        public uint[] sensT { get; set; }
        public float[] Tmax { get; set; }
        public float[] Tmin { get; set; }
        public float dTnv { get; set; }
        public float dTpm { get; set; }
        public float Tperekl { get; set; }
        public uint nAccess { get; set; }
    }
}
