/*
 * Carries one relay archive record and turns its P readings into display text. CreatePstr needs P
 * and Ns set first. It fills three strings built by CreateP, which apply the Ns flag and the -1
 * rule, plus three plainly rounded ones.
 */
using System;
using Termostat.Common;
using System.Collections.ObjectModel;

namespace Termostat6.Unit
{
    public class HArchiveRelay
    {
        public string basensstr2 { get; set; }
        public bool bNS { get; set; }
        public string basensstr1 { get; set; }
        public int Num { get; set; }

        public DateTime DT { get; set; }
        /// <summary>
        /// Computed from DT on every read, in dd.MM.yyyy HH:mm:ss form.
        /// </summary>
        public string DTstr
        {
            get
            {
                return DT.ToString("dd.MM.yyyy HH:mm:ss");
            }
        }
        public string regim_pump { get; set; }
        public MinVMaxValue P { get; set; }
        public string PMinStr { get; set; }
        public string PStr { get; set; }
        public string PMaxStr { get; set; }

        public string PMin_Str { get; set; }
        public string P_Str { get; set; }
        public string PMax_Str { get; set; }
        public UInt32 cnt_Rele_sec { get; set; }
        public string cnt_Rele_sec_f_str { get; set; }
        public UInt32 Ns { get; set; }
        public ObservableCollection<string> NS { get; set; }
        public void CreatePstr()
        {
            PMinStr = CreateP(P.Min, Ns, true);
            PStr = CreateP(P.Value, Ns, true);
            PMaxStr = CreateP(P.Max, Ns, true);
            // These plain strings skip both the -1 check and the flag, so a Min of -1 shows as -1
            // here but as --- in PMinStr.
            float rounded = (float)Math.Round(P.Min, 2); PMin_Str = rounded.ToString( );
            rounded = (float)Math.Round(P.Value, 2); P_Str = rounded.ToString( );
            rounded = (float)Math.Round(P.Max, 2); PMax_Str = rounded.ToString( );
        }
        /// <summary>
        /// Example: P = 3.456 with bit 23 or 24 of ns reported set gives !3.46. P = -1.001 rounds
        /// to -1 and gives !---, or plain --- when needpoint is false or neither bit is set.
        /// Numbers use the current culture.
        /// </summary>
        public string CreateP(float P, uint ns, bool needpoint = false)
        {
            string output = "";
            if (needpoint)
            {
                if (BConverter.GetBit(ns, 23) || BConverter.GetBit(ns, 24)) output = "!";
            }
            float rounded = (float)Math.Round(P, 2);
            if (rounded == -1) return output += "---";
            return output += rounded.ToString();
        }
    }
}
