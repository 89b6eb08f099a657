/*
 * Represents one archive record for up to five temperature channels. It holds a timestamp with a
 * preformatted text copy, per-channel MinVMaxValue readings, names, visibility and activity flags,
 * and the Ns value with its decoded text list. Several setters derive companion properties: DT
 * fills DTstr, sens_mask rebuilds isActive, and Ns rebuilds NS and bNS. Those derived values are
 * current only after the source is assigned. The per-channel accessors index into arrays that must
 * be assigned, each with at least five elements, and among them only T1 to T5 raise
 * PropertyChanged.
 */
using System;
using Termostat.Common;
using Termostat6.Data;

namespace Termostat6.Unit
{
    public class HArchive : BaseModel
    {
        #region Fields
        private DateTime _DT;
        private uint _sens_mask;
        /// <summary>
        /// Writing this field directly, which derived classes can do, skips the conversions in the
        /// Ns setter.
        /// </summary>
        protected uint _Ns;
        #endregion
        #region Properties
        public int Num { get; set; }

        public DateTime DT
        {
            get { return _DT; }
            set
            {
                // new DateTime(value.Ticks) keeps the instant but resets Kind to Unspecified.
                // DTstr is then set in day.month.year hours:minutes:seconds form on a 24-hour
                // clock. It has its own public setter, so a later direct write can make it
                // disagree with DT.
                _DT = new DateTime(value.Ticks);
                DTstr = _DT.ToString("dd.MM.yyyy HH:mm:ss");
            }
        }
        public string DTstr { get; set; }
        public int Cfg { get; set; }
        public int SR { get; set; }
        public uint sens_mask
        {
            get
            {
                return _sens_mask;
            }
            set
            {
                // Assigning the mask replaces isActive with the result of
                // BConverter.ByteToBoolArray called with 5. Until sens_mask is set, isActive is
                // null and every accessor that reads it throws.
                _sens_mask = value;
                isActive = BConverter.ByteToBoolArray(_sens_mask, 5);
            }
        }
        public MinVMaxValue[] TValues { get; set; }
        public bool[] isvisible { get; set; }
        public bool[] isActive { get; set; }
        public string basensstr1 { get; set; }
        public string basensstr2 { get; set; }
        /// <summary>
        /// T1Activ to T5Activ write straight into isActive without notifying, and the next
        /// sens_mask assignment overwrites those edits.
        /// </summary>
        public bool T1Activ
        {
            get
            {
                return isActive[0];
            }
            set
            {
                isActive[0] = value;
            }
        }
        public bool T2Activ
        {
            get
            {
                return isActive[1];
            }
            set
            {
                isActive[1] = value;
            }
        }
        public bool T3Activ
        {
            get
            {
                return isActive[2];
            }
            set
            {
                isActive[2] = value;
            }
        }
        public bool T4Activ
        {
            get
            {
                return isActive[3];
            }
            set
            {
                isActive[3] = value;
            }
        }
        public bool T5Activ
        {
            get
            {
                return isActive[4];
            }
            set
            {
                isActive[4] = value;
            }
        }
        /// <summary>
        /// Returns the on label when the channel's isActive flag is set and the off label
        /// otherwise; like the flag accessors, it throws if isActive is null.
        /// </summary>
        public string T1ActivStr
        {
            get
            {
                if (!isActive[0])
                    return "Выкл";
                return "Вкл";
            }
        }
        public string T2ActivStr
        {
            get
            {
                if (!isActive[1])
                    return "Выкл";
                return "Вкл";
            }
        }
        public string T3ActivStr
        {
            get
            {
                if (!isActive[2])
                    return "Выкл";
                return "Вкл";
            }
        }
        public string T4ActivStr
        {
            get
            {
                if (!isActive[3])
                    return "Выкл";
                return "Вкл";
            }
        }
        public string T5ActivStr
        {
            get
            {
                if (!isActive[4])
                    return "Выкл";
                return "Вкл";
            }
        }
        public uint Ns
        {
            get
            {
                return _Ns;
            }
            set
            {
                // Each assignment recomputes NS and bNS from the new value through ArrayConverter;
                // neither derived property raises PropertyChanged.
                _Ns = value;
                NS = ArrayConverter.NSTranslate(Ns);
                bNS = ArrayConverter.NStoBool(Ns);
            }
        }
        public bool bNS { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<string> NS { get; set; }
        /// <summary>
        /// Names, TValues and isvisible are plain arrays; the named accessors index 0 to 4 into
        /// them and throw if an array is null or shorter than five.
        /// </summary>
        public string[] Names { get; set; }
        public bool T1Vis
        {
            get
            {
                return isvisible[0];
            }
            set
            {
                isvisible[0] = value;
            }
        }
        public string T1name
        {
            get
            {
                return Names[0];
            }
            set
            {
                Names[0] = value;
            }
        }
        public string T2name
        {
            get
            {
                return Names[1];
            }
            set
            {
                Names[1] = value;
            }
        }
        public string T3name
        {
            get
            {
                return Names[2];
            }
            set
            {
                Names[2] = value;
            }
        }
        public string T4name
        {
            get
            {
                return Names[3];
            }
            set
            {
                Names[3] = value;
            }
        }
        public string T5name
        {
            get
            {
                return Names[4];
            }
            set
            {
                Names[4] = value;
            }
        }
        public MinVMaxValue T1
        {
            get
            {
                return TValues[0];
            }

            set
            {
                // The T1 to T5 setters replace the array element and notify. Edits made inside an
                // existing MinVMaxValue are not reported by this class.
                TValues[0] = value;
                OnPropertyChanged(() => T1);
            }
        }
        public MinVMaxValue T2
        {
            get
            {
                return TValues[1];
            }

            set
            {
                TValues[1] = value;
                OnPropertyChanged(() => T2);
            }
        }
        public MinVMaxValue T3
        {
            get
            {
                return TValues[2];
            }

            set
            {
                TValues[2] = value;
                OnPropertyChanged(() => T3);
            }
        }
        public MinVMaxValue T4
        {
            get
            {
                return TValues[3];
            }

            set
            {
                TValues[3] = value;
                OnPropertyChanged(() => T4);
            }
        }
        public MinVMaxValue T5
        {
            get
            {
                return TValues[4];
            }

            set
            {
                TValues[4] = value;
                OnPropertyChanged(() => T5);
            }
        }
        public bool T2Vis
        {
            get
            {
                return isvisible[1];
            }
            set
            {
                isvisible[1] = value;
            }
        }
        public bool T3Vis
        {
            get
            {
                return isvisible[2];
            }
            set
            {
                isvisible[2] = value;
            }
        }
        public bool T4Vis
        {
            get
            {
                return isvisible[3];
            }
            set
            {
                isvisible[3] = value;
            }
        }
        public bool T5Vis
        {
            get
            {
                return isvisible[4];
            }
            set
            {
                isvisible[4] = value;
            }
        }
        /// <summary>
        /// Auto-property that holds whatever is assigned and does not notify.
        /// </summary>
        public MinVMaxValue Kv { get; set; }
        #endregion

    }
}
