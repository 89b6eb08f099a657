/*
 * Plain date and value pair with no change notification; the parameterless constructor starts
 * Value at NaN and Date at DateTime.MinValue.
 */
using System;



namespace Termostat6.Unit
{
    public class GraphPoint
    {
        public GraphPoint(DateTime date, double value)
        {
            Value = value;
            Date = date;
        }

        public GraphPoint()
        {
            Value = double.NaN;
            Date = DateTime.MinValue;
        }

        #region Properties
        public double Value { get; set; }
        public DateTime Date { get; set; }
        #endregion
    }
}
