/*
 * Keeps one editable value of type T with undo and redo history for WPF binding. The current value
 * is read from the top of RedoValue and the previous value from the top of UndoValue. Value, Undo,
 * Redo, Unchanged, TruncateHistory, Clear and SetValue_n all work by pushing, popping or resetting
 * those two stacks. Most changes recompute HasChanged by comparing the two tops, refresh the
 * cached text in _StrValue and raise property notifications. StrValue is the text entry point: it
 * normalises and validates the text, then converts it and assigns it through Value. Subclasses
 * override the formatting, parsing, validation and Get/Set hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using CommandSample;
using Termostat.Common;
using Termostat6;

namespace Termostat.ContentClasess {
    public class EXTContent<T> : BaseModel, IEXTContent
    {
        /// <summary>
        /// Position of this item in an outer array. It is copied by the copy constructor and
        /// exposed again through indexarray_2, and stays -1 until a constructor sets it.
        /// </summary>
        public int indexarray = -1;
        public event ContentChangedHandler eHAS_Changed;
        public event ContentErrorHandler eHAS_Error;

        /// <summary>
        /// The top entry is the previous value that GetPreValue reports. Deeper entries are older
        /// values that Undo can step back to.
        /// </summary>
        public Stack<T> UndoValue;
        /// <summary>
        /// The top entry is the current value that GetValue returns. Entries below it are values
        /// Redo can step forward to, so Count2 is true only when something sits beneath the current
        /// value.
        /// </summary>
        public Stack<T> RedoValue;
 
        /// <summary>
        /// Text producers that Onchengedmsg calls. The constructors point them at this instance's
        /// virtual methods, and callers may replace them to change the text of the change message.
        /// </summary>
        public Func<string> FunctionOnchengedmsg;
        public Func<string> FunctionStrGetPreVal;
        public Func<string> FunctionStrGetVal;
     
        public int indexarray_2
        {
            get { return indexarray; }
            set
            {
                indexarray = value;
            }
        }

        private bool _OnlyOneStep;
        /// <summary>
        /// When true, SetPrevValue pushes only while UndoValue is empty, Undo replaces the current
        /// value instead of stacking it, and invalid text input does not duplicate the previous
        /// entry.
        /// </summary>
        public bool OnlyOneStep
        {
            get { return _OnlyOneStep; }
            set
            {
                _OnlyOneStep = value;
                this.OnPropertyChanged(() => OnlyOneStep);
            }
        }


        /// <summary>
        /// Each stack starts with one default(T), so GetValue and GetPreValue can peek without
        /// throwing, and Count1 and Count2 both start false.
        /// </summary>
        public EXTContent() : base()
        {
            FunctionOnchengedmsg = Onchengedmsg;
            FunctionStrGetPreVal = StrGetPreVal;
            FunctionStrGetVal = StrGetVal;
            UndoValue = new Stack<T>(new[] { default(T) });
            RedoValue = new Stack<T>(new[] { default(T) });
            OnlyOneStep = false;
            this.Format = "{0}";
            // Both commands can always execute. Undo checks that UndoValue is not empty, and Redo
            // checks Count2.
            CMD_Redo = new DelegateCommand(OnCMD_Redo, CanExecute);
            CMD_Undo = new DelegateCommand(OnCMD_Undo, CanExecute);
        }

        private bool CanExecute(object obj)
        {
            return true;
        }

        private void OnCMD_Redo()
        {
            Redo();
        }

        private void OnCMD_Undo()
        {
            Undo();
        }

        /// <summary>
        /// The delegates are assigned first because setting HasChanged further down computes
        /// msgonCH through them. The stacks come from BConverter.Clone4 applied to the source's
        /// stacks.
        /// </summary>
        public EXTContent(EXTContent<T> Copy) : base()
        {
            this.FunctionOnchengedmsg = Onchengedmsg;
            this.FunctionStrGetPreVal = StrGetPreVal;
            this.FunctionStrGetVal = StrGetVal;
            this.UndoValue = new Stack<T>();
            this.RedoValue = new Stack<T>();
            this.UndoValue = BConverter.Clone4(Copy.UndoValue);
            this.RedoValue = BConverter.Clone4(Copy.RedoValue);
            // Written through the field, so the Value setter's history and HasChanged logic do not
            // run. Copy.Value is the top of the source's RedoValue.
            this._Value = Copy.Value;
            this.BasicValue = Copy.BasicValue;
            this.BasicPValue = Copy.BasicPValue;
            this.Name = Copy.Name;
            this.indexarray = Copy.indexarray;
            this.NeedShowLamp = Copy.NeedShowLamp;
            this.OnlyOneStep = Copy.OnlyOneStep;
            this.Format = Copy.Format;
            this.HasError = Copy.HasError;
            this.HasChanged = Copy.HasChanged;           
            this.OnPropertyChanged(() => Value);
            this.OnPropertyChanged(() => PrevValue);
            // Caches the text of the copied current value, read from the top of the cloned
            // RedoValue.
            _StrValue = StrGetVal();
        }

        protected string _Format;
        public string Format
        {
            get
            {
                return _Format;
            }
            set
            {
                _Format = value;
                this.OnPropertyChanged(() => Format);
            }
        }

        protected bool _NeedShowLamp;
        public bool NeedShowLamp
        {
            get
            {
                return _NeedShowLamp;
            }
            set
            {
                _NeedShowLamp = value;
                this.OnPropertyChanged(() => NeedShowLamp);
            }
        }
        protected bool _HasError;

        /// <summary>
        /// The setter has no equality check, so every assignment notifies bindings and raises
        /// eHAS_Error with the new flag.
        /// </summary>
        public virtual bool HasError
        {
            get
            {
                return _HasError;
            }
            set
            {
                _HasError = value;
                this.OnPropertyChanged(() => HasError);           
                eHAS_Error?.Invoke(this, new UEventPools.ElementEventArgs(_HasError));
            }
        }

        /// <summary>
        /// Labels written into the change message before the previous value and before the current
        /// value.
        /// </summary>
        protected const string Prev = "cтарое значение";
        protected const string NewValue = "новое значение";   

        /// <summary>
        /// Makes the current tops the new baseline. The tops of both stacks become BasicPValue and
        /// BasicValue, the rest of the history is cleared, and each stack is refilled with one
        /// entry. Any exception, such as popping an empty stack, is swallowed, and HasChanged is
        /// still reset to false afterwards.
        /// </summary>
        public void Unchanged() {
            try
            {
                T P = UndoValue.Pop();
                T V = RedoValue.Pop();
                UndoValue.Clear();
                RedoValue.Clear();
                BasicPValue = P;
                BasicValue = V;
                // The PrevValue setter pushes P onto the emptied UndoValue and sets HasChanged by
                // comparing P with the old _Value.
                this.PrevValue = P;
                // RedoValue was just cleared, so Count2 is false and nextValue becomes V.
                if (!this.Count2)
                {
                    this.nextValue = V;
                }

                SetValue(V);
                this.OnPropertyChanged(() => Value);
                this.OnPropertyChanged(() => PrevValue);
            }
            catch
            {

            }
            // Written through the field, so msgonCH and eHAS_Changed are not updated here; only
            // the property notification is raised.
            _HasChanged = false;
            this.OnPropertyChanged(() => HasChanged);


        }

        protected bool _HasChanged;
        /// <summary>
        /// Setting this recomputes msgonCH straight away. eHAS_Changed and the property
        /// notification are queued on the WPF application dispatcher at ContextIdle priority, so a
        /// running Application is required. The queued code reads _HasChanged only when it runs, so
        /// a direct write to the field before then changes what the event reports.
        /// </summary>
        public bool HasChanged
        {
            get
            {
                return _HasChanged;
            }
            set
            {
                _HasChanged = value;
                msgonCH = Onchengedmsg(); ;
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        eHAS_Changed?.Invoke(this, new UEventPools.ElementEventArgs(_HasChanged));
                        this.OnPropertyChanged(() => HasChanged);
                    }), DispatcherPriority.ContextIdle, null);
            }
        }
        protected string _Name;
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
                this.OnPropertyChanged(() => Name);
            }
        }

        protected string _msgonCH;
        public string msgonCH
        {
            get
            {
                return _msgonCH;
            }
            set
            {
                _msgonCH = value;
                this.OnPropertyChanged(() => msgonCH);

            }
        }

        /// <summary>
        /// Builds a fixed-width line with the name padded to 16 characters and the old-value label
        /// to 17. It then writes "= " and the previous text padded to 16, the new-value label
        /// padded to 17, then "= " and the current text padded to 15. Negative widths pad on the
        /// right. Returns an empty string while nothing has changed.
        /// </summary>
        public virtual string Onchengedmsg()
        {
            if (_HasChanged)
                return string.Format("{0,-16}{1,-17}= {2,-16}{3,-17}= {4,-15}", Name, Prev, FunctionStrGetPreVal.Invoke(), NewValue, FunctionStrGetVal.Invoke());
            else return "";
        }
        /// <summary>
        /// Formats the previous value with _Format, which the base constructor sets to "{0}".
        /// </summary>
        public virtual string StrGetPreVal()
        {
            return string.Format(_Format, GetPreValue());

        }
        public virtual string StrGetVal()
        {

            return string.Format(_Format, GetValue());

        }

        /// <summary>
        /// Holds the value the next Redo would reach, or the value just set when there are no redo
        /// entries. Undo assigns it and reads it back at once for its comparison.
        /// </summary>
        protected T _nextValue;
        public T nextValue
        {

            get
            {
                return _nextValue;

            }
            set
            {

                _nextValue = value;
                this.OnPropertyChanged(() => nextValue);

            }
        }

        /// <summary>
        /// This baseline pair is what Clear restores into the stacks. Unchanged and TruncateHistory
        /// set it, and the copy constructor copies it.
        /// </summary>
        protected T _BasicValue;
        public T BasicValue
        {
            get
            {
                return _BasicValue;
            }
            set
            {
                _BasicValue = value;
            }
        }

        protected T _BasicPValue;
        public T BasicPValue
        {
            get
            {
                return _BasicPValue;
            }
            set
            {
                _BasicPValue = value;
            }
        }

        /// <summary>
        /// Untyped view of Value. The setter unboxes with a cast, so a boxed value of a different
        /// type throws InvalidCastException.
        /// </summary>
        public object Value_2
        {
            get
            {
                return Value;
            }
            set
            {
                Value = (T)value;
            }
        }

        public object PrevValue_2
        {
            get
            {
                return PrevValue;
            }

            set
            {
                PrevValue = (T)value;
            }
        }

        /// <summary>
        /// Hook that normalises text written to StrValue before validation; the base returns the
        /// text unchanged.
        /// </summary>
        public virtual string StrSetVal(string value)
        {
            return value;
        }

        /// <summary>
        /// Uses Convert.ChangeType, which throws when StrValue does not parse as T.
        /// </summary>
        public virtual T Converter()
        {
            return (T)Convert.ChangeType(StrValue, typeof(T));
        }
        /// <summary>
        /// Validation hook for the current _StrValue; the base accepts any text.
        /// </summary>
        public virtual bool isValid()
        {
            return true;
        }
        protected string _StrValue;
        /// <summary>
        /// Invalid text is kept for display but never reaches Value. Valid text is converted and
        /// assigned through the Value setter, which then rewrites _StrValue from the formatted
        /// stored value.
        /// </summary>
        public string StrValue
        {
            get
            {
                return _StrValue;
            }

            set
            {
                _StrValue = StrSetVal(value);

                if (isValid() == false)
                {


                    // For invalid input with at most one undo entry, the top of UndoValue is
                    // duplicated so that Count1 turns true. In OnlyOneStep mode nothing is pushed.
                    // Peek throws if UndoValue is empty.
                    if ((!OnlyOneStep) && (UndoValue.Count() <= 1))
                    {
                        T temp = UndoValue.Peek();
                        UndoValue.Push(temp);
                        this.OnPropertyChanged(() => UndoValue);
                        this.OnPropertyChanged(() => PrevValue);
                        this.OnPropertyChanged(() => Count2);
                        this.OnPropertyChanged(() => Count1);
                    }
                    this.OnPropertyChanged(() => StrValue);
                    return;
                }
                else
                {
                    Value = Converter();
                    return;
                }

            }
        }
        protected T _Value;
        /// <summary>
        /// Assigning the value that is already current does nothing. Otherwise the old value goes
        /// onto UndoValue and RedoValue is reset to hold only the new value, which discards any
        /// redo entries. Example with int and both stacks [0] (tops last): Value = 5 gives Undo
        /// [0,0] and Redo [5], so HasChanged is true. Value = 7 then gives Undo [0,0,5] and Redo
        /// [7].
        /// </summary>
        public T Value
        {
            get
            {
                return GetValue();
            }
            set
            {
                T mvalue = GetValue();

                if (mvalue.Equals(value))
                {
                    return;
                }

                SetPrevValue(GetValue());

                // This check runs before SetValue clears RedoValue. While redo entries exist,
                // nextValue keeps pointing at the redo target.
                if (!this.Count2)
                {
                    this.nextValue = value;
                }
                SetValue(value);

                this.OnPropertyChanged(() => Value);
                this.OnPropertyChanged(() => PrevValue);

                if (!this.GetPreValue().Equals(this.GetValue()))
                {
                    HasChanged = true;
                }
                else
                {
                    HasChanged = false;
                }


                // The text is rebuilt from the stored value, which a subclass such as FloatContent
                // may already have rounded.
                _StrValue = StrGetVal();
                this.OnPropertyChanged(() => StrValue);

            }
        }


        /// <summary>
        /// True when UndoValue holds more than the single baseline entry.
        /// </summary>
        public bool Count1
        {
            get
            {
                return this.UndoValue.Count > 1;
            }
        }

        /// <summary>
        /// True when RedoValue holds entries beneath the current value; Redo checks this before
        /// doing anything.
        /// </summary>
        public bool Count2
        {
            get
            {
                return RedoValue.Count > 1;
            }
        }

        /// <summary>
        /// Peek throws InvalidOperationException when RedoValue is empty.
        /// </summary>
        public virtual T GetValue()
        {

            return this.RedoValue.Peek();
        }

        /// <summary>
        /// Replaces the whole redo side with the single new value, so any redo history is lost.
        /// </summary>
        public virtual void SetValue(T value)
        {
            _Value = value;
            this.RedoValue.Clear();
            this.RedoValue.Push(value);
            this.OnPropertyChanged(() => Count2);
        }

        /// <summary>
        /// Hard reset to one value: both stacks hold only that value. The flags are cleared through
        /// their fields, so no events or dispatcher work occur. Afterwards Count1, Count2 and
        /// HasChanged are all false.
        /// </summary>
        public void SetValue_n(T value)
        {
            _Value = value;
            _PrevValue = value;
            this.UndoValue.Clear();
            this.RedoValue.Clear();
            this.RedoValue.Push(value);
            this.UndoValue.Push(value);
            _HasChanged = false;
            _HasError = false;
            this.OnPropertyChanged(() => HasChanged);
            this.OnPropertyChanged(() => HasError);
            this.OnPropertyChanged(() => Count2);
            this.OnPropertyChanged(() => Count2);
            this.OnPropertyChanged(() => Count1);
            this.OnPropertyChanged(() => Value);
            this.OnPropertyChanged(() => PrevValue);
            _StrValue = StrGetVal();
            this.OnPropertyChanged(() => StrValue);

        }

        /// <summary>
        /// Re-raises notifications for every bound property without changing any state.
        /// </summary>
        public virtual void Upload()
        {
            this.OnPropertyChanged(() => Name);
            this.OnPropertyChanged(() => Count2);
            this.OnPropertyChanged(() => Count1);
            this.OnPropertyChanged(() => Value);
            this.OnPropertyChanged(() => HasChanged);
            this.OnPropertyChanged(() => HasError);
            this.OnPropertyChanged(() => PrevValue);
            this.OnPropertyChanged(() => StrValue);
        }
        /// <summary>
        /// With an empty UndoValue the previous value falls back to the current one, so the two
        /// compare equal.
        /// </summary>
        public virtual T GetPreValue()
        {

            return this.UndoValue.Count > 0 ? this.UndoValue.Peek() : GetValue();
        }
        protected void SetPrevValue(T value)
        {
            _PrevValue = value;

            if (OnlyOneStep)
            {
                if (UndoValue.Count() == 0)
                {
                    UndoValue.Push(value);
                }
            }
            else
            {
                UndoValue.Push(value);
            }

            this.OnPropertyChanged(() => Count1);
        }

        /// <summary>
        /// Public variant of SetPrevValue. In OnlyOneStep mode it overwrites the single entry, and
        /// it sets HasChanged by comparing the value with the current one. Example: with
        /// OnlyOneStep, Undo [3] and current 5, calling SetPrevValue1(5) leaves Undo [5] and
        /// HasChanged false.
        /// </summary>
        public void SetPrevValue1(T value)
        {
            _PrevValue = value;

            if (OnlyOneStep)
            {
                if (UndoValue.Count() == 0)
                {
                    UndoValue.Push(value);
                }
                else
                {
                    UndoValue.Pop();
                    UndoValue.Push(value);
                }
            }
            else
            {
                UndoValue.Push(value);
            }

            if (!this.GetValue().Equals(value))
            {
                HasChanged = true;
            }
            else
            {
                HasChanged = false;
            }

            this.OnPropertyChanged(() => msgonCH);
            this.OnPropertyChanged(() => HasChanged);
            this.OnPropertyChanged(() => PrevValue);
            this.OnPropertyChanged(() => Count2);
            this.OnPropertyChanged(() => Count1);
        }

        protected T _PrevValue;
        /// <summary>
        /// The setter pushes through SetPrevValue, so the OnlyOneStep rule applies. It then sets
        /// HasChanged by comparing the new top of UndoValue with the _Value field.
        /// </summary>
        public T PrevValue
        {
            get
            {
                return GetPreValue();
            }
            set
            {
                SetPrevValue(value);

                if (!this.GetPreValue().Equals(this._Value))
                {
                    HasChanged = true;
                }
                else
                {
                    HasChanged = false;
                }

                this.OnPropertyChanged(() => PrevValue);
            }

        }

        public ICommand CMD_Redo { get; set; }

        public ICommand CMD_Undo { get; set; }
        
        /// <summary>
        /// Steps back one entry by popping the top of UndoValue and pushing it onto RedoValue as
        /// the new current value. Continuing the Value example, Undo [0,0,5] with Redo [7] becomes
        /// Undo [0,0] with Redo [7,5]. The current value is then 5, the previous value 0, and
        /// HasChanged is true.
        /// </summary>
        public void Undo()
        {
            // A Count of one is enough, so the last baseline entry can be popped too; after that
            // GetPreValue falls back to the current value.
            if (UndoValue.Count >= 1)
            {
                T temp = UndoValue.Pop();
                if (!OnlyOneStep)
                {
                    nextValue = RedoValue.Peek();
                // A popped entry equal to the current value is dropped rather than pushed, so Undo
                // does not stack a duplicate.
                if (!nextValue.Equals(temp)) 
                    {
                        RedoValue.Push(temp);
                    }
                }
                else
                {
                    // In OnlyOneStep mode the popped value replaces the current one, leaving no
                    // redo entry behind.
                    RedoValue.Pop();
                    RedoValue.Push(temp);
                }

               
                if (!this.GetPreValue().Equals(this.GetValue()))
                {
                    HasChanged = true;
                }
                else
                {
                    HasChanged = false;
                }



                _StrValue = StrGetVal();
                this.OnPropertyChanged(() => StrValue);
                this.OnPropertyChanged(() => Count1);
                this.OnPropertyChanged(() => Count2);
                this.OnPropertyChanged(() => Value);
                this.OnPropertyChanged(() => PrevValue);


            }
        }

        /// <summary>
        /// Moves the current value back onto UndoValue and makes the entry beneath it current. From
        /// Undo [0,0] with Redo [7,5], the 5 is popped and pushed onto UndoValue, leaving Redo [7].
        /// The current value is 7 again, and nextValue is 7.
        /// </summary>
        public void Redo()
        {


            if (Count2)
            {

                T mTemp = this.RedoValue.Pop();

                // Reads the entry that a following Redo would reach by popping the new current
                // value, peeking beneath it, then pushing it back, so RedoValue is left unchanged.
                if (RedoValue.Count > 1)
                {
                    T s1 = RedoValue.Pop();

                    this.nextValue = RedoValue.Peek();
                    RedoValue.Push(s1);
                }
                else
                {
                    nextValue = RedoValue.Peek();
                }

                UndoValue.Push(mTemp);

                if (!this.GetPreValue().Equals(this.GetValue()))
                {
                    HasChanged = true;
                }
                else
                {
                    HasChanged = false;
                }


                _StrValue = StrGetVal();
                this.OnPropertyChanged(() => StrValue);
                this.OnPropertyChanged(() => Count1);
                this.OnPropertyChanged(() => Count2);
                this.OnPropertyChanged(() => Value);
                this.OnPropertyChanged(() => PrevValue);



            }
        }

        /// <summary>
        /// Resets both stacks to the stored baseline pair. HasChanged and _StrValue are not
        /// recomputed; only a StrValue notification is raised.
        /// </summary>
        public void Clear()
        {
            this.UndoValue.Clear();
            this.RedoValue.Clear();
            this.UndoValue.Push(this.BasicPValue);
            this.RedoValue.Push(this.BasicValue);

            this.OnPropertyChanged(() => StrValue);
                
        }
        /// <summary>
        /// Works like Unchanged, but exceptions are not caught, so Pop throws on an empty stack.
        /// HasChanged is recomputed through push instead of being forced to false.
        /// </summary>
        public void TruncateHistory()
        {
            var prev = this.UndoValue.Pop();
            var value = this.RedoValue.Pop();
            this.UndoValue.Clear();
            this.RedoValue.Clear();
            this.BasicPValue = prev;
            this.BasicValue = value;
            this.PrevValue = prev;
            push(value);

            this.OnPropertyChanged(() => StrValue);
        }

       /// <summary>
       /// Applies a value as current without touching UndoValue, then recomputes HasChanged from
       /// the two tops.
       /// </summary>
       private void push(T value)
        {
            if (!this.Count2)
            {
                this.nextValue = value;
            }
            SetValue(value);

            this.OnPropertyChanged(() => Value);
            this.OnPropertyChanged(() => PrevValue);

            if (!this.GetPreValue().Equals(this.GetValue()))
            {
                HasChanged = true;
            }
            else
            {
                HasChanged = false;
            }

            return;
        }
        public virtual void OnPrevEquals()
        {
            
        }

        public virtual void OnPrevnotEquals()
        {

        }

        public virtual void OnEquals()
        {

        }
        public bool CheckCredentials()
        {
            return HasError;
        }
        public virtual void OnnotEquals()
        {
         
        }

        /// <summary>
        /// Handler shape for eHAS_Changed and eHAS_Error; the args carry the new flag value.
        /// </summary>
        public delegate void ContentChangedHandler(object sender, UEventPools.ElementEventArgs eventArgs);
        public delegate void ContentErrorHandler(object sender, UEventPools.ElementEventArgs eventArgs);


    }
}
