/*
 * Specialises the undo/redo content for float values that are edited as text. Text written to
 * StrValue has '.' turned into ',' and is parsed under ru-RU rules. It must be a number inside Min
 * and Max before it is converted and assigned, and stored values are rounded through the display
 * Format. The class implements IDataErrorInfo, so WPF bindings can ask for error text on Value or
 * StrValue. The stack reads are defensive: an empty RedoValue reads as 0, and an empty UndoValue
 * falls back to the current value.
 */
using System.ComponentModel;
using System.Linq;

using System;
using System.Collections.Generic;

using System.Globalization;

namespace Termostat.ContentClasess
{
    public class FloatContent : EXTContent<float>, IDataErrorInfo
    {

        /// <summary>
        /// Range bounds used by validation; unless a constructor is given them, they default to
        /// float.MinValue and float.MaxValue.
        /// </summary>
        protected float _Max;
        protected float _Min;
        /// <summary>
        /// Last message written by ValidateStr; isValid tests whether it is empty.
        /// </summary>
        private string error;
        public delegate void ContentValidHandler(object sender, UEventPools.ElementEventArgs eventArgs);
        /// <summary>
        /// Raised only by Validate.
        /// </summary>
        public event ContentValidHandler eNeedValidate;

        /// <summary>
        /// Goes through the indexer with an empty name, which falls to the default case, so the
        /// result is an empty string. Per-property messages come from the indexer.
        /// </summary>
        public string Error
        {
            get
            {

                return this[string.Empty];

            }
        }
        public float Max
        {
            get
            {
                return _Max;
            }
            set
            {
                _Max = value;
                this.OnPropertyChanged(() => Max);
            }
        }
        public float Min
        {
            get
            {
                return _Min;
            }
            set
            {
                _Min = value;
                this.OnPropertyChanged(() => Min);
            }
        }

        /// <summary>
        /// When RedoValue is empty Peek throws, and that case reads as 0.
        /// </summary>
        public override float GetValue()
        {
            try
            {
                return this.RedoValue.Peek();
            }
            catch
            {
                return 0;
            }

        }
        /// <summary>
        /// When UndoValue is empty the previous value falls back to the current value, or to 0 if
        /// RedoValue is empty as well.
        /// </summary>
        public override float GetPreValue()
        {
            try
            {
                return this.UndoValue.Peek();
            }
            catch
            {
                if (UndoValue.Count == 0)
                {
                    if (RedoValue.Count > 0) return RedoValue.Peek();
                    return 0;
                }
                else
                {
                    return 0;
                }

            }
        }

        /// <summary>
        /// Each column width is its own text length plus 2 or 4, instead of the base class's fixed
        /// widths. For Name "T1" the first item becomes "{0,-4}", so "T1" is followed by two
        /// spaces.
        /// </summary>
        public override string Onchengedmsg()
        {
            if (_HasChanged)
            {
                string S1 = FunctionStrGetPreVal();
                string S2 = FunctionStrGetVal();
                return string.Format("{0,-" + (2 + Name.Length) + "}{1,-" + (4 + Prev.Length) + "}= {2,-" + (4 + S1.Length) + "}{3,-" + (4 + NewValue.Length) + "}= {4,-" + (4 + S2.Length) + "}", Name, Prev, S1, NewValue, S2);
            }
            else return "";
        }

        /// <summary>
        /// Unparsable text is returned as typed, and so is text ending in a non-digit such as
        /// "12,". Otherwise the parsed number is rendered again with _Format under the current
        /// culture. For example, "3.14159" with "{0:#0.##}" becomes 3.14 in that culture's
        /// notation.
        /// </summary>
        public override string StrSetVal(string value)
        {
            var text = value;
            float f = 0;

            // The '.' is turned into ',' so that ru-RU parsing accepts it as the decimal point.
            if (text.Contains("."))
            {
                text = text.Replace(".", ",");
            }
            CultureInfo provider = new CultureInfo("ru-RU", false);
            // Currency style also accepts group separators, a currency symbol and surrounding
            // whitespace.
            var style = NumberStyles.Currency;

            if (!float.TryParse(text, style, provider, out f))
            {
                return value;

            }
            string formatted = string.Format(_Format, f);


            if (!char.IsDigit(text.Last()))
            {
                return value;
            }
            else
            {
                return formatted;
            }
        }

        /// <summary>
        /// Parses _StrValue under ru-RU without replacing '.'. TryParse leaves f at 0 on failure,
        /// so unparsable text converts to 0.
        /// </summary>
        public override float Converter()
        {
            float f = 0;
            CultureInfo provider = new CultureInfo("ru-RU", false);
            var style = NumberStyles.Currency;

            float.TryParse(_StrValue, style, provider, out f);



            return f;
        }
        /// <summary>
        /// Validates the stored text and keeps the message in error; any non-empty message means
        /// the text is invalid.
        /// </summary>
        public override bool isValid()
        {
            this.error = ValidateStr(_StrValue, "StrValue");
            if (!string.IsNullOrEmpty(error))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks, in order, for empty text, a last character that is not a digit, text that does
        /// not parse, and a value outside Min and Max. It returns the first message found, or an
        /// empty string.
        /// </summary>
        string ValidateStr(string fValue, string fieldName)
        {
            var text = fValue;
            float f = 0;
            if(string.IsNullOrEmpty(text))
            {
                 error = "Пожалуйста введите число.";
                return error;
            }
            if (!char.IsDigit(text.Last()))
            {
                error = "Пожалуйста введите число.";
                return error;
            }

            if (text.Contains("."))
            {
                text = text.Replace(".", ",");
            }
            CultureInfo provider = new CultureInfo("ru-RU", false);
            var style = NumberStyles.Currency;

            if (!float.TryParse(text, style, provider, out f))
            {
                error = "Пожалуйста введите число.";
                return error;

            }
            if (f < _Min || f > _Max)
            {
                var fp =  "{0}";;


                // A positive Min of at most 0.00001 is shown with five decimals, and one of at
                // most 0.000001 with six. For example, Min 0.0000005 passes both tests and gets
                // six.
                if(_Min <= 0.00001 && _Min > 0)
                {
                   fp =  "{0,0:#0.00000}";
                }
                if(_Min <= 0.000001 && _Min > 0)
                {
                  fp =  "{0,0:#0.000000}";
                }

                error = string.Format("Введённое число должно находится в диапазоне от " + fp + " до {1}.", _Min, _Max);
                return error;
            }

            error = "";
            return error;
        }

        /// <summary>
        /// Asks eNeedValidate subscribers to validate, passing true.
        /// </summary>
        public void Validate()
            {
            eNeedValidate?.Invoke(this, new UEventPools.ElementEventArgs(true));
        }

        /// <summary>
        /// The IDataErrorInfo lookup that WPF calls for each bound property. Value gets the range
        /// check, StrValue gets the full text check, which also updates error, and any other name
        /// reports no error.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {

                switch (propertyName)
                {

                    case "Value":
                        return ValidateMinMax(Value, "Value");

                    case "StrValue":

                        return ValidateStr(StrValue, "StrValue");

                    default:
                       
                        return "";
                }
               


            }

        }




       


        /// <summary>
        /// Rounds the value to what Format displays by formatting it with _provider and parsing it
        /// back, so with "{0:#0.##}" the value 3.14159 is stored as 3.14. float.MinValue and
        /// float.MaxValue are stored unchanged. Unlike the base class, it also raises a Value
        /// notification.
        /// </summary>
        public override void SetValue(float value)
        {
           

            if((value!= float.MinValue) && (value != float.MaxValue))
            {
                float d = float.Parse(string.Format(_provider, Format, value), _provider);
                _Value = d;
            }
            else
            {
                _Value = value;
            }
            
            this.RedoValue.Clear();
            this.RedoValue.Push(_Value);
            this.OnPropertyChanged(() => Count2);
            this.OnPropertyChanged(() => Value);
        }



        /// <summary>
        /// Starts with empty stacks, then pushes 0 onto each, giving Undo [0] and Redo [0]. The
        /// widest range lets every parsed number pass the range check.
        /// </summary>
        public FloatContent() : base()
        {
            FunctionOnchengedmsg = Onchengedmsg;
            FunctionStrGetPreVal = StrGetPreVal;
            FunctionStrGetVal = StrGetVal;
            _HasError = false;
            _HasChanged = false;

            UndoValue = new Stack<float>();
            RedoValue = new Stack<float>();

            _Value = 0;
            this.SetValue(0);
            this.SetPrevValue(0);

            _Min = float.MinValue;
            _Max = float.MaxValue;
            _NeedShowLamp = true;
            _Name = "float";
            _Format = "{0:#0.##}";
            _StrValue = StrGetVal();
        }

        /// <summary>
        /// The base copy constructor handles history and flags; this one adds only the range and
        /// the cached text.
        /// </summary>
        public FloatContent(FloatContent Copy) : base(Copy)
        {
            _Min = Copy.Min;
            _Max = Copy.Max;
            _StrValue = StrGetVal();
        }

       
        /// <summary>
        /// Starts with Prev as the previous value. The PrevValue setter pushes it onto UndoValue
        /// and sets HasChanged when it differs from Val, which queues work on the application
        /// dispatcher.
        /// </summary>
        public FloatContent(float Val, float Prev,string name, ref Boolean[] __HASError, ref Boolean[] __HASChanged,int __indexarray)
        {
            FunctionOnchengedmsg = Onchengedmsg;
            FunctionStrGetPreVal = StrGetPreVal;
            FunctionStrGetVal = StrGetVal;
            _HasError = false;
            _HasChanged = false;
            _NeedShowLamp = true;
            UndoValue = new Stack<float>();
            RedoValue = new Stack<float>();

            _Value = Val;
            _BasicValue = Val;
            // SetValue runs under the base constructor's "{0}" format, not the format assigned
            // below, so Val is not rounded to that later format.
            this.SetValue(Val);
            this.PrevValue = Prev;
            _Name = name;
            _Min = float.MinValue;
            _Max = float.MaxValue;
            this.Format = "{0:#0.##}";
            this.indexarray = __indexarray;
            _StrValue = StrGetVal();
        }

        /// <summary>
        /// Starts with Val as both the current and the previous value, so HasChanged is false.
        /// There is no range limit, and the format is "{0:#0.##}".
        /// </summary>
        public FloatContent(float Val, string name, int __indexarray)
        {
            FunctionOnchengedmsg = Onchengedmsg;
            FunctionStrGetPreVal = StrGetPreVal;
            FunctionStrGetVal = StrGetVal;
            _HasError = false;
            _HasChanged = false;
            _NeedShowLamp = true;
            this.UndoValue = new Stack<float>();
            this.RedoValue = new Stack<float>();

            _Value = Val;
            _BasicValue = Val;
            this.SetValue(Val);
            this.PrevValue = Val;
            this._Name = name;
            this._Min = float.MinValue;
          _Max = float.MaxValue;
            this.Format = "{0:#0.##}";
            this.indexarray = __indexarray;
            _StrValue = StrGetVal();
        }


        /// <summary>
        /// Same starting history, but with a format supplied by the caller; __indexarray defaults
        /// to 0.
        /// </summary>
        public FloatContent(float Val, string name,string __Format, int __indexarray = 0)
        {
            FunctionOnchengedmsg = Onchengedmsg;
            FunctionStrGetPreVal = StrGetPreVal;
            FunctionStrGetVal = StrGetVal;
            _HasError = false;
            _HasChanged = false;
            _NeedShowLamp = true;
            this.UndoValue = new Stack<float>();
            this.RedoValue = new Stack<float>();

            _Value = Val;
            _BasicValue = Val;
            this.SetValue(Val);
            this.PrevValue = Val;
            this._Name = name;
            this._Min = float.MinValue;
            _Max = float.MaxValue;
            this.Format = __Format;
            this.indexarray = __indexarray;
            _StrValue = StrGetVal();
        }



        /// <summary>
        /// Same starting history, with a Min and Max range that validation checks.
        /// </summary>
        public FloatContent(float Val, string name, float __Min, float __Max, int __indexarray)
        {
            FunctionOnchengedmsg = Onchengedmsg;
            FunctionStrGetPreVal = StrGetPreVal;
            FunctionStrGetVal = StrGetVal;
            _HasError = false;
            _HasChanged = false;
            _NeedShowLamp = true;
            this.UndoValue = new Stack<float>();
            this.RedoValue = new Stack<float>();

            _Value = Val;
            _BasicValue = Val;
            this.SetValue(Val);
            this.PrevValue = Val;
            this._Name = name;
            this._Min = __Min;
            this._Max = __Max;
            this.Format = "{0:#0.##}";

            this.indexarray = __indexarray;
            _StrValue = StrGetVal();
        }

        /// <summary>
        /// Combines a range with a format supplied by the caller.
        /// </summary>
        public FloatContent(float Val, string name, float __Min, float __Max, string __Format, int __indexarray)
        {
            FunctionOnchengedmsg = Onchengedmsg;
            FunctionStrGetPreVal = StrGetPreVal;
            FunctionStrGetVal = StrGetVal;
            _HasError = false;
            _HasChanged = false;
            _NeedShowLamp = true;
            this.UndoValue = new Stack<float>();
            this.RedoValue = new Stack<float>();

            _Value = Val;
            _BasicValue = Val;
            this.SetValue(Val);
            this.PrevValue = Val;
            this._Name = name;
            this._Min = __Min;
            this._Max = __Max;
            this.Format = __Format;

            this.indexarray = __indexarray;
            _StrValue = StrGetVal();
        }



        /// <summary>
        /// Range check for Value. The float is widened to double?, and a null value compares false
        /// both ways, which gives no error. The message uses the same small-Min formatting as
        /// ValidateStr.
        /// </summary>
        private string ValidateMinMax(double? floatValue, string fieldName)
        {
            if ((floatValue < _Min) || (floatValue > _Max))
            {
                var fp = "{0}"; ;


                if (_Min <= 0.00001 && _Min > 0)
                {
                    fp = "{0,0:#0.00000}";
                }
                if (_Min <= 0.000001 && _Min > 0)
                {
                    fp = "{0,0:#0.000000}";
                }
                return string.Format("Введённое число должно находится в диапазоне от " + fp + " до {1}.", _Min, _Max);
            }
            return "";
        }

    
    }
}
