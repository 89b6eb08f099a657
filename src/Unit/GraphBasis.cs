/*
 * Holds six FloatContent settings for a heating graph in a fixed array and folds their per-item
 * change and error notifications into two aggregate flags, HasChanged and HasError. The
 * constructor fills the slots in the order of the index constants. Subscribe attaches handlers to
 * the four editable items. Each item event updates a per-slot flag, and the aggregate is then
 * recomputed and announced later on the WPF dispatcher. Editing T11 or Tn also pushes a derived
 * value into GraphMax or GraphXMax. Unchanged clears every slot flag, calls Unchanged on each item
 * and clears both aggregates.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using Termostat.ContentClasess;
using UEventPools;

namespace Termostat6.Unit
{
    public class GraphBasis: BaseModel
    {
        /// <summary>
        /// Running counter passed to each FloatContent as its last constructor argument; after the
        /// constructor it stands at 6.
        /// </summary>
        private int indexarray = 0;
        /// <summary>
        /// Number of slots in Contetnt and in both flag arrays; the index constants _tn_ to
        /// _GraphXMax_ cover 0 to 5.
        /// </summary>
        private const int count = 6;
        /// <summary>
        /// Per-slot error flags, written by Item_eHAS_Error and read by hasitError.
        /// </summary>
        private bool[] HASError_GB = new bool[count];
        /// <summary>
        /// Per-slot changed flags; isitchanged reads only the first four of them.
        /// </summary>
        private bool[] HASChanged_GB = new bool[count];
        public delegate void ContentChangedHandler(object sender, ElementEventArgs eventArgs);
        /// <summary>
        /// Raised with the new aggregate HasChanged value, queued through the dispatcher rather
        /// than raised inside the setter; eHAS_Error below works the same way for HasError.
        /// </summary>
        public event ContentChangedHandler eHAS_Changed;
        public delegate void ContentErrorHandler(object sender, ElementEventArgs eventArgs);
        public event ContentErrorHandler eHAS_Error;

        #region I
        //working fields
        private Dictionary<int, String> keis;
        /// <summary>
        /// Default, minimum and maximum for the four editable settings, keyed by the same slot
        /// constants; the numbers match the literals passed to FloatContent in the constructor.
        /// </summary>
        private Dictionary<int, float> defaultvalue;
        private Dictionary<int, float> defaultvalueMin;
        private Dictionary<int, float> defaultvalueMax;
        /// <summary>
        /// Builds the four lookup dictionaries; Dictionary.Add throws on a repeated key, so each
        /// slot constant can appear only once per dictionary.
        /// </summary>
        void Create()
        {
            keis = new Dictionary<int, string>();
            defaultvalue = new Dictionary<int, float>();
            defaultvalueMin = new Dictionary<int, float>();
            defaultvalueMax = new Dictionary<int, float>();
            keis.Add(_tn_, "Tнв Min");
            keis.Add(_th_, "Тбаланса");
            keis.Add(_TpMax_, "T11 Max");
            keis.Add(_ToMax_, "T2 Max");
            defaultvalue.Add(_tn_, -30);
            defaultvalue.Add(_th_, 20);
            defaultvalue.Add(_TpMax_, 95);
            defaultvalue.Add(_ToMax_, 70);
            defaultvalueMin.Add(_tn_, -60);
            defaultvalueMin.Add(_th_, 9);
            defaultvalueMin.Add(_TpMax_, 30);
            defaultvalueMin.Add(_ToMax_, 10);
            defaultvalueMax.Add(_tn_, 0);
            defaultvalueMax.Add(_th_, 30);
            defaultvalueMax.Add(_TpMax_, 150);
            defaultvalueMax.Add(_ToMax_, 150);
        }
        public GraphBasis()
        {
            Create();
            // The last argument runs 0 to 5 in the same order as _tn_, _th_, _TpMax_, _ToMax_,
            // _GraphMax_ and _GraphXMax_. The handlers index the flag arrays by each sender's
            // indexarray_2 and compare it with these constants, so this order has to stay in step
            // with them.
            Tmin = new FloatContent(-30, "Tнв Min", -60, 0, "{0:#0}", indexarray++);
            Tmin.OnlyOneStep = true;
            Tn = new FloatContent(20, "Тбаланса", 9, 30, "{0:#0}", indexarray++);
            Tn.OnlyOneStep = true;
            T11 = new FloatContent(95, "T11 Max", 30, 150, "{0:#0}", indexarray++);
            T11.OnlyOneStep = true;
            T21 = new FloatContent(70, "T2 Max", 10, 150, "{0:#0}", indexarray++);
            T21.OnlyOneStep = true;
            // GraphMax and GraphXMax start as copies of T11 and Tn (95 and 20) and are not passed
            // to Subscribe; this class updates them only from Item_eHAS_Changed.
            GraphMax = new FloatContent(95, "T11 Max", 30, 150, "{0:#0}", indexarray++);
            GraphXMax = new FloatContent(20, "Тбаланса", 9, 30, "{0:#0}", indexarray++);
        }
        #endregion
        #region EMB
        /// <summary>
        /// Writes the backing fields directly rather than through the setters, so no eHAS_Changed
        /// or eHAS_Error event is queued and only PropertyChanged fires, synchronously. Every one
        /// of the six slots must already hold a FloatContent.
        /// </summary>
        public void Unchanged()
        {
            for (int x = 0; x < count; x++)
            {
                HASChanged_GB[x] = false;
                HASError_GB[x] = false;
                Contetnt[x].Unchanged();
            }
            _HasError = false;
            _HasChanged = false;
            OnPropertyChanged(() => HasError);
            OnPropertyChanged(() => HasChanged);
        }
        /// <summary>
        /// Each call adds another copy of the handlers, so calling it twice without UnSubscribe
        /// makes each item event run the handler twice.
        /// </summary>
        public void Subscribe()
        {
            Tmin.eHAS_Changed += Item_eHAS_Changed;
            Tmin.eHAS_Error += Item_eHAS_Error;
            T11.eHAS_Changed += Item_eHAS_Changed;
            T11.eHAS_Error += Item_eHAS_Error;
            T21.eHAS_Changed += Item_eHAS_Changed;
            T21.eHAS_Error += Item_eHAS_Error;
            Tn.eHAS_Changed += Item_eHAS_Changed;
            Tn.eHAS_Error += Item_eHAS_Error;
        }
        public void UnSubscribe()
        {
            // Each removal sits in its own try, so an exception on one item, such as a null
            // property, does not stop the remaining removals.
            try { Tmin.eHAS_Changed -= Item_eHAS_Changed; } catch { }
            try { Tmin.eHAS_Error -= Item_eHAS_Error; } catch { }
            try { T11.eHAS_Changed -= Item_eHAS_Changed; } catch { }
            try { T11.eHAS_Error -= Item_eHAS_Error; } catch { }
            try { T21.eHAS_Changed -= Item_eHAS_Changed; } catch { }
            try { T21.eHAS_Error -= Item_eHAS_Error; } catch { }
            try { Tn.eHAS_Changed -= Item_eHAS_Changed; } catch { }
            try { Tn.eHAS_Error -= Item_eHAS_Error; } catch { }
        }
        /// <summary>
        /// Stores the sender's error state in its slot and recomputes HasError from all six slots.
        /// An exception from the cast or the array index is swallowed, and HasError is recomputed
        /// regardless.
        /// </summary>
        void Item_eHAS_Error(object sender, ElementEventArgs eventArgs)
        {
            try
            {
                IEXTContent item = (IEXTContent)sender;
                HASError_GB[item.indexarray_2] = ElementEventArgs.GetBoolValueFromEventArg(eventArgs);
            }
            catch (Exception) { }
            HasError = hasitError();
        }
        /// <summary>
        /// Example: T11 changed to 100 sets GraphMax to 105, and Tn changed to 22 sets GraphXMax to
        /// 23. The derived value is written before the changed flag is stored, and the aggregate is
        /// recomputed even when the cast or indexing throws.
        /// </summary>
        void Item_eHAS_Changed(object sender, ElementEventArgs eventArgs)
        {
            try
            {
                IEXTContent item = (IEXTContent)sender;
                if (item.indexarray_2 == _TpMax_)
                {
                    GraphMax.Value = T11.Value + 5;
                }
                if (item.indexarray_2 == _th_)
                {
                    GraphXMax.Value = Tn.Value + 1;
                }
                HASChanged_GB[item.indexarray_2] = ElementEventArgs.GetBoolValueFromEventArg(eventArgs);
            }
            catch (Exception) { }
            HasChanged = isitchanged();
        }
        private bool _HasChanged = false;
        public bool HasChanged
        {
            get { return _HasChanged; }
            set
            {
                // The field takes the value at once, but the event and PropertyChanged run later
                // at ContextIdle priority and read _HasChanged only when they run, so two quick
                // sets announce the last value twice. Application.Current must exist.
                _HasChanged = value;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.eHAS_Changed?.Invoke(this, new ElementEventArgs(_HasChanged));
                    OnPropertyChanged(() => HasChanged);
                }), DispatcherPriority.ContextIdle, null);
            }
        }
        private bool _HasError = false;
        public bool HasError
        {
            get { return _HasError; }
            set
            {
                // Same deferred pattern as the HasChanged setter, carrying _HasError as it stands
                // when the queued action runs.
                _HasError = value;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.eHAS_Error?.Invoke(this, new ElementEventArgs(_HasError));
                    OnPropertyChanged(() => HasError);
                }), DispatcherPriority.ContextIdle, null);
            }
        }
        /// <summary>
        /// Loops up to HASChanged_GB.Length - 2, that is slots 0 to 3, so changes recorded for
        /// GraphMax and GraphXMax never make HasChanged true.
        /// </summary>
        bool isitchanged()
        {
            for (int x = 0; x < HASChanged_GB.Length - 2; x++)
            {
                if (HASChanged_GB[x]) return true;
            }
            return false;
        }
        /// <summary>
        /// Unlike isitchanged, checks all six slots and returns true on the first set flag.
        /// </summary>
        bool hasitError()
        {
            for (int x = 0; x < HASError_GB.Length; x++)
            {
                if (HASError_GB[x]) return true;
            }
            return false;
        }
        #endregion
        #region Fields
        private const int _tn_ = 0;
        private const int _th_ = 1;
        private const int _TpMax_ = 2;
        private const int _ToMax_ = 3;
        private const int _GraphMax_ = 4;
        private const int _GraphXMax_ = 5;
        /// <summary>
        /// Backing store for the six properties below; each property reads and writes one fixed
        /// slot.
        /// </summary>
        private FloatContent[] Contetnt = new FloatContent[count];
        #region Properties
        public FloatContent Tmin
        {
            get
            {
                return Contetnt[_tn_];
            }
            set
            {
                Contetnt[_tn_] = value;
                OnPropertyChanged(() => Tmin);
            }
        }
        public FloatContent T11
        {
            get
            {
                return Contetnt[_TpMax_];
            }
            set
            {
                Contetnt[_TpMax_] = value;
                OnPropertyChanged(() => T11);
            }
        }
        public FloatContent GraphMax
        {
            get
            {
                return Contetnt[_GraphMax_];
            }
            set
            {
                Contetnt[_GraphMax_] = value;
                OnPropertyChanged(() => GraphMax);
            }
        }
        public FloatContent GraphXMax
        {
            get
            {
                return Contetnt[_GraphXMax_];
            }
            set
            {
                Contetnt[_GraphXMax_] = value;
                OnPropertyChanged(() => GraphXMax);
            }
        }
        public FloatContent T21
        {
            get
            {
                return Contetnt[_ToMax_];
            }
            set
            {
                Contetnt[_ToMax_] = value;
                OnPropertyChanged(() => T21);
            }
        }
        public FloatContent Tn
        {
            get
            {
                return Contetnt[_th_];
            }
            set
            {
                Contetnt[_th_] = value;
                OnPropertyChanged(() => Tn);
            }
        }
        #endregion
        #endregion

    }
}
