/*
 * Prepares the data behind the range edit dialog: a list of tens for pickers, the range as it was
 * passed in (_base) and the edited range (Value).
 */
using System;
using System.Collections.Generic;
using Termostat6.Model.Economy;




namespace Termostat6.Win.models
{
    public class Mode3RangeEditModel : BaseModel
    {
        /// <summary>
        /// The parameterless constructor fills 0 to 350 (36 items), and the range constructor fills
        /// 0 to 360 (37 items).
        /// </summary>
        public List<int> hottest { get; set; }
        public EconomyTHRande _base;
        public EconomyTHRande _Value;
        public EconomyTHRande Value
        {
            get { return _Value; }
            // Raising PropertyChanged lets the bindings pick up a range that has been replaced.
            set { _Value = value; OnPropertyChanged(() => Value); }
        }



        /// <summary>
        /// This constructor leaves _base and Value null.
        /// </summary>
        public Mode3RangeEditModel()  
        {
            hottest = new List<int>();
            for (int i = 0; i < 36; i++)
                hottest.Add(i * 10);
        }
        public Mode3RangeEditModel(EconomyTHRande range)
        {
            hottest = new List<int>();
            for (int i = 0; i <= 36; i++)
                hottest.Add(i * 10);
            // Both fields are built from range through the EconomyTHRande constructor; _base
            // serves the Cancel and close checks, while Value is the one the dialog edits.
            _base = new EconomyTHRande(range);
            Value = new EconomyTHRande(range);
            // An empty range gets today's date at midnight for both ends. For example, if it is
            // 14:30 now, Begin and End are both today at 00:00.
            if (range.Begin.Year == DateTime.MinValue.Year)
            {
                DateTime now = DateTime.Now;
                Value.Begin = new DateTime(now.Year, now.Month, now.Day);
                Value.End = new DateTime(now.Year, now.Month, now.Day);
            }
        }
    }
}
