/*
 * Pairs a long id with an int Shema value; the parameterless constructor leaves both at zero.
 */
namespace Termostat6.Unit
{
    public class ShemaChenge
    {
        public ShemaChenge() { }
        public ShemaChenge(long _id,int _Shema) { id = _id ;Shema= _Shema; }
        public long id { get; set; }
        public int Shema { get; set; }
    }
}
