/*
 * Acts as the view model for four economy modes. The constructor builds the four mode objects,
 * hooks their change and error events, and subscribes to two event-pool events that select and
 * edit ranges of the third mode. Each mode's change or error report is stored in a per-mode slot
 * of HASChanged or HASError, and those slots are ORed into HasChanged and HasError. Those two
 * properties then notify the UI and rebroadcast through the event pool, tagged with ID. The
 * isFirst…isFourth properties act like radio buttons over the shared modes array. Dispose detaches
 * what the constructor attached.
 */
using System;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Resources;
using Termostat6.Model.Economy;
using Termostat6.Unit;
using UEventPools;
using Termostat6.Win;

namespace Termostat6.Model
{
    public class EcoModel : BaseModel
    {
        /// <summary>
        /// Sets the length of HASError, HASChanged and modes; the handler switches map exactly four
        /// mode types to indices 0 to 3, so both must change together.
        /// </summary>
        const int mcount = 4;
        /// <summary>
        /// Holds one slot per mode (0 first to 3 fourth), written by Item_eHAS_Error and ORed by
        /// hasitError.
        /// </summary>
        public bool[] HASError;
        /// <summary>
        /// Holds one slot per mode, written by Item_eHAS_Changed and ORed by isitchanged.
        /// </summary>
        public bool[] HASChanged;
        #region //------- ID -------------
        public long ID { get; set; }
        #endregion
        public delegate void ContentChangedHandler(object sender, ElementEventArgs eventArgs);
        public event ContentChangedHandler eHAS_Changed;
        //======================================================
        public delegate void ContentErrorHandler(object sender, ElementEventArgs eventArgs);
        public event ContentErrorHandler eHAS_Error;
        //======================================================
        public EcoModel()
        {
            HASError = new bool[mcount];
            HASChanged = new bool[mcount];
            Day_Demo = Daystream();
            Diap_Demo = Diapstream();
            Regim_Demo = Regstream();
            seterpoint = new EconomyTHRande();
            // modes must be allocated before the isFirst assignment below, because that setter
            // indexes it.
            modes = new bool[mcount];
            // Sets modes to {true,false,false,false}, so the first mode starts selected.
            isFirst = true;
            Emodes1 = new FirstEconomyMode();
            Emodes2 = new SecondEconomyMode();
            Emodes3 = new ThirdEconomyMode();
            Emodes4 = new FourthEconomyMode();
            // Every step of UnSubscribe is wrapped in an empty catch, so any failure there is
            // ignored before Subscribe attaches the handlers.
            UnSubscribe();
            Subscribe();
            HasForth = false;
        }

        /// <summary>
        /// Reports true if the first, second or fourth mode has changed; the third mode is not
        /// consulted.
        /// </summary>
        public bool HasE124Changed()
        {
            return Emodes1.HasChanged || Emodes2.HasChanged || Emodes4.HasChanged;
        }
        #region BASE

        void UnSubscribe()
        {

            // Failures from UnPublish are swallowed, as are those of each handler removal below.
            try { App.Eventpool.UnPublish(EventPoolEnum.EventPoolAllowedEvents.eItHasValueEvent.ToString()); } catch { }
            try { App.Eventpool.UnPublish(EventPoolEnum.EventPoolAllowedEvents.eSetValueEvent.ToString()); } catch { }
            
            try { Emodes1.eHAS_Changed -= Item_eHAS_Changed; } catch { }
            try { Emodes1.eHAS_Error -= Item_eHAS_Error; } catch { }

            try { Emodes2.eHAS_Changed -= Item_eHAS_Changed; } catch { }
            try { Emodes2.eHAS_Error -= Item_eHAS_Error; } catch { }

            try { Emodes3.eHAS_Changed -= Item_eHAS_Changed; } catch { }
            try { Emodes3.eHAS_Error -= Item_eHAS_Error; } catch { }

            try { Emodes4.eHAS_Changed -= Item_eHAS_Changed; } catch { }
            try { Emodes4.eHAS_Error -= Item_eHAS_Error; } catch { }
            
        }
        void Subscribe()
        {
            // Routes pool events to OneItHasValueEvent and OneSetValueEvent, which expect an
            // EconomyTHRande as sender.
            App.Eventpool.Subscribe(EventPoolEnum.EventPoolAllowedEvents.eItHasValueEvent.ToString(), OneItHasValueEvent); // ItHasvalue 
            App.Eventpool.Subscribe(EventPoolEnum.EventPoolAllowedEvents.eSetValueEvent.ToString(), OneSetValueEvent);     // Set value 
            
            // All four modes share the same two handlers, which tell the modes apart by sender
            // type name.
            Emodes1.eHAS_Changed += Item_eHAS_Changed;
            Emodes1.eHAS_Error += Item_eHAS_Error;

            Emodes2.eHAS_Changed += Item_eHAS_Changed;
            Emodes2.eHAS_Error += Item_eHAS_Error;

            Emodes3.eHAS_Changed += Item_eHAS_Changed;
            Emodes3.eHAS_Error += Item_eHAS_Error;

            Emodes4.eHAS_Changed += Item_eHAS_Changed;
            Emodes4.eHAS_Error += Item_eHAS_Error;
        }
        
        Stream Getsteams(string file)
        {
            // Looks up an SVG embedded in the Termostat-2K assembly under
            // Common/TeamsImages/Images/svg.
            StreamResourceInfo info = Application.GetResourceStream(new Uri("pack://application:,,,/Termostat-2K;component/Common/TeamsImages/Images/svg/" + file));

            // Returns null when the resource info or its stream is null. Otherwise a StreamReader
            // wraps the stream and only its BaseStream, the same resource stream, is returned.
            return info != null
                                 && info.Stream != null
                                 ? new StreamReader(info.Stream).BaseStream
                                 : null;
        }
         #endregion

        /// <summary>
        /// The three image streams are loaded once in the constructor and may be null.
        /// </summary>
        public Stream Day_Demo { get; set; }
        public Stream Diap_Demo { get; set; }
        public Stream Regim_Demo { get; set; }
        Stream Daystream()
        {
            return Getsteams("day.svg");
        }
        Stream Diapstream()
        {
            return Getsteams("diap.svg");
        }
        Stream Regstream()
        {
            return Getsteams("regim.svg");
        }
        /// <summary>
        /// When the event's bool is true, selects the third mode's range whose num matches the
        /// sender's. A wrong sender type, or no match (First throws), is swallowed and Selected
        /// stays unchanged.
        /// </summary>
        private void OneSetValueEvent(object sender, EventArgs e)
        {
            EconomyTHRande element = null;
            try
            {
                bool isSet = ElementEventArgs.GetBoolValueFromEventArg(e);
                element = (EconomyTHRande)sender;
                if (isSet == true)
                {
                    Emodes3.Selected = Emodes3.Ranges.Where(it => it.num == element.num).First<EconomyTHRande>();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// A true value selects the matching range and opens the edit dialog; a false value clears
        /// whatever range is currently selected, not necessarily the sender's. The third mode is
        /// then updated. Any exception skips the remaining steps, including Update.
        /// </summary>
        void OneItHasValueEvent(object sender, EventArgs e)
        {
            EconomyTHRande element = null;
            try
            {
                bool isSet = ElementEventArgs.GetBoolValueFromEventArg(e);
                element = (EconomyTHRande)sender;
                if (isSet == true)
                {
                    Emodes3.Selected = Emodes3.Ranges.Where(it => it.num == element.num).First<EconomyTHRande>();
                    AddRange();
                }
                else
                {
                    Emodes3.Selected.Clear();
                }
                Emodes3.Update();
            }
            catch (Exception) { }
        }

        private FirstEconomyMode _Emodes1;
        public FirstEconomyMode Emodes1 
        { 
            get 
            {
                return _Emodes1;
            } 
            set 
            { 
                _Emodes1 = value;
                OnPropertyChanged(() => Emodes1);
            } 
        }

        private SecondEconomyMode _Emodes2;
        public SecondEconomyMode Emodes2
        {
            get
            {
                return _Emodes2;
            }
            set
            {
                _Emodes2 = value;
                OnPropertyChanged(() => Emodes2);
            }
        }
        private ThirdEconomyMode _Emodes3;
        public ThirdEconomyMode Emodes3
        {
            get
            {
                return _Emodes3;
            }
            set
            {
                _Emodes3 = value;
                OnPropertyChanged(() => Emodes3);
            }
        }

        private FourthEconomyMode _Emodes4;
        public FourthEconomyMode Emodes4
        {
            get
            {
                return _Emodes4;
            }
            set
            {
                _Emodes4 = value;
                OnPropertyChanged(() => Emodes4);
            }
        }

#region Economic modes radiobuttons

        bool[] modes;
        /// <summary>
        /// Clears every slot except num. For example, isThird = true yields
        /// {false,false,true,false}; setting a property to false clears only its own slot, so all
        /// four can be false.
        /// </summary>
        void setfalse(int num)
        {
            for(int i = 0; i < mcount; i++)
            {
                if (i != num)
                {
                    modes[i] = false;
                }
            }
        }

        private bool _HasForth;

        public bool HasForth
        {
            get { return _HasForth; }
            set 
            {
                // Logs the old and new value to the console on every assignment.
                Console.WriteLine(String.Format("HasForth ch {0} = {1}",_HasForth,value));
                _HasForth = value; 
                OnPropertyChanged(() => HasForth); 
            }
        }
        /// <summary>
        /// Raises notifications for all four mode flags, which the individual setters do not do for
        /// the slots setfalse clears.
        /// </summary>
        void OnUpdate()
        {
            OnPropertyChanged(() => isFirst);
            OnPropertyChanged(() => isSecond);
            OnPropertyChanged(() => isThird);
            OnPropertyChanged(() => isFourth);
        }

        public bool isFirst
        {
            get { return modes[0]; }
            set
            {
                modes[0] = value; if (modes[0]) { setfalse(0); } OnPropertyChanged(() => isFirst);
            }
        }
        public bool isSecond
        {
            get { return modes[1]; }
            set
            {
                modes[1] = value; if (modes[1]) { setfalse(1); } OnPropertyChanged(() => isSecond);
            }
        }
        public bool isThird
        {
            get { return modes[2]; }
            set
            {
                modes[2] = value; if (modes[2]) { setfalse(2); } OnPropertyChanged(() => isThird);
            }
        }
        public bool isFourth
        {
            get
            {
                return modes[3];
            }
            set
            {
                modes[3] = value; if (modes[3]) { setfalse(3); } OnPropertyChanged(() => isFourth);
            }
        }
#endregion

        private EconomyTHRande _seterpoint;
        public EconomyTHRande seterpoint 
        {
            get
            {
                return _seterpoint;
            }
            set
            {
                _seterpoint = value;
                OnPropertyChanged(() => seterpoint);
            }
        }

        /// <summary>
        /// Opens a modal range editor on the third mode's selected range. OK copies the edited
        /// value in with ECopy; any other result clears the range, so cancelling leaves it empty.
        /// </summary>
        public void AddRange()
        {
            Mode3RangeEdit dialog = new Mode3RangeEdit(Emodes3.Selected);
            dialog.ShowDialog();
            if (dialog.DialogResult.Value)
            {
                Emodes3.Selected.ECopy(dialog.Model.Value);
            }
            else
            {
                Emodes3.Selected.Clear();
            }
        }
    //===================== Error =============================
    void Item_eHAS_Error(object sender, ElementEventArgs eventArgs)
    {
        // An unrecognised sender type leaves index at -1, so the array write throws and is
        // swallowed, but HasError is still recomputed below.
        try
        {
            int index = -1;
            switch (sender.GetType().Name)
            {
                case nameof(FirstEconomyMode)  : { index = 0; } break;
                case nameof(SecondEconomyMode) : { index = 1; } break;
                case nameof(ThirdEconomyMode)  : { index = 2; } break;
                case nameof(FourthEconomyMode) : { index = 3; } break;
            }
            HASError[index] = ElementEventArgs.GetBoolValueFromEventArg(eventArgs);
           }
        catch (System.Exception) { }
        // Recomputed on every report, so one mode clearing its error leaves HasError true while
        // another mode still has one.
        HasError = hasitError();
        }
     //===================== Changed =============================
      void Item_eHAS_Changed(object sender, ElementEventArgs eventArgs)
        {
            // Mirrors the error handler; an unknown sender again only causes HasChanged to be
            // recomputed.
            try
            {
                int index = -1;
                switch (sender.GetType().Name)
                {
                    case nameof(FirstEconomyMode)  : { index = 0; } break;
                    case nameof(SecondEconomyMode) : { index = 1; } break;
                    case nameof(ThirdEconomyMode)  : { index = 2; } break;
                    case nameof(FourthEconomyMode) : { index = 3; } break;
                }
              HASChanged[index] = ElementEventArgs.GetBoolValueFromEventArg(eventArgs);
             }
        catch (System.Exception) { }
              HasChanged = isitchanged();
        }
      //==========================================
      private bool _HasChanged;
      public bool HasChanged
      {
          get
          {
              return _HasChanged;
          }
          set
          {
              // The field is stored at once, but the event, property notification and pool
              // broadcast are queued on the dispatcher at ContextIdle priority.
              _HasChanged = value;

              Application.Current.Dispatcher.BeginInvoke(new Action(() =>
              {
                  // The queued action reads _HasChanged when it runs, so two quick assignments
                  // (true then false) both report false.
                  eHAS_Changed?.Invoke(this, new ElementEventArgs(_HasChanged));
                  OnPropertyChanged(() => HasChanged);
                  // ActivateParam pairs this model's ID with the flag, so pool listeners can tell
                  // which model changed.
                  App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.HasChanged.ToString(), new ElementEventArgs(new ActivateParam(ID, _HasChanged)));
              }), System.Windows.Threading.DispatcherPriority.ContextIdle, null);
          }
      }
      //==========================================
      private bool _HasError;
        public bool HasError
      {
          get
          {
              return _HasError;
          }
          set
          {
              _HasError = value;
              // Follows the same deferred pattern as HasChanged, and also reports the field's
              // value at run time.
              Application.Current.Dispatcher.BeginInvoke(new Action(() =>
              {
                  eHAS_Error?.Invoke(this, new ElementEventArgs(_HasError));
                  OnPropertyChanged(() => HasError);
                  App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.HasError.ToString(), new ElementEventArgs(new ActivateParam(ID, _HasError)));
              }), System.Windows.Threading.DispatcherPriority.ContextIdle, null);
          }
      }

        //==========================================
        private Boolean isitchanged()
        {
            // Returns true if any slot is set; for example, {false,false,true,false} gives true
            // and all false gives false.
            for (int i = 0; i < HASChanged.Length; i++)
            {
                if (HASChanged[i]) return true;
            }
            return false;
        }
        //==========================================
        private Boolean hasitError()
        {
            for (int i = 0; i < HASError.Length; i++)
            {
                if (HASError[i]) return true;
            }
            return false;
        }
        //==========================================
        internal void Dispose()
        {
            // Detaches the pool and mode subscriptions made in the constructor.
            UnSubscribe();
        }
        //==========================================
        internal void FlagClear()
        {
            // Resets each mode's own flags before the model's slots, then the summary properties,
            // which queue false notifications.
            this.Emodes1.FlagClear();
            this.Emodes2.FlagClear();
            this.Emodes3.FlagClear();
            this.Emodes4.FlagClear();
            // Bounded by HASError.Length for both arrays; both are allocated with mcount, so the
            // lengths match.
            for (int i = 0; i < HASError.Length; i++)
            {
                HASChanged[i] = false;
                HASError[i] = false;
            }
            HasError = false;
            HasChanged = false;
        }
        internal void ClearForth()
        {
            // Zeroes the fourth mode's values and then clears that mode's flags; HASChanged,
            // HASError and the summary properties are not reset here.
            Emodes4.Teko.SetValue_n(0f);
            Emodes4.Heating.SetValue_n(0);
            Emodes4.SetStart(0);
            Emodes4.SetStop(0);
            Emodes4.type_Eco.SetValue_n(0);
            Emodes4.FlagClear();
        }
    }
}
