/*
 * A boolean setting built on EXTContent<bool> that shows its value as an on/off label and reports
 * edits as one aligned line. Current and previous values are read from the tops of the RedoValue
 * and UndoValue stacks, and an empty stack reads as false. Each constructor wires the
 * FunctionOnchengedmsg, FunctionStrGetPreVal and FunctionStrGetVal delegates to this class's
 * methods. Each also creates both stacks before calling SetValue, so later reads have stacks to
 * peek.
 */
using System.Collections.Generic;

namespace Termostat.ContentClasess
{
    public class BoolContent : EXTContent<bool>
    {
        string error;
        protected string _Content2;
        protected string _Content;
        /// <summary>
        /// Returns the input unchanged; a boolean needs no conversion from its text form.
        /// </summary>
        public override string StrSetVal(string value)
        {
            return value;
        }
        /// <summary>
        /// Conversion and validation of a boolean cannot fail, so both report true and _HasError
        /// stays false.
        /// </summary>
        public override bool Converter()
        {
            return true;
        }
        public override bool isValid()
        {
            return true;
        }

        public string Content2 { get => _Content2;
            set
            {
                _Content2 = value;
                // The lambda names the changed property for OnPropertyChanged, so a rename stays
                // in step with the notification.
                OnPropertyChanged(() => Content2);
            }
        }
        public string Content { get => _Content;
            set
            {
                _Content = value;
                OnPropertyChanged(() => Content);
            }
        }

        public override bool GetValue()
        {
            // Peek throws on an empty stack; the catch turns that case into false instead of an
            // exception.
            try
            {
                return RedoValue.Peek();

            }
            catch
            {
                return false;
            }
        }
        public override bool GetPreValue()
        {
            try
            { 
                return UndoValue.Peek();
            }
            catch
            {
                return false;
            }
        }
        public override string Onchengedmsg()
        {
            // With no pending change the result is the empty string.
            if ( _HasChanged)
            {
                var s1 = FunctionStrGetPreVal();
                var s2 = FunctionStrGetVal();
                // The inner Format builds a pattern whose left-aligned column widths follow each
                // text's length. For Name "T1" and s1 "выкл." (5 chars) the first column is 4 wide
                // and the s1 column 9, so each field keeps at least two or four trailing spaces.
                return string.Format(string.Format("{{0,-{0}}}{{1,-{1}}}= {{2,-{2}}}{{3,-{3}}}= {{4,-{4}}}",Name.Length+2, Prev.Length + 4, s1.Length + 4, NewValue.Length + 4, s2.Length + 4), Name, Prev, s1, NewValue, s2);

            }
            return "";
        }
        public override string StrGetPreVal()
        {
            // False gives "выкл." and true gives "вкл."; an empty undo stack reads as false.
            if (!GetPreValue()) return "выкл."; else return "вкл.";

        }
        public override string StrGetVal()
        {
            if (!GetValue()) return "выкл."; else return "вкл.";

        }
        public BoolContent() : base()
        {
            FunctionOnchengedmsg = Onchengedmsg;
            FunctionStrGetPreVal = StrGetPreVal;
            FunctionStrGetVal = StrGetVal;
            _HasError = false;
            _HasChanged = false;
            UndoValue = new Stack<bool>();
            RedoValue = new Stack<bool>();
            _Value = false;
            SetValue(false);
            SetPrevValue(false);
            Content = "";
            Content2 = "";
            _NeedShowLamp = true;
            _Name = "BOOL";
            // OnlyOneStep is set true by every constructor.
            OnlyOneStep = true;
        }
        /// <summary>
        /// Only the text fields and NeedShowLamp are copied here. OnlyOneStep is set true again
        /// whatever the copied object held.
        /// </summary>
        public BoolContent(BoolContent Copy) : base(Copy)
        {
            Content = Copy.Content;
            Content2 = Copy.Content2;
            NeedShowLamp = Copy.NeedShowLamp;
            OnlyOneStep = true;
        }
        public BoolContent(bool Val, bool Prev, string name, int __indexarray)
        {
            FunctionOnchengedmsg = Onchengedmsg;
            FunctionStrGetPreVal = StrGetPreVal;
            FunctionStrGetVal = StrGetVal;
            _HasError = false;
            _HasChanged = false;
            _NeedShowLamp = true;
            OnlyOneStep = true;
            UndoValue = new Stack<bool>();
            RedoValue = new Stack<bool>();
            _Value = Val;
            _BasicValue = Val;
            SetValue(Val);
            // Prev goes into PrevValue, so the previous value may differ from Val from the start.
            PrevValue = Prev;
            _Name = name;
            indexarray = __indexarray;
        }
        public BoolContent(bool Val, string name, int __indexarray)
        {
            FunctionOnchengedmsg = Onchengedmsg;
            FunctionStrGetPreVal = StrGetPreVal;
            FunctionStrGetVal = StrGetVal;
            _HasError = false;
            _HasChanged = false;
            _NeedShowLamp = true;
            OnlyOneStep = true;
            UndoValue = new Stack<bool>();
            RedoValue = new Stack<bool>();
            _Value = Val;
            _BasicValue = Val;
            SetValue(Val);
            // Previous and current both start at Val, so the setting begins with no change between
            // them.
            PrevValue = Val;
            _Name = name;
            indexarray = __indexarray;
        }
        public BoolContent(bool Val, string name, string __Content, string __Content2, int __indexarray)
        {
            FunctionOnchengedmsg = Onchengedmsg;
            FunctionStrGetPreVal = StrGetPreVal;
            FunctionStrGetVal = StrGetVal;
            _HasError = false;
            _HasChanged = false;
            _NeedShowLamp = true;
            OnlyOneStep = true;
            UndoValue = new Stack<bool>();
            RedoValue = new Stack<bool>();
            _Value = Val;
            _BasicValue = Val;
            SetValue(Val);
            PrevValue = Val;
            _Name = name;
            Content = __Content;
            Content2 = __Content2;
            indexarray = __indexarray;
        }
    }
}
