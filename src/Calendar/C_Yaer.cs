/*
 * Builds a year view of a contour's economy modes. UpdateGraph stores the EcoModel and can reset
 * the year to the current one. Update then lays out twelve months of days and a three-line legend,
 * and raises change notifications for both lists. Day gives each date one mode by checking mode 3,
 * then mode 2, then mode 1. Update reads the stored model, so UpdateGraph must come first. Setting
 * Year alone notifies Year but does not rebuild the months until Update runs again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Termostat6;
using Termostat6.Model;

namespace Termostat_2K.Calandar
{
    /// <summary>
    /// Годовой календарь экономичных режимов контура: какой режим действует в каждый день года.
    /// Режим 3 (интервалы дат) важнее режима 2 (выходные), режим 2 важнее режима 1 (дни недели).
    /// </summary>
    public class C_Yaer : BaseModel
    {
        private EcoModel model;

        private int _Year = DateTime.Today.Year;
        public int Year { get { return _Year; } set { _Year = value; OnPropertyChanged(() => Year); } }

        public List<C_Month> Months { get; private set; }
        public List<C_Day> Legend { get; private set; }

        /// <param name="today">показать текущий год</param>
        public void UpdateGraph(EcoModel model, bool today)
        {
            this.model = model;
            if (today)
                Year = DateTime.Today.Year;
        }

        public void Update()
        {
            var ru = CultureInfo.GetCultureInfo("ru-RU");
            // DayOfWeek counts Sunday as 0, so adding 6 modulo 7 makes Monday 0 and Sunday 6. A
            // month that starts on a Wednesday (3) gets Offset (3+6)%7 = 2.
            Months = Enumerable.Range(1, 12).Select(m => new C_Month
            {
                Name = ru.DateTimeFormat.GetMonthName(m),
                Offset = ((int)new DateTime(Year, m, 1).DayOfWeek + 6) % 7,
                Days = Enumerable.Range(1, DateTime.DaysInMonth(Year, m)).Select(d => Day(new DateTime(Year, m, d))).ToList()
            }).ToList();
            // Only ranges that have a value are listed. When none has one, the joined string is
            // empty and the legend shows "Нет".
            string ranges = string.Join("; ", model.Emodes3.Ranges.Where(r => r.ItHasValue).Select(r => r.getString()));
            Legend = new List<C_Day>
            {
                new C_Day { Mode = 1, Text = "Режим 1: " + model.Emodes1.getString() },
                new C_Day { Mode = 2, Text = "Режим 2: " + model.Emodes2.getString() },
                new C_Day { Mode = 3, Text = "Режим 3: " + (ranges == "" ? "Нет" : ranges) }
            };
            OnPropertyChanged(() => Months);
            OnPropertyChanged(() => Legend);
        }

        private C_Day Day(DateTime date)
        {
            // Both ends of a range are inclusive and are compared by date only. Where ranges
            // overlap, the first one in the list wins.
            var range = model.Emodes3.Ranges.FirstOrDefault(r => r.ItHasValue && r.Begin.Date <= date && date <= r.End.Date);
            if (range != null)
                return new C_Day { Day = date.Day, Mode = 3, Text = range.getString() };
            var dow = date.DayOfWeek;
            int eco2 = model.Emodes2.type_Eco.Value;
            // A mode-2 type_Eco of 2 covers Saturday and Sunday, and 1 covers only Sunday. Any
            // other value leaves mode 2 unused.
            if ((eco2 == 2 && (dow == DayOfWeek.Saturday || dow == DayOfWeek.Sunday)) || (eco2 == 1 && dow == DayOfWeek.Sunday))
                return new C_Day { Day = date.Day, Mode = 2, Text = model.Emodes2.getString() };
            int eco1 = model.Emodes1.type_Eco.Value;
            // Mode 1 with 3 covers every day, 2 every day but Sunday, and 1 Monday to Friday.
            if (eco1 == 3 || (eco1 == 2 && dow != DayOfWeek.Sunday) || (eco1 == 1 && dow != DayOfWeek.Saturday && dow != DayOfWeek.Sunday))
                return new C_Day { Day = date.Day, Mode = 1, Text = model.Emodes1.getString() };
            // Mode stays 0 when no mode covers the day.
            return new C_Day { Day = date.Day, Text = "Нет" };
        }
    }

    public class C_Month
    {
        public string Name { get; set; }
        /// <summary>
        /// День недели первого числа, с понедельника (0).
        /// </summary>
        public int Offset { get; set; }
        public List<C_Day> Days { get; set; }
    }

    public class C_Day
    {
        public int Day { get; set; }
        /// <summary>
        /// Действующий режим экономии, 0 - нет.
        /// </summary>
        public int Mode { get; set; }
        public string Text { get; set; }
    }
}
