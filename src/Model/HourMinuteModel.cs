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
    }
}
