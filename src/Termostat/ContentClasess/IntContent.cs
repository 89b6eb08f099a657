/*
 * Holds an integer setting with optional inclusive bounds, text validation for a WPF-style error
 * interface, and a simple current and previous value history. Typed text is parsed with the ru-RU
 * culture and currency number style, then checked against Min and Max. The current value is the
 * top of RedoValue and the previous value is the top of UndoValue. A change message lines up the
 * name, the previous value and the new value in padded columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Termostat.ContentClasess
{

	public class IntContent : EXTContent<int>, IDataErrorInfo
	{

		private string error;

		// Validation
		public string this[string propertyName]
		{
			get
			{
				if (propertyName == "StrValue")
				{
					return ValidateStr(_StrValue, "StrValue");
				}

				return "";
			}
		}
		// Validation
		public string Error
		{
			get { return this[string.Empty]; }
		}

		public override string StrSetVal(string value)
		{
			string newvalue = value;
			int temp = 0;
			// Dots become commas because the ru-RU decimal separator is a comma, so "12.0" becomes
			// "12,0" and parses as 12.
			if (newvalue.Contains("."))
				newvalue = newvalue.Replace(".", ",");

			CultureInfo provider = new CultureInfo("ru-RU", false);
			NumberStyles styles = NumberStyles.Currency;
			if (int.TryParse(newvalue, styles, provider, out temp))
				return string.Format(_Format, temp);

			// On a parse failure the raw input is returned unchanged, so validation can still
			// report it.
			return value;
		}

		public override int Converter() {

			int temp = 0;
			CultureInfo provider = new CultureInfo("ru-RU", false);
			NumberStyles styles = NumberStyles.Currency;
			// If parsing fails, TryParse leaves temp at 0, so invalid text converts to 0.
			int.TryParse(_StrValue, styles, provider, out temp);
			return temp;
		}

		public override bool isValid()
		{
			// Caches the message in error as well as returning it.
			error = ValidateStr(_StrValue,"StrValue");

			return string.IsNullOrEmpty(error);
		}

		private string ValidateStr(string iValue, string fieldName) {
			string newvalue = iValue;
			int temp = 0;
			if (string.IsNullOrEmpty(newvalue))
			{
				error = "Пожалуйста введите число.";
				return error;
			}
			// Rejects text ending in a non-digit, such as a trailing separator or currency sign
			// that the currency style would otherwise accept.
			if (!Char.IsDigit(newvalue.Last()))
			{
				error = "Пожалуйста введите число.";
				return error;
			}
			CultureInfo provider = new CultureInfo("ru-RU", false);
			NumberStyles styles = NumberStyles.Currency;
			if (!int.TryParse(newvalue, styles, provider, out temp))
			{
				error = "Пожалуйста введите число.";
				return error;
			}
			// Both bounds are inclusive; with Min 5 and Max 30, the value 31 gets the range
			// message.
			if ((temp < _Min) || (temp > _Max))
			{
				string strformat = "{0}";
				
				error = string.Format("Введённое число должно находится в диапазоне от " + strformat + " до {1}.", _Min, _Max);
				return error;
			}
			error = "";
			return error;
		}

		public delegate void ContentValidHandler(object sender, UEventPools.ElementEventArgs eventArgs);


		public event ContentValidHandler eNeedValidate;
		public void Validate()
		{
			// Listeners receive an ElementEventArgs built with true and run the actual validation
			// pass.
			eNeedValidate?.Invoke(this, new UEventPools.ElementEventArgs(true));
		}
		protected int _Max;
		public int Max
		{
			get
			{
				return _Max;
			}

			set
			{
				_Max = value;
				OnPropertyChanged(() => Max);
			}
		}
		protected int _Min;
		public int Min
		{
			get
			{
				return _Min;
			}

			set
			{
				_Min = value;
				OnPropertyChanged(() => Min);
			}
		}


		public override int GetValue()
		{
			try
			{
				// Stack.Peek throws when the stack is empty, so an empty history reads as 0.
				return RedoValue.Peek();
			}
			catch (Exception)
			{
				return 0;
			}
		}

		public override int GetPreValue()
		{
			try
			{
				return UndoValue.Peek();
			}
			catch (Exception)
			{
				// With no previous value recorded, falls back to the current value, then to 0.
				if (UndoValue.Count == 0)
				{
					if (RedoValue.Count > 0)
						return RedoValue.Peek();
					return 0;

				}
				return 0;
			}
		}
		public override string Onchengedmsg()
		{
			if (_HasChanged) {

				string prevText = FunctionStrGetPreVal();
				string text = FunctionStrGetVal();
				// The inner Format builds a format string such as "{0,-5}…" from the text lengths,
				// with doubled braces escaping the literal ones; the outer Format then fills in
				// the columns.
				return string.Format(string.Format("{{0,-{0}}}{{1,-{1}}}= {{2,-{2}}}{{3,-{3}}}= {{4,-{4}}}", Name.Length + 2, Prev.Length + 4, prevText.Length + 4, NewValue.Length + 4, text.Length + 4), Name, Prev, prevText, NewValue, text);
			}
			return "";
		}


		public override void SetValue(int value)
		{

			// Other values are written with Format and parsed back, so the stored value follows
			// what the display format shows; the two extremes skip this round trip.
			if ((value != int.MinValue) && (value != int.MaxValue))
			{
				int IntVal = int.Parse(string.Format(_provider, Format, value), _provider);
				_Value = IntVal;
			}
			else
			{
				_Value = value;
			}

			// Clearing first keeps exactly one entry in RedoValue, the current value.
			RedoValue.Clear();
			RedoValue.Push(_Value);

			OnPropertyChanged(() => Count2);
			OnPropertyChanged(() => Value);
		}

		public IntContent() : base()
		{//колекция событий для реализации паттерна моментало
			FunctionOnchengedmsg = Onchengedmsg;
			FunctionStrGetPreVal = StrGetPreVal;
			FunctionStrGetVal = StrGetVal;

			_HasError = false;
			_HasChanged = false;

			// The stacks must exist before SetValue and SetPrevValue push into them.
			UndoValue = new Stack<int>();
			RedoValue = new Stack<int>();


			_Value = 0;
			SetValue(0);
			SetPrevValue(0);

			// Bounds are set after SetValue, which is fine because SetValue does no range check.
			_Min = Int32.MinValue;
			_Max = Int32.MaxValue;
			_NeedShowLamp = true;
			_Name = "int";
			_StrValue = StrGetVal();
		}
		public IntContent(IntContent Copy):base(Copy)
		{
			_Min = Copy.Min;
			_Max = Copy.Max;
			// Refreshes the text from the copied value so it uses this instance's format.
			_StrValue = StrGetVal();
		}
		public IntContent(int Val, int Prev, string name, int __indexarray)
					: base()
		{//колекция событий для реализации паттерна моментало
			FunctionOnchengedmsg = Onchengedmsg;
			FunctionStrGetPreVal = StrGetPreVal;
			FunctionStrGetVal = StrGetVal;

			_HasError = false;
			_HasChanged = false;
			_NeedShowLamp = true;
			UndoValue = new Stack<int>();
			RedoValue = new Stack<int>();

			_BasicValue = Val;
			_Name = name;
			_Min = int.MinValue;
			_Max = int.MaxValue;
			indexarray = __indexarray;
			// Prev is stored as the previous value through PrevValue after the current one is set.
			SetValue(Val);
			PrevValue = Prev;

			_StrValue = StrGetVal();
		}


		public IntContent(int Val, string name, int __indexarray)
					: base()
		{//колекция событий для реализации паттерна моментало
			FunctionOnchengedmsg = Onchengedmsg;
			FunctionStrGetPreVal = StrGetPreVal;
			FunctionStrGetVal = StrGetVal;

			_HasError = false;
			_HasChanged = false;
			_NeedShowLamp = true;
			UndoValue = new Stack<int>();
			RedoValue = new Stack<int>();

		
			_Name = name;
			_Min = int.MinValue;
			_Max = int.MaxValue;
			indexarray = __indexarray;
			_BasicValue = Val;
			SetValue(Val);
			PrevValue = Val;
			_StrValue = StrGetVal();
		}

		public IntContent(int Val, string name, int __Min, int __Max, int __indexarray = 0)
							: base()
		{//колекция событий для реализации паттерна моментало
			FunctionOnchengedmsg = Onchengedmsg;
			FunctionStrGetPreVal = StrGetPreVal;
			FunctionStrGetVal = StrGetVal;

			_HasError = false;
			_HasChanged = false;
			_NeedShowLamp = true;
			UndoValue = new Stack<int>();
			RedoValue = new Stack<int>();

			_Name = name;
			_Min = __Min;
			_Max = __Max;
			indexarray = __indexarray;
			_BasicValue = Val;
			SetValue(Val);
			PrevValue = Val;
			_StrValue = StrGetVal();
		}
	}
}
