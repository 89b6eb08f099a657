using System;

namespace Termostat6.Model
{
    /// <summary>
    /// Время в часах и минутах: секунды округляются до минуты.
    /// </summary>
    public class HourMinuteModel
    {
        public HourMinuteModel(int totalSeconds)
        {
            TotalSeconds = (int)Math.Round(totalSeconds / 60.0) * 60;
        }

        public int TotalSeconds { get; private set; }

        // поля окна Win.PeriodEdit
        public int Hours { get { return TotalSeconds / 3600; } set { TotalSeconds = value * 3600 + Minutes * 60; } }
        public int Minutes { get { return TotalSeconds / 60 % 60; } set { TotalSeconds = Hours * 3600 + value * 60; } }
    }
}
