/*
 * Keeps four EconomyTHRande periods, numbered 1 to 4, and combines their error and changed flags
 * into single HasError and HasChanged values. Each period reports through events into the HASError
 * and HASChanged arrays, which are indexed by the period's num minus one. Any true entry sets the
 * matching combined flag, and the setter then raises this class's own event. Up and Down swap the
 * selected period with its neighbour, renumber both, mark them changed and then call Update.
 * Range0 to Range3 give the view fixed bindings by position, so after a swap they point at the
 * moved items.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using UEventPools;

namespace Termostat6.Model.Economy
{
    public class ThirdEconomyMode : BaseModel
    {
        int indexarray;
        /// <summary>
        /// Only entries 0 to 3 are written by the four periods. The 64-entry size just limits how
        /// large num can be before the handler's index fails.
        /// </summary>
        public bool[] HASError;
        public bool[] HASChanged;

        public delegate void ContentChangedHandler(object sender, ElementEventArgs eventArgs);
        public event ContentChangedHandler eHAS_Changed;


        public delegate void ContentErrorHandler(object sender, ElementEventArgs eventArgs);
        public event ContentErrorHandler eHAS_Error;

        /// <summary>
        /// Each period starts with MinValue times and zero values, and both handlers are subscribed
        /// before it is added. Selected starts on the first period.
        /// </summary>
        public ThirdEconomyMode()
        {
            indexarray = 0;
            HASError = new bool[64];
            HASChanged = new bool[64];
            Ranges = new ObservableCollection<EconomyTHRande>();
            for (int i = 0; i < 4; i++)
            {
                EconomyTHRande range = new EconomyTHRande(i + 1, DateTime.MinValue, DateTime.MinValue, 0.0f, 0);
                range.eHAS_Changed += new EconomyTHRande.ContentChangedHandler(Range_eHAS_Changed);
                range.eHAS_Error += new EconomyTHRande.ContentErrorHandler(Range_eHAS_Error);
                Ranges.Add(range);
                indexarray += 4;
            }
            Selected = Ranges.First();
        }

        /// <summary>
        /// If the sender is not a period, or its number is outside the array, the exception is
        /// swallowed. The combined flag is still recomputed from the unchanged array.
        /// </summary>
        private void Range_eHAS_Error(object sender, ElementEventArgs eventArgs)
        {
            try
            {
                EconomyTHRande it = (EconomyTHRande)sender;
                HASError[it.num - 1] = ElementEventArgs.GetBoolValueFromEventArg(eventArgs);
            }
            catch (Exception err) { }
            this.HasError = hasitError();
        }

        private void Range_eHAS_Changed(object sender, ElementEventArgs eventArgs)
        {
            try
            {
                EconomyTHRande it = (EconomyTHRande)sender;
                HASChanged[it.num - 1] = ElementEventArgs.GetBoolValueFromEventArg(eventArgs);
            }
            catch (Exception err) { }

            this.HasChanged = isitchanged();
        }
        private ObservableCollection<EconomyTHRande> _Ranges;
        public ObservableCollection<EconomyTHRande> Ranges
        {
            get { return _Ranges; }
            // Moves the CollectionChanged subscription from the old collection to the new one, so
            // a replaced collection no longer raises change notices on this model.
            set
            { 
                if (_Ranges != null)
                {
                    _Ranges.CollectionChanged -= Ranges_CollectionChanged;
                }
                _Ranges = value;
                if (_Ranges != null)
                {
                    _Ranges.CollectionChanged += Ranges_CollectionChanged;
                }
            }
        }
        private EconomyTHRande _Selected;
        public EconomyTHRande Selected
        {
            get { return _Selected; }
            set { _Selected = value; OnPropertyChanged(() => Selected); }
        }
        public EconomyTHRande Range0
        {
            get
            {
                // Reads by position, not by num. This is correct only while Up and Down keep index
                // equal to num minus one.
                return Ranges[0];
            }
            set { Ranges[0] = value; OnPropertyChanged(() => Range0); }
        }
        public EconomyTHRande Range1
        {
            get
            {
                return Ranges[1];
            }
            set { Ranges[1] = value; OnPropertyChanged(() => Range1); }
        }
        public EconomyTHRande Range2
        {
            get
            {
                return Ranges[2];
            }
            set { Ranges[2] = value; OnPropertyChanged(() => Range2); }
        }
        public EconomyTHRande Range3
        {
            get
            {
                return Ranges[3];
            }
            set { Ranges[3] = value; OnPropertyChanged(() => Range3); }
        }

        /// <summary>
        /// Any add, replace or move in the list, including through the Range0 to Range3 setters, is
        /// passed on as a change of the Ranges property.
        /// </summary>
        void Ranges_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanging(() => Ranges);
            OnPropertyChanged(() => Ranges);
        }

        bool isitchanged()
        {
            foreach (var item in HASChanged)
            {
                if (item)
                    return true;
            }
            return false;
        }
        bool hasitError()
        {
            foreach (var item in HASError)
            {
                if (item)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Sends a change notice for each position and then calls that period's own update, in
        /// order 0 to 3.
        /// </summary>
        internal void Update()
        {
            OnPropertyChanged(() => Range0);
            Range0.update();
            OnPropertyChanged(() => Range1);
            Range1.update();
            OnPropertyChanged(() => Range2);
            Range2.update();
            OnPropertyChanged(() => Range3);
            Range3.update();
        }

        public void AddRange()
        {
            Selected.AddRange();
            Update();
        }


        /// <summary>
        /// Example with Selected.num 3: the item at index 2 moves to index 1 and the two are
        /// renumbered 2 and 3. For num 1, no period has num 0, so the default Range0 is the period
        /// itself, the numbers match and nothing moves.
        /// </summary>
        internal void Up()
        {
            int current = Selected.num;
            int updated = Selected.num - 1;

            var from = Ranges.Where(it => it.num == current).DefaultIfEmpty(Range0).First();
            var to = Ranges.Where(it => it.num == (current - 1)).DefaultIfEmpty(Range0).First();

            if (from.num != to.num)
            {
                this.Ranges.Move((current - 1), updated - 1);
                this.Ranges[updated - 1].num = updated;
                this.Ranges[updated].num = updated + 1;

                this.Ranges[updated - 1].HasChanged = true;
                this.Ranges[updated].HasChanged = true;
                this.Update();
            }
        }

        /// <summary>
        /// Example with Selected.num 2: Move(2, 1) brings the period numbered 3 to index 1, and
        /// then indexes 1 and 2 are renumbered 2 and 3, which swaps the pair. For num 4, no period
        /// has num 5, so the default is the period itself and nothing moves.
        /// </summary>
        internal void Down()
        {
            int current = Selected.num;

            var from = Ranges.Where(it => it.num == current).DefaultIfEmpty(Range0).First();
            var to = Ranges.Where(it => it.num == (current + 1)).DefaultIfEmpty(from).First();

            if (from.num != to.num)
            {
                this.Ranges.Move(current, current - 1);

                this.Ranges[current - 1].num = current;
                this.Ranges[current].num = current + 1;

                this.Ranges[current - 1].HasChanged = true;
                this.Ranges[current].HasChanged = true;
                this.Update();
            }
        }

        private bool _HasError;
        /// <summary>
        /// Raises eHAS_Error right away on the calling thread, on every set, even if the value has
        /// not changed.
        /// </summary>
        public bool HasError
        {
            get { return _HasError; }
            set
            {
                _HasError = value;
                if (eHAS_Error != null)
                    eHAS_Error(this, new ElementEventArgs(_HasError));

                OnPropertyChanged(() => HasError);
            }
        }

        private bool _HasChanged;
        public bool HasChanged
        {
            get { return _HasChanged; }
            // The event and the property notice are queued on the UI dispatcher at ContextIdle, so
            // listeners see the change later. They read the field at that moment, not the value
            // passed to this set.
            set
            {
                _HasChanged = value;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (eHAS_Changed != null)
                        eHAS_Changed(this, new ElementEventArgs(_HasChanged));
                    OnPropertyChanged(() => HasChanged);
                }),
                DispatcherPriority.ContextIdle);
            }
        }

        /// <summary>
        /// Resets the combined flags first, then every array entry, and then asks each period to
        /// clear its own flags.
        /// </summary>
        internal void FlagClear()
        {
            HasChanged = false;
            HasError = false;

            for (int i = 0; i < 64; i++)
            {
                HASError[i] = false;
                HASChanged[i] = false;
            }

            foreach (var s in Ranges)
                s.FlagClear();
        }
    }
}
