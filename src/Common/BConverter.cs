using System;
using System.Collections.Generic;
using System.Linq;

namespace Termostat.Common
{
    /// <summary>
    /// Bit, date and array helpers of the converters, models and protocols.
    /// Device dates (firmware version, mode-3 ranges) are the number DDMMYY; record times are year u16, month, day, hour, minute, second.
    /// </summary>
    public static class BConverter
    {
        public static T[] Full<T>(this T[] array, T value)
        {
            for (int i = 0; i < array.Length; i++)
                array[i] = value;
            return array;
        }

        public static byte[] Populate(this byte[] array, int offset, int count, byte value)
        {
            for (int i = offset; i < offset + count; i++)
                array[i] = value;
            return array;
        }

        /// <summary>
        /// A copy of the stack with the same top.
        /// </summary>
        public static Stack<T> Clone4<T>(Stack<T> stack)
        {
            return new Stack<T>(stack.Reverse());
        }

        public static bool GetBit(this uint value, int bit)
        {
            return ((value >> bit) & 1) != 0;
        }

        /// <summary>
        /// The first count bits, lowest first.
        /// </summary>
        public static bool[] ByteToBoolArray(uint value, int count)
        {
            bool[] bits = new bool[count];
            for (int i = 0; i < count; i++)
                bits[i] = value.GetBit(i);
            return bits;
        }

        public static bool[] Getbits(this uint value)
        {
            return ByteToBoolArray(value, 32);
        }

        public static void Getbits(uint value, out bool[] bits)
        {
            bits = value.Getbits();
        }

        /// <summary>
        /// The numbers of the set bits among the first count, e.g. "0, 3, 12".
        /// </summary>
        public static string GetbitList(uint value, int count)
        {
            return string.Join(", ", Enumerable.Range(0, count).Where(i => value.GetBit(i)));
        }

        /// <summary>
        /// The 8-byte record time at offset.
        /// </summary>
        public static DateTime getDtime(byte[] data, int offset)
        {
            return new DateTime(BitConverter.ToUInt16(data, offset), data[offset + 2], data[offset + 3], data[offset + 4], data[offset + 5], data[offset + 6]);
        }

        public static DateTime fromUint(uint value)
        {
            return new DateTime(2000 + (int)(value % 100), (int)(value / 100 % 100), (int)(value / 10000));
        }

        /// <summary>
        /// The date of value with the time of day of time.
        /// </summary>
        public static DateTime FromUint(DateTime time, uint value)
        {
            return fromUint(value) + time.TimeOfDay;
        }

        public static uint toUint(DateTime date)
        {
            return (uint)(date.Day * 10000 + date.Month * 100 + date.Year % 100);
        }

        /// <summary>
        /// Compares two DDMMYY dates: below 0 when value is earlier than reference, 0 when equal, above 0 when later.
        /// </summary>
        public static int isEquals(uint reference, uint value)
        {
            return YYMMDD(value).CompareTo(YYMMDD(reference));
        }

        private static uint YYMMDD(uint ddmmyy)
        {
            return ddmmyy % 100 * 10000 + ddmmyy / 100 % 100 * 100 + ddmmyy / 10000;
        }

        /// <summary>
        /// An erased (all 0xFF) slot of the file image.
        /// </summary>
        public static bool HasFF(this byte[] data)
        {
            return data.All(b => b == 0xFF);
        }

        /// <summary>
        /// A device reply that holds no record: all 0xFF or all 0x00.
        /// </summary>
        public static bool hasFF(byte[] data)
        {
            return data.All(b => b == 0xFF) || data.All(b => b == 0x00);
        }
    }
}
