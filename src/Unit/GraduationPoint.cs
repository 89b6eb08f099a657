/*
 * Wraps one numbered point value in a FloatContent and forwards that content's change and error
 * flags as its own events and bindable properties. Each constructor creates the content with a
 * one-decimal format and attaches Value_eHAS_Changed and Value_eHAS_Error to it. It also resets
 * ismin, SaveCount and WasSaveValid. Both flags are stored at once but announced later on the WPF
 * dispatcher at ContextIdle priority, so listeners see them after pending UI work.
 */
using System;
using Termostat.ContentClasess;
using UEventPools;

namespace Termostat6.Unit
{
    public class GraduationPoint : BaseModel
    {
        public delegate void ContentChangedHandler(object sender, ElementEventArgs eventArgs);       //Делегат на изменение данных
        public delegate void ContentErrorHandler(object sender, ElementEventArgs eventArgs);         //делегат на ошибки данных
        public event ContentChangedHandler eHAS_Changed;                                                          //Евент на изменение данных
        public event ContentErrorHandler eHAS_Error;                                                              //Евент на ошибку данных
        /// <summary>
        /// Detaches from whichever content Value holds now. If Value was replaced after
        /// construction, the first content keeps both handlers, because the Value setter does not
        /// move them.
        /// </summary>
        public void Unsubscribe()
        {
            Value.eHAS_Changed -= new EXTContent<float>.ContentChangedHandler(Value_eHAS_Changed);
            Value.eHAS_Error -= new EXTContent<float>.ContentErrorHandler(Value_eHAS_Error);
        }
        /// <summary>
        /// Номер точки
        /// </summary>
        private int _num;
        public int num
        {
            get { return _num; }
            set
            {
                _num = value;
                OnPropertyChanged(() => num);
            }
        }
        /// <summary>
        /// Starts at 0 in every constructor; nothing in this class changes it afterwards.
        /// </summary>
        private int _SaveCount;
        public int SaveCount
        {
            get { return _SaveCount; }
            set
            {
                _SaveCount = value;
                OnPropertyChanged(() => SaveCount);
            }
        }
        /// <summary>
        /// Значение точки
        /// </summary>
        private FloatContent _Value;
        /// <summary>
        /// Assigning a new FloatContent here attaches no handlers, so that content's change and
        /// error flags are not forwarded.
        /// </summary>
        public FloatContent Value
        {
            get { return _Value; }
            set
            {
                _Value = value;
                OnPropertyChanged(() => Value);
            }
        }
        /// <summary>
        /// Минимальная точка
        /// </summary>
        private bool _ismin;
        /// <summary>
        /// Unlike the other properties, the setter raises no notification, so bound UI does not see
        /// later changes to ismin.
        /// </summary>
        public bool ismin
        {
            get { return _ismin; }
            set { _ismin = value; }
        }
        /// <summary>
        /// Точка была сохранена в ПЗУ и ДС корректно
        /// </summary>
        private bool _WasSaveValid;
        public bool WasSaveValid
        {
            get { return _WasSaveValid; }
            set
            {
                _WasSaveValid = value;
                OnPropertyChanged(() => WasSaveValid);
            }
        }
        /// <summary>
        /// Конструктор
        /// </summary>
        public GraduationPoint()
        {
            // The parameterless constructor numbers the point 1.
            num = 1;
            // The format "{0:#0.0}" gives one decimal and at least one integer digit, so 3.14
            // shows as 3.1 and 0.5 as 0.5.
            Value = new FloatContent(0, "Значение", __Format: "{0:#0.0}");
            Value.OnlyOneStep = true;
            Value.eHAS_Changed += new EXTContent<float>.ContentChangedHandler(Value_eHAS_Changed);
            Value.eHAS_Error += new EXTContent<float>.ContentErrorHandler(Value_eHAS_Error);
            ismin = false;
            SaveCount = 0;
            WasSaveValid = false;
        }

        /// <summary>
        /// Ошибка
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void Value_eHAS_Error(object sender, ElementEventArgs eventArgs)
        {
            // With a single content there is nothing to aggregate, so the content's flag becomes
            // this point's flag directly.
            HasError = ElementEventArgs.GetBoolValueFromEventArg(eventArgs);
        }
        /// <summary>
        /// Изменения
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void Value_eHAS_Changed(object sender, ElementEventArgs eventArgs)
        {
            // Passes the content's flag straight through; HasChanged then announces it on the
            // dispatcher.
            HasChanged = ElementEventArgs.GetBoolValueFromEventArg(eventArgs);
        }
        /// <summary>
        /// Изменения в элементе
        /// </summary>
        public bool HasChanged
        {
            get { return _HasChanged; }
            set
            {
                _HasChanged = value;
                // The queued callback reads _HasChanged when it runs, so true followed by false
                // before it runs produces two events that both carry false. Application.Current
                // must exist, or this line throws.
                System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    if (eHAS_Changed != null)
                    {
                        eHAS_Changed(this, new ElementEventArgs(_HasChanged));
                    }
                    OnPropertyChanged(() => HasChanged);
                }), System.Windows.Threading.DispatcherPriority.ContextIdle);

            }
        }
        private bool _HasChanged;
        /// <summary>
        /// Наличие ошибки
        /// </summary>
        private bool _HasError;
        public bool HasError
        {
            get { return _HasError; }
            set
            {
                _HasError = value;
                // Queued like HasChanged, unlike DI.HasError, which raises its event
                // synchronously.
                System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    if (eHAS_Error != null)
                    {
                        eHAS_Error(this, new ElementEventArgs(_HasError));
                    }
                    OnPropertyChanged(() => HasError);
                }), System.Windows.Threading.DispatcherPriority.ContextIdle);

            }
        }
        /// <summary> 
        /// Конструктор с указанием номера точки
        /// </summary>
        /// <param name="__num"></param>
        public GraduationPoint(int __num)
        {
            num = __num;
            Value = new FloatContent(0, "Значение", __Format: "{0:#0.0}");
            Value.OnlyOneStep = true;
            Value.eHAS_Changed += new EXTContent<float>.ContentChangedHandler(Value_eHAS_Changed);
            Value.eHAS_Error += new EXTContent<float>.ContentErrorHandler(Value_eHAS_Error);
            ismin = false;
            SaveCount = 0;
            WasSaveValid = false;
        }
        /// <summary> 
        /// Конструктор с указанием номера точки и ее значения
        /// </summary>
        /// <param name="__num"></param>
        /// <param name="__Value"></param>
        public GraduationPoint(int __num, float __Value)
        {
            // Differs from the number-only constructor just in passing __Value as the content's
            // starting value.
            num = __num;
            Value = new FloatContent(__Value, "Значение", __Format: "{0:#0.0}");
            Value.OnlyOneStep = true;
            Value.eHAS_Changed += new EXTContent<float>.ContentChangedHandler(Value_eHAS_Changed);
            Value.eHAS_Error += new EXTContent<float>.ContentErrorHandler(Value_eHAS_Error);
            ismin = false;
            SaveCount = 0;
            WasSaveValid = false;
        }
        /// <summary> 
        /// Конструктор с указанием номера точки, ее значения и минимальности
        /// </summary>
        /// <param name="__num"></param>
        /// <param name="__Value"></param>
        /// <param name="__ismin"></param>
        public GraduationPoint(int __num, float __Value, bool __ismin)
        {
            num = __num;
            Value = new FloatContent(__Value, "Значение", __Format: "{0:#0.0}");
            Value.OnlyOneStep = true;
            Value.eHAS_Changed += new EXTContent<float>.ContentChangedHandler(Value_eHAS_Changed);
            Value.eHAS_Error += new EXTContent<float>.ContentErrorHandler(Value_eHAS_Error);
            // This is the only constructor that sets ismin from an argument; the others leave it
            // false.
            ismin = __ismin;
            SaveCount = 0;
            WasSaveValid = false;
        }
    }
}
