using System;

namespace Termostat6.Common
{
    /// <summary>
    /// Запрос архива: весь или за интервал StartHour..StopHour.
    /// </summary>
    public class Arhparam
    {
        public bool IsRangeUse { get; set; }
        public DateTime StartHour { get; set; }
        public DateTime StopHour { get; set; }
    }
}
