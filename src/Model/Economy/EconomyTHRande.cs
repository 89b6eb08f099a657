/*
 * Models one economy interval: a date range (Begin, End), a Кэ percentage held in a FloatContent
 * limited to 0–50, a warm-up value held in an IntContent limited to 0–360, and an "interval is
 * set" flag kept both as a bool and as a BoolContent. Each child content raises error and changed
 * events that are routed into the per-slot arrays HASError and HASChanged, then OR-ed into
 * HasError and HasChanged. Whenever Teco or H is replaced or reset, handlers are detached from the
 * old object and attached to the current one so that aggregation keeps following the live
 * children. Switching ItHasValue off asks the user for confirmation and wipes the bounds, while
 * switching it on opens the Mode3RangeEdit dialog. Several notifications and follow-up actions are
 * posted to the WPF dispatcher at ContextIdle priority, so they run after the current UI work
 * finishes.
 */
using System;
using Termostat.ContentClasess;
using Termostat6.Win;
using Termostat.Common;
using UEventPools;
using System.Windows;
using System.Windows.Threading;
using Termostat.Common.Interfaces;

namespace Termostat6.Model.Economy
{
    /// <summary>
    /// Модель интервала экономии.
    /// </summary>
    /// 
    public class EconomyTHRande : BaseModel
    {
        /// <summary>
        /// Error flag per child slot, indexed by the child's indexarray_2. Its size comes from
        /// count, so up to count children can report here.
        /// </summary>
        public bool[] HASError;
        public bool[] HASChanged;
        /// <summary>
        /// Next slot index given to a child content. The parameterized constructor hands out 0, 1
        /// and 2 to _cItHasValue, Teco and H, in that order.
        /// </summary>
        public int indexarray;

        /// <summary>
        /// Set to true by the parameterized constructor, the copy constructor and ECopy.
        /// </summary>
        public bool isitoncreate;

        /// <summary>
        /// Field initializers run before this body, so count is already 6 when the arrays are
        /// sized. Teco, H and _cItHasValue stay null here, so members that dereference them need
        /// them assigned first.
        /// </summary>
        public EconomyTHRande()
        {
            indexarray = 0;

            HASError = new bool[count];
            HASChanged = new bool[count];

            // Both bounds start at midnight of the current day and are assigned through the
            // setters, so property-changed notifications fire.
            DateTime now = DateTime.Now;

            Begin = new DateTime(now.Year, now.Month, now.Day);
            End = new DateTime(now.Year, now.Month, now.Day);
        }

        /// <summary>
        /// Builds a fully wired interval: each child gets the next slot index and has both event
        /// handlers attached before indexarray advances.
        /// </summary>
        public EconomyTHRande(int __num, DateTime begin, DateTime end, float __Teco, int __H)
        {
            HASError = new bool[count];
            HASChanged = new bool[count];

            isitoncreate = true;

            indexarray = 0;

            this.num = __num;
            this.Begin = begin;
            this.End = end;

            // The flag content takes slot 0. Its initial false is overwritten just below from the
            // dates.
            _cItHasValue = new BoolContent(false, "", indexarray);
            _cItHasValue.eHAS_Error += new EXTContent<bool>.ContentErrorHandler(item_eHAS_Error);
            _cItHasValue.eHAS_Changed += new EXTContent<bool>.ContentChangedHandler(item_eHAS_Changed);

            indexarray++;

            // An interval counts as set only when neither bound has year 1, which is
            // DateTime.MinValue's year. For example, Begin = 0001-01-01 gives false. Setting
            // _Prev_ItHasValue to the same value means the first later toggle is compared against
            // this starting state.
            if ((this.Begin.Year != DateTime.MinValue.Year) && (this.End.Year != DateTime.MinValue.Year))
            {
                _cItHasValue.Value = true;
                _ItHasValue = true;
                _Prev_ItHasValue = true;
            }
            else
            {
                _cItHasValue.Value = false;
                _ItHasValue = false;
                _Prev_ItHasValue = false;
            }

            // Teco takes slot 1, accepts 0 to 50 and is displayed as a whole number.
            Teco = new FloatContent(__Teco, "Кэ", 0, 50, "{0:#0}", indexarray);

            Teco.OnlyOneStep = true;

            Teco.eHAS_Error += new EXTContent<float>.ContentErrorHandler(item_eHAS_Error);
            Teco.eHAS_Changed += new EXTContent<float>.ContentChangedHandler(item_eHAS_Changed);

            indexarray++;

            // H takes slot 2 and accepts 0 to 360.
            H = new IntContent(__H, "Прогрев", 0, 360, indexarray);
            H.OnlyOneStep = true;

            H.eHAS_Error += new EXTContent<int>.ContentErrorHandler(item_eHAS_Error);
            H.eHAS_Changed += new EXTContent<int>.ContentChangedHandler(item_eHAS_Changed);

            indexarray++;
        }

        /// <summary>
        /// Finds the reporting child's slot through IEXTContent.indexarray_2 and stores the flag
        /// carried by the event. Any failure, such as a sender that is not IEXTContent or an index
        /// of 6 or more, is swallowed, and the aggregate is recomputed anyway.
        /// </summary>
        private void item_eHAS_Changed(object sender, ElementEventArgs eventArgs)
        {
            try
            {
                IEXTContent item = (IEXTContent)sender;
                HASChanged[item.indexarray_2] = ElementEventArgs.GetBoolValueFromEventArg(eventArgs);
            }
            catch (Exception)
            {
            }
            // Every change event reassigns HasChanged, and that setter posts a notification even
            // when the aggregate value did not change.
            HasChanged = isitchanged();
        }

        /// <summary>
        /// Same routing as item_eHAS_Changed, but for error flags, ending in a synchronous HasError
        /// update.
        /// </summary>
        private void item_eHAS_Error(object sender, ElementEventArgs eventArgs)
        {
            try
            {
                IEXTContent item = (IEXTContent)sender;
                HASError[item.indexarray_2] = ElementEventArgs.GetBoolValueFromEventArg(eventArgs);
            }
            catch (Exception)
            {
            }
            HasError = hasitError();
        }

        /// <summary>
        /// Returns true as soon as any slot is set. With all slots false, including freshly created
        /// arrays, it returns false.
        /// </summary>
        private bool isitchanged()
        {
            for (int i = 0; i < HASChanged.Length; i++)
            {
                if (HASChanged[i]) return true;
            }
            return false;
        }

        private bool hasitError()
        {
            for (int i = 0; i < HASError.Length; i++)
            {
                if (HASError[i]) return true;
            }
            return false;
        }

        /// <summary>
        /// Количество параметров.
        /// </summary>
        int count = 6;

        #region Значение свойства ошибки 
        #region Кол-во свойств
        /// <summary>
        /// Свойство, котрое будет говорить об ошибке.
        /// </summary>
        private bool _HasError=false;
        /// <summary>
        /// Делагат ошибок.
        /// </summary>
        public event ContentErrorHandler eHAS_Error;
        /// <summary>
        /// Свойство ошибки.
        /// </summary>
        public bool HasError
        {
            get { return _HasError; }
            // No equality check: every assignment raises eHAS_Error synchronously and then
            // PropertyChanged.
            set
            {
                _HasError = value;
                if (eHAS_Error != null)
                    eHAS_Error(this, new ElementEventArgs(_HasError));
                OnPropertyChanged(() => HasError);
            }
        }
        #endregion

        private bool _HasChanged;

        /// <summary>
        /// Делагат при изменениях.
        /// </summary>
        public event ContentChangedHandler eHAS_Changed;

        /// <summary>
        /// Свойство изменения.
        /// </summary>
        public bool HasChanged
        {
            get { return _HasChanged; }
            // The backing field is updated at once, but the event and PropertyChanged are posted
            // at ContextIdle. The lambda reads _HasChanged when it runs, so setting true and then
            // false in quick succession produces two notifications that both report false.
            // Requires Application.Current to be present.
            set
            {
                _HasChanged = value;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (eHAS_Changed != null)
                        eHAS_Changed(this, new ElementEventArgs(_HasChanged));

                    OnPropertyChanged(() => HasChanged);
                }), DispatcherPriority.ContextIdle);
            }
        }
        #endregion Значение свойства ошибки 
        /// <summary>
        /// Конструктор копии.
        /// </summary>
        /// <param name="Copy">Объект для копирования.</param>
        public EconomyTHRande(EconomyTHRande Copy)
        {
            // The copy constructor duplicates the flag arrays slot by slot, so Copy's arrays must
            // hold at least count entries.
            isitoncreate = true;

            HASError = new bool[count];
            HASChanged = new bool[count];

            for (int k = 0; k < count; k++)
            {
                HASError[k] = Copy.HASError[k];
                HASChanged[k] = Copy.HASChanged[k];
            }

            num = Copy.num;
            // Copying through Ticks gives a DateTime whose Kind is Unspecified.
            Begin = new DateTime(Copy.Begin.Ticks);
            End = new DateTime(Copy.End.Ticks);
            // The copied flag content's value is overridden right below by the same date rule as
            // the parameterized constructor.
            _cItHasValue = new BoolContent(Copy._cItHasValue);

            if ((this.Begin.Year != DateTime.MinValue.Year) && (this.End.Year != DateTime.MinValue.Year))
            {
                _cItHasValue.Value = true;
                _ItHasValue = true;
                _Prev_ItHasValue = true;
            }
            else
            {
                _cItHasValue.Value = false;
                _ItHasValue = false;
                _Prev_ItHasValue = false;
            }
            // Teco and H become copies made by their own copy constructors, so this instance does
            // not share them with Copy.
            Teco = new FloatContent(Copy.Teco);

            Teco.OnlyOneStep = true;
            H = new IntContent(Copy.H);

            H.OnlyOneStep = true;

            #region Событие На изменения и ошибки



            // Each handler is first removed and then added, so this model ends up subscribed once
            // to each of the three copied children. Every step is wrapped so that a failing
            // subscription does not abort the copy.
            try
            {
                this._cItHasValue.eHAS_Error -= new EXTContent<bool>.ContentErrorHandler(item_eHAS_Error);
            }
            catch
            {
            }
            try
            {
                this._cItHasValue.eHAS_Changed -= new EXTContent<bool>.ContentChangedHandler(item_eHAS_Changed);
            }
            catch
            {
            }
            try
            {
                this.Teco.eHAS_Error -= new EXTContent<float>.ContentErrorHandler(item_eHAS_Error);
            }
            catch
            {
            }
            try
            {
                this.Teco.eHAS_Changed -= new EXTContent<float>.ContentChangedHandler(item_eHAS_Changed);
            }
            catch
            {
            }
            try
            {
                this.H.eHAS_Error -= new EXTContent<int>.ContentErrorHandler(item_eHAS_Error);
            }
            catch
            {
            }
            try
            {
                this.H.eHAS_Changed -= new EXTContent<int>.ContentChangedHandler(item_eHAS_Changed);
            }
            catch
            {
            }


            try
            {
                _cItHasValue.eHAS_Error += new EXTContent<bool>.ContentErrorHandler(item_eHAS_Error);
            }
            catch
            {
            }
            try
            {
                _cItHasValue.eHAS_Changed += new EXTContent<bool>.ContentChangedHandler(item_eHAS_Changed);
            }
            catch
            {
            }
            try
            {
                Teco.eHAS_Error += new EXTContent<float>.ContentErrorHandler(item_eHAS_Error);
            }
            catch
            {
            }
            try
            {
                Teco.eHAS_Changed += new EXTContent<float>.ContentChangedHandler(item_eHAS_Changed);
            }
            catch
            {
            }
            try
            {
                H.eHAS_Error += new EXTContent<int>.ContentErrorHandler(item_eHAS_Error);
            }
            catch
            {
            }
            try
            {
                H.eHAS_Changed += new EXTContent<int>.ContentChangedHandler(item_eHAS_Changed);
            }
            catch
            {
            }


            #endregion События на измения и ошибки

        }

        /// <summary>
        /// Константное копирование 12й модели.
        /// Используется для переключения сетов.
        /// </summary>
        /// <param name="_Copy">Константная копируемая модель.</param>
        public void ECopy(EconomyTHRande _Copy)
        {
            isitoncreate = true;
            num = _Copy.num;
            Begin = new DateTime(_Copy.Begin.Ticks);
            End = new DateTime(_Copy.End.Ticks);
            // The old flag content is cleared and unsubscribed before being replaced, so it no
            // longer reports into this model.
            _cItHasValue.Clear();
            try
            {
                this._cItHasValue.eHAS_Error -= new EXTContent<bool>.ContentErrorHandler(item_eHAS_Error);
            }
            catch
            {
            }
            try
            {
                this._cItHasValue.eHAS_Changed -= new EXTContent<bool>.ContentChangedHandler(item_eHAS_Changed);
            }
            catch
            {
            }
            _cItHasValue = new BoolContent(_Copy._cItHasValue);


            // The replacement flag content is again recalculated from the copied dates rather than
            // keeping the source's value.
            if ((this.Begin.Year != DateTime.MinValue.Year) && (this.End.Year != DateTime.MinValue.Year))
            {
                _cItHasValue.Value = true;
                _ItHasValue = true;
                _Prev_ItHasValue = true;
            }
            else
            {
                _cItHasValue.Value = false;
                _ItHasValue = false;
                _Prev_ItHasValue = false;
            }
            try
            {
                _cItHasValue.eHAS_Error += new EXTContent<bool>.ContentErrorHandler(item_eHAS_Error);
            }
            catch
            {
            }
            try
            {
                _cItHasValue.eHAS_Changed += new EXTContent<bool>.ContentChangedHandler(item_eHAS_Changed);
            }
            catch
            {
            }



            // Teco follows the same sequence: detach from the old object, clear it, replace it
            // with a copy, then attach to the new one. Without the reattach, its errors and
            // changes would stop reaching HASError and HASChanged.
            try
            {
                this.Teco.eHAS_Error -= new EXTContent<float>.ContentErrorHandler(item_eHAS_Error);
            }
            catch
            {
            }
            try
            {
                this.Teco.eHAS_Changed -= new EXTContent<float>.ContentChangedHandler(item_eHAS_Changed);
            }
            catch
            {
            }
            Teco.Clear();
            Teco = new FloatContent(_Copy.Teco);

            Teco.OnlyOneStep = true;
            Teco.eHAS_Error += new EXTContent<float>.ContentErrorHandler(item_eHAS_Error);
            Teco.eHAS_Changed += new EXTContent<float>.ContentChangedHandler(item_eHAS_Changed);
            // H is detached, cleared, replaced by a copy and reattached in the same order as Teco.
            try
            {
                this.H.eHAS_Error -= new EXTContent<int>.ContentErrorHandler(item_eHAS_Error);
            }
            catch
            {
            }
            try
            {
                this.H.eHAS_Changed -= new EXTContent<int>.ContentChangedHandler(item_eHAS_Changed);
            }
            catch
            {
            }
            try
            {
                this.H.eHAS_Error -= new EXTContent<int>.ContentErrorHandler(item_eHAS_Error);
            }
            catch
            {
            }
            try
            {
                this.H.eHAS_Changed -= new EXTContent<int>.ContentChangedHandler(item_eHAS_Changed);
            }
            catch
            {
            }
            H.Clear();
            H = new IntContent(_Copy.H);

            H.OnlyOneStep = true;
            try
            {
                H.eHAS_Error += new EXTContent<int>.ContentErrorHandler(item_eHAS_Error);
            }
            catch
            {
            }
            try
            {
                H.eHAS_Changed += new EXTContent<int>.ContentChangedHandler(item_eHAS_Changed);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Получить строку представляющую модель.
        /// </summary>
        /// <returns></returns>
        internal string getString()
        {
            string Res = "";
            if (ItHasValue)
                Res = String.Format("Интервал №{0} c {1:dd.MM.yy} по {2:dd.MM.yy}; Кэ={3}%; ПРОГРЕВ {4} мин", this.num, this.Begin, this.End, (int)this.Teco.Value, this.H.Value);
            else
                Res = "Нет";
            return Res;
        }

        /// <summary>
        /// Установить значение ItHasValue без событий.
        /// </summary>
        /// <param name="value"></param>
        internal void SetItHasValue(bool value)
        {
            _cItHasValue.Value = value;
            _ItHasValue = value;

            OnPropertyChanged(() => ItHasValue);
        }

        /// <summary>
        /// Fires eSetValueEvent through App.Eventpool only when the value differs from
        /// _Prev_ItHasValue, then records it as previous. For example, with prev=false, calling
        /// with true fires once, and calling again with true fires nothing.
        /// </summary>
        public void SetItHasValue_and_event(bool value)
        {
            _cItHasValue.Value = value;
            _ItHasValue = value;

            if (_ItHasValue != _Prev_ItHasValue)
            {
                _ItHasValue = value;
                _Prev_ItHasValue = _ItHasValue;
                cItHasValue.Value = value;
                App.Eventpool.FireEvent(
                           EventPoolEnum.EventPoolAllowedEvents.eSetValueEvent.ToString(),
                           this,
                           new ElementEventArgs(value));
            }
            OnPropertyChanged(() => ItHasValue);
        }

        /// <summary>
        /// Same logic as SetItHasValue_and_event, but writes the flag content through SetValue_n
        /// instead of its Value setter.
        /// </summary>
        public void SetItHasValue_and_event_n(bool value)
        {
            _cItHasValue.SetValue_n(value);
            _ItHasValue = value;

            if (_ItHasValue != _Prev_ItHasValue)
            {
                _ItHasValue = value;
                _Prev_ItHasValue = _ItHasValue;
                cItHasValue.SetValue_n(value);
                App.Eventpool.FireEvent(
                           EventPoolEnum.EventPoolAllowedEvents.eSetValueEvent.ToString(),
                           this,
                           new ElementEventArgs(value));
            }
            OnPropertyChanged(() => ItHasValue);
        }

        /// <summary>
        /// Обновить модель.
        /// </summary>
        internal void update()
        {
            OnPropertyChanged(() => ItHasValue);
            OnPropertyChanged(() => Begin);
            OnPropertyChanged(() => End);
            OnPropertyChanged(() => num);
        }

        #region Свойство ItHasValue
        private bool _ItHasValue;

        private bool _Prev_ItHasValue;
        /// <summary>
        /// Свойство, которое отвечает за наличии объекта
        /// </summary>
        public bool ItHasValue
        {
            get { return _ItHasValue; }
            set
            {
                // Assigning the current value does nothing: no prompt, no dialog, no notification.
                if (value == _ItHasValue) return;


                bool DoItClear = false;
                _ItHasValue = value;
                // Switching off is destructive, so the user is asked first. Switching on skips the
                // prompt and goes straight to the change branch below.
                if (!_ItHasValue)
                {
                    if (!App.ErrorReportMSG("Отключение диапазона приведет к удалению указанных границ данного диапазона, продолжить?", "", MsgType.Question))
                    {
                        // On refusal, _ItHasValue is already false, so the previous value is
                        // restored later at ContextIdle and re-notified. This moves a bound
                        // control back after it has finished applying the user's click.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            _ItHasValue = _Prev_ItHasValue;
                            OnPropertyChanged(() => ItHasValue);
                        }), DispatcherPriority.ContextIdle);
                        return;
                    }
                    else
                    {
                        // On confirmation, a later wipe is queued: dates become DateTime.MinValue,
                        // Teco and H are undone, and the dates are re-notified. DoItClear forces
                        // the change branch below even if _Prev_ItHasValue was already false.
                        DoItClear = true;

                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Begin = DateTime.MinValue;
                            End = DateTime.MinValue;

                            this.Teco.Undo();
                            this.H.Undo();

                            OnPropertyChanged(() => Begin);
                            OnPropertyChanged(() => End);
                        }), DispatcherPriority.ContextIdle);
                    }
                }

                // At this point _ItHasValue equals value. Example: after SetItHasValue(true) left
                // prev=false, a confirmed switch-off finds value equal to prev, and only DoItClear
                // lets the branch run.
                if ((_ItHasValue != _Prev_ItHasValue)||(DoItClear))
                {
                    _ItHasValue = value;
                    _Prev_ItHasValue = _ItHasValue;
                    cItHasValue.Value = value;
                    // OneItHasValueEvent is deferred so the dialog or Clear runs after the current
                    // binding update completes, not inside the setter.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        OneItHasValueEvent(this, value);
                    }), DispatcherPriority.ContextIdle);
                }
                OnPropertyChanged(() => ItHasValue);
            }
        }

        /// <summary>
        /// Включилось/Выключилось
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        private void OneItHasValueEvent(EconomyTHRande element, bool value)
        {
            try
            {
                if (value) AddRange();
                else Clear();
                update();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows Mode3RangeEdit modally on this model. On OK, SetVal copies the dialog model's
        /// dates, Teco and H, but not the flag.
        /// </summary>
        public void AddRange()
        {
            var win=new Mode3RangeEdit(this);

            win.ShowDialog();
            if (win.DialogResult.Value)
            {
                this.SetVal(win.Model.Value);
            }
            else
            {
                // On cancel, a Begin in year 1 means no bounds were ever chosen, so both the flag
                // and its previous value fall back to false. An interval with no value is then
                // reset through Clear.
                if (Begin.Year == 1)
                {
                    _ItHasValue = false;
                    _Prev_ItHasValue = false;
                }
                if (!_ItHasValue)
                {
                    Clear();
                    _ItHasValue = false;
                }
            }
        }
        #endregion ItClear
        /// <summary>
        /// Инициализировать модель диапазона данными по умолчанию.
        /// </summary>
        public void Clear()
        {
            // TBegin and TEnd set to 0 map to DateTime.MinValue through their setters, which also
            // raise Begin, End, TBegin and TEnd notifications.
            this.TBegin = 0;
            this.TEnd = 0;

            // Teco and H are reset in place while their handlers are detached. Events raised by
            // Clear or by assigning 0 therefore do not reach HASError or HASChanged, and the
            // handlers are reattached afterwards.
            try
            {
                this.Teco.eHAS_Error -= new EXTContent<float>.ContentErrorHandler(item_eHAS_Error);
            }
            catch
            {
            }
            try
            {
                this.Teco.eHAS_Changed -= new EXTContent<float>.ContentChangedHandler(item_eHAS_Changed);
            }
            catch
            {
            }
            Teco.Clear();
            Teco.Value = 0;
            Teco.OnlyOneStep = true;
            try
            {
                this.Teco.eHAS_Error += new EXTContent<float>.ContentErrorHandler(item_eHAS_Error);
            }
            catch
            {
            }
            try
            {
                this.Teco.eHAS_Changed += new EXTContent<float>.ContentChangedHandler(item_eHAS_Changed);
            }
            catch
            {
            }
            try
            {
                this.H.eHAS_Error -= new EXTContent<int>.ContentErrorHandler(item_eHAS_Error);
            }
            catch
            {
            }
            try
            {
                this.H.eHAS_Changed -= new EXTContent<int>.ContentChangedHandler(item_eHAS_Changed);
            }
            catch
            {
            }
            H.Clear();
            H.Value = 0;
            H.OnlyOneStep = true;

            try
            {
                this.H.eHAS_Error += new EXTContent<int>.ContentErrorHandler(item_eHAS_Error);
            }
            catch
            {
            }
            try
            {
                this.H.eHAS_Changed += new EXTContent<int>.ContentChangedHandler(item_eHAS_Changed);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Copies the dates and replaces Teco and H with copies of the source's children, rewiring
        /// handlers as elsewhere. num and the ItHasValue flag are left unchanged.
        /// </summary>
        public void SetVal(EconomyTHRande value)
        {
            this.Begin = new DateTime(value.Begin.Ticks);
            this.End = new DateTime(value.End.Ticks);

            try
            {
                this.Teco.eHAS_Error -= new EXTContent<float>.ContentErrorHandler(item_eHAS_Error);
            }
            catch
            {
            }
            try
            {
                this.Teco.eHAS_Changed -= new EXTContent<float>.ContentChangedHandler(item_eHAS_Changed);
            }
            catch
            {
            }
            Teco.Clear();
            Teco = new FloatContent(value.Teco);

            Teco.OnlyOneStep = true;
            try
            {
                this.Teco.eHAS_Error += new EXTContent<float>.ContentErrorHandler(item_eHAS_Error);
            }
            catch
            {
            }
            try
            {
                this.Teco.eHAS_Changed += new EXTContent<float>.ContentChangedHandler(item_eHAS_Changed);
            }
            catch
            {
            }
            try
            {
                this.H.eHAS_Error -= new EXTContent<int>.ContentErrorHandler(item_eHAS_Error);
            }
            catch
            {
            }
            try
            {
                this.H.eHAS_Changed -= new EXTContent<int>.ContentChangedHandler(item_eHAS_Changed);
            }
            catch
            {
            }
            H.Clear();
            H = new IntContent(value.H);

            H.OnlyOneStep = true;
            try
            {
                this.H.eHAS_Error += new EXTContent<int>.ContentErrorHandler(item_eHAS_Error);
            }
            catch
            {
            }
            try
            {
                this.H.eHAS_Changed += new EXTContent<int>.ContentChangedHandler(item_eHAS_Changed);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Like SetVal, but also takes the source's ItHasValue into both the flag and its previous
        /// value. It writes the backing fields directly, so no confirmation prompt, dialog or pool
        /// event results, only PropertyChanged.
        /// </summary>
        public void SetValandFlag(EconomyTHRande value)
        {
            this.Begin = new DateTime(value.Begin.Ticks);
            this.End = new DateTime(value.End.Ticks);
            try
            {
                this.Teco.eHAS_Error -= new EXTContent<float>.ContentErrorHandler(item_eHAS_Error);
            }
            catch
            {
            }
            try
            {
                this.Teco.eHAS_Changed -= new EXTContent<float>.ContentChangedHandler(item_eHAS_Changed);
            }
            catch
            {
            }
            Teco.Clear();
            Teco = new FloatContent(value.Teco);

            Teco.OnlyOneStep = true;
            try
            {
                this.Teco.eHAS_Error += new EXTContent<float>.ContentErrorHandler(item_eHAS_Error);
            }
            catch
            {
            }
            try
            {
                this.Teco.eHAS_Changed += new EXTContent<float>.ContentChangedHandler(item_eHAS_Changed);
            }
            catch
            {
            }
            try
            {
                this.H.eHAS_Error -= new EXTContent<int>.ContentErrorHandler(item_eHAS_Error);
            }
            catch
            {
            }
            try
            {
                this.H.eHAS_Changed -= new EXTContent<int>.ContentChangedHandler(item_eHAS_Changed);
            }
            catch
            {
            }
            H.Clear();
            H = new IntContent(value.H);

            H.OnlyOneStep = true;
            try
            {
                this.H.eHAS_Error += new EXTContent<int>.ContentErrorHandler(item_eHAS_Error);
            }
            catch
            {
            }
            try
            {
                this.H.eHAS_Changed += new EXTContent<int>.ContentChangedHandler(item_eHAS_Changed);
            }
            catch
            {
            }
            _ItHasValue = value.ItHasValue;
            _Prev_ItHasValue = _ItHasValue;

            OnPropertyChanged(() => ItHasValue);
        }

        /// <summary>
        /// Resets the aggregates first; the HasChanged part is delivered later by the dispatcher.
        /// It then clears every slot and the error and changed flags of all three children. The
        /// loop relies on both arrays holding count entries.
        /// </summary>
        internal void FlagClear()
        {
            HasChanged = false;
            HasError = false;

            for (int i = 0; i < count; i++)
            {
                HASError[i] = false;
                HASChanged[i] = false;
            }

            Teco.HasChanged = false;
            Teco.HasError = false;

            H.HasChanged = false;
            H.HasError = false;

            _cItHasValue.HasChanged = false;
            _cItHasValue.HasError = false;
        }

        #region Свойство ItHasValue

        /// <summary>
        /// BoolContent mirror of ItHasValue, occupying slot 0 in the flag arrays.
        /// </summary>
        private BoolContent _cItHasValue;
        /// <summary>
        /// Свойство, которое отвечает за наличия объекта
        /// </summary>
        public BoolContent cItHasValue
        {
            get { return _cItHasValue; }
            set
            {
                _cItHasValue = value;
                OnPropertyChanged(() => cItHasValue);
            }
        }
        #endregion ItHasValue
        #region Свойство Number
        /// <summary>
        /// № позиции в коллекции.
        /// </summary>
        public int num { get; set; }
        #endregion  Свойство Number
        #region Свойство Begin
        private DateTime _Begin;

        /// <summary>
        /// Дата начала.
        /// </summary>
        public DateTime Begin
        {
            get { return _Begin; }
            // TBegin is derived from Begin, so both are notified on every assignment.
            set
            {
                _Begin = value;
                OnPropertyChanged(() => Begin);
                OnPropertyChanged(() => TBegin);
            }
        }
        #endregion  Свойство Begin
        #region Свойство End
        private DateTime _End;
        /// <summary>
        /// Дата конца.
        /// </summary>
        public DateTime End
        {
            get { return _End; }
            // TEnd is derived from End, so both are notified on every assignment.
            set
            {
                _End = value;
                OnPropertyChanged(() => End);
                OnPropertyChanged(() => TEnd);
            }
        }
        #endregion  Свойство End
        #region Свойство Teco
        private FloatContent _Teco;
        /// <summary>
        /// Кэ (%).
        /// </summary>
        public FloatContent Teco
        {
            get { return _Teco; }
            set
            {
                // Raises PropertyChanging before the swap, so listeners still see the old
                // FloatContent.
                OnPropertyChanging(()=>Teco);
                _Teco = value;
                OnPropertyChanged(() => Teco);
            }
        }
        #endregion  Свойство Teco
        #region Свойство H
        private IntContent _H;
        /// <summary>
        /// Прогрев.
        /// </summary>
        public IntContent H
        {
            get { return _H; }
            set
            {
                // Raises PropertyChanging before the swap, so listeners still see the old
                // IntContent.
                OnPropertyChanging(()=>H);
                _H = value;
                OnPropertyChanged(() => H);
            }
        }
        #endregion  Свойство H
        #region Свойство TBegin
        /// <summary>
        /// Время начала.
        /// </summary>
        public uint TBegin
        {
            get
            {
                // DateTime.MinValue is encoded as 0. Any other date is converted by
                // BConverter.toUint.
                if (this.Begin == DateTime.MinValue)
                    return 0;
                return BConverter.toUint(this.Begin);
            }
            set
            {
                // 0 maps back to DateTime.MinValue. Other values go through BConverter.FromUint
                // with the current Begin as its first argument. Because the Begin setter already
                // raises TBegin, TBegin is notified twice.
                if (value == 0)
                {
                    this.Begin = DateTime.MinValue;
                }
                else
                {
                    this.Begin = BConverter.FromUint(this.Begin, value);
                }
                OnPropertyChanged(() => TBegin);
            }
        }
        #endregion  Свойство TBegin
        #region Свойство TEnd
        /// <summary>
        /// Время конца.
        /// </summary>
        public uint TEnd
        {
            get
            {
                // Same encoding as TBegin: DateTime.MinValue gives 0, anything else goes through
                // BConverter.toUint.
                if (this.End == DateTime.MinValue)
                    return 0;
                return BConverter.toUint(this.End);
            }
            set
            {
                // Mirror of the TBegin setter for End, with the current End passed to
                // BConverter.FromUint.
                if (value == 0)
                {
                    this.End = DateTime.MinValue;
                }
                else
                {
                    End = BConverter.FromUint(End, value);
                }
                OnPropertyChanged(() => TEnd);
            }
        }
        #endregion  Свойство TEnd

        /// <summary>
        /// Signature for eHAS_Changed. The sender is this model and the args carry the aggregated
        /// flag.
        /// </summary>
        public delegate void ContentChangedHandler(object sender, ElementEventArgs eventArgs);

        /// <summary>
        /// Signature for eHAS_Error. The sender is this model and the args carry the aggregated
        /// flag.
        /// </summary>
        public delegate void ContentErrorHandler(object sender, ElementEventArgs eventArgs);
    }
}
