/*
 * Keeps the eight editable settings of one relay channel in an array of content objects, each with
 * a display name, default and allowed range, and folds their per-item changed and error flags into
 * model-wide HasChanged and HasError flags that are also broadcast through App.Eventpool. The
 * constructor picks an ID from the relay number and calls CreateBASE, which builds the contents,
 * attaches the two item handlers to each, and sets up boolean radio arrays for the discrete and
 * analog input choices. Radio setters and the Setdins/SetAis methods clear every other flag, write
 * the chosen index into the content, and then run DIError or AIError. Item_eHAS_Changed also links
 * settings: Ppor and Pmax bound each other, and relay mode 3 changes Trelay. Subscribe,
 * Unsubscribe and Dispose attach or detach the item handlers.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Termostat.Common;
using Termostat.ContentClasess;
using Termostat6.Unit;

namespace Termostat6.Model
{
    public class RelayModel : BaseModel
    {
        #region  ErrorArray

        /// <summary>
        /// Per-slot error flags, indexed by each content's indexarray_2; hasitError ORs them into
        /// HasError.
        /// </summary>
        public bool[] HASError_2;
        /// <summary>
        /// Per-slot changed flags, indexed like HASError_2; isitchanged ORs them into HasChanged.
        /// </summary>
        public bool[] HASChanged_2;
        public int indexarray;
        #endregion

        /// <summary>
        /// Slots are addressed by the index constants below, and the typed properties cast the
        /// slot, so each slot must hold the type its property expects (IntContent or FloatContent).
        /// </summary>
        protected IEXTContent[] Contens;
        /// <summary>
        /// Sizes Contens and both flag arrays, and bounds the FlagClear loop, so it must stay above
        /// the highest index constant (7).
        /// </summary>
        protected int count = 8; // кол-во элементов в массиве 
        #region
        /// <summary>
        /// Each constant is also passed to its content's constructor as that content's index, which
        /// the handlers read back as indexarray_2 to find the flag slot.
        /// </summary>
        protected const int _type_Relay_ = 0;
        protected const int _Trelay_ = 1;
        protected const int _Toff_ = 2;
        protected const int _din_ = 3;
        protected const int _Ppor_ = 4;
        protected const int _Pmax_ = 5;
        protected const int _Ais_ = 6;
        protected const int _type_reset_ = 7;
        #endregion
        /// <summary>
        /// Raised from the HasChanged setter through the dispatcher, not on the caller's stack.
        /// </summary>
        public event ContentChangedHandler eHAS_Changed;

        public delegate void ContentChangedHandler(object sender, UEventPools.ElementEventArgs eventArgs);

        /// <summary>
        /// Raised synchronously by HasError, and only when its value actually changes.
        /// </summary>
        public event ContentErrorHandler eHAS_Error;
        public delegate void ContentErrorHandler(object sender, UEventPools.ElementEventArgs eventArgs);
        /// <summary>
        /// Num 1 gives ID 10531011 and Num 2 gives ID 10531012; any other number leaves ID at 0.
        /// Num is set before CreateBASE because CreateBASE reads it to choose the default discrete
        /// input.
        /// </summary>
        public RelayModel(int _num)
        {
            Num = _num;
            switch (Num)
            {
                case 1:
                    {
                        ID = 10531011;

                    }
                    break;
                case 2:
                    {
                        ID = 10531012;
                    }
                    break;
            }

            CreateBASE();
        }
        public int Num { get; set; }

        /// <summary>
        /// The setter swaps the slot object; handlers are tied to the object, and Subscribe
        /// attaches them to whatever objects the slots hold when it runs.
        /// </summary>
        public IntContent type_Relay
        {
            get { return (IntContent)Contens[_type_Relay_]; }
            set
            {
                Contens[_type_Relay_] = value;
                OnPropertyChanged(() => type_Relay);
            }
        }

        public IntContent Trelay
        {
            get { return (IntContent)Contens[_Trelay_]; }
            set
            {
                Contens[_Trelay_] = value;
                OnPropertyChanged(() => Trelay);
            }
        }
        public IntContent Toff
        {
            get { return (IntContent)Contens[_Toff_]; }
            set
            {
                Contens[_Toff_] = value;
                OnPropertyChanged(() => Toff);
            }
        }

        #region din
        // Дискретный вход
        public IntContent din
        {
            get { return (IntContent)Contens[_din_]; }
            set
            {
                Contens[_din_] = value;
                OnPropertyChanged(() => din);
            }
        }
        //Перевод врменного значения в слово вместе со значем
        public string StrGetPreVal1()
        {
            // Turns the pending din value 0..3 into its label; any other value yields an empty
            // string. CreateBASE registers it as the din content's FunctionStrGetPreVal.
            switch (din.GetPreValue())
            {
                case 0:
                    {
                        return "Нет";
                    }
                case 1:
                    {
                        return "DI1";
                    }
                case 2:
                    {
                        return "DI2";
                    }
                case 3:
                    {
                        return "DI1иDI2";
                    }
            }
            return "";
        }
        //Перевод установленного значения в слово вместе со значем
        public string StrGetVal1()
        {
            // Same mapping as StrGetPreVal1 but for the applied value; registered as
            // FunctionStrGetVal.
            switch (din.GetValue())
            {
                case 0:
                    {
                        return "Нет";
                    }
                case 1:
                    {
                        return "DI1";
                    }
                case 2:
                    {
                        return "DI2";
                    }
                case 3:
                    {
                        return "DI1иDI2";
                    }
            }
            return "";
        }
        // Выдыление по значению радиокнопок
        bool[] dins;
        /// <summary>
        /// Clears every flag except num and leaves dins[num] as it is; unlike setfalse3 it runs no
        /// error check, so callers call DIError themselves. A num outside 0..3 clears all four.
        /// </summary>
        void setfalse2(int num)
        {
            for (int i = 0; i < 4; i++)
            {
                if (i != num)
                {
                    dins[i] = false;
                }
            }

        }
        /// <summary>
        /// Setting true writes 0 into din and clears the other three; setting false only clears
        /// this flag, which can leave no choice set, and DIError then marks din as an error.
        /// </summary>
        public bool din0
        {
            get
            {
                return dins[0];
            }
            set
            {
                dins[0] = value;
                if (dins[0])
                {
                    din.Value = 0;
                    setfalse2(0);
                }
                DIError();
                OnPropertyChanged(() => din0);
            }
        }

        /// <summary>
        /// Enable mask for the din choices, read by DIError at the same index as dins; a selected
        /// choice whose entry is false counts as an error. CreateBASE fills five entries, of which
        /// DIError reads the first four.
        /// </summary>
        ObservableCollection<bool> _diEnabled;
        public ObservableCollection<bool> diEnabled
        {
            get
            {
                return _diEnabled;
            }
            set
            {
                _diEnabled = value;
                OnPropertyChanged(() => diEnabled);
            }
        }
        /// <summary>
        /// Enable mask for the Ai choices, read by AIError at the same index as Ais; CreateBASE
        /// fills four entries, of which AIError reads the first three.
        /// </summary>
        ObservableCollection<bool> _AiEnabled;
        public ObservableCollection<bool> AiEnabled
        {
            get
            {
                return _AiEnabled;
            }
            set
            {
                _AiEnabled = value;
                OnPropertyChanged(() => AiEnabled);
            }
        }
        /// <summary>
        /// Same pattern as din0 for choice 1 (DI1).
        /// </summary>
        public bool din1
        {
            get
            {
                return dins[1];
            }
            set
            {
                dins[1] = value;
                if (dins[1])
                {
                    din.Value = 1;
                    setfalse2(1);
                }
                DIError();
                OnPropertyChanged(() => din1);
            }
        }
        /// <summary>
        /// Same pattern as din0 for choice 2 (DI2).
        /// </summary>
        public bool din2
        {
            get
            {
                return dins[2];
            }
            set
            {
                dins[2] = value;
                if (dins[2])
                {
                    din.Value = 2;
                    setfalse2(2);
                }
                DIError();
                OnPropertyChanged(() => din2);
            }
        }
        /// <summary>
        /// Same pattern as din0 for choice 3 (DI1 and DI2 together).
        /// </summary>
        public bool din3
        {
            get
            {
                return dins[3];
            }
            set
            {
                dins[3] = value;
                if (dins[3])
                {
                    din.Value = 3;
                    setfalse2(3);
                }
                DIError();
                OnPropertyChanged(() => din3);
            }
        }
        /// <summary>
        /// Re-notifies all four radio properties so a bound view rereads them after the dins array
        /// was changed directly.
        /// </summary>
        public void OnUpdatedin()
        {
            OnPropertyChanged(() => din0);
            OnPropertyChanged(() => din1);
            OnPropertyChanged(() => din2);
            OnPropertyChanged(() => din3);
        }
        /// <summary>
        /// Clears the others, sets num, writes it into din through SetValue_n, checks errors, then
        /// notifies the view. Example: Setdins(3) leaves dins {F,F,F,T}, din gets 3, and DIError
        /// clears the error because one flag is set and diEnabled[3] is true. A num outside 0..3
        /// throws at dins[num].
        /// </summary>
        public void Setdins(int num)
        {

            setfalse2(num);
            dins[num] = true;
            din.SetValue_n(num);
            DIError();
            OnUpdatedin();
        }
        /// <summary>
        /// Same steps as Setdins, but the value goes straight into din.Value instead of through
        /// SetValue_n.
        /// </summary>
        public void Setdins_1(int num)
        {
            setfalse2(num);
            dins[num] = true;
            din.Value = num;
            DIError();
            OnUpdatedin();
        }
        #endregion
        #region  Ai
        public IntContent Ai
        {
            get { return (IntContent)Contens[_Ais_]; }
            set
            {
                Contens[_Ais_] = value;
                OnPropertyChanged(() => Ai);
            }
        }
        //Перевод врменного значения в слово вместе со значем
        public string StrGetPreVal3()
        {
            // Turns the pending Ai value 0..2 into its label; any other value yields an empty
            // string.
            switch (Ai.GetPreValue())
            {
                case 0:
                    {
                        return "Нет";
                    }
                case 1:
                    {
                        return "AI1";
                    }
                case 2:
                    {
                        return "AI2";
                    }
            }
            return "";
        }

        /// <summary>
        /// Clears every Ais flag except num and then runs AIError on the array as it stands at that
        /// moment, so the check sees Ais[num] only if the caller set it before calling.
        /// </summary>
        private void setfalse3(int num)
        {
            for (int i = 0; i < 3; i++)
            {
                if (i != num)
                {
                    Ais[i] = false;
                }
            }
            AIError();
        }

        /// <summary>
        /// Ais[0] is written before setfalse3 so AIError sees it; setting false skips setfalse3, so
        /// no error check runs on that path.
        /// </summary>
        public bool Ais0
        {
            get
            {
                return Ais[0];
            }
            set
            {
                Ais[0] = value;
                if (Ais[0])
                {
                    Ai.Value = 0;
                    setfalse3(0);
                }
                OnPropertyChanged(() => Ais0);
            }
        }
        /// <summary>
        /// Same pattern as Ais0 for choice 1 (AI1).
        /// </summary>
        public bool Ais1
        {
            get
            {
                return Ais[1];
            }
            set
            {
                Ais[1] = value;
                if (Ais[1])
                {
                    Ai.Value = 1;
                    setfalse3(1);
                }
                OnPropertyChanged(() => Ais1);

            }
        }
        /// <summary>
        /// Same pattern as Ais0 for choice 2 (AI2).
        /// </summary>
        public bool Ais2
        {
            get
            {
                return Ais[2];
            }
            set
            {
                Ais[2] = value;
                if (Ais[2])
                {
                    Ai.Value = 2;
                    setfalse3(2);
                }
                OnPropertyChanged(() => Ais2);
            }
        }
        /// <summary>
        /// Re-notifies the three Ai radio properties after the Ais array was changed directly.
        /// </summary>
        public void OnUpdateAi()
        {
            OnPropertyChanged(() => Ais0);
            OnPropertyChanged(() => Ais1);
            OnPropertyChanged(() => Ais2);
        }
        /// <summary>
        /// Turns the applied Ai value 0..2 into its label; any other value yields an empty string.
        /// </summary>
        public string StrGetVal3()
        {
            switch (Ai.GetValue())
            {
                case 0:
                    {
                        return "Нет";
                    }
                case 1:
                    {
                        return "AI1";
                    }
                case 2:
                    {
                        return "AI2";
                    }
            }
            return "";
        }

        /// <summary>
        /// Radio flags for the three Ai choices; the array index equals the Ai value.
        /// </summary>
        private bool[] Ais;
        /// <summary>
        /// setfalse3 runs AIError before Ais[num] is set, so the error state reflects the array
        /// from before num was marked; the value goes through SetValue_n.
        /// </summary>
        public void SetAis(int num)
        {
            setfalse3(num);
            Ais[num] = true;
            Ai.SetValue_n(num);
            OnUpdateAi();
        }
        /// <summary>
        /// Same as SetAis but writes Ai.Value directly.
        /// </summary>
        public void SetAis_1(int num)
        {
            setfalse3(num);
            Ais[num] = true;
            Ai.Value = num;
            OnUpdateAi();
        }
        #endregion
        #region Ppor,Pmax,type_reset
        /// <summary>
        /// Ppor and Pmax limit each other: a change to one sets the other's Min or Max in
        /// Item_eHAS_Changed, and setMinMax does both at once.
        /// </summary>
        public FloatContent Ppor
        {
            get { return (FloatContent)Contens[_Ppor_]; }
            set
            {
                Contens[_Ppor_] = value;
                OnPropertyChanged(() => Ppor);
            }
        }
        public FloatContent Pmax
        {
            get { return (FloatContent)Contens[_Pmax_]; }
            set
            {
                Contens[_Pmax_] = value;
                OnPropertyChanged(() => Pmax);
            }
        }
        // type_reset       
        public IntContent type_reset
        {
            get { return (IntContent)Contens[_type_reset_]; }
            set
            {
                Contens[_type_reset_] = value;
                OnPropertyChanged(() => type_reset);
            }
        }

        /// <summary>
        /// Turns the applied type_reset value 0..3 into its label; any other value yields an empty
        /// string.
        /// </summary>
        public string StrGetVal4()
        {
            switch (type_reset.GetValue())
            {
                case 0:
                    {
                        return "Авто";
                    }
                case 1:
                    {
                        return "Ручной";
                    }
                case 2:
                    {
                        return "Ручной по AI";
                    }
                case 3:
                    {
                        return "Ручной по DI";
                    }
            }
            return "";
        }

        /// <summary>
        /// Same mapping as StrGetVal4 for the pending value.
        /// </summary>
        public string StrGetPreVal4()
        {
            switch (type_reset.GetPreValue())
            {
                case 0:
                    {
                        return "Авто";
                    }
                case 1:
                    {
                        return "Ручной";
                    }
                case 2:
                    {
                        return "Ручной по AI";
                    }
                case 3:
                    {
                        return "Ручной по DI";
                    }
            }
            return "";
        }
        #endregion

        /// <summary>
        /// Создание внутренних объектов
        /// </summary>
        public void CreateBASE()
        {
            // Arrays are built first because every content's events feed into the flag arrays.
            // Defaults and ranges: mode 0 in 0..3, pause 5 in 1..30, Toff 0 in 0..10, din 1 or 2
            // in 0..3, Ppor 1.0 and Pmax 16.0 in 0..16.31546 shown with one or two decimals, Ai 0
            // in 0..2, reset 0 in 0..3. Calling this again replaces every object, and handlers
            // stay on the old objects.
            indexarray = 0;
            HASError_2 = new bool[count];
            HASChanged_2 = new bool[count];

            Contens = new IEXTContent[count];

            //Режим реле
            //Допустимый диапазон
            //0-Off -> Выкл 
            //1-Low -> Нагрев
            //2-Hi -> Охлаждение
            //3-LowHi -> Нагрев и Охлаждение
            Contens[_type_Relay_] = new IntContent(0, "Режим ", 0, 3, _type_Relay_);
            ((IntContent)Contens[_type_Relay_]).OnlyOneStep = true;
                                                
            ((IntContent)Contens[_type_Relay_]).eHAS_Changed += Item_eHAS_Changed;
            ((IntContent)Contens[_type_Relay_]).eHAS_Error += Item_eHAS_Error;

            // Default 5 is also the value Item_eHAS_Changed restores when the mode leaves 3.
            Contens[_Trelay_] = new IntContent(5, "Пауза реле", 1, 30, _Trelay_);
            ((IntContent)Contens[_Trelay_]).OnlyOneStep = true;

            ((IntContent)Contens[_Trelay_]).eHAS_Changed += Item_eHAS_Changed;
            ((IntContent)Contens[_Trelay_]).eHAS_Error += Item_eHAS_Error;
            // Минимальная температура функционирования регулятора
            Contens[_Toff_] = new IntContent(0, "Тнв откл", 0, 10, _Toff_);
            ((IntContent)Contens[_Toff_]).OnlyOneStep = true;
            ((IntContent)Contens[_Toff_]).eHAS_Changed += Item_eHAS_Changed;
            ((IntContent)Contens[_Toff_]).eHAS_Error += Item_eHAS_Error;

            // Дискретный вход:
            // выключен(0), DI1(1), DI2(2), DI1&DI2(3));
            if (Num == 2)
            {
                // Relay 2 defaults to DI2 and any other relay to DI1, matching the dins flag set
                // at the end of this method.
                Contens[_din_] = new IntContent(2, "Вход", 0, 3, _din_);
            }
            else
            {
                Contens[_din_] = new IntContent(1, "Вход", 0, 3, _din_);
            }
            ((IntContent)Contens[_din_]).OnlyOneStep = true;
            ((IntContent)Contens[_din_]).FunctionStrGetVal = StrGetVal1;
            ((IntContent)Contens[_din_]).FunctionStrGetPreVal = StrGetPreVal1;
            ((IntContent)Contens[_din_]).eHAS_Changed += Item_eHAS_Changed;
            ((IntContent)Contens[_din_]).eHAS_Error += Item_eHAS_Error;

            //Давление включения
            Contens[_Ppor_] = new FloatContent(1.0f, "Рпорог (Минимальное значение давления)", 0.0f, 16.31546f, "{0:0.0#}", _Ppor_);
            ((FloatContent)Contens[_Ppor_]).OnlyOneStep = true;
            ((FloatContent)Contens[_Ppor_]).eHAS_Changed += Item_eHAS_Changed;
            ((FloatContent)Contens[_Ppor_]).eHAS_Error += Item_eHAS_Error;
            //Давление отключения
            Contens[_Pmax_] = new FloatContent(16.0f, "Рверх (Верхнее значение давление)", 0.0f, 16.31546f, "{0:0.0#}", _Pmax_);
            ((FloatContent)Contens[_Pmax_]).OnlyOneStep = true;
            ((FloatContent)Contens[_Pmax_]).eHAS_Changed += Item_eHAS_Changed;
            ((FloatContent)Contens[_Pmax_]).eHAS_Error += Item_eHAS_Error;
            // 0 нет 
            // 1 AI1 
            // 2 AI2
            Contens[_Ais_] = new IntContent(0, "Вход", 0, 2, _Ais_);
            ((IntContent)Contens[_Ais_]).OnlyOneStep = true;
            ((IntContent)Contens[_Ais_]).FunctionStrGetVal = StrGetVal3;
            ((IntContent)Contens[_Ais_]).FunctionStrGetPreVal = StrGetPreVal3;
            ((IntContent)Contens[_Ais_]).eHAS_Changed += Item_eHAS_Changed;
            ((IntContent)Contens[_Ais_]).eHAS_Error += Item_eHAS_Error;

            // Restart mode, using StrGetVal4 and StrGetPreVal4 for its labels.
            Contens[_type_reset_] = new IntContent(0, "Перезапуск", 0, 3, _type_reset_);
            ((IntContent)Contens[_type_reset_]).OnlyOneStep = true;
            ((IntContent)Contens[_type_reset_]).FunctionStrGetVal = StrGetVal4;
            ((IntContent)Contens[_type_reset_]).FunctionStrGetPreVal = StrGetPreVal4;
            ((IntContent)Contens[_type_reset_]).eHAS_Changed += Item_eHAS_Changed;
            ((IntContent)Contens[_type_reset_]).eHAS_Error += Item_eHAS_Error;
            // Ai radio state starts on choice 0, matching the Ai default of 0.
            Ais = new bool[3];
            Ais = BConverter.Full(Ais, false);
            Ais[0] = true;
            // AiEnabled must exist before setfalse3 below, because setfalse3 calls AIError, which
            // indexes it.
            AiEnabled = new ObservableCollection<bool>();
            AiEnabled.Add(true);
            AiEnabled.Add(true);
            AiEnabled.Add(true);
            AiEnabled.Add(true);
            // Runs the initial AIError against the all-enabled mask.
            setfalse3(0);
            // diEnabled is built before dins; setfalse2 runs no error check, so din's error state
            // is not computed here.
            diEnabled = new ObservableCollection<bool>();
            diEnabled.Add(true);
            diEnabled.Add(true);
            diEnabled.Add(true);
            diEnabled.Add(true);
            diEnabled.Add(true);
            dins = new bool[4];
            dins = BConverter.Full(dins, false);
            // Marks the same choice the din content was given as its default above.
            if (Num == 2)
            {
                dins[2] = true;
                setfalse2(2);
            }
            else
            {
                dins[1] = true;
                setfalse2(1);
            }
        }

        // DI Ошибка
        public void DIError()
        {

            // No choice set, or a set choice that is disabled, marks din as an error; otherwise
            // the error is cleared. More than one set flag is not treated as an error. Example:
            // dins {F,T,F,F} with diEnabled[1] false gives an error.
            if (dins.Count(it => it) == 0)
            {
                din.HasError = true;

                return;
            }
            for (int i = 0; i < dins.Length; i++)
            {
                if (dins[i] && !diEnabled[i])
                {
                    din.HasError = true;
                    return;
                }
            }
            din.HasError = false;
        }

        // AI Ошибка
        public void AIError()
        {
            // Same rules as DIError over Ais and AiEnabled.
            if (Ais.Count(it => it) == 0)
            {
                Ai.HasError = true;
                return;
            }
            for (int i = 0; i < Ais.Length; i++)
            {
                if (Ais[i] && !AiEnabled[i])
                {
                    Ai.HasError = true;
                    return;
                }
            }
            Ai.HasError = false;
        }


        protected bool _HasChanged;
        /// <summary>
        /// Stores the value at once but raises eHAS_Changed, the property change and the event-pool
        /// message later on the dispatcher at ContextIdle priority, reading _HasChanged when the
        /// callback runs. There is no equality check, so every set posts a callback, and each
        /// carries the latest value. Needs Application.Current to exist.
        /// </summary>
        public bool HasChanged
        {
            get { return _HasChanged; }
            set
            {
                _HasChanged = value;
                Application.Current.Dispatcher.BeginInvoke(
                new Action(delegate
                {
                    eHAS_Changed?.Invoke(this, new UEventPools.ElementEventArgs(_HasChanged)); OnPropertyChanged(() => HasChanged);
                    // Оповещяем каналы которые ссылаются на эти параметры
                    App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.HasChanged.ToString(), new UEventPools.ElementEventArgs(new ActivateParam(ID, _HasChanged)));
                }), System.Windows.Threading.DispatcherPriority.ContextIdle, null
                );
            }
        }

        protected bool _HasError;
        /// <summary>
        /// Returns early on an unchanged value, so listeners and the event pool hear only real
        /// transitions; the notifications run on the caller's thread.
        /// </summary>
        public bool HasError
        {
            get
            {
                return _HasError;
            }
            set
            {
                if (value == _HasError) return;
                _HasError = value;

                eHAS_Error?.Invoke(this, new UEventPools.ElementEventArgs(_HasError));
                OnPropertyChanged(() => HasError);
                // Оповещяем каналы которые ссылаются на эти параметры
                App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.HasError.ToString(), new UEventPools.ElementEventArgs(new ActivateParam(ID, _HasError)));
            }
        }
        /// <summary>
        /// Carried in the ActivateParam of every event-pool message so listeners can tell which
        /// relay the flag belongs to.
        /// </summary>
        public long ID { get; internal set; }

        /// <summary>
        /// Remembers that mode 3 last forced Trelay to 7, so leaving mode 3 restores 5 once; other
        /// mode changes leave a user-set pause alone.
        /// </summary>
        private bool wasHeatingAndCooling = false;

        /// <summary>
        /// The loop detaches slots 0..3, all IntContent, and Unsubscribe then detaches all eight
        /// slots again; empty catches swallow any failing cast or null slot.
        /// </summary>
        public void Dispose()
        {
            for (int i = 0; i < 4; i++)
            {
                try
                {
                    ((IntContent)Contens[i]).eHAS_Changed -= Item_eHAS_Changed;
                }
                catch { }
                try
                {
                    ((IntContent)Contens[i]).eHAS_Error -= Item_eHAS_Error;
                }
                catch { }
            }
            Unsubscribe();
        }
        #region OLD
        /// <summary>
        /// True as soon as any slot's changed flag is set; false when none is.
        /// </summary>
        protected bool isitchanged()
        {
            for (int j = 0; j < HASChanged_2.Length; j++)
            {
                if (HASChanged_2[j])
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True as soon as any slot's error flag is set; false when none is.
        /// </summary>
        protected bool hasitError()
        {
            for (int j = 0; j < HASError_2.Length; j++)
            {
                if (HASError_2[j])
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The sender's indexarray_2 picks the slot. A wrong sender type or an out-of-range index
        /// is swallowed, but HasError is still recomputed from the array.
        /// </summary>
        protected virtual void Item_eHAS_Error(object sender, UEventPools.ElementEventArgs eventArgs)
        {
            try
            {
                var content = (IEXTContent)sender;                
                this.HASError_2[content.indexarray_2] = UEventPools.ElementEventArgs.GetBoolValueFromEventArg(eventArgs);
            }
            catch (Exception) { }
            HasError = hasitError();
        }

        /// <summary>
        /// Example: with Ppor 1.0 and Pmax 16.0, Pmax.Min becomes 1.0 and Ppor.Max becomes 16.0,
        /// keeping the lower bound below the upper.
        /// </summary>
        public void setMinMax()
        {
            Pmax.Min = Ppor.Value;
            Ppor.Max = Pmax.Value;
        }
        /// <summary>
        /// Linked settings react on every changed event of a slot, whether the flag goes true or
        /// false, before that slot's flag is recorded. Mode trace: 3 sets Trelay to 7 and the flag;
        /// a later 1 sets Trelay to 5 and clears the flag; a later 2 changes nothing. HasChanged is
        /// recomputed even if an exception was swallowed.
        /// </summary>
        protected virtual void Item_eHAS_Changed(object sender, UEventPools.ElementEventArgs eventArgs)
        {
            try
            {
                var content = (IEXTContent)sender;
                switch (content.indexarray_2)
                {

                    case _type_Relay_:
                        {
                            var relayMode = ((IntContent)content).Value;
                            switch (relayMode)
                            {
                                case 0:
                                case 1:
                                case 2:
                                    {
                                        if (wasHeatingAndCooling)
                                        {
                                            Trelay.Value = 5;
                                            wasHeatingAndCooling = false;
                                        }
                                        break;
                                    }
                                case 3:
                                    {
                                        Trelay.Value = 7;
                                        wasHeatingAndCooling = true;
                                        break;
                                    }
                            }
                        }
                        break;
                    case _Ppor_:
                        {

                            Pmax.Min = ((FloatContent)content).Value;
                        }
                        break;
                    case _Pmax_:
                        {

                            Ppor.Max = ((FloatContent)content).Value;
                        }
                        break;
                    default:
                        {

                        }
                        break;
                }

                // The flag is recorded only after the slot-specific reaction, and HasChanged below
                // is derived from all slots.
                this.HASChanged_2[content.indexarray_2] = UEventPools.ElementEventArgs.GetBoolValueFromEventArg(eventArgs);
            }
            catch (Exception) { }
            // Получение параметра HasChanged
            HasChanged = isitchanged();
        }

        /// <summary>
        /// Resets the model flags first, then every slot flag and each content's own flags, so the
        /// view loses all highlighting. HasChanged = false still posts its dispatcher notification.
        /// </summary>
        internal void FlagClear()
        {
            // Снимаем выделеление всех параметров
            HasChanged = false;
            HasError = false;
            for (int i = 0; i < count; i++)
            {
                this.HASError_2[i] = false;
                this.HASChanged_2[i] = false;
                // Снимаем выделеление всех параметров
                Contens[i].HasChanged = false;
                Contens[i].HasError = false;

            }
        }


        /// <summary>
        /// Each detach sits in its own try so that a failing cast or a null slot does not stop the
        /// remaining detaches.
        /// </summary>
        internal void Unsubscribe()
        {

            try
            {
                ((IntContent)Contens[_type_Relay_]).eHAS_Changed -= Item_eHAS_Changed;
            }
            catch { }
            try
            {
                ((IntContent)Contens[_type_Relay_]).eHAS_Error -= Item_eHAS_Error;
            }
            catch { }
            try
            {
                ((IntContent)Contens[_Trelay_]).eHAS_Changed -= Item_eHAS_Changed;
            }
            catch { }
            try
            {
                ((IntContent)Contens[_Trelay_]).eHAS_Error -= Item_eHAS_Error;
            }
            catch { }
            try
            {
                ((IntContent)Contens[_Toff_]).eHAS_Changed -= Item_eHAS_Changed;
            }
            catch { }
            try
            {
                ((IntContent)Contens[_Toff_]).eHAS_Error -= Item_eHAS_Error;
            }
            catch { }
            try
            {
                ((IntContent)Contens[_din_]).eHAS_Changed -= Item_eHAS_Changed;
            }
            catch { }
            try
            {
                ((IntContent)Contens[_din_]).eHAS_Error -= Item_eHAS_Error;
            }
            catch { }
            try
            {
                ((FloatContent)Contens[_Ppor_]).eHAS_Changed -= Item_eHAS_Changed;
            }
            catch { }
            try
            {
                ((FloatContent)Contens[_Ppor_]).eHAS_Error -= Item_eHAS_Error;
            }
            catch { }
            try
            {
                ((FloatContent)Contens[_Pmax_]).eHAS_Changed -= Item_eHAS_Changed;
            }
            catch { }
            try
            {
                ((FloatContent)Contens[_Pmax_]).eHAS_Error -= Item_eHAS_Error;
            }
            catch { }
            try
            {
                ((IntContent)Contens[_Ais_]).eHAS_Changed -= Item_eHAS_Changed;
            }
            catch { }
            try
            {
                ((IntContent)Contens[_Ais_]).eHAS_Error -= Item_eHAS_Error;
            }
            catch { }
            try
            {
                ((IntContent)Contens[_type_reset_]).eHAS_Changed -= Item_eHAS_Changed;
            }
            catch { }
            try
            {
                ((IntContent)Contens[_type_reset_]).eHAS_Error -= Item_eHAS_Error;
            }
            catch { }
           
        }
        /// <summary>
        /// Подпись каждого объекта в контролере на событие измения и ошибки
        /// </summary>
        internal void Subscribe()
        {
            ((IntContent)Contens[_type_Relay_]).eHAS_Changed += Item_eHAS_Changed;
            ((IntContent)Contens[_type_Relay_]).eHAS_Error += Item_eHAS_Error;
            ((IntContent)Contens[_Trelay_]).eHAS_Changed += Item_eHAS_Changed;
            ((IntContent)Contens[_Trelay_]).eHAS_Error += Item_eHAS_Error;
            ((IntContent)Contens[_Toff_]).eHAS_Changed += Item_eHAS_Changed;
            ((IntContent)Contens[_Toff_]).eHAS_Error += Item_eHAS_Error;
            ((IntContent)Contens[_din_]).eHAS_Changed += Item_eHAS_Changed;
            ((IntContent)Contens[_din_]).eHAS_Error += Item_eHAS_Error;
            // Подписка на событие объекта (Ppor) изменения перменнх HasChanged, HasError
            ((FloatContent)Contens[_Ppor_]).eHAS_Changed += Item_eHAS_Changed;
            ((FloatContent)Contens[_Ppor_]).eHAS_Error += Item_eHAS_Error;
            // Подписка на событие объекта (Pmax) изменения перменнх HasChanged, HasError
            ((FloatContent)Contens[_Pmax_]).eHAS_Changed += Item_eHAS_Changed;
            ((FloatContent)Contens[_Pmax_]).eHAS_Error += Item_eHAS_Error;
            ((IntContent)Contens[_Ais_]).eHAS_Changed += Item_eHAS_Changed;
            ((IntContent)Contens[_Ais_]).eHAS_Error += Item_eHAS_Error;           
            ((IntContent)Contens[_type_reset_]).eHAS_Changed += Item_eHAS_Changed;
            ((IntContent)Contens[_type_reset_]).eHAS_Error += Item_eHAS_Error;
          
        }

        #endregion

    }
}
