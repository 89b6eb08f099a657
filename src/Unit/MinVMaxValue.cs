/*
 * Holds an hour's minimum, value and maximum, each also as two-decimal text in the current
 * culture, e.g. 3.14159 gives "3.14".
 */
namespace Termostat6.Unit
{
    /// <summary>
    /// Минимум, значение и максимум за час.
    /// </summary>
    public class MinVMaxValue
    {
        public float Min { get; set; }
        public float Value { get; set; }
        public float Max { get; set; }
        public string MinStr { get { return Min.ToString("F2"); } }
        public string ValueStr { get { return Value.ToString("F2"); } }
        public string MaxStr { get { return Max.ToString("F2"); } }
    }
}
