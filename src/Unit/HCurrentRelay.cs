using System;
using Termostat.Common;

namespace Termostat6.Unit
{
    /// <summary>
    /// Holds one relay record: raw fields plus their display strings. Number, date and time suggest
    /// an archive entry.
    /// </summary>
    public class HCurrentRelay
    {
        /// <summary>
        /// Состояние контакта РЕЛЕ 
        /// </summary>
        public bool releoffon { get; set; }
        /// <summary>
        /// Состояние контакта РЕЛЕ в виде строки
        /// </summary>
        public string RelayStat
        {
            get
            {
                if (releoffon == false)
                {
                    return "Разомкнут";
                }
                else
                    return "Замкнут";
            }
        }
        /// <summary>
        /// Состояние контакта ВХОДА
        /// </summary>
        public bool DIoffon { get; set; }
        /// <summary>
        /// Состояние контакта ВХОДА в виде строки
        /// </summary>
        public string DIStat
        {
            get
            {
                // Opposite polarity to RelayStat: a false input reads as closed, while a false
                // relay reads as open.
                if (DIoffon == false)
                {
                    return "Замкнут";
                }
                else
                    return "Разомкнут";
            }
        }
        /// <summary>
        /// Номер в архиве 
        /// </summary>
        public int Num { get; set; }
        /// <summary>
        /// Дата и время записи
        /// </summary>
        public DateTime DT { get; set; }
        /// <summary>
        /// Дата и время записи в виде строки
        /// </summary>
        public string DTstr { get { return DT.ToString("dd.MM.yyyy HH:mm:ss"); } }
        /// <summary>
        /// Температура
        /// </summary>
        public float P { get; set; }
        /// <summary>
        /// Обработанная строка с учётом прижатия к нулю
        /// </summary>
        public string PStr { get; set; }
        /// <summary>
        /// Температура в виде строки
        /// </summary>
        public string P_Str { get; set; }
        /// <summary>
        /// Время срабатывания в секундах
        /// </summary>
        public uint cnt_Rele_sec { get; set; }
        /// <summary>
        /// Время срабатывания в секундах в виде строки
        /// </summary>
        public string cnt_Rele_sec_f_str { get; set; }
        //текущее значение напряжения
        public float Vi { get; internal set; }

        public string Vi_str { get { return Vi.ToString("F2"); } }

        /// <summary>
        /// Rounds to two places and formats with the current culture. It writes P_Str and leaves
        /// PStr unchanged.
        /// </summary>
        public void CreatePstr() { P_Str = ((float)Math.Round(P, 2)).ToString(); }
        /// <summary>
        /// The parameter P hides the property P, so only the argument is formatted.
        /// </summary>
        public string CreateP(float P, uint ns, bool needpoint = false)
        {
            string s = "";
            if (needpoint)
            {
                // Either bit 23 or bit 24 of ns adds a "!" prefix, and only when needpoint is
                // true.
                if (BConverter.GetBit(ns, 23) || BConverter.GetBit(ns, 24)) s = "!";
            }
            float rounded = (float)Math.Round(P, 2);
            // The comparison is made after rounding, so any input from about -1.005 to -0.995
            // shows as "---", keeping a "!" prefix if one was set.
            if (rounded == -1f)
            {
                return s += "---";
            }
            else
                return s += rounded.ToString();
        }
    }
}
