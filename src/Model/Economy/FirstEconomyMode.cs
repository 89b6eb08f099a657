/*
 * Holds the seven editable settings of one economy schedule in the Parameters array: a float
 * coefficient, a heating duration, start hour and minute, end hour and minute, and a type code.
 * The constructor fills the array in that fixed order and then subscribes to each item's change
 * and error events. Those handlers keep one flag per slot and fold them into HasChanged and
 * HasError, which re-raise this object's own events on the WPF dispatcher. Four day-mode booleans
 * mirror the type code, and Start and Stop pack hours and minutes into minutes since midnight.
 */
using Termostat.ContentClasess;
using System.Collections.Generic;

namespace Termostat6.Model.Economy
{
    public class FirstEconomyMode : BaseModel
    {
        /// <summary>
        /// Raised from the HasChanged setter on the dispatcher; the argument carries the combined
        /// flag for all seven parameters, not the flag of the item that changed.
        /// </summary>
        public event ContentChangedHandler eHAS_Changed;
        public event ContentErrorHandler eHAS_Error;
        public delegate void ContentChangedHandler(object sender, UEventPools.ElementEventArgs eventArgs);
        public delegate void ContentErrorHandler(object sender, UEventPools.ElementEventArgs eventArgs);

        List<int> _HoursL;
        List<int> _MinuteL;
        /// <summary>
        /// One slot per day-mode property: 0 NoOneDaySelect, 1 MondayFriday, 2 MondaySaturday, 3
        /// Week. The slot index equals the type_Eco value that the mode writes.
        /// </summary>
        private bool[] Days;
        /// <summary>
        /// Positions in Parameters; the public _Teko_ (0) and _Heating_ (1) fill the first two
        /// slots, so indices 0 to 6 are all taken.
        /// </summary>
        const int _BeginHH_ = 2;
        const int _BeginMM_ = 3;
        const int _EndHH_ = 4;
        const int _EndMM_ = 5;
        const int _type_Eco_ = 6;

        public List<int> HoursL { get { return _HoursL; } set { _HoursL = value; OnPropertyChanged(() => HoursL); } }
        public List<int> MinuteL { get { return _MinuteL; } set { _MinuteL = value; OnPropertyChanged(() => MinuteL); } }

        /// <summary>
        /// Construction counter that walks from 0 to 6. Each content object receives its position
        /// as its last constructor argument.
        /// </summary>
        public int indexarray;
        public const int _Teko_ = 0;
        public const int _Heating_ = 1;
        /// <summary>
        /// One flag per Parameters slot, so the length 7 must match Parameters. The handlers index
        /// them by the sender's indexarray_2.
        /// </summary>
        public bool[] HASError;
        public bool[] HASChanged;

        /// <summary>
        /// The order of steps matters. Parameters must be complete before subscribe, which casts
        /// every slot. Days must exist before NoOneDaySelect = true, which writes Days[0] and sets
        /// type_Eco.Value to 0.
        /// </summary>
        public FirstEconomyMode()
        {
            indexarray = 0;

            HASError = new bool[7];
            HASChanged = new bool[7];
            Parameters = new IEXTContent[7];
            Parameters[indexarray] = new FloatContent(default(float), "Кэ", 0, 50, "{0:#0}", indexarray);
            ((FloatContent)Parameters[indexarray]).OnlyOneStep = true;
            indexarray++;
            Parameters[indexarray] = new IntContent(default(int), "Прогрев", 0, 360, indexarray);
            ((IntContent)Parameters[indexarray]).OnlyOneStep = true;
            indexarray++;
            Parameters[indexarray] = new IntContent(default(int), "Часы начала", 0, 23, indexarray);
            ((IntContent)Parameters[indexarray]).OnlyOneStep = true;
            indexarray++;
            Parameters[indexarray] = new IntContent(default(int), "Минуты начала", 0, 59, indexarray);
            ((IntContent)Parameters[indexarray]).OnlyOneStep = true;
            indexarray++;
            Parameters[indexarray] = new IntContent(default(int), "Часы окончания", 0, 23, indexarray);
            ((IntContent)Parameters[indexarray]).OnlyOneStep = true;
            indexarray++;
            Parameters[indexarray] = new IntContent(default(int), "Минуты окончания", 0, 59, indexarray);
            ((IntContent)Parameters[indexarray]).OnlyOneStep = true;
            indexarray++;
            // This constructor call gives no range, unlike the others. The day-mode setters and
            // SetDays are what put 0 to 3 here.
            Parameters[indexarray] = new IntContent(default(int), "тип", indexarray);
            ((IntContent)Parameters[indexarray]).OnlyOneStep = true;
            Days = new bool[4];

            NoOneDaySelect = true;
            subscribe();
        }

        /// <summary>
        /// Slot 0 is cast to FloatContent and every later slot to IntContent, matching the
        /// constructor. Each call attaches the handlers again, so UnSubscribe detaches one set per
        /// call.
        /// </summary>
        public void subscribe()
        {
            ((FloatContent)Parameters[_Teko_]).eHAS_Changed += Item_eHAS_Changed;
            ((FloatContent)Parameters[_Teko_]).eHAS_Error += Item_eHAS_Error;
            for(int i = 1; i < Parameters.Length; i++)
            {
                ((IntContent)Parameters[i]).eHAS_Changed += Item_eHAS_Changed;
                ((IntContent)Parameters[i]).eHAS_Error += Item_eHAS_Error;
            }
        }

        public void UnSubscribe()
        {
            ((FloatContent)Parameters[_Teko_]).eHAS_Changed -= Item_eHAS_Changed;
            ((FloatContent)Parameters[_Teko_]).eHAS_Error -= Item_eHAS_Error;
            for (int i = 1; i < Parameters.Length; i++)
            {
                ((IntContent)Parameters[i]).eHAS_Changed -= Item_eHAS_Changed;
                ((IntContent)Parameters[i]).eHAS_Error -= Item_eHAS_Error;
            }
        }
       
        /// <summary>
        /// The setter only swaps the object in Parameters and sends a notification. The event
        /// subscriptions are made only by subscribe.
        /// </summary>
        public IntContent BeginHH
        {
            get { return (IntContent)Parameters[_BeginHH_]; }
            set { Parameters[_BeginHH_] = value; OnPropertyChanged(() => BeginHH); }
        }

        public IntContent BeginMM
        {
            get { return (IntContent)Parameters[_BeginMM_]; }
            set { Parameters[_BeginMM_] = value; OnPropertyChanged(() => BeginMM); }
        }

        public IntContent EndHH
        {
            get { return (IntContent)Parameters[_EndHH_]; }
            set { Parameters[_EndHH_] = value; OnPropertyChanged(() => EndHH); }
        }

        public IntContent EndMM
        {
            get { return (IntContent)Parameters[_EndMM_]; }
            set { Parameters[_EndMM_] = value; OnPropertyChanged(() => EndMM); }
        }
        /// <summary>
        /// Clears the other slots, marks num, writes the type through SetValue_n and notifies all
        /// four mode properties. Example: SetDays(2) leaves Days as {false, false, true, false} and
        /// sets type 2. num must be 0 to 3, or Days[num] throws after the other slots have already
        /// been cleared.
        /// </summary>
        public void SetDays(int num)
        {
            setfalse(num);
            Days[num] = true;
            type_Eco.SetValue_n(num);
            OnUpdate();
        }
        /// <summary>
        /// Leaves Days[num] itself untouched, so the caller decides its value.
        /// </summary>
        void setfalse(int num)
        {
            for (int i = 0; i < Days.Length; i++)
            {
                if (i != num) Days[i] = false;
            }
        }

        void OnUpdate()
        {
            OnPropertyChanged(() => NoOneDaySelect);
            OnPropertyChanged(() => MondayFriday);
            OnPropertyChanged(() => MondaySaturday);
            OnPropertyChanged(() => Week);
        }

        /// <summary>
        /// Setting true selects mode 0 and clears the other slots. Setting false only clears this
        /// slot, leaving no mode true and type_Eco unchanged. Unlike SetDays, only this property is
        /// notified.
        /// </summary>
        public bool NoOneDaySelect
        {
            get { return Days[0]; }
            set
            {
                Days[0] = value;
                if(Days[0])
                {
                    type_Eco.Value = 0;
                    setfalse(0);
                }
                OnPropertyChanged(() => NoOneDaySelect);
            }
        }

        public bool MondayFriday
        {
            get { return Days[1]; }
            set
            {
                Days[1] = value;
                if (Days[1])
                {
                    type_Eco.Value = 1;
                    setfalse(1);
                }
                OnPropertyChanged(() => MondayFriday);
            }
        }

        public bool MondaySaturday
        {
            get { return Days[2]; }
            set
            {
                Days[2] = value;
                if (Days[2])
                {
                    type_Eco.Value = 2;
                    setfalse(2);
                }
                OnPropertyChanged(() => MondaySaturday);
            }
        }

        public bool Week
        {
            get { return Days[3]; }
            set
            {
                Days[3] = value;
                if (Days[3])
                {
                    type_Eco.Value = 3;
                    setfalse(3);
                }
                OnPropertyChanged(() => Week);
            }
        }

        public FloatContent Teko
        {
            get { return (FloatContent)Parameters[_Teko_]; }
            set { Parameters[_Teko_] = value; OnPropertyChanged(() => Teko); }
        }

        public IntContent Heating
        {
            get { return (IntContent)Parameters[_Heating_]; }
            set { Parameters[_Heating_] = value; OnPropertyChanged(() => Heating); }
        }

        public IntContent type_Eco
        {
            get { return (IntContent)Parameters[_type_Eco_]; }
            set { Parameters[_type_Eco_] = value; OnPropertyChanged(() => type_Eco); }
        }

        /// <summary>
        /// Minutes since midnight. Example: 7:30 gives 7*60+30 = 450. The setter splits 450 back
        /// into 450/60 = 7 and 450%60 = 30.
        /// </summary>
        public uint Start
        {
            get
            {
                return (uint)(BeginHH.Value * 60 + BeginMM.Value);
            }
            set
            {
                BeginHH.Value = (int)(value / 60);
                BeginMM.Value = (int)(value % 60);
                OnPropertyChanged(() => Start);
                OnPropertyChanged(() => BeginHH);
                OnPropertyChanged(() => BeginMM);
            }
        }

        /// <summary>
        /// Same split as the Start setter, but it writes through SetValue_n rather than the Value
        /// setter.
        /// </summary>
        public void SetStart(uint value)
        {
            BeginHH.SetValue_n((int)(value / 60));
            BeginMM.SetValue_n((int)(value % 60));
            OnPropertyChanged(() => Start);
            OnPropertyChanged(() => BeginHH);
            OnPropertyChanged(() => BeginMM);
        }

        /// <summary>
        /// Writes the split minutes into PrevValue of both items and leaves Value as it is.
        /// </summary>
        public void SetStartPrev(uint value)
        {
            BeginHH.PrevValue = (int)(value / 60);
            BeginMM.PrevValue = (int)(value % 60);
            OnPropertyChanged(() => Start);
            OnPropertyChanged(() => BeginHH);
            OnPropertyChanged(() => BeginMM);
        }

        /// <summary>
        /// Same packing as Start, using the end hour and minute. Example: 18:05 gives 1085.
        /// </summary>
        public uint Stop
        {
            get
            {
                return (uint)(EndHH.Value * 60 + EndMM.Value);
            }
            set
            {
                EndHH.Value = (int)(value / 60);
                EndMM.Value = (int)(value % 60);
                OnPropertyChanged(() => Stop);
                OnPropertyChanged(() => EndHH);
                OnPropertyChanged(() => EndMM);
            }
        }
        public void SetStop(uint value)
        {
            EndHH.SetValue_n((int)(value / 60));
            EndMM.SetValue_n((int)(value % 60));
            OnPropertyChanged(() => Stop);
            OnPropertyChanged(() => EndHH);
            OnPropertyChanged(() => EndMM);
        }
        /// <summary>
        /// Counterpart of SetStartPrev for the end time.
        /// </summary>
        public void SetStopPrev(uint value)
        {
            EndHH.PrevValue = (int)(value / 60);
            EndMM.PrevValue = (int)(value % 60);
            OnPropertyChanged(() => Stop);
            OnPropertyChanged(() => EndHH);
            OnPropertyChanged(() => EndMM);
        }
       

        /// <summary>
        /// Seven slots in the order fixed by the index constants. Several properties cast slots by
        /// position, so the order must not change.
        /// </summary>
        protected IEXTContent[] Parameters;

        #region Flag
        bool _HasChanged;
        bool _HasError;
        #endregion

        #region Resume
        /// <summary>
        /// Mode 1, 2 or 3 puts a label before the times; 0 or any other value gives only "Нет".
        /// Example: type 1, 7:05 to 18:00, coefficient 20 and heating 30 give "Пн-Пт 7:05 – 18:00;
        /// Кэ=20%; Прогрев=30мин". {1:00} pads minutes to two digits, hours are not padded, and
        /// {4:#0} rounds the float to a whole number.
        /// </summary>
        internal string getString()
        {
            var a = "";
            var all = string.Format(" {0}:{1:00} – {2}:{3:00}; Кэ={4:#0}%; Прогрев={5}мин", BeginHH.Value, BeginMM.Value, EndHH.Value, EndMM.Value, Teko.Value, Heating.Value);
            switch (type_Eco.Value)
            {
                case 1:
                    a = "Пн-Пт"; a += all;
                    break;
                case 2:
                    a = "Пн-Сб"; a += all;
                    break;
                case 3:
                    a = "Все"; a += all;
                    break;

                default:
                    a = "Нет";
                    break;
            }
            return a;
        }
        #endregion
        #region WorkWithError/Changes

        /// <summary>
        /// The sender's indexarray_2 picks the slot. A wrong sender type or an out-of-range index
        /// throws and is swallowed, but the combined flag is still recomputed from the array.
        /// </summary>
        private void Item_eHAS_Error(object sender, UEventPools.ElementEventArgs eventArgs)
        {
            try
            {
                IEXTContent m = (IEXTContent)sender;
                HASError[m.indexarray_2] = UEventPools.ElementEventArgs.GetBoolValueFromEventArg(eventArgs);
            }
            catch (System.Exception ex)
            {
            }
            HasError = hasitError();
        }

        /// <summary>
        /// Mirrors Item_eHAS_Error for the change flags.
        /// </summary>
        private void Item_eHAS_Changed(object sender, UEventPools.ElementEventArgs eventArgs)
        {
            try
            {
                IEXTContent m = (IEXTContent)sender;
                HASChanged[m.indexarray_2] = UEventPools.ElementEventArgs.GetBoolValueFromEventArg(eventArgs);
            }
            catch (System.Exception ex)
            {
            }
            HasChanged = isitchanged();
        }

        #endregion
        #region Flag Prod
        /// <summary>
        /// The field is stored at once, but the event and the notification are queued at
        /// ContextIdle priority. The queued delegate reads _HasChanged when it runs, so after quick
        /// successive sets it reports the latest value. Application.Current must exist.
        /// </summary>
        public bool HasChanged
        {
            get { return this._HasChanged; }
            set
            {
                this._HasChanged = value;
                System.Windows.Application.Current.Dispatcher.BeginInvoke(
                    System.Windows.Threading.DispatcherPriority.ContextIdle,
                    new System.Action(
                    delegate ()
                    {
                        eHAS_Changed?.Invoke(this, new UEventPools.ElementEventArgs(_HasChanged));
                        OnPropertyChanged(() => HasChanged);
                    }
                    ));
            }
        }

        /// <summary>
        /// Same deferred pattern as HasChanged, using the error flag and eHAS_Error.
        /// </summary>
        public bool HasError
        {
            get { return this._HasError; }
            set
            {
                this._HasError = value;
                System.Windows.Application.Current.Dispatcher.BeginInvoke(
                    System.Windows.Threading.DispatcherPriority.ContextIdle,
                    new System.Action(
                    delegate ()
                    {
                        eHAS_Error?.Invoke(this, new UEventPools.ElementEventArgs(_HasError));
                        OnPropertyChanged(() => HasError);
                    }
                    ));
            }
        }
        #endregion
        /// <summary>
        /// Returns true as soon as any slot is set. Example: only HASChanged[3] true gives true.
        /// </summary>
        private bool isitchanged()
        {
            for (int i = 0; i < HASChanged.Length; i++)
            {
                if (HASChanged[i])
                    return true;
            }
            return false;
        }
        private bool hasitError()
        {
            for (int i = 0; i < HASError.Length; i++)
            {
                if (HASError[i])
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Resets the combined flags first, which queues events carrying false. It then clears the
        /// per-slot arrays and each parameter's own flags. The bound of 7 matches all three arrays.
        /// </summary>
        internal void FlagClear()
        {
            HasChanged = false;
            HasError = false;
            for (int i = 0; i < 7; i++)
            {
                HASError[i] = false;
                HASChanged[i] = false;
                Parameters[i].HasChanged = false;
                Parameters[i].HasError = false;
            }
        }
    }
}
