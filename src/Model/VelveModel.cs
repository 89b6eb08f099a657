/*
 * Holds the sixteen settings of one valve controller as content objects in one array, indexed by
 * the constants below, and exposes each slot through a typed property. OnCreate, run from the
 * constructor, fills the array with defaults, limits and display formatters, and subscribes every
 * slot to two handlers that record per-slot change and error flags in two parallel Boolean arrays.
 * The change handler also ties related limits together (dead zone with long-step zone, regulation
 * period with the step times) and compares the drive address with the other contour's valve. The
 * combined HasChanged and HasError flags are raised on the UI dispatcher and broadcast through the
 * application event pool, and FlagClear resets all of them.
 */
using System;
using Termostat6.Unit;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using UEventPools;
using Termostat.ContentClasess;

namespace Termostat6.Model
{
    public class VelveModel : BaseModel
    {

        #region Constants

        /// <summary>
        /// Slot indices into Contens and into HASError_2 and HASChanged_2; the change handler
        /// switches on content.indexarray_2 against these same values, so each constant must match
        /// the last argument given to that slot's constructor in OnCreate.
        /// </summary>
        protected const int _Vel_ = 0;
        protected const int _KV_Stop_ = 1;
        protected const int _time_regul_ = 2;
        protected const int _time_long_ = 3;
        protected const int _time_short_ = 4;
        protected const int _Tnch_ = 5;
        protected const int _Trr_ = 6;
        protected const int _type_Siz_ = 7;
        protected const int _Kv_Siz_ = 8;
        protected const int _time_Calib_ = 9;
        protected const int _Tmax_hod_ = 10;
        protected const int _type_Kv_ = 11;
        protected const int _KvMax_ = 12;
        protected const int _KvMin_ = 13;
        protected const int _KvAv_ = 14;
        protected const int _SelectedShema_ = 15;

        #endregion

        #region Fields
        
        /// <summary>
        /// One error flag per slot, sized by count; hasitError ORs them into HasError.
        /// </summary>
        public Boolean[] HASError_2;
        /// <summary>
        /// One change flag per slot, sized by count; isitchanged ORs them into HasChanged.
        /// </summary>
        public Boolean[] HASChanged_2;
        public int indexarray = 0;
        #endregion

        public Int64 ID { get; set; }
        /// <summary>
        /// Backing store for every parameter property; the typed properties cast their slot back to
        /// IntContent, FloatContent or BoolContent, so each slot must keep the type OnCreate gave
        /// it.
        /// </summary>
        protected IEXTContent[] Contens;

        Boolean _isitHot;
        public Boolean isitHot
        {
            get { return _isitHot; }
            set
            {
                _isitHot = value;
                OnPropertyChanged(() => isitHot);
            }
        }
        public IntContent SelectShema
        {
            // Slot 15, created in OnCreate as an IntContent with range 0..9.
            get { return  (IntContent)Contens[_SelectedShema_] ; }
            set
            {
                Contens[_SelectedShema_] = value;
                OnPropertyChanged(() => SelectShema);
            }
        }
        #region mezonca function


        /// <summary>
        /// Fills Vel_A with 0 through 247 inclusive (248 items), the same range OnCreate gives the
        /// drive address in slot 0; a new collection replaces any earlier one on each call.
        /// </summary>
        public virtual void CretaeCollections()
        {
            Vel_A = new ObservableCollection<int>();
            for (int j = 0; j <= 247; j++)
            {
                Vel_A.Add(j);
            }
            }
        /// <summary>
        /// Length of both flag arrays and of Contens, and the loop bound in FlagClear; it has to
        /// equal the number of slot constants (0..15 gives 16).
        /// </summary>
        protected int count = 16;
        /// <summary>
        /// OnCreate is virtual and is called here, so an override in a derived class runs before
        /// that class's own constructor body.
        /// </summary>
        public VelveModel()
        {
            OnCreate();
          
        }
        /// <summary>
        /// Resets count and the flag arrays before building the contents, so a repeat call starts
        /// from cleared flags and brand-new content objects.
        /// </summary>
        public virtual void OnCreate()
        {
            count = 16;
            isitHot = true;
            indexarray = 0;
            HASError_2 = new Boolean[count];
            HASChanged_2 = new Boolean[count];



            Contens = new IEXTContent[count];




            // Builds Vel_A before the contents are created.
            CretaeCollections();

            Int32 i;
            i = 0;

            // Slot 0, drive address 0..247; its formatters show 0 as "Выкл" and any other value as
            // the number itself.
            Contens[i] = new IntContent(0, "Адрес привода", 0, 247, i);
            ((IntContent)Contens[i]).OnlyOneStep = true;
            ((IntContent)Contens[i]).FunctionStrGetVal = StrGetValVel1;
            ((IntContent)Contens[i]).FunctionStrGetPreVal = StrGetPreValVel1;
            ((IntContent)Contens[i]).eHAS_Changed += Item_eHAS_Changed;
            ((IntContent)Contens[i]).eHAS_Error += Item_eHAS_Error;


            i++;
            // Slot 1, defaulting to true; the custom formatters map false to "Выкл" and true to
            // "Вкл".
            Contens[i] = new BoolContent(true, "Автоматическое управление", "Выкл", "Вкл", i);
            ((BoolContent)Contens[i]).FunctionStrGetVal = StrGetVal2;
            ((BoolContent)Contens[i]).FunctionStrGetPreVal = StrGetPreVal2;
            ((BoolContent)Contens[i]).eHAS_Changed += Item_eHAS_Changed;
            ((BoolContent)Contens[i]).eHAS_Error += Item_eHAS_Error;

            i++;
            // Slot 2, default 120 within 5..600; when it changes, the handler makes it the upper
            // limit of slot 3.
            Contens[i] = new IntContent(120, "Период регулирования", 5, 600, i);
            ((IntContent)Contens[i]).OnlyOneStep = true;
            ((IntContent)Contens[i]).eHAS_Changed += Item_eHAS_Changed;
            ((IntContent)Contens[i]).eHAS_Error += Item_eHAS_Error;
            i++;
            // Slot 3, default 5 within 1..600; the handler keeps it at or above slot 4 and at or
            // below slot 2.
            Contens[i] = new IntContent(5, "Время длин.шага", 1, 600, i);
            ((IntContent)Contens[i]).OnlyOneStep = true;
            ((IntContent)Contens[i]).eHAS_Changed += Item_eHAS_Changed;
            ((IntContent)Contens[i]).eHAS_Error += Item_eHAS_Error;
            i++;
            // Slot 4, default 2 within 1..600; with the defaults the chain 2 ≤ 5 ≤ 120 already
            // holds.
            Contens[i] = new IntContent(2, "Время короткого шага", 1, 600, i);
            ((IntContent)Contens[i]).OnlyOneStep = true;
            ((IntContent)Contens[i]).eHAS_Changed += Item_eHAS_Changed;
            ((IntContent)Contens[i]).eHAS_Error += Item_eHAS_Error;
            i++;


            // Slot 5, default 0.1 within 0.1..30, shown with at most one decimal; its value
            // becomes the lower limit of slot 6 when it changes.
            Contens[i] = new FloatContent(0.1f, "Зона нечувствительности (Тнч)", 0.1f, 30, "{0:#0.#}", i);
            ((FloatContent)Contens[i]).OnlyOneStep = true;
            ((FloatContent)Contens[i]).eHAS_Changed += Item_eHAS_Changed;
            ((FloatContent)Contens[i]).eHAS_Error += Item_eHAS_Error;
            i++;
         
            // Slot 6, default 15 within 1..30, shown as a whole number; its value becomes the
            // upper limit of slot 5, so with the defaults slot 5 may go up to 15.
            Contens[i] = new FloatContent(15.0f, "Зона длинного шага (Тдш)", 1.0f, 30, "{0:#0}", i);
            ((FloatContent)Contens[i]).OnlyOneStep = true;

            ((FloatContent)Contens[i]).eHAS_Changed += Item_eHAS_Changed;
            ((FloatContent)Contens[i]).eHAS_Error += Item_eHAS_Error;
            i++;
            // Slot 7 has no custom formatters, unlike slots 1, 8 and 11.
            Contens[i] = new BoolContent(false, "Межсезонный режим", "Выкл", "Вкл", i);
            ((BoolContent)Contens[i]).eHAS_Changed += Item_eHAS_Changed;
            ((BoolContent)Contens[i]).eHAS_Error += Item_eHAS_Error;
            i++;
            // Slot 8; its formatters StrGetVal3 and StrGetPreVal3 show false as "ЗАКР" and true as
            // "ОТКР".
            Contens[i] = new BoolContent(false, "Положение клапана в межсезон", "ЗАКР", "ОТКР", i);
            ((BoolContent)Contens[i]).FunctionStrGetVal = StrGetVal3;
            ((BoolContent)Contens[i]).FunctionStrGetPreVal = StrGetPreVal3;
            ((BoolContent)Contens[i]).eHAS_Changed += Item_eHAS_Changed;
            ((BoolContent)Contens[i]).eHAS_Error += Item_eHAS_Error;
            i++;
            // Slot 9, range 0..99.
            Contens[i] = new IntContent(0, "Период калибровки", 0, 99, i);
            ((IntContent)Contens[i]).OnlyOneStep = true;
            ((IntContent)Contens[i]).eHAS_Changed += Item_eHAS_Changed;
            ((IntContent)Contens[i]).eHAS_Error += Item_eHAS_Error;
            // From here the index is taken from the constants rather than incremented; i is 9 at
            // this point, so this gives the same slot 10 that i++ would.
            i = _Tmax_hod_;
            // Slot 10, range 0..999; when it changes to 0 the handler forces slot 11 back to
            // false.
            Contens[i] = new IntContent(0, "Время хода клапана", 0, 999, i);
            ((IntContent)Contens[i]).OnlyOneStep = true;
            ((IntContent)Contens[i]).eHAS_Changed += Item_eHAS_Changed;
            ((IntContent)Contens[i]).eHAS_Error += Item_eHAS_Error;
            i = _type_Kv_;
            // Slot 11; false is shown as "Расчёт" and true as "Датчик".
            Contens[i] = new BoolContent(false, "Контроль Kv клапана", "Расчёт", "Датчик", i);
            ((BoolContent)Contens[i]).FunctionStrGetVal = StrGetVal4;
            ((BoolContent)Contens[i]).FunctionStrGetPreVal = StrGetPreVal4;
            ((BoolContent)Contens[i]).eHAS_Changed += Item_eHAS_Changed;
            ((BoolContent)Contens[i]).eHAS_Error += Item_eHAS_Error;

            i = _KvMax_;
            // Slots 12 to 14 share the range 0..100 and whole-number display, with defaults 100, 0
            // and 50.
            Contens[i] = new FloatContent(100f, "Kv max", 0, 100, "{0:#0}", i);
            ((FloatContent)Contens[i]).OnlyOneStep = true;
            ((FloatContent)Contens[i]).eHAS_Changed += Item_eHAS_Changed;
            ((FloatContent)Contens[i]).eHAS_Error += Item_eHAS_Error;

            i = _KvMin_;
            Contens[i] = new FloatContent(0, "Kv min", 0, 100, "{0:#0}", i);
            ((FloatContent)Contens[i]).OnlyOneStep = true;
            ((FloatContent)Contens[i]).eHAS_Changed += Item_eHAS_Changed;
            ((FloatContent)Contens[i]).eHAS_Error += Item_eHAS_Error;

             i = _KvAv_;
            Contens[i] = new FloatContent(50f, "Kv Аварийное", 0, 100, "{0:#0}", i);
            ((FloatContent)Contens[i]).OnlyOneStep = true;
            ((FloatContent)Contens[i]).eHAS_Changed += Item_eHAS_Changed;
            ((FloatContent)Contens[i]).eHAS_Error += Item_eHAS_Error;
            i = _SelectedShema_;
            // Slot 15, the last slot, range 0..9; SelectShema exposes it.
            Contens[i] = new IntContent(0, "схема", 0, 9,i);
            ((IntContent)Contens[i]).OnlyOneStep = true;
            ((IntContent)Contens[i]).eHAS_Changed += Item_eHAS_Changed;
            ((IntContent)Contens[i]).eHAS_Error += Item_eHAS_Error;
        }

        /// <summary>
        /// Formats the pending value of slot 0 the same way StrGetValVel1 formats the current one:
        /// 0 gives "Выкл", 12 gives "12".
        /// </summary>
        private string StrGetPreValVel1()
        {
            var x= ((IntContent)Contens[_Vel_]).GetPreValue();
            if (x == 0)
            {
                return "Выкл";
            }
            return x.ToString();
        }

        private string StrGetValVel1()
        {
            var x = ((IntContent)Contens[_Vel_]).GetValue();
            if (x == 0)
            {
                return "Выкл";
            }
            return x.ToString();
        }
        /// <summary>
        /// Pending value of slot 1 as text: false gives "Выкл", true gives "Вкл".
        /// </summary>
        private String StrGetPreVal2()
        {
            if (((BoolContent)Contens[_KV_Stop_]).GetPreValue() == false)
            {
                return "Выкл";
            }
            else
            {
                return "Вкл";
            }
        }

        /// <summary>
        /// Current value of slot 1 as text, with the same mapping as StrGetPreVal2.
        /// </summary>
        private String StrGetVal2()
        {
            if (((BoolContent)Contens[_KV_Stop_]).GetValue() == false)
            {
                return "Выкл";
            }
            else
            {
                return "Вкл";
            }
        }

        /// <summary>
        /// Pending value of slot 8 as text: false gives "ЗАКР", true gives "ОТКР".
        /// </summary>
        public string StrGetPreVal3()
        {
            if (((BoolContent)Contens[_Kv_Siz_]).GetPreValue() == false)
            {
                return "ЗАКР";
            }
            else
            {
                return "ОТКР";
            }
        }

        public string StrGetVal3()
        {
            if (((BoolContent)Contens[_Kv_Siz_]).GetValue() == false)
            {
                return "ЗАКР";
            }
            else
            {
                return "ОТКР";
            }
        }
        /// <summary>
        /// Pending value of slot 11 as text: false gives "Расчёт", true gives "Датчик".
        /// </summary>
        public string StrGetPreVal4()
        {
            if (((BoolContent)Contens[_type_Kv_]).GetPreValue() == false)
            {
                return "Расчёт";
            }
            else
            {
                return "Датчик";
            }
        }

        public string StrGetVal4()
        {
            if (((BoolContent)Contens[_type_Kv_]).GetValue() == false)
            {
                return "Расчёт";
            }
            else
            {
                return "Датчик";
            }
        }
        #endregion
        #region collection

      /// <summary>
      /// Choice list 0..247 for the drive address, filled by CretaeCollections.
      /// </summary>
      public ObservableCollection<int> Vel_A { get; set; }
    
        
        #endregion
         
        #region ContentsGetterSetter
     
        #region Errors

        /// <summary>
        /// Stores the error flag that the event carries under the sender's slot index, then
        /// recomputes HasError from all slots. A sender that is not IEXTContent, or whose index
        /// falls outside the array, lands in the empty catch and changes nothing.
        /// </summary>
        protected virtual void Item_eHAS_Error(object sender, ElementEventArgs eventArgs)
        {
            try
            {
                IEXTContent content = (IEXTContent)sender;
                this.HASError_2[content.indexarray_2] = ElementEventArgs.GetBoolValueFromEventArg(eventArgs);
                this.HasError = hasitError();


            }
            catch (Exception)
            {
             
            }


        }

        /// <summary>
        /// Returns true as soon as any slot is flagged. For example, flags set only at index 6 give
        /// true, and all false gives false.
        /// </summary>
        protected Boolean hasitError()
        {
            for (int i = 0; i < HASError_2.Length; i++)
            {
                if (HASError_2[i])
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
        #region change
        /// <summary>
        /// Index into App.Сontours of the contour whose valve address is compared with this one: 0
        /// when ID equals the literal below, 1 for any other ID.
        /// </summary>
        int getothernum()
        {
             if (ID == 2695938769)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
        /// <summary>
        /// Records the sender's change flag, then adjusts the limits of the related parameters. The
        /// order short ≤ long ≤ regulation period is kept by three cases, and the dead zone ≤
        /// long-step zone pair by two. HasChanged is recomputed after the switch on every event
        /// that reaches it.
        /// </summary>
        protected virtual void Item_eHAS_Changed(Object sender, ElementEventArgs eventArgs)
        {

            try
            {
                IEXTContent content = (IEXTContent)sender;
                this.HASChanged_2[content.indexarray_2] = ElementEventArgs.GetBoolValueFromEventArg(eventArgs);
                    switch (content.indexarray_2)
                    {
                        // Slot 6 changed: its value becomes Tnch's maximum. If Trr becomes 10,
                        // Tnch may no longer exceed 10, and Validate is then called on Tnch.
                        case _Trr_:
                            Tnch.Max = ((FloatContent)content).Value;
                            Tnch.Validate();
                            break;
                        // Slot 5 changed: its value becomes Trr's minimum, the mirror of the case
                        // above.
                        case _Tnch_:
                            Trr.Min = ((FloatContent)content).Value;
                            Trr.Validate();
                            break;

                        // The regulation period caps the long step. With the defaults (120)
                        // time_long may go up to 120.
                        case _time_regul_:
                            time_long.Max = ((IntContent)content).Value;
                            time_long.Validate();
                            break;
                        // A valve travel time of 0 switches Kv control back to false ("Расчёт").
                        case _Tmax_hod_:
                            if (((IntContent)content).Value == 0)
                                {

                                    type_Kv.Value = false;
                                }
                            break;
                        // The long step is both the floor of the regulation period and the ceiling
                        // of the short step. With long = 5, time_regul must be at least 5 and
                        // time_short at most 5.
                        case _time_long_:
                        time_regul.Min = ((IntContent)content).Value;
                        time_short.Max = ((IntContent)content).Value;
                        time_regul.Validate();
                        time_short.Validate();
                        break;
                        // The short step becomes the floor of the long step.
                        case _time_short_:
                            time_long.Min = ((IntContent)content).Value;
                            time_long.Validate();
                            break;

                        // A nonzero address equal to the other contour's drive address marks this
                        // slot as in error. An address of 0 ("Выкл") is never compared.
                        case _Vel_:
                        if (((IntContent)content).Value != 0 && ((IntContent)content).Value == App.Сontours[getothernum() ].velveModel.Vel.Value)
                        {
                            ((IntContent)content).HasError = true;
                            this.HASError_2[_Vel_] = true;
                        }


                        break;

                }

                            HasChanged = isitchanged();
                
            }
            catch (Exception)
            {
                

            }
        }

        /// <summary>
        /// Returns true if any slot's change flag is set, false when none is.
        /// </summary>
        protected Boolean isitchanged()
        {
            for (int i = 0; i < HASChanged_2.Length; i++)
            {
                if (HASChanged_2[i])
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
        #endregion
        #region Parametrs

        
        #region IntParam
        /// <summary>
        /// Like every parameter property below, the setter replaces the slot and raises
        /// PropertyChanged; it does not attach the change and error handlers that OnCreate attached
        /// to the original object.
        /// </summary>
        public IntContent Vel
        {
            get { return (IntContent)Contens[_Vel_] ; }
            set
            {
                Contens[_Vel_] = value;
                OnPropertyChanged(() => Vel);
            }
        }
        
        #endregion
        #region Bool
        
        public BoolContent KV_Stop

        {
            get { return (BoolContent)Contens[_KV_Stop_] ; }
            set
            {
                Contens[_KV_Stop_] = value;
                OnPropertyChanged(() => KV_Stop);
            }
        }
      
        #endregion
        #region Bool
        public IntContent time_regul
        {
            get { return (IntContent)Contens[_time_regul_]; }
            set
            {
                Contens[_time_regul_] = value;
                OnPropertyChanged(() => time_regul);
            }
        }
       
        #endregion
        #region Bool
        public IntContent time_long
        {
            get { return (IntContent)Contens[_time_long_]; }
            set
            {
                Contens[_time_long_] = value;
                OnPropertyChanged(() => time_long);
            }
        }
      
        #endregion
        #region Bool
        public IntContent time_short

        {
            get { return (IntContent)Contens[_time_short_]; }
            set
            {
                Contens[_time_short_] = value;
                OnPropertyChanged(() => time_short);
            }
        }
       
        #endregion
        #region Bool
        public FloatContent Tnch
        {
            get { return (FloatContent)Contens[_Tnch_]; }
            set
            {
                Contens[_Tnch_] = value;
                OnPropertyChanged(() => Tnch);
            }
        }
       
        #endregion
        #region Bool
        public FloatContent Trr
        {
            get { return (FloatContent)Contens[_Trr_]; }
            set
            {
                Contens[_Trr_] = value;
                OnPropertyChanged(() => Trr);
            }
        }
       
        #endregion
        #region Bool
       
        public BoolContent type_Siz

        {
            get { return (BoolContent)Contens[_type_Siz_]; }
            set
            {
                Contens[_type_Siz_] = value;
                OnPropertyChanged(() => type_Siz);
            }
        }
       
        #endregion

        #region Bool
        public BoolContent Kv_Siz
         

        {
            get { return (BoolContent)Contens[_Kv_Siz_]; }
            set
            {
                Contens[_Kv_Siz_] = value;
                OnPropertyChanged(() => Kv_Siz);
            }
        }
        
        #endregion

        #region IntParam
        public IntContent time_Calib
        {
            get { return (IntContent)Contens[_time_Calib_] ; }
            set
            {
                Contens[_time_Calib_] = value;
                OnPropertyChanged(() => time_Calib);
            }
        }
        #endregion

        #region IntParam
        public IntContent Tmax_hod
        {
            get { return (IntContent)Contens[_Tmax_hod_]  ; }
            set
            {
                Contens[_Tmax_hod_] = value;
                OnPropertyChanged(() => Tmax_hod);
            }
        }
        #endregion

        #region Bool
        public BoolContent type_Kv


        {
            get { return (BoolContent)Contens[_type_Kv_]; }
            set
            {
                Contens[_type_Kv_] = value;
                OnPropertyChanged(() => type_Kv);
            }
        }
        #endregion

        #region KVMAX

        public FloatContent KvMax
        {
            get { return (FloatContent)Contens[_KvMax_]; }
            set
            {
                Contens[_KvMax_] = value;
                OnPropertyChanged(() => KvMax);
            }
        }

        #endregion

        #region KVMIN

           
        public FloatContent KvMin
        {
            get { return (FloatContent)Contens[_KvMin_]; }
            set
            {
                Contens[_KvMin_] = value;
                OnPropertyChanged(() => KvMin);
            }
        }
        #endregion

        #region KVAv
        public FloatContent KvAv
        {
            get { return (FloatContent)Contens[_KvAv_] ; }
            set
            {
                Contens[_KvAv_] = value;
                OnPropertyChanged(() => KvAv);
            }
        }
        #endregion
        #endregion
        #region Bools
        protected Boolean _HasChanged;
        /// <summary>
        /// Set from the change handler and from FlagClear.
        /// </summary>
        public Boolean HasChanged
        {
            get
            {
                return _HasChanged;
            }
            set
            {
                _HasChanged = value;


                // Dispatcher.Invoke runs synchronously on the UI thread, so the property
                // notification and the pool event carrying this model's ID and the new flag have
                // both happened before the setter returns.
                App.Current.Dispatcher.Invoke(delegate
                {
                    OnPropertyChanged(() => HasChanged);
                    App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.HasChanged.ToString(), new ElementEventArgs(new ActivateParam(this.ID, this._HasChanged)));
                });
            }

          
        }
        protected Boolean _HasError;
        /// <summary>
        /// Set from the error handler and from FlagClear.
        /// </summary>
        public Boolean HasError
        {
            get
            {
                return _HasError;
            }
            set
            {
                _HasError = value;
                // BeginInvoke at ContextIdle queues the notification without waiting. The lambda
                // reads _HasError when it runs, so two quick sets both broadcast the later value.
                App.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    OnPropertyChanged(() => HasError);
                    App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.HasError.ToString(), new ElementEventArgs(new ActivateParam(this.ID, this._HasError)));
                }), DispatcherPriority.ContextIdle, null);

            }


        }
        #endregion
        /// <summary>
        /// Clears both combined flags first, which fires their notifications and pool events. It
        /// then resets every slot's own flags and each content object's HasChanged and HasError. It
        /// relies on count matching the length of Contens and of both arrays.
        /// </summary>
        internal void FlagClear()
        {
            this.HasChanged = false;
            this.HasError = false;
            for (int i = 0; i < count; i++)
            {

                this.HASError_2[i] = false;
                this.HASChanged_2[i] = false;
                Contens[i].HasChanged = false;
                Contens[i].HasError = false;
            }


        }
    }
}
