/*
 * Holds one current reading for display: open and close flags, up to five temperatures plus two
 * extra temperature arrays, the Ns value with its decoded messages, and valve and circuit status
 * words. Most members are plain data. The *Str properties compute display text on each read,
 * turning values near -100 or -71 into an empty string or dashes. Array-backed accessors need
 * their arrays assigned with enough elements before use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace Termostat6.Unit
{
    public class HCurrent
    {
        protected uint _Ns;
        public DateTime DT { get; set; }
        public string DTstr { get; set; }
        public int Cfg { get; set; }
        public int SR { get; set; }
        public bool open { get; set; }
        public bool close { get; set; }
        /// <summary>
        /// Maps the two flags to one number, with open taking precedence. Example: open false and
        /// close true gives -1; both false gives 0; open true gives 1 whatever close holds.
        /// </summary>
        public int openclose
        {
            get
            {
                if (!open)
                {
                    if (!close) return 0;
                    return -1;
                }
                return 1;
            }
        }
        /// <summary>
        /// Same precedence as openclose, returned as the stop, closing or opening label.
        /// </summary>
        public string openclose_str
        {
            get
            {
                if (!open)
                {
                    if (!close) return "Стоп";
                    return "Закрытие";
                }
                return "Открытие";
            }
        }
        public bool[] isvisible { get; set; }
        public bool[] Tpvis { get; set; }
        public uint Ns
        {
            get
            {
                return _Ns;
            }
            set
            {
                _Ns = value;
            }
        }
        /// <summary>
        /// Eight uppercase, zero-padded hex digits, so Ns = 0x1A gives 0000001A.
        /// </summary>
        public string Ns_str { get { return _Ns.ToString("X8"); } }
        public string NS_Sum_b_str
        {
            get
            {
                // Returns an exclamation mark for any nonzero Ns and an empty string for zero,
                // matching bNS.
                if (Ns == 0) return "";
                return "!";
            }
        }
        public bool bNS { get { return (Ns != 0); } }
        public ObservableCollection<string> NS { get; set; }
        public string[] Names { get; set; }
        public string T1name { get { return Names[0]; } set { Names[0] = value; } }
        public string T2name { get { return Names[1]; } set { Names[1] = value; } }
        public string T3name { get { return Names[2]; } set { Names[2] = value; } }
        public string T4name { get { return Names[3]; } set { Names[3] = value; } }
        public string T5name { get { return Names[4]; } set { Names[4] = value; } }
        /// <summary>
        /// T1 to T5 read and write T[0] to T[4] directly, so T must be assigned with at least five
        /// elements.
        /// </summary>
        public float[] T { get; set; }
        public float T1 { get { return T[0]; } set { T[0] = value; } }
        public float T2 { get { return T[1]; } set { T[1] = value; } }
        public float T3 { get { return T[2]; } set { T[2] = value; } }
        public float T4 { get { return T[3]; } set { T[3] = value; } }
        public float T5 { get { return T[4]; } set { T[4] = value; } }
        /// <summary>
        /// A value within 0.1 of -100 gives an empty string, and one within 0.1 of -71 gives ---.
        /// Anything else is shown with two decimals, so 21.456 gives 21.46 under the current
        /// culture.
        /// </summary>
        public string T1Str { get { if (!(Math.Abs(T1 - (-100)) < 0.1)) { if (!(Math.Abs(T1 - (-71)) < 0.1)) return T1.ToString("F2"); return "---"; } return ""; } }
        public string T2Str { get { if (!(Math.Abs(T2 - (-100)) < 0.1)) { if (!(Math.Abs(T2 - (-71)) < 0.1)) return T2.ToString("F2"); return "---"; } return ""; } }
        public string T3Str { get { if (!(Math.Abs(T3 - (-100)) < 0.1)) { if (!(Math.Abs(T3 - (-71)) < 0.1)) return T3.ToString("F2"); return "---"; } return ""; } }
        public string T4Str { get { if (!(Math.Abs(T4 - (-100)) < 0.1)) { if (!(Math.Abs(T4 - (-71)) < 0.1)) return T4.ToString("F2"); return "---"; } return ""; } }
        public string T5Str { get { if (!(Math.Abs(T5 - (-100)) < 0.1)) { if (!(Math.Abs(T5 - (-71)) < 0.1)) return T5.ToString("F2"); return "---"; } return ""; } }
        public float[] Tp { get; set; }
        /// <summary>
        /// Tp has four named accessors, but Tp1_Str to Tp5_Str read T_p up to index 4, so T_p needs
        /// five elements while Tp needs four.
        /// </summary>
        public float[] T_p { get; set; }
        public float Tp1 { get { return Tp[0]; } set { Tp[0] = value; } }
        public float Tp2 { get { return Tp[1]; } set { Tp[1] = value; } }
        public float Tp3 { get { return Tp[2]; } set { Tp[2] = value; } }
        public float Tp4 { get { return Tp[3]; } set { Tp[3] = value; } }
        /// <summary>
        /// Same rules as T1Str to T5Str but with one decimal, so 45.27 gives 45.3.
        /// </summary>
        public string Tp1Str { get { if (!(Math.Abs(Tp1 - (-100)) < 0.1)) { if (!(Math.Abs(Tp1 - (-71)) < 0.1)) return Tp1.ToString("F1"); return "---"; } return ""; } }
        public string Tp2Str { get { if (!(Math.Abs(Tp2 - (-100)) < 0.1)) { if (!(Math.Abs(Tp2 - (-71)) < 0.1)) return Tp2.ToString("F1"); return "---"; } return ""; } }
        public string Tp3Str { get { if (!(Math.Abs(Tp3 - (-100)) < 0.1)) { if (!(Math.Abs(Tp3 - (-71)) < 0.1)) return Tp3.ToString("F1"); return "---"; } return ""; } }
        public string Tp4Str { get { if (!(Math.Abs(Tp4 - (-100)) < 0.1)) { if (!(Math.Abs(Tp4 - (-71)) < 0.1)) return Tp4.ToString("F1"); return "---"; } return ""; } }
        public string Tp1_Str { get { if (!(Math.Abs(T_p[0] - (-100)) < 0.1)) { if (!(Math.Abs(T_p[0] - (-71)) < 0.1)) return T_p[0].ToString("F1"); return "---"; } return ""; } }
        public string Tp2_Str { get { if (!(Math.Abs(T_p[1] - (-100)) < 0.1)) { if (!(Math.Abs(T_p[1] - (-71)) < 0.1)) return T_p[1].ToString("F1"); return "---"; } return ""; } }
        public string Tp3_Str { get { if (!(Math.Abs(T_p[2] - (-100)) < 0.1)) { if (!(Math.Abs(T_p[2] - (-71)) < 0.1)) return T_p[2].ToString("F1"); return "---"; } return ""; } }
        public string Tp4_Str { get { if (!(Math.Abs(T_p[3] - (-100)) < 0.1)) { if (!(Math.Abs(T_p[3] - (-71)) < 0.1)) return T_p[3].ToString("F1"); return "---"; } return ""; } }
        public string Tp5_Str { get { if (!(Math.Abs(T_p[4] - (-100)) < 0.1)) { if (!(Math.Abs(T_p[4] - (-71)) < 0.1)) return T_p[4].ToString("F1"); return "---"; } return ""; } }
        /// <summary>
        /// Tpvis needs at least five elements because Tpvis5 reads index 4.
        /// </summary>
        public bool Tpvis1 { get { return Tpvis[0]; } set { Tpvis[0] = value; } }
        public bool Tpvis2 { get { return Tpvis[1]; } set { Tpvis[1] = value; } }
        public bool Tpvis3 { get { return Tpvis[2]; } set { Tpvis[2] = value; } }
        public bool Tpvis4 { get { return Tpvis[3]; } set { Tpvis[3] = value; } }
        public bool Tpvis5 { get { return Tpvis[4]; } set { Tpvis[4] = value; } }
        public uint Status { get; set; }
        public uint St_vlv { get; set; }
        public uint St_contur { get; set; }
        /// <summary>
        /// Same eight-digit hex form as Ns_str.
        /// </summary>
        public string St_contur_str { get { return St_contur.ToString("X8"); } }
        public List<string> St_contur_LS_str { get; set; }
        public uint type_rool { get; set; }
        public float Kv { get; set; }
        /// <summary>
        /// A Kv within 0.1 of -1 shows as ---; otherwise it has two decimals, so 1.5 gives 1.50.
        /// </summary>
        public string KvStr { get { if (!(Math.Abs(Kv - (-1)) < 0.1)) { return Kv.ToString("F2"); } return "---"; } }
        public float Step { get; set; }
        public string StepStr { get { return Step.ToString("F1"); } }
        public List<string> St_vlvLS { get; set; }
        public string St_vlvfirst
        {
            get
            {
                // Returns the first entry, or an empty string when the list is empty; a null
                // St_vlvLS makes DefaultIfEmpty throw ArgumentNullException.
                return St_vlvLS.DefaultIfEmpty("").First( );
            }
        }
        /// <summary>
        /// impactcondition, releoffon and Vi have internal setters, so only code in the same
        /// assembly can assign them.
        /// </summary>
        public string impactcondition { get; internal set; }
        public bool releoffon { get; internal set; }
        public float Vi { get; internal set; }
        public string Vi_str { get { return Vi.ToString("F2"); } }
        public bool[] NSd_1 { get; set; }
        public bool[] NSd { get; set; }
    }
}
