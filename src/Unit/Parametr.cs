
/*
 * Small carrier types for passing values between parts of the program: a channel number with an
 * untyped value, a point id with an on/off flag, and the range, count, position and visibility for
 * a progress display.
 */
namespace Termostat6.Unit
{
    internal class CMD_param
    {
        public int ch { get; set; }
        public object  Value { get; set; }
        /// <summary>
        /// Each getter unboxes Value, so it succeeds only when Value holds exactly that type. A
        /// boxed int read through getfloat throws InvalidCastException, and a null Value throws
        /// NullReferenceException.
        /// </summary>
        public float getfloat() { return (float)this.Value; }
        public int getInt() { return (int)this.Value; }
        public uint getUInt() { return (uint)this.Value; }
        
  }
    public class ActivateParam
    {
        /// <summary>
        /// The default instance refers to point 0 with the flag off.
        /// </summary>
        public ActivateParam()
        {
            idPoint = 0;
            this.Value = false;
        }
        public ActivateParam(long __idPoint, bool __Value) 
        {
            idPoint = __idPoint;
            this.Value = __Value;
        }

        public long idPoint { get; set; }
        public bool  Value { get; set; }

    }

    internal class ArchProgressParam
    {
        public ArchProgressParam(double min, double max, int iCount, double current,bool needshow)
        {
            this.Min = min;
            this.Max = max;
            this.iCount = iCount;
            this.Current = current;
            this.needshow = needshow;
        }
        public double Min;
        public double Max;
        public int iCount;
        public double Current;
        public bool needshow;
    }
}
