/*
 * Holds one numbered profile, 1 to 9, made of five IK items and two 11-entry flag arrays.
 * Construction runs creteflags, createIK and setName in that order. The numbered constructor then
 * sets each IK's Min and Max ranges and starting values, which must follow createIK because they
 * index Iks. Set copies the number, flags and IK values from another Profile. Per-item changed and
 * error flags live in two arrays that the handlers fold into HasChanged and HasError, which raise
 * events and property changes through the WPF dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Termostat.ContentClasess;
using Termostat.Unit;

namespace Termostat6.Unit
{
    public class Profile : BaseModel
    {
        #region Events
        public event ContentChangedHandler eHAS_Changed;
        public event ContentErrorHandler eHAS_Error;

        public delegate void ContentChangedHandler(object sender, UEventPools.ElementEventArgs eventArgs);
        public delegate void ContentErrorHandler(object sender, UEventPools.ElementEventArgs eventArgs);
        #endregion

        /// <summary>
        /// The default profile is number 1; unlike the numbered constructor it does not call SetMin
        /// or SetMax, so no IK ranges or starting values are set here.
        /// </summary>
        public Profile()
        {
            num = 1;
            creteflags(num);
            createIK();
            setName(num);
        }
        /// <summary>
        /// Chooses both flag arrays from the profile number: shems_ (Схема) and shems_2
        /// (Регулировка), each 11 long. Numbers 1 to 4 leave shems_2 all false. For any number
        /// outside 1 to 9 both arrays keep their previous value, which is null on a new object.
        /// </summary>
        private void creteflags(int _num)
        {
            switch (_num)
            {
                case 1: // СО-1: 
                    { shems_ = new bool[] { true, true, true, true, true, true, true, true, false, false, false };    // Схема
                         shems_2 = new bool[11];            // Регулировка
                       break; }
                       
                       
                case 2: // СО-2: 
                    { shems_ = new bool[] { true, false, true, false, false, false, true, false, false, false, false };    // Схема
                        shems_2 = new bool[11];            // Регулировка
                       break; }

                case 3: // СО-3: 
                    { shems_ = new bool[] { true, true, true, true, true, true, true, true, false, false, false };    // Схема
                        shems_2 = new bool[11];            // Регулировка
                       break; }
                       

                case 4: // ГВС: 
                    { shems_ = new bool[] { false, false, false, false, false, false, false, false, true, true, true };    // Схема
                        shems_2 = new bool[11];            // Регулировка
                       break; }
                       
                       
                case 5: // СО-ГВС: 
                    { shems_ = new bool[] { true, false, true, false, false, false, true, false, false, false, false };    // Схема
                        shems_2 = new bool[] { false, false, false, false, false, false, false, false, true, true, true };    // Регулировка
                       break; }
                case 6: // СО-ГВС: 
                    { shems_ = new bool[] { true, false, true, false, false, false, true, false, false, false, false };    // Схема
                        shems_2 = new bool[] { false, false, false, false, false, false, false, false, true, false, true };            // Регулировка
                       break; }
                case 7: // СО-ГВС: 
                    { shems_ = new bool[] { true, false, false, false, false, false, false, false, false, false, false };    // Схема
                        shems_2 = new bool[] { false, false, false, false, false, false, false, false, true, true, true };    // Регулировка
                       break; }
                       
                case 8: // СО-СО: 
                    { shems_ = new bool[] { true, false, true, false, false, false, true, false, false, false, false };    // Схема
                        shems_2 = new bool[] { true, false, true, false, false, false, true, false, false, false, false };    // Регулировка
                        break; }
                case 9: // ГВС-ГВС: 
                    { shems_ = new bool[] { false, false, false, false, false, false, false, false, true, true, false };    // Схема
                        shems_2 = new bool[] { false, false, false, false, false, false, false, false, true, true, false };    // Регулировка
                        break; }
            }
        }

        /// <summary>
        /// SetMin and SetMax run last because they write into the Iks entries that createIK
        /// creates.
        /// </summary>
        public Profile(int _num)
        {
            num = _num;
            creteflags(_num);
            createIK();
            setName(num);
            SetMin(num);
            SetMax(num);
        }
        /// <summary>
        /// The early return keeps the general 0..150 case from overwriting the ГВС values; both
        /// branches start at 40.
        /// </summary>
        private void SetMin1(int num)
        {
            if (num == 4 || num == 9) { Iks[0].Min.Min = 0;   Iks[0].Min.Max = 80;  Iks[0].Min.SetValue_n(40);   return;}    // ГВС
            Iks[0].Min.Min = 0;     Iks[0].Min.Max = 150;       Iks[0].Min.SetValue_n(40);
        }
        private void SetMin2(int num)
        {
            if (num == 4 || num == 9) { Iks[1].Min.Min = 0;   Iks[1].Min.Max = 80;  Iks[1].Min.SetValue_n(40);   return; }    // ГВС
            Iks[1].Min.Min = 0;     Iks[1].Min.Max = 150;       Iks[1].Min.SetValue_n(20);
        }
        /// <summary>
        /// The checks run in order and each returns early: 4 gives -60..150 starting at -60, 9
        /// gives 0..80 at 40, and every other number gives -60..50 at -30.
        /// </summary>
        private void SetMin3(int num)
        {
            if (num == 4) { Iks[2].Min.Min = -60; Iks[2].Min.Max = 150; Iks[2].Min.SetValue_n(-60); return;}    // Тинф
            if (num == 9) { Iks[2].Min.Min = 0; Iks[2].Min.Max = 80; Iks[2].Min.SetValue_n(40); return; }    // ГВС
            Iks[2].Min.Min = -60;   Iks[2].Min.Max = 50;        Iks[2].Min.SetValue_n(-30);
        }
        /// <summary>
        /// Numbers 1 and 3 allow -10..50 at 15; 2 and 8 allow 0..150 at 20 and 30. Every remaining
        /// number, including ones outside 1..9, falls to the default 0..80 at 40.
        /// </summary>
        private void SetMin4(int num)
        {
            switch(num)
            {
                case 1: case 3: Iks[3].Min.Min = -10; Iks[3].Min.Max = 50; Iks[3].Min.SetValue_n(15); break;     // Тпм
                case 2:         Iks[3].Min.Min = 0;   Iks[3].Min.Max = 150; Iks[3].Min.SetValue_n(20); break;   // T21
                case 8:         Iks[3].Min.Min = 0;   Iks[3].Min.Max = 150; Iks[3].Min.SetValue_n(30); break;   // K2Т11
                default:        Iks[3].Min.Min = 0;   Iks[3].Min.Max = 80;  Iks[3].Min.SetValue_n(40); break;   // ГВС
            }     
           
        }
        /// <summary>
        /// Only 3, 5 and 8 have their own ranges; number 7, for example, takes the default 0..150
        /// starting at 60.
        /// </summary>
        private void SetMin5(int num)
        {
            switch (num)
            {
                case 3:                 Iks[4].Min.Min = 0;   Iks[4].Min.Max = 150; Iks[4].Min.SetValue_n(20); break;//Т21  
                case 5:                 Iks[4].Min.Min = 0;   Iks[4].Min.Max = 80;  Iks[4].Min.SetValue_n(40); break;//K2Т4
                case 8:                 Iks[4].Min.Min = 0;   Iks[4].Min.Max = 150; Iks[4].Min.SetValue_n(20); break;//K2T2 
                default:                Iks[4].Min.Min = 0;   Iks[4].Min.Max = 150; Iks[4].Min.SetValue_n(60); break;   // Т1
            }            
        }
        /// <summary>
        /// Each of the five setters touches only its own Iks slot, so their order does not change
        /// the result.
        /// </summary>
        private void SetMin(int num)
        {
            SetMin1(num);SetMin2(num);SetMin3(num);SetMin4(num);SetMin5(num);
        }
        /// <summary>
        /// Example: for number 4 the third IK ends with a Min of -60 and a Max of 150, both on the
        /// range -60..150.
        /// </summary>
        private void SetMax(int num)
        {
            SetMax1(num); SetMax2(num); SetMax3(num); SetMax4(num); SetMax5(num);
        }
        private void SetMax1(int num)
        {
            if (num == 4 || num == 9) { Iks[0].Max.Min = 0; Iks[0].Max.Max = 80; Iks[0].Max.SetValue_n(70); return; }    // ГВС
            Iks[0].Max.Min = 0; Iks[0].Max.Max = 150; Iks[0].Max.SetValue_n(95);
        }
        private void SetMax2(int num)
        {
            if (num == 4 || num == 9) { Iks[1].Max.Min = 0; Iks[1].Max.Max = 80; Iks[1].Max.SetValue_n(70); return; }    // ГВС
            Iks[1].Max.Min = 0; Iks[1].Max.Max = 150; Iks[1].Max.SetValue_n(70);
        }
        private void SetMax3(int num)
        {
            if (num == 4) { Iks[2].Max.Min = -60; Iks[2].Max.Max = 150; Iks[2].Max.SetValue_n(150); return; }    // Тинф
            if (num == 9) { Iks[2].Max.Min = 0; Iks[2].Max.Max = 80; Iks[2].Max.SetValue_n(70); return; }    // ГВС
            Iks[2].Max.Min = -60;   Iks[2].Max.Max = 50;        Iks[2].Max.SetValue_n(10);
        }

        /// <summary>
        /// The default branch covers 4, 5, 6, 7, 9 and any unknown number with 0..80 at 70.
        /// </summary>
        private void SetMax4(int num)
        {
            switch (num)
            {
                case 1: case 3: Iks[3].Max.Min = -10; Iks[3].Max.Max = 50; Iks[3].Max.SetValue_n(30); break;   // Тпм
                case 2:         Iks[3].Max.Min = 0; Iks[3].Max.Max = 150; Iks[3].Max.SetValue_n(80); break; // T21
                case 8:         Iks[3].Max.Min = 0; Iks[3].Max.Max = 150; Iks[3].Max.SetValue_n(95); break; // K2Т11
                default:        Iks[3].Max.Min = 0; Iks[3].Max.Max = 80; Iks[3].Max.SetValue_n(70); break; // ГВС
            }
        }
        /// <summary>
        /// Number 3 gives the fifth IK a Max of 0..150 at 80, paired with the Min of 20 from
        /// SetMin5.
        /// </summary>
        private void SetMax5(int num)
        {
            switch (num)
            {
                case 3:         Iks[4].Max.Min = 0;   Iks[4].Max.Max = 150; Iks[4].Max.SetValue_n(80); break; // Т21  
                case 5:         Iks[4].Max.Min = 0; Iks[4].Max.Max = 80; Iks[4].Max.SetValue_n(70); break; // K2Т4
                case 8:         Iks[4].Max.Min = 0; Iks[4].Max.Max = 150; Iks[4].Max.SetValue_n(70); break;// K2Т2
                default:        Iks[4].Max.Min = 0; Iks[4].Max.Max = 150; Iks[4].Max.SetValue_n(110); break; // Т1
            }
        }
        /// <summary>
        /// Combines the number with its group label; for example, 6 gives "6 СО-ГВС", while a
        /// number outside 1..9 such as 12 gives "__12__".
        /// </summary>
        private void setName(int _num)
        {
            switch (_num)
            {
                case 1: case 2: case 3: Name = String.Format("{0} СО", _num); break;
                case 4: Name = String.Format("{0} ГВС", _num); break;
                case 5: case 6: case 7: Name = String.Format("{0} СО-ГВС", _num); break;
                case 8: Name = String.Format("{0} СО-СО", _num); break;
                case 9: Name = String.Format("{0} ГВС-ГВС", _num); break;
                default: Name = String.Format("__{0}__", _num); break;
            }
        }


        #region Model

        /// <summary>
        /// The constructors write this backing field directly, so no change notification is raised
        /// during construction.
        /// </summary>
        private int num;
        public int Num { get { return num; } set { num = value; OnPropertyChanged(() => Num); } }

        private string _name;
        public string Name { get { return _name; } set { _name = value; OnPropertyChanged(() => Name); } }

        private IK[] iKs;
        /// <summary>
        /// createIK fills this with five entries. d1 to d5 below are shortcuts to indexes 0 to 4;
        /// assigning one raises a change for its own name, not for Iks.
        /// </summary>
        public IK[] Iks { get { return iKs; } set { iKs = value; OnPropertyChanged(() => Iks); } }

        public IK d1 { get { return Iks[0]; } set { Iks[0] = value; OnPropertyChanged(() => d1); } }
        public IK d2 { get { return Iks[1]; } set { Iks[1] = value; OnPropertyChanged(() => d2); } }
        public IK d3 { get { return Iks[2]; } set { Iks[2] = value; OnPropertyChanged(() => d3); } }
        public IK d4 { get { return Iks[3]; } set { Iks[3] = value; OnPropertyChanged(() => d4); } }
        public IK d5 { get { return Iks[4]; } set { Iks[4] = value; OnPropertyChanged(() => d5); } }
        
        /// <summary>
        /// Filled by creteflags; Set copies into these arrays element by element instead of
        /// replacing the references.
        /// </summary>
        public bool[] shems_ = null;
        public bool[] shems_2 = null;
        #endregion
        #region Set
        /// <summary>
        /// Copies another profile in this order: number and name, then the flag arrays, then each
        /// IK's values through CopyValues. Missing tracking or flag arrays are allocated at their
        /// fixed sizes first. A null shems_ or shems_2 on the source leaves the local array
        /// unchanged. The IK loop expects both profiles to hold count entries.
        /// </summary>
        public void Set(Profile value)
        {
            Num = value.Num;
            // Name is rebuilt from the number rather than copied, so any other Name on the source
            // is not carried over.
            setName(Num);
            if (HASChanged == null){ HASChanged = new bool[count];HASError = new bool[count];  }

            // Both arrays are allocated together with 11 entries, the length creteflags uses.
            if (shems_== null) { shems_ = new bool[11]; shems_2 = new bool[11]; }
                
                if (value.shems_ != null) { value.shems_.CopyTo(shems_, 0); }
                if (value.shems_2 != null) { value.shems_2.CopyTo(shems_2, 0); }


            if (iKs == null) { Iks = new IK[count]; }
                for (int i = 0; i < count; i++) { iKs[i].CopyValues(value.iKs[i]); }                 
        }
        #endregion
        #region createIK
        /// <summary>
        /// Example: 7 yields K1T11, 4 or 9 yield K1T3, and any other number yields T11.
        /// </summary>
        private string GetiKs0name(int _num)
        {
            switch (_num)
            {
                case 1: case 2: case 3: case 5: case 6: case 7:case 8:  return "K1T11";  // K1T11
                case 4: case 9:         return "K1T3";  // ГВС
                default: return "T11";
            }
        }
        private string GetiKs1name(int _num)
        {
            switch (_num)
            {
                case 1: case 2: case 3: case 5: case 6: case 8: return "K1T2";  // K1T2
                case 4: case 9:         return "K1T4";  // ГВС
                case 7:                 return "K2T4";  // K2T4
                default: return "T11_";
            }
        }
        private string GetiKs2name(int _num)
        {
            switch (_num)
            {
                case 4:                 return "Тинф";  // Тинф
                case 9:                 return "K2T3";  // ГВС
                default: return "Tнв";
            }
        }
        /// <summary>
        /// Number 7 gives K2Т3 here, so profile 7 is labelled K1T11, K2T4, Tнв, K2Т3, Т1 across its
        /// five items.
        /// </summary>
        private string GetiKs3name(int _num)
        {
            switch (_num)
            {
                case 1: case 3:         return "Tпм";   // Tпм
                case 2:                 return "T21";   // T21
                case 4:                 return "K1Т2";  // K1T2
                case 5: case 6: case 7: return "K2Т3";  // K2Т3
                case 8:                 return "K2Т11"; // K2Т11
                case 9:                 return "K2Т4";  // ГВС
                default: return "Tнв";
            }
        }
        private string GetiKs4name(int _num)
        {
            switch (_num)
            {
                case 1: case 2: case 4: case 7:  return "Т1";
                case 3:                 return "Т21";
                case 5:                 return "K2Т4";
                case 8:                 return "K2Т2";
                case 6: case 9:         return "Т1";   // ГВС
                default: return "Tнв_";
            }
        }

        private const int N = 5;
        /// <summary>
        /// The number of IK items and the length of both tracking arrays; the loops in this class
        /// run up to it.
        /// </summary>
        private const int count = 5;

        /// <summary>
        /// One flag per IK, indexed by the item's indexarray_2 taken from the event sender;
        /// isitchanged and hasitError return true if any flag is set.
        /// </summary>
        protected bool[] HASChanged;
        protected bool[] HASError;
   
        /// <summary>
        /// Resets both tracking arrays and creates five IK items numbered 0 to 4 with Dpoint 1 to
        /// 5. Labels come from the current num, so num must be set before this runs. ReCreatHeader
        /// is called last, after Text and Dpoint are assigned.
        /// </summary>
        private void createIK()
        {
            HASChanged = new bool[count]; HASError = new bool[count];
            Iks = new IK[count];int j = 0;
            for (int i = 0; i < count; i++) Iks[i] = new IK(j++);
            iKs[0].Text = GetiKs0name(num); iKs[1].Text = GetiKs1name(num); iKs[2].Text = GetiKs2name(num); iKs[3].Text = GetiKs3name(num); iKs[4].Text = GetiKs4name(num);
            iKs[0].Dpoint = 1;              iKs[1].Dpoint = 2;              iKs[2].Dpoint = 3;              iKs[3].Dpoint = 4;              iKs[4].Dpoint = 5;

            for (int i = 0; i < count; i++) iKs[i].ReCreatHeader();
        }

        /// <summary>
        /// Stores one item's error flag and recomputes HasError. Any exception, such as a sender
        /// that is not IEXTContent or an index outside the array, is swallowed and leaves HasError
        /// as it was.
        /// </summary>
        private void Item_eHAS_Error(object sender, UEventPools.ElementEventArgs eventArgs)
        {
            try
            {
                IEXTContent ietContent = (IEXTContent)sender;
                HASError[ietContent.indexarray_2] = UEventPools.ElementEventArgs.GetBoolValueFromEventArg(eventArgs);
                HasError = hasitError();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Works like the error handler but for the changed flag. It has no catch, so a bad sender
        /// or index throws to the caller.
        /// </summary>
        private void Item_eHAS_Changed(object sender, UEventPools.ElementEventArgs eventArgs)
        {
            IEXTContent ietContent = (IEXTContent)sender;
            HASChanged[ietContent.indexarray_2] = UEventPools.ElementEventArgs.GetBoolValueFromEventArg(eventArgs);
            HasChanged = isitchanged();
        }

        /// <summary>
        /// Returns true as soon as any item is flagged; an all-false or empty array gives false.
        /// </summary>
        protected bool isitchanged()
        {
            for (int i = 0; i < HASChanged.Length; i++) if (HASChanged[i]) return true;
            return false;
        }

        protected bool hasitError()
        {
            for (int i = 0; i < HASError.Length; i++) if (HASError[i]) return true;
            return false;
        }

        protected bool _HasChanged;
        /// <summary>
        /// The setter stores the value, then raises eHAS_Changed and the property change on the UI
        /// thread through Dispatcher.Invoke. It returns only after the listeners have run.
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
                Application.Current.Dispatcher.Invoke(() =>
                {
                    eHAS_Changed?.Invoke(this, new UEventPools.ElementEventArgs(_HasChanged));
                    OnPropertyChanged(() => HasChanged);
                });
            }
        }

        protected bool _HasError;
        /// <summary>
        /// Unlike HasChanged, this queues the notification with BeginInvoke at ContextIdle and
        /// returns at once. Each queued callback reads _HasError when it runs, so several quick
        /// sets each report the latest value.
        /// </summary>
        public bool HasError
        {
            get
            {
                return _HasError;
            }
            set
            {
                _HasError = value;
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
                {
                    eHAS_Error?.Invoke(this, new UEventPools.ElementEventArgs(_HasError));
                    OnPropertyChanged(() => HasError);
                }));
            }
        }
        /// <summary>
        /// Re-announces Num and d1 to d5 and asks each IK to refresh itself, one item at a time in
        /// order.
        /// </summary>
        internal void Update()
        {
            OnPropertyChanged(() => Num); OnPropertyChanged(() => d1); d1.Update();
            OnPropertyChanged(() => d2); d2.Update(); OnPropertyChanged(() => d3); d3.Update();
            OnPropertyChanged(() => d4); d4.Update(); OnPropertyChanged(() => d5); d5.Update();
        }
        #endregion
    }
}
