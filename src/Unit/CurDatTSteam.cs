/*
 * Holds one numbered channel reading, R_ch and Ti, for display. Each setter raises change
 * notifications for both the raw value and its _Str text, so bindings to either stay current. The
 * constructor starts R_ch at 0 and Ti at -300.
 */
using System;

namespace Termostat6.Unit
{
    public class CurDatTSteam:BaseModel
    {
        public CurDatTSteam(int num)
        {
            Num = num;
            R_ch = 0;
            Ti = -300;
        }
        private int _Num;
        public int Num
        {
            get { return _Num; }
            set
            {
                _Num = value;
                OnPropertyChanged(() => Num);
            }
        }

        private float _R_ch;
        public float R_ch
        {
            get { return _R_ch; }
            set
            {
                _R_ch = value;
                OnPropertyChanged(() => R_ch);
                OnPropertyChanged(() => R_ch_Str);
            }
        }
        /// <summary>
        /// Rounds to three decimals and formats with the current culture, so 1.23456 is shown as
        /// "1.235", with the culture's decimal separator. Ti_Str works the same way.
        /// </summary>
        public string R_ch_Str
        {
            get { return ((float)Math.Round(R_ch, 3)).ToString(); }
        }
        
        private float _Ti;
        public float Ti
        {
            get { return _Ti; }
            set
            {
                _Ti = value;
                OnPropertyChanged(() => Ti);
                OnPropertyChanged(() => Ti_Str);
            }
        }
        public string Ti_Str
        {
            get { return ((float)Math.Round(Ti, 3)).ToString(); }
        }

    }
}
