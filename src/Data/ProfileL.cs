/*
 * Holds one contour's settings as plain properties, and Protocol keeps two of them, Profile1 and
 * Profile2. Scalars are stored without checks. Array properties start null with no fixed length,
 * so the code that fills or edits the object decides their sizes.
 */
namespace Termostat6.Data
{
    /// <summary>
    /// Установки контура (84 слова по 4 байта, регистры 200.. и 400..).
    /// </summary>
    public class ProfileL
    {
        public uint SR { get; set; }
        public uint type_ctrl { get; set; }
        public uint type_Kv { get; set; }
        public uint type_Siz { get; set; }
        public uint Kv_Siz { get; set; }
        public uint time_Calib { get; set; }
        public uint Tmax_hod { get; set; }
        public uint time_regul { get; set; }
        public uint time_long { get; set; }
        public uint time_short { get; set; }
        public float Tnch { get; set; }
        public float Trr { get; set; }
        public float KvMax { get; set; }
        public float KvMin { get; set; }
        public float KvAv { get; set; }
        public uint adr_DRV { get; set; }
        /// <summary>
        /// Tnar, Tpod and Tobr are three separate arrays, and nothing here ties their lengths
        /// together.
        /// </summary>
        public float[] Tnar { get; set; }
        public float[] Tpod { get; set; }
        public float[] Tobr { get; set; }
        public float Tnmin { get; set; }
        public float Tpmax { get; set; }
        public float Tomax { get; set; }
        public float Tpb { get; set; }
        public float Tzad { get; set; }
        public float Vl_p { get; set; }
        public float Vl_o { get; set; }
        public float Kint { get; set; }
        public float Kdif { get; set; }
        /// <summary>
        /// dT_culc and Tnv_off are signed, unlike the uint fields around them, so these two can
        /// hold negative values.
        /// </summary>
        public int dT_culc { get; set; }
        public float Teco1 { get; set; }
        public uint Pr1 { get; set; }
        public uint type_Eco1 { get; set; }
        public uint start_Eco1 { get; set; }
        public uint stop_Eco1 { get; set; }
        public float Teco2 { get; set; }
        public uint Pr2 { get; set; }
        public uint type_Eco2 { get; set; }
        public float Teco4 { get; set; }
        public uint Pr4 { get; set; }
        public uint type_Eco4 { get; set; }
        public uint start_Eco4 { get; set; }
        public uint stop_Eco4 { get; set; }
        /// <summary>
        /// The four mode-3 arrays run in parallel, one element per entry. start_Eco3 and stop_Eco3
        /// hold DDMMYY numbers that BConverter.fromUint, toUint and isEquals handle.
        /// </summary>
        public float[] Teco3 { get; set; }
        public uint[] Pr3 { get; set; }
        public uint[] start_Eco3 { get; set; }
        public uint[] stop_Eco3 { get; set; }
        public uint type_rele { get; set; }
        public uint inp_logic { get; set; }
        /// <summary>
        /// The first letter of Т_rele is Cyrillic, so any code naming this property must use that
        /// same character.
        /// </summary>
        public uint Т_rele { get; set; }
        public int Tnv_off { get; set; }
        public uint type_4_20 { get; set; }
        public float Ppor { get; set; }
        public float Pmax { get; set; }
        public uint fun_inp { get; set; }
        public uint inp_rele { get; set; }
        public uint inpP_rele { get; set; }
        public uint type_reset { get; set; }
    }
}
