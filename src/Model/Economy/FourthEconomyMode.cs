/*
 * Holds one economy schedule for a WPF interface: a coefficient, a heating time in minutes, begin
 * and end times split into hour and minute contents, and a day-group type, all in one seven-slot
 * Parameters array. Each content's change and error events set per-slot flag arrays, and every
 * event recomputes the aggregate HasChanged and HasError flags. Those flags are raised again as
 * this model's own events on the application dispatcher. Four boolean day properties act as a
 * one-of-four choice that writes the chosen index into type_Eco, and Start and Stop present the
 * times as minutes after midnight.
 */
using System;
using System.Collections.Generic;
using UEventPools;
using Termostat.ContentClasess;

namespace Termostat6.Model.Economy
{
    public class FourthEconomyMode : BaseModel
    {        
        /// <summary>
        /// Running slot counter used during construction; each content gets the current value as
        /// its last constructor argument, and it ends at 6, matching the slot constants.
        /// </summary>
        public int indexarray=0;
        /// <summary>
        /// Per-slot flags indexed like Parameters; HasError and HasChanged are true when any slot
        /// is true, and the length 7 must match Parameters and the loop in FlagClear.
        /// </summary>
        public bool[] HASError = new bool[7];
        public bool[] HASChanged = new bool[7];      
        /// <summary>
        /// Slot 0 holds a FloatContent and slots 1 to 6 hold IntContent; the casts in subscribe,
        /// UnSubscribe and the properties rely on this layout.
        /// </summary>
        public const int _Teko_ = 0;
        public const int _Heating_ = 1;
        private const int _BeginHH_ = 2;
        private const int _BeginMM_ = 3;
        private const int _EndHH_ = 4;
        private const int _EndMM_ = 5;
        private const int _type_Eco_ = 6;
        
        #region getset - HoursL + MinuteL  - координаты для построения графиков    

        private List<int> _HoursL;
        private List<int> _MinuteL;

        public List<int> HoursL
        {
            get { return _HoursL; }
            set
            {
                _HoursL = value;
                OnPropertyChanged(() => HoursL);
            }
        }

        public List<int> MinuteL
        {
            get { return _MinuteL; }
            set
            {
                _MinuteL = value;
                OnPropertyChanged(() => MinuteL);
            }
        }
        #endregion

        /// <summary>
        /// One entry per day option, in the order NoOneDaySelect, MondayFriday, MondaySaturday,
        /// Week; setting any of them to true clears the others.
        /// </summary>
        private bool[] Days = new bool[4];

        protected IEXTContent[] Parameters;
        /// <summary>
        /// Builds the contents in slot order and picks the first day option before subscribe runs,
        /// so no handlers are attached while those initial values are written.
        /// </summary>
        public FourthEconomyMode()
        {
            Parameters = new IEXTContent[7];

            Parameters[_Teko_] = new FloatContent(0, "Кэ", 0, 50,"{0:#0}", indexarray);            
            ((FloatContent)Parameters[_Teko_]).OnlyOneStep = true;

            indexarray++;
            Parameters[_Heating_] = new IntContent(0, "Прогрев", 0, 360, indexarray);
            ((IntContent)Parameters[_Heating_]).OnlyOneStep = true;

            indexarray++;
            Parameters[_BeginHH_] = new IntContent(0, "Часы начала", 0, 23, indexarray);
            ((IntContent)Parameters[_BeginHH_]).OnlyOneStep = true;

            indexarray++;
            Parameters[_BeginMM_] = new IntContent(0, "Минуты начала", 0, 59, indexarray);
            ((IntContent)Parameters[_BeginMM_]).OnlyOneStep = true;

            indexarray++;
            Parameters[_EndHH_] = new IntContent(0, "Часы окончания", 0, 23, indexarray);
            ((IntContent)Parameters[_EndHH_]).OnlyOneStep = true;

            indexarray++;
            Parameters[_EndMM_] = new IntContent(0, "Минуты окончания", 0, 59, indexarray);
            ((IntContent)Parameters[_EndMM_]).OnlyOneStep = true;

            indexarray++;
            Parameters[_type_Eco_] = new IntContent(0, "тип", indexarray);
            ((IntContent)Parameters[_type_Eco_]).OnlyOneStep = true;

            // The NoOneDaySelect setter also writes 0 into type_Eco, so Parameters must be filled
            // before this line.
            Days = new bool[4];
            NoOneDaySelect = true;

            subscribe();
        }

        /// <summary>
        /// The float slot needs its own cast and delegate type, so it is handled before the loop
        /// over slots 1 to 6. Calling this twice attaches the handlers twice. A content replaced
        /// through a property setter keeps no handlers unless UnSubscribe runs before the swap and
        /// subscribe runs after it.
        /// </summary>
        public void subscribe()
        {
            ((FloatContent)Parameters[_Teko_]).eHAS_Changed += new EXTContent<float>.ContentChangedHandler(Item_eHAS_Changed);
            ((FloatContent)Parameters[_Teko_]).eHAS_Error += new EXTContent<float>.ContentErrorHandler(Item_eHAS_Error);

            for (int i = 1; i < Parameters.Length; i++)
            {
                ((IntContent)Parameters[i]).eHAS_Changed += new EXTContent<int>.ContentChangedHandler(Item_eHAS_Changed);
                ((IntContent)Parameters[i]).eHAS_Error += new EXTContent<int>.ContentErrorHandler(Item_eHAS_Error);
            }
        }

        /// <summary>
        /// New delegates built from the same method and target compare equal, so these remove the
        /// ones added in subscribe.
        /// </summary>
        public void UnSubscribe()
        {
            ((FloatContent)Parameters[_Teko_]).eHAS_Changed -= new EXTContent<float>.ContentChangedHandler(Item_eHAS_Changed);
            ((FloatContent)Parameters[_Teko_]).eHAS_Error -= new EXTContent<float>.ContentErrorHandler(Item_eHAS_Error);

            for (int i = 1; i < Parameters.Length; i++)
            {
                ((IntContent)Parameters[i]).eHAS_Changed -= new EXTContent<int>.ContentChangedHandler(Item_eHAS_Changed);
                ((IntContent)Parameters[i]).eHAS_Error -= new EXTContent<int>.ContentErrorHandler(Item_eHAS_Error);
            }
        }

    #region Parameters getset

    public IntContent BeginHH
        {
            get { return (IntContent)Parameters[_BeginHH_]; }
            set
            {
                Parameters[_BeginHH_] = value;
                OnPropertyChanged(() => BeginHH);
            }
        }
        public IntContent BeginMM
        {
            get { return (IntContent)Parameters[_BeginMM_]; }
            set
            {
                Parameters[_BeginMM_] = value;
                OnPropertyChanged(() => BeginMM);
            }
        }

        public IntContent EndHH
        {
            get { return (IntContent)Parameters[_EndHH_]; }
            set
            {
                Parameters[_EndHH_] = value;
                OnPropertyChanged(() => EndHH);
            }
        }
        public IntContent EndMM
        {
            get { return (IntContent)Parameters[_EndMM_]; }
            set
            {
                Parameters[_EndMM_] = value;
                OnPropertyChanged(() => EndMM);
            }
        }
    #endregion Parameters getset

        /// <summary>
        /// Makes num the only selected option, stores it in type_Eco through SetValue_n, and
        /// notifies all four options because any of them may have flipped. Any num outside 0 to 3
        /// passes setfalse but throws IndexOutOfRangeException at Days[num].
        /// </summary>
        public void SetDays(int num)
        {
            setfalse(num);
            Days[num] = true;
            type_Eco.SetValue_n(num);
            OnUpdate();
        }
        /// <summary>
        /// Clears every option except num; a num outside 0 to 3 clears all four.
        /// </summary>
        private void setfalse(int num)
        {
            for(int i=0;i<4;i++)
            {
                if (i != num)
                {
                    Days[i] = false;
                }
            }
        }
        private void OnUpdate()
        {
            OnPropertyChanged(() => NoOneDaySelect);
            OnPropertyChanged(() => MondayFriday);
            OnPropertyChanged(() => MondaySaturday);
            OnPropertyChanged(() => Week);
        } 


        #region Days getset

        /// <summary>
        /// Setting true selects only this option and writes 0 to type_Eco. Setting false clears
        /// only this flag and leaves type_Eco as it was, so no option may be selected afterward.
        /// Unlike SetDays, only this property is notified.
        /// </summary>
        public bool NoOneDaySelect
        {
            get { return Days[0]; }

            set 
            { 
                Days[0] = value;
                if (Days[0])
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
        #endregion Days getset

        #region Set param

        public FloatContent Teko
        {
            get { return (FloatContent)Parameters[_Teko_]; }

            set
            {
                Parameters[_Teko_] = value;
                OnPropertyChanged(() => Teko);
            }
        }

        public IntContent Heating
        {
            get { return (IntContent)Parameters[_Heating_]; }

            set
            {
                Parameters[_Heating_] = value;
                OnPropertyChanged(() => Heating);
            }
        }

        /// <summary>
        /// Holds the selected day option as 0 to 3, the same number as its Days index.
        /// </summary>
        public IntContent type_Eco
        {
            get { return (IntContent)Parameters[_type_Eco_]; }

            set
            {
                Parameters[_type_Eco_] = value;
                OnPropertyChanged(() => type_Eco);
            }
        }

        /// <summary>
        /// Begin time in minutes after midnight. For 7:30 the getter gives 7*60+30 = 450, and
        /// setting 450 writes 450/60 = 7 and 450%60 = 30. A value of 1440 or more hands BeginHH an
        /// hour above 23.
        /// </summary>
        public uint Start
        {
            get
            {
                return (uint)(BeginHH.Value * 60 + BeginMM.Value);
            }

            set
            {
                BeginHH.Value = (Int32)(value / 60);
                BeginMM.Value = (Int32)(value % 60);
                OnPropertyChanged(() => Start);
                OnPropertyChanged(() => BeginHH);
                OnPropertyChanged(() => BeginMM);
            }
        }

        /// <summary>
        /// Splits the same way as the Start setter, so 1439 gives 23 and 59, but writes through
        /// SetValue_n.
        /// </summary>
        public void SetStart(uint value)
        {
            BeginHH.SetValue_n((Int32)(value / 60));
            BeginMM.SetValue_n((Int32)(value % 60));
            OnPropertyChanged(() => Start);
            OnPropertyChanged(() => BeginHH);
            OnPropertyChanged(() => BeginMM);
        }

        /// <summary>
        /// Writes the split into PrevValue only, so Start, which reads Value, does not change.
        /// </summary>
        public void SetStartPrev(uint value)
        {
            BeginHH.PrevValue = (Int32)(value / 60);
            BeginMM.PrevValue = (Int32)(value % 60);
            OnPropertyChanged(() => Start);
            OnPropertyChanged(() => BeginHH);
            OnPropertyChanged(() => BeginMM);
        }

        public void SetStop(uint value)
        {
            EndHH.SetValue_n((Int32)(value / 60));
            EndMM.SetValue_n((Int32)(value % 60));
            OnPropertyChanged(() => Stop);
            OnPropertyChanged(() => EndHH);
            OnPropertyChanged(() => EndMM);
        }

        public void SetStopPrev(uint value)
        {
            EndHH.PrevValue = (Int32)(value / 60);
            EndMM.PrevValue = (Int32)(value % 60);
            OnPropertyChanged(() => Stop);
            OnPropertyChanged(() => EndHH);
            OnPropertyChanged(() => EndMM);
        }
        /// <summary>
        /// End time in minutes after midnight, built and split like Start; 0 is 0:00, which
        /// getString shows as the off label.
        /// </summary>
        public uint Stop
        {
            get
            {
                return (uint)(EndHH.Value * 60 + EndMM.Value);
            }

            set
            {
                EndHH.Value = (Int32)(value / 60);
                EndMM.Value = (Int32)(value % 60);
                OnPropertyChanged(() => Stop);
                OnPropertyChanged(() => EndHH);
                OnPropertyChanged(() => EndMM);
            }
        }

        #endregion Set param
        /// <summary>
        /// Stores the sender's error flag in the slot named by its indexarray_2. If the cast or the
        /// index fails, the exception is swallowed and HasError is recomputed from the unchanged
        /// flags.
        /// </summary>
        private void Item_eHAS_Error(object sender, ElementEventArgs eventArgs)
        {
            try
            {
                IEXTContent tmp = (IEXTContent)sender;
                HASError[tmp.indexarray_2] = ElementEventArgs.GetBoolValueFromEventArg(eventArgs);
            }
            catch (Exception)
            {

            }
            HasError = hasitError();
        }

        private void Item_eHAS_Changed(object sender, ElementEventArgs eventArgs)
        {
            try
            {
                IEXTContent tmp = (IEXTContent)sender;
                HASChanged[tmp.indexarray_2] = ElementEventArgs.GetBoolValueFromEventArg(eventArgs);
            }
            catch (Exception)
            {

            }
            HasChanged = isitchanged();
        }
        public delegate void ContentChangedHandler(object sender, ElementEventArgs eventArgs);
        public event ContentChangedHandler eHAS_Changed;

        public delegate void ContentErrorHandler(object sender, ElementEventArgs eventArgs);
        public event ContentErrorHandler eHAS_Error;

        #region HasChanged + HasError
        private bool _HasChanged;

        /// <summary>
        /// The field is set at once, but the event and the notification are queued on the
        /// dispatcher at ContextIdle priority. The queued callback reads _HasChanged when it runs,
        /// so two quick sets both report the later value. Application.Current must be non-null, or
        /// this setter throws.
        /// </summary>
        public bool HasChanged
        {
            get { return _HasChanged; }
            set
            {
                _HasChanged = value;

                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (eHAS_Changed != null)
                    {
                        eHAS_Changed(this, new ElementEventArgs(_HasChanged));
                    }
                    OnPropertyChanged(() => HasChanged);
                }), System.Windows.Threading.DispatcherPriority.ContextIdle);
            }
        }

        private bool _HasError;
        public bool HasError
        {
            get { return _HasError; }
            set
            {
                _HasError = value;
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (eHAS_Error != null)
                    {
                        eHAS_Error(this, new ElementEventArgs(_HasError));
                    }
                    OnPropertyChanged(() => HasError);
                }), System.Windows.Threading.DispatcherPriority.ContextIdle);
            }
        }
        #endregion HasChanged + HasError
        /// <summary>
        /// GUI String для ЭКО 4
        /// </summary>
        /// <returns></returns>
        internal string getString()
        {
            string StringModes = "";

            // An end of 0:00 gives the off label. Otherwise end 1:05, coefficient 20 and heating
            // 30 give "Период 1:05; Кэ=20%; Прогрев=30мин", with minutes padded to two digits.
            if ( EndHH.Value==0 && EndMM.Value==0)
            {
                StringModes = "Выкл";
            }
            else
            {
                StringModes += string.Format("Период {0}:{1:00}; Кэ={2:#0}%; Прогрев={3}мин",
                EndHH.Value,
                EndMM.Value,
                Teko.Value,
                Heating.Value);
            }
            return StringModes;
        }

        /// <summary>
        /// Returns true at the first set slot; all false, as after FlagClear, gives false.
        /// </summary>
        private bool isitchanged()
        {
            for (int i = 0; i < HASChanged.Length; i++)
            {
                if (HASChanged[i]) { return true; }
            }
            return false;
        }

        private bool hasitError()
        {
            for (int i = 0; i < HASError.Length; i++)
            {
                if (HASError[i]) { return true; }
            }
            return false;
        }

        /// <summary>
        /// Resets both aggregates, each queuing a dispatcher notification, then every slot flag and
        /// the flags on each content.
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
