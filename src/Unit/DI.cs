/*
 * Models one digital input with two enumerated settings, the input's normal state (din) and its
 * function (fun). Each setting is an IntContent in the Contens array and is mirrored by a set of
 * radio-style bool flags. Both contents report change and error flags back through
 * Item_eHAS_Changed and Item_eHAS_Error. Those handlers store the flags per slot and fold them
 * into HasChanged and HasError for this object's own listeners. A change to the function slot also
 * runs SetDI, which enables or disables this input on the relays of the first two App.Сontours
 * entries.
 */
using System;
using Termostat.ContentClasess;
using UEventPools;

namespace Termostat6.Unit
{
    public class DI : BaseModel
    {
        //Контроль ошибок
        public delegate void ContentChangedHandler(object sender, ElementEventArgs eventArgs);       //Делегат на изменение данных
        public delegate void ContentErrorHandler(object sender, ElementEventArgs eventArgs);         //делегат на ошибки данных
        public event ContentChangedHandler eHAS_Changed;                                                          //Евент на изменение данных
        public event ContentErrorHandler eHAS_Error;                                                              //Евент на ошибку данных
        /// <summary>
        /// One flag per content slot, indexed by the sender's indexarray_2; HasError is true as
        /// soon as any entry is true.
        /// </summary>
        public bool[] HASError_2;                                                                                 //Массив ошибок
        /// <summary>
        /// Same layout as HASError_2, folded into HasChanged by isitchanged.
        /// </summary>
        public bool[] HASChanged_2;                                                                               //Массив изменений
        public int indexarray = 0;  
        protected Termostat.ContentClasess.IEXTContent[] Contens;
        /// <summary>
        /// dins mirrors din with one flag per value 0 and 1, and funs mirrors fun with one flag per
        /// value 0 to 2. Every setter and Set method here leaves at most one flag true in each
        /// array.
        /// </summary>
        private bool[] dins;
        private bool[] funs;
        protected bool _HasChanged;
        protected bool _HasError;
        /// <summary>
        /// The casts require both slots to hold IntContent; the constructors run UnSubscibe first
        /// and then this method.
        /// </summary>
        public void Subscibe()
        {
            ((IntContent)Contens[_din_]).eHAS_Changed += new EXTContent<int>.ContentChangedHandler(Item_eHAS_Changed);
            ((IntContent)Contens[_din_]).eHAS_Error += new EXTContent<int>.ContentErrorHandler(Item_eHAS_Error);

            ((IntContent)Contens[_fun_]).eHAS_Changed += new EXTContent<int>.ContentChangedHandler(Item_eHAS_Changed);
            ((IntContent)Contens[_fun_]).eHAS_Error += new EXTContent<int>.ContentErrorHandler(Item_eHAS_Error);

        }
        /// <summary>
        /// Each detach has its own try with an empty catch. A failure on one, such as a null slot
        /// or a slot that is not an IntContent, does not stop the remaining three.
        /// </summary>
        public void UnSubscibe()
        {
            try
            {
                ((IntContent)Contens[_din_]).eHAS_Changed -= new EXTContent<int>.ContentChangedHandler(Item_eHAS_Changed);
            }
            catch { }
            try
            {
                ((IntContent)Contens[_din_]).eHAS_Error -= new EXTContent<int>.ContentErrorHandler(Item_eHAS_Error);
            }
            catch { }
            try
            {
                ((IntContent)Contens[_fun_]).eHAS_Changed -= new EXTContent<int>.ContentChangedHandler(Item_eHAS_Changed);
            }
            catch { }
            try
            {
                ((IntContent)Contens[_fun_]).eHAS_Error -= new EXTContent<int>.ContentErrorHandler(Item_eHAS_Error);
            }
            catch { }
        }
        /// <summary>
        /// This is a 1-based input number. SetDI uses Num - 1 as a contour index and Num itself as
        /// the diEnabled slot.
        /// </summary>
        public int Num { get; set; }
        protected const int _din_ = 0;
        protected const int _fun_ = 1;
        /// <summary>
        /// Field initialisers run before constructor bodies, so the arrays below get two entries,
        /// one per content: _din_ = 0 and _fun_ = 1.
        /// </summary>
        protected int count = 2;

        /// <summary>
        /// Leaves Num at 0 and uses different captions from DI(int). Unlike DI(int), it passes no
        /// __indexarray to the function content.
        /// </summary>
        public DI()
        {
            indexarray = 0;
            HASError_2 = new bool[count];
            HASChanged_2 = new bool[count];
            Contens = new IEXTContent[count];
            // The text shown for the value comes from StrGetVal1 and StrGetPreVal1 through the
            // delegates set below, which read the slot anew on each call.
            Contens[_din_] = new IntContent(0, "Логика", __Min: 0, __Max: 2);
            ((IntContent)Contens[_din_]).OnlyOneStep = true;
            ((IntContent)Contens[_din_]).FunctionStrGetVal = () => StrGetVal1();
            ((IntContent)Contens[_din_]).FunctionStrGetPreVal = () => StrGetPreVal1();
            // The flags start in line with the 0 passed as the content's first argument, so only
            // dins[0] is true.
            dins = new bool[2];
            setfalse3(0);
            dins[0] = true;

            Contens[_fun_] = new IntContent(0, "Функция", __Min: 0, __Max: 1);
            ((IntContent)Contens[_fun_]).OnlyOneStep = true;
            ((IntContent)Contens[_fun_]).FunctionStrGetVal = () => StrGetVal2();
            ((IntContent)Contens[_fun_]).FunctionStrGetPreVal = () => StrGetPreVal2();
            funs = new bool[3];
            setfalse2(0);
            funs[0] = true;
            // On contents created just above there is nothing to detach yet, so only Subscibe has
            // an effect here.
            UnSubscibe();
            Subscibe();
        }
        public DI(int num)
        {
            Num = num;
            indexarray = 0;
            HASError_2 = new bool[count];
            HASChanged_2 = new bool[count];
            Contens = new IEXTContent[count];
            Contens[_din_] = new IntContent(0, "Норма DI", __Min: 0, __Max: 2);
            ((IntContent)Contens[_din_]).OnlyOneStep = true;
            ((IntContent)Contens[_din_]).FunctionStrGetVal = () => StrGetVal1();
            ((IntContent)Contens[_din_]).FunctionStrGetPreVal = () => StrGetPreVal1();
            dins = new bool[2];
            setfalse3(0);
            dins[0] = true;

            // The __indexarray value matters because Item_eHAS_Changed calls SetDI only when the
            // sender's indexarray_2 equals _fun_ (1).
            Contens[_fun_] = new IntContent(0, "Контроль DI", __Min: 0, __Max: 1, __indexarray: 1);
            ((IntContent)Contens[_fun_]).OnlyOneStep = true;
            ((IntContent)Contens[_fun_]).FunctionStrGetVal = () => StrGetVal2();
            ((IntContent)Contens[_fun_]).FunctionStrGetPreVal = () => StrGetPreVal2();
            funs = new bool[3];
            setfalse2(0);
            funs[0] = true;
            UnSubscibe();
            Subscibe();
        }
        /// <summary>
        /// The setter replaces the slot but does not move subscriptions. Call UnSubscibe before and
        /// Subscibe after, so that the new content's flags are relayed.
        /// </summary>
        public IntContent din
        {
            get
            {
                return (IntContent)Contens[_din_];
            }
            set
            {
                Contens[_din_] = value;
                OnPropertyChanged(() => din);
            }
        }
        public IntContent fun
        {
            get
            {
                return (IntContent)Contens[_fun_];
            }
            set
            {
                Contens[_fun_] = value;
                OnPropertyChanged(() => fun);
            }
        }
        /// <summary>
        /// Same mapping as StrGetVal1 but applied to GetPreValue(). Any value outside 0 and 1 is
        /// shown as three dashes wrapped in double quotes, including 2, which the 0..2 range still
        /// admits.
        /// </summary>
        public string StrGetPreVal1()
        {
            switch (((IntContent)Contens[_din_]).GetPreValue())
            {
                case 0:
                    return "Замкнут";
                case 1:
                    return "Разомкнут";
                default:
                    return "\"---\"";
            }
        }
        /// <summary>
        /// 0 becomes the closed text and 1 the open text.
        /// </summary>
        public string StrGetVal1()
        {
            switch (((IntContent)Contens[_din_]).GetValue())
            {
                case 0:
                    return "Замкнут";
                case 1:
                    return "Разомкнут";
                default:
                    return "\"---\"";
            }
        }
        /// <summary>
        /// Same mapping as StrGetVal2, applied to GetPreValue().
        /// </summary>
        public string StrGetPreVal2()
        {
            switch (((IntContent)Contens[_fun_]).GetPreValue())
            {
                case 0:
                    return "Контр.Включ";
                case 1:
                    return "Контр.Работы";
                case 2:
                    return "Нет";
                default:
                    return "\"---\"";
            }
        }
        /// <summary>
        /// 0, 1 and 2 map to switch-on control, operation control and none; any other value falls
        /// back to three dashes in double quotes.
        /// </summary>
        public string StrGetVal2()
        {
            switch (((IntContent)Contens[_fun_]).GetValue())
            {
                case 0:
                    return "Контр.Включ";
                case 1:
                    return "Контр.Работы";
                case 2:
                    return "Нет";
                default:
                    return "\"---\"";
            }
        }
        /// <summary>
        /// Clears every dins entry except num and leaves dins[num] as it was. With num outside 0..1
        /// it clears both entries.
        /// </summary>
        private void setfalse3(int num)
        {
            for (int a = 0; a < 2; a++)
            {
                if (a != num)
                {
                    dins[a] = false;
                }
            }
        }
        /// <summary>
        /// Setting true moves din to 0 and clears din1. Setting false only clears this flag and
        /// leaves din.Value alone, so both flags can end up false. Only din0 is announced here;
        /// din1's cleared state needs OnUpdatedin to reach bindings.
        /// </summary>
        public Boolean din0
        {
            get { return dins[0]; }
            set
            {
                dins[0] = value;
                if (dins[0] == true)
                {
                    din.Value = 0;
                    setfalse3(0);
                }
                OnPropertyChanged(() => din0);
            }
        }
        public Boolean din1
        {
            get { return dins[1]; }
            set
            {
                dins[1] = value;
                if (dins[1] == true)
                {
                    din.Value = 1;
                    setfalse3(1);
                }
                OnPropertyChanged(() => din1);
            }
        }
        /// <summary>
        /// Announces both flags after code that writes dins directly, as Setdins and Setnewdins do.
        /// </summary>
        public void OnUpdatedin()
        {
            OnPropertyChanged(() => din0);
            OnPropertyChanged(() => din1);
        }
        public void OnUpdatefun()
        {
            OnPropertyChanged(() => fun0);
            OnPropertyChanged(() => fun1);
            OnPropertyChanged(() => fun2);
        }
        /// <summary>
        /// Pushes num into the content through SetValue_n, while Setnewdins assigns din.Value
        /// instead. Both need num in 0..1; otherwise dins[num] throws IndexOutOfRangeException
        /// after setfalse3 has already cleared both flags.
        /// </summary>
        public void Setdins(int num)
        {
            setfalse3(num);
            dins[num] = true;
            din.SetValue_n(num);
            OnUpdatedin();
        }
        public void Setnewdins(int num)
        {
            setfalse3(num);
            dins[num] = true;
            din.Value = num;
            OnUpdatedin();
        }
        /// <summary>
        /// Same pattern as Setdins for the function, with num in 0..2. Example: Setfuns(2) clears
        /// funs[0] and funs[1], sets funs[2], passes 2 to fun.SetValue_n and announces all three
        /// flags.
        /// </summary>
        public void Setfuns(int num)
        {
            setfalse2(num);
            funs[num] = true;
            fun.SetValue_n(num);
            OnUpdatefun();
        }
        public void Setnewfuns(int num)
        {
            setfalse2(num);
            funs[num] = true;
            fun.Value = num;
            OnUpdatefun();
        }
        /// <summary>
        /// Same as setfalse3 over the three function flags.
        /// </summary>
        private void setfalse2(int num)
        {
            for (int a = 0; a < 3; a++)
            {
                if (a != num)
                {
                    funs[a] = false;
                }
            }
        }
        /// <summary>
        /// Works like din0: true moves fun to 0 and clears the other two flags, while false only
        /// clears this one.
        /// </summary>
        public Boolean fun0
        {
            get { return funs[0]; }
            set
            {
                funs[0] = value;
                if (funs[0] == true)
                {
                    fun.Value = 0;
                    setfalse2(0);
                }
                OnPropertyChanged(() => fun0);
            }
        }
        public Boolean fun1
        {
            get { return funs[1]; }
            set
            {
                funs[1] = value;
                if (funs[1] == true)
                {
                    fun.Value = 1;
                    setfalse2(1);
                }
                OnPropertyChanged(() => fun1);
            }
        }
        /// <summary>
        /// Writes value 2, the value for which SetDI clears this input's diEnabled slots.
        /// </summary>
        public Boolean fun2
        {
            get { return funs[2]; }
            set
            {
                funs[2] = value;
                if (funs[2] == true)
                {
                    fun.Value = 2;
                    setfalse2(2);
                }
                OnPropertyChanged(() => fun2);
            }
        }

        /// <summary>
        /// Stores the flag at once but raises eHAS_Changed and the notification later on the WPF
        /// dispatcher at ContextIdle priority. The callback reads _HasChanged when it runs, so
        /// setting true and then false before it runs sends false twice. Without a WPF Application,
        /// Current is null and the setter throws.
        /// </summary>
        public bool HasChanged
        {
            get { return _HasChanged; }
            set
            {
                _HasChanged = value;
                System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    if (eHAS_Changed != null)
                    {
                        eHAS_Changed(this, new ElementEventArgs(_HasChanged));
                    }
                    OnPropertyChanged(() => HasChanged);
                }), System.Windows.Threading.DispatcherPriority.ContextIdle);

            }
        }  //Изменения в элементе
        /// <summary>
        /// Unlike HasChanged, this raises eHAS_Error and the notification synchronously on the
        /// calling thread.
        /// </summary>
        public bool HasError
        {
            get { return _HasError; }
            set
            {
                _HasError = value;
                if (eHAS_Error != null)
                {
                    eHAS_Error(this, new ElementEventArgs(_HasError));
                }
                OnPropertyChanged(() => HasError);
            }
        }  //Наличие ошибки
        /// <summary>
        /// Returns true at the first set flag; an all-false array gives false.
        /// </summary>
        protected bool isitchanged()
        {
            for (int a = 0; a < HASChanged_2.Length; a++)
            {
                if (HASChanged_2[a] == true) return true;
            }
            return false;
        }
        protected bool hasitError()
        {
            for (int a = 0; a < HASError_2.Length; a++)
            {
                if (HASError_2[a] == true) return true;
            }
            return false;
        }
        /// <summary>
        /// Records the sender's error flag in its slot. A sender that is not IEXTContent, or whose
        /// indexarray_2 is outside 0..1, makes the code throw into the empty catch. HasError is
        /// still recomputed from the flags already stored.
        /// </summary>
        protected virtual void Item_eHAS_Error(object sender, ElementEventArgs eventArgs)             //Наличие ошибки данных. Ретрансляция сообщений
        {
            try
            {
                IEXTContent temp = (IEXTContent)sender;
                HASError_2[temp.indexarray_2] = ElementEventArgs.GetBoolValueFromEventArg(eventArgs);
            }
            catch (Exception)
            {
            }
            HasError = hasitError();
        }
        /// <summary>
        /// Besides recording the flag, a change from the function content passes its current Value
        /// to SetDI. Exceptions from SetDI land in the same empty catch, and HasChanged is
        /// recomputed either way.
        /// </summary>
        protected virtual void Item_eHAS_Changed(object sender, ElementEventArgs eventArgs)             //Изменение данных. Ретрансляция сообщений
        {
            try
            {
                IEXTContent temp = (IEXTContent)sender;
                HASChanged_2[temp.indexarray_2] = ElementEventArgs.GetBoolValueFromEventArg(eventArgs);
                if(temp.indexarray_2==_fun_)
                    SetDI(((IntContent)temp).Value);
            }
            catch (Exception)
            {
            }
            HasChanged = isitchanged();
        }
        /// <summary>
        /// Num - 1 selects this input's own contour, while Num selects its diEnabled slot on the
        /// relays of App.Сontours[0] and [1]; slot 3 is shared by both inputs. Value 2 sets the own
        /// relay's din0 to true between Unsubscribe and Subscribe, then clears slots Num and 3 on
        /// both relays. DIError then runs on both relays whatever the value.
        /// </summary>
        public void SetDI(int Value)
        {
            if (Value == 2)
            {
                App.Сontours[Num - 1].relay.Unsubscribe();
                App.Сontours[Num - 1].relay.din0 = true;
                App.Сontours[0].relay.diEnabled[Num] = false;
                App.Сontours[0].relay.diEnabled[3] = false;
                App.Сontours[1].relay.diEnabled[Num] = false;
                App.Сontours[1].relay.diEnabled[3] = false;
                App.Сontours[Num - 1].relay.Subscribe();
            }
            else
            {

                App.Сontours[0].relay.diEnabled[Num] = true;
                App.Сontours[1].relay.diEnabled[Num] = true;

                // Slot 3 comes back only when no input has function 2. Example: with DIs[0].fun at
                // 2 and DIs[1].fun at 0, slot Num is set on both relays but slot 3 stays false
                // until DIs[0].fun also leaves 2.
                if ((App.GMModel.DIs[0].fun.Value != 2) && (App.GMModel.DIs[1].fun.Value != 2))
                {
                    App.Сontours[0].relay.diEnabled[3] = true;
                    App.Сontours[1].relay.diEnabled[3] = true;
                }
            }
            App.Сontours[0].relay.DIError();
            App.Сontours[1].relay.DIError();
        }
        /// <summary>
        /// Same diEnabled logic as SetDI, but it leaves the relay's din0 and subscriptions
        /// untouched and does not run DIError.
        /// </summary>
        public void SetDIEnabled(int Value)
        {
            if (Value == 2)
            {
                App.Сontours[0].relay.diEnabled[Num] = false;
                App.Сontours[0].relay.diEnabled[3] = false;
                App.Сontours[1].relay.diEnabled[Num] = false;
                App.Сontours[1].relay.diEnabled[3] = false;
            }
            else
            {

                App.Сontours[0].relay.diEnabled[Num] = true;
                App.Сontours[1].relay.diEnabled[Num] = true;

                if ((App.GMModel.DIs[0].fun.Value != 2) && (App.GMModel.DIs[1].fun.Value != 2))
                {
                    App.Сontours[0].relay.diEnabled[3] = true;
                    App.Сontours[1].relay.diEnabled[3] = true;
                }
            }
        }
    }
}
