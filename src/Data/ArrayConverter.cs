/*
 * Converts the raw byte blocks exchanged with a thermostat into model objects and turns some of
 * them back into bytes. The objects are current readings, diagnostics, event, fault and hourly
 * archive records, profiles and settings; profiles, settings and archive time stamps can also be
 * written back. Every reader walks a running offset through a fixed layout, decoding 4-byte
 * integers and floats with BitConverter in the host byte order. Paired arrays stored as
 * consecutive blocks are read in one loop by adding the block length as a second offset. Writers
 * chain setUintParam, setIntParam and setFloatParam, which return the advanced offset. Fault and
 * status masks become lists of Russian messages, and text fields use code page RU_ENC.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using Termostat.Common;

namespace Termostat6.Data
{
    /// <summary>
    /// Holds only extension methods and helpers; the single piece of shared state is RU_ENC. A
    /// buffer shorter than a layout needs makes BitConverter or Array.Copy throw, and none of the
    /// readers check the length first.
    /// </summary>
    public static class ArrayConverter
    {
        /// <summary>
        /// Code page used by ReadString and SettingsConvertToByte for serial numbers; since it is a
        /// mutable public field, changing it affects every string read and written here.
        /// </summary>
        public static int RU_ENC = 1251;

        #region COMPONENTS_TO_CURRENT

        /// <summary>
        /// Конвертор Массива байт в объект Ведения после считывания
        /// </summary>
        /// <param name="value">массив байт считаннфых с термостата</param>
        /// <returns>Объект типа Ведения</returns>
        public static CurrentL FromArray(this byte[] value)
        {
            // The buffer must hold at least 408 bytes, since the last read is cnt_rele_sec[1] at
            // 404. The order is: mask_ns_out, Conf and the two SR words at 0-15, a 44-byte date
            // block at 16, then channel and measurement arrays up to 156. Valve and circuit words
            // follow up to 220, then temperatures, Kv and P up to 256, sensor types, and T1p, T2p
            // and the relay counters with skipped gaps between them.
            var result = new CurrentL();
            int offset = 0;


            // These arrays must be at least as long as the loops below that fill them, or an
            // IndexOutOfRangeException is thrown; several of them are created again further down.
            result.SR=new int[2];
            result.st_vlv = new uint[2];
            result.st_contur = new uint[2];
            result.ns_mask = new uint[2];
            result.type_rool = new uint[2];
            result.T = new float[5];
            result.Kv = new float[2];
            result.P = new float[2];
            result.T1p = new float[3];
            result.T2p = new float[3];
            result.time_last_vlv = new float[2];
            result._typeSens = new uint[2];
            result.TypeSens = new byte[8];
            result.cnt_rele_sec = new uint[2];

            result.ads_ch = new uint[6];
            result.R_ch = new float[5];
            result.Ti = new float[5];
            result.Kvi = new float[2];
            result.Vi = new float[2];
            result.adc_rezalt = new float[2];

            result.mask_ns_out = BitConverter.ToUInt32(value, offset);
            offset += 4;
            result.Conf = (int)BitConverter.ToUInt32(value, offset);
            offset += 4;
            result.SR[0] = (int)BitConverter.ToUInt32(value, offset);
            offset += 4;
            result.SR[1] = (int)BitConverter.ToUInt32(value, offset);
            offset += 4;
            // GetCurentDtime reads six 16-bit values at 4-byte spacing from here. The whole date
            // block takes 44 bytes, so the offset jumps from 16 to 60, past the 24 bytes the date
            // uses and 20 more.
            result.DT = value.GetCurentDtime(offset);
            offset += 44;
            for (int i = 0; i < 6; i++)
            {
                result.ads_ch[i] = BitConverter.ToUInt32(value, offset);
                offset += 4;
            }
            // step1 and step2 are the length of a five-float block (20 bytes) and step3 that of a
            // two-value block (8 bytes). Each loop reads element i of several consecutive blocks
            // in one pass: in the next loop, i = 2 reads R_ch[2] at 84 + 8 = 92 and Ti[2] at 92 +
            // 20 = 112.
            int step1 = 5 * 4;
            int step3 = 8;
            int step2 = 5 * 4;
            for (int i = 0; i < 5; i++)
            {
                result.R_ch[i] = BitConverter.ToSingle(value, offset);
                result.Ti[i] = BitConverter.ToSingle(value, (offset + step1));
                offset += 4;
            }
            // The loop stopped at 104, the end of R_ch; skipping the Ti block moves to 124.
            offset += step1;
            // Kvi sits at 124-131, Vi 8 bytes later at 132-139 and adc_rezalt 20 bytes later at
            // 144-151; the loop leaves offset at 132.
            for (int i = 0; i < 2; i++)
            {
                result.Kvi[i] = BitConverter.ToSingle(value, offset);
                result.Vi[i] = BitConverter.ToSingle(value, (offset + step3));
                result.adc_rezalt[i] = BitConverter.ToSingle(value, (offset + step2));
                offset += 4;
            }
            // 132 + 8 = 140 lands between the Vi and adc_rezalt blocks, where Tchip is stored.
            offset += step3;
            result.Tchip = BitConverter.ToSingle(value, offset);
            offset += 4;
            // Skips the adc_rezalt block at 144-151 so Status is read at 152.
            offset += step3;
            result.Status = BitConverter.ToUInt32(value, offset);

            offset += 4;  //156
            // Creates ns_sys, time_hs_vlv and vlv_timer for the first time and replaces the
            // same-sized arrays made above with new ones before they are filled.
            result.st_vlv = new uint[2];
            result.st_contur = new uint[2];
            result.ns_mask = new uint[2];
            result.ns_sys = new uint[2];
            result.type_rool = new uint[2];
            result.time_hs_vlv = new float[2];
            result.vlv_timer = new uint[2];
            // Eight consecutive two-word blocks of 8 bytes start at 156, in this order: st_vlv,
            // st_contur, ns_mask, ns_sys, type_rool, time_last_vlv, time_hs_vlv, vlv_timer.
            // Element i of block k is at 156 + 8k + 4i, so vlv_timer[1] is at 156 + 56 + 4 = 216.
            for (int i = 0; i < 2; i++)
            {
                result.st_vlv[i] = BitConverter.ToUInt32(value, offset);
                result.st_contur[i] = BitConverter.ToUInt32(value, (offset + step3));
                result.ns_mask[i] = BitConverter.ToUInt32(value, (offset + step3 * 2));
                result.ns_sys[i] = BitConverter.ToUInt32(value, (offset + step3 * 3));
                result.type_rool[i] = BitConverter.ToUInt32(value, (offset + step3 * 4));
                result.time_last_vlv[i] = BitConverter.ToSingle(value, (offset + step3 * 5));
                result.time_hs_vlv[i] = BitConverter.ToSingle(value, (offset + step3 * 6));
                result.vlv_timer[i] = BitConverter.ToUInt32(value, (offset + step3 * 7));
                offset += 4;
            }
            // The loop moved offset by 8 to 164; adding the other seven blocks (56 bytes) brings
            // it to 220, where the five temperatures start.
            offset += step3 * 7;
            for (int i = 0; i < 5; i++)
            {
                result.T[i] = BitConverter.ToSingle(value, offset);
                offset += 4;
            }
            // Kv occupies 240-247 and P 248-255; after the loop offset is 248, and adding 8 moves
            // past P to 256.
            for (int i = 0; i < 2; i++)
            {
                result.Kv[i] = BitConverter.ToSingle(value, offset);
                result.P[i] = BitConverter.ToSingle(value, (offset + step3));
                offset += 4;
            }
            offset += step3;
            // Each sensor-type word is kept twice: as a 32-bit value in _typeSens and as its four
            // raw bytes in TypeSens. TypeSens[0..3] come from the word at 256 and TypeSens[4..7]
            // from the word at 260, in the buffer's byte order.
            int index = 0;
            for (int i = 0; i < 2; i++)
            {
                result._typeSens[i] = BitConverter.ToUInt32(value, offset);
                result.TypeSens[index++] = value[offset];
                result.TypeSens[index++] = value[offset + 1];
                result.TypeSens[index++] = value[offset + 2];
                result.TypeSens[index++] = value[offset + 3];
                offset += 4;
            }

            // Skips the 4-byte slot at 264 so T1p starts at 268.
            offset += 4;
            // T1p gets four elements here, replacing the three-element array made above; it is
            // read from 268-283.
            result.T1p = new float[4];
            for (int i = 0; i < 4; i++)
            {
                result.T1p[i] = BitConverter.ToSingle(value, offset);
                offset += 4;
            }
            // Skips 52 bytes, from 284 to 336, where T2p starts.
            offset += 4 * 13;
            result.T2p = new float[4];
            for (int i = 0; i < 4; i++)
            {
                result.T2p[i] = BitConverter.ToSingle(value, offset);
                offset += 4;
            }
            // Skips 48 bytes, from 352 to 400, where the two relay counters are read.
            offset += 4 * 12;
            for (int i = 0; i < 2; i++)
            {
                result.cnt_rele_sec[i] = BitConverter.ToUInt32(value, offset);
                offset += 4;
            }
            return result;
        }

        /// <summary>
        /// Decodes the diagnostics block, 400 bytes up to offset_2 at 396. The first part holds
        /// calibration data: reference resistances, ADC full-scale and offset words, two K/B
        /// coefficient pairs and Offset. The 12-character serial number sits at 188. From the date
        /// block at 200 onward, the layout repeats the one FromArray reads from 16, shifted by 184
        /// bytes, followed by Iadc, Hz and offset_2.
        /// </summary>
        public static DiagnosticaL From_Array(this byte[] value)
        {
            var result = new DiagnosticaL();

            int offset = 0;
            result.Rref = new float[6];
            result.ads_fsr = new uint[4];
            result.ads_ofs = new uint[4];
            result.ch_ofs = new uint[6];
            // Rref takes the six floats at 0-23, and ch_ofs the six words 56 bytes further at
            // 56-79; the loop leaves offset at 24.
            int step = 56;
            for (int i = 0; i < 6; i++)
            {
                result.Rref[i] = BitConverter.ToSingle(value, offset);
                result.ch_ofs[i] = BitConverter.ToUInt32(value, offset + step);
                offset += 4;
            }
            // ads_fsr is at 24-39 and ads_ofs 16 bytes later at 40-55; the loop leaves offset at
            // 40.
            int step1 = 16;
            for (int i = 0; i < 4; i++)
            {
                result.ads_fsr[i] = BitConverter.ToUInt32(value, offset);
                result.ads_ofs[i] = BitConverter.ToUInt32(value, (offset + step1));
                offset += 4;
            }
            // Adding 16 skips ads_ofs and adding 24 skips ch_ofs, so k_K is read at 80.
            offset += step1;
            offset += 6 * 4;
            result.k_K = BitConverter.ToSingle(value, offset);
            offset += 4;
            result.k_B = BitConverter.ToSingle(value, offset);
            offset += 4;
            result.k_K_2 = BitConverter.ToSingle(value, offset);
            offset += 4;
            result.k_B_2 = BitConverter.ToSingle(value, offset);
            offset += 4;
            result.Offset = BitConverter.ToSingle(value, offset);
            offset += 4;
            // Skips the 88 bytes from 100 to 188, where the serial number starts.
            offset += 88;
            // ReadString stops at the first zero byte, so a serial shorter than 12 bytes comes
            // back without its padding.
            result.sn = ReadString(ref value, (uint)offset, 12);
            offset += 12;
            // The date block covers 200-243 and is followed by the same channel and measurement
            // arrays as in FromArray.
            result.DT = value.GetCurentDtime(offset);
            result.ads_ch = new uint[6];
            result.R_ch = new float[5];
            result.Ti = new float[5];
            result.Kvi = new float[2];
            result.Vi = new float[2];
            result.adc_rezalt = new float[2];
            offset += 44;
            for (int i = 0; i < 6; i++)
            {
                result.ads_ch[i] = BitConverter.ToUInt32(value, offset);
                offset += 4;
            }
            int step11 = 5 * 4;
            int step3 = 8;
            int step2 = 5 * 4;
            for (int i = 0; i < 5; i++)
            {
                result.R_ch[i] = BitConverter.ToSingle(value, offset);
                result.Ti[i] = BitConverter.ToSingle(value, (offset + step11));
                offset += 4;
            }
            offset += step11;
            for (int i = 0; i < 2; i++)
            {
                result.Kvi[i] = BitConverter.ToSingle(value, offset);
                result.Vi[i] = BitConverter.ToSingle(value, (offset + step3));
                result.adc_rezalt[i] = BitConverter.ToSingle(value, (offset + step2));
                offset += 4;
            }
            offset += step3;
            result.Tchip = BitConverter.ToSingle(value, offset);
            offset += 4;
            offset += step3;
            // After Tchip at 324, the offset skips the adc_rezalt block (8 bytes) and 44 more
            // bytes to reach Iadc at 380; the 8 bytes at 384-391 are skipped before Hz at 392.
            offset += 44;
            result.Iadc = BitConverter.ToSingle(value, offset);
            offset += 4;
            offset += 8;
            result.Hz = BitConverter.ToUInt32(value, offset);
            offset += 4;
            result.offset_2 = BitConverter.ToUInt32(value, offset);
            offset += 4;
            return result;
        }

#endregion

        /// <summary>
        /// Any nonzero mask gives true; only 0 gives false.
        /// </summary>
        public static Boolean NStoBool(this uint value)
        {
            Boolean result = false;
            if (value != 0)
            {
                result=true;
            }
            return result;
        }
#region TO_BYTE

        /// <summary>
        /// Writes param as 4 bytes in BitConverter's host byte order at offset and returns offset +
        /// 4. The increment changes only the local copy, so callers must use the return value to
        /// advance. Array.Copy throws an ArgumentException if fewer than four bytes remain from
        /// offset.
        /// </summary>
        public static int setUintParam(this byte[] value, int offset, uint param)
        {
            Array.Copy(BitConverter.GetBytes(param), 0, value, offset, 4);
            return offset += 4;
        }
        /// <summary>
        /// Same as setUintParam for signed values; a negative number is stored in two's complement,
        /// so -1 becomes four 0xFF bytes.
        /// </summary>
        public static int setIntParam(this byte[] value, int offset, Int32 param)
        {
            Array.Copy(BitConverter.GetBytes(param), 0, value, offset, 4);
            return offset += 4;
        }
        /// <summary>
        /// Stores the single-precision bit pattern of param, which BitConverter.ToSingle reads back
        /// unchanged in ByteConvertToProfile.
        /// </summary>
        public static int setFloatParam(this byte[] value, int offset, float param)
        {
            Array.Copy(BitConverter.GetBytes(param), 0, value, offset, 4);
            return offset += 4;
        }
#endregion

#region HANDLE_ERROR & CUR_NS
        /// <summary>
        /// Turns a fault mask into messages, one per set flag, in index order; when no flag is set
        /// the collection is empty. Indexes 0-4 report sensor failure, 5-9 a temperature below
        /// minimum and 10-14 above maximum, each for sensor Tname[index mod 5]. Tname therefore
        /// needs at least five names whenever any of these flags is set. Indexes 16-28 have fixed
        /// texts, and any other set index, such as 15, is added as its number, "15". The continue
        /// in each case only skips the break.
        /// </summary>
        public static ObservableCollection<String> NSTranslate(this uint value, String[] Tname)
        {
            var temp = new ObservableCollection<String>();
            var bts = value.Getbits();
            for (int i = 0; i < bts.Length; i++)
            {
                switch (i)
                {
                    case 0:
                        if (bts[i]) { temp.Add("Отказ датчика температуры " + Tname[0]); continue; };
                        break;
                    case 1:
                        if (bts[i]) { temp.Add("Отказ датчика температуры " + Tname[1]); continue; };
                        break;
                    case 2:
                        if (bts[i]) { temp.Add("Отказ датчика температуры " + Tname[2]); continue; };
                        break;
                    case 3:
                        if (bts[i]) { temp.Add("Отказ датчика температуры " + Tname[3]); continue; };
                        break;
                    case 4:
                        if (bts[i]) { temp.Add("Отказ датчика температуры " + Tname[4]); continue; };
                        break;
                    case 5:
                        if (bts[i]) { temp.Add("Температура меньше минимальной " + Tname[0]); continue; };
                        break;
                    case 6:
                        if (bts[i]) { temp.Add("Температура меньше минимальной " + Tname[1]); continue; };
                        break;
                    case 7:
                        if (bts[i]) { temp.Add("Температура меньше минимальной " + Tname[2]); continue; };
                        break;
                    case 8:
                        if (bts[i]) { temp.Add("Температура меньше минимальной " + Tname[3]); continue; };
                        break;
                    case 9:
                        if (bts[i]) { temp.Add("Температура меньше минимальной " + Tname[4]); continue; };
                        break;
                    case 10:
                        if (bts[i]) { temp.Add("Температура больше максимального " + Tname[0]); continue; };
                        break;
                    case 11:
                        if (bts[i]) { temp.Add("Температура больше максимального " + Tname[1]); continue; };
                        break;
                    case 12:
                        if (bts[i]) { temp.Add("Температура больше максимального " + Tname[2]); continue; };
                        break;
                    case 13:
                        if (bts[i]) { temp.Add("Температура больше максимального " + Tname[3]); continue; };
                        break;
                    case 14:
                        if (bts[i]) { temp.Add("Температура больше максимального " + Tname[4]); continue; };
                        break;
                    case 16:
                        if (bts[i]) { temp.Add("Отказ датчика положения привода"); continue; };
                        break;
                    case 17:
                        if (bts[i]) { temp.Add("Нехватка температуры для ГВС Т1"); continue; };
                        break;
                    case 18:
                        if (bts[i]) { temp.Add("Авария DI(аварийное срабатывание дискретного входа)"); continue; };
                        break;
                    case 19:
                        if (bts[i]) { temp.Add("Отсутствует связь с электроприводом ЭП"); continue; };
                        break;
                    case 20:
                        if (bts[i]) { temp.Add("Крышка ЭП открыта"); continue; };
                        break;
                    case 21:
                        if (bts[i]) { temp.Add("«Заклинивание»  ЭП"); continue; };
                        break;
                    case 22:
                        if (bts[i]) { temp.Add("Неисправен AI"); continue; };
                        break;
                    case 23:
                        if (bts[i]) { temp.Add("P < Pпорог"); continue; };
                        break;
                    case 24:
                        if (bts[i]) { temp.Add("P > Pверх"); continue; };
                        break;
                    case 25:
                        if (bts[i]) { temp.Add("Тнв > Тнв откл."); continue; };
                        break;
                    case 26:
                        if (bts[i]) { temp.Add("Состояние(0 – выкл., 1 вкл.) реле"); continue; };
                        break;
                    case 27:
                        if (bts[i]) { temp.Add("Аварийное срабатывание реле"); continue; };
                        break;
                    case 28:
                        if (bts[i]) { temp.Add("Блокировка реле"); continue; };
                        break;
                    default:
                        if (bts[i]) { temp.Add($"{i}"); continue; };
                        break;
                 }
            }
            return temp;
        }
        /// <summary>
        /// Turns the current-status mask into messages. Indexes 0-6, 9-12 and 31 have fixed texts.
        /// A set flag at 7 or 8 adds an empty string, so the count can exceed the number of visible
        /// lines. Any other set index is added as its number: flags at 0 and 15 give "Изменение
        /// параметров" and "15".
        /// </summary>
        public static ObservableCollection<String> NSTranslateCur(this uint value)
        {
            var temp = new ObservableCollection<String>();
            var bts = value.Getbits();
            for (int i = 0; i < bts.Length; i++)
            {
                switch (i)
                {
                    case 0:
                        if (bts[i]) {temp.Add("Изменение параметров"); continue; } ;
                        break;
                    case 1:
                        if (bts[i]) { temp.Add("Срабатывание дискретного входа"); continue; };
                        break;
                    case 2:
                        if (bts[i]) { temp.Add("Неисправность любого датчика температуры в контуре"); continue; };
                        break;
                    case 3:
                        if (bts[i]) { temp.Add("Использование аварийного алгоритма при регулировании"); continue; };
                        break;
                    case 4:
                        if (bts[i]) { temp.Add("Аварийное состояние контура регулирования"); continue; };
                        break;
                    case 5:
                        if (bts[i]) { temp.Add("Перегрев подачи"); continue; };
                        break;
                    case 6:
                        if (bts[i]) { temp.Add("Показания температуры вне диапазона"); continue; };
                        break;
                    case 7:
                        if (bts[i]) { temp.Add(""); continue; };
                        break;
                    case 8:
                        if (bts[i]) { temp.Add(""); continue; };
                        break;
                    case 9:
                        if (bts[i]) { temp.Add("НС привода"); continue; };
                        break;
                    case 10:
                        if (bts[i]) { temp.Add("Время хода отличается от заданного"); continue; };
                        break;
                    case 11:
                        if (bts[i]) { temp.Add("«Отскок» привода"); continue; };
                        break;
                    case 12:
                        if (bts[i]) { temp.Add("Отключение(включение) реле"); continue; };
                        break;
                    case 31:
                        if (bts[i]) { temp.Add("Ошибка самокалибровки привода"); continue; };
                        break;
                    default:
                        if (bts[i]) { temp.Add($"{i}"); continue; };
                        break;
                }
            }
            return temp;
        }

        /// <summary>
        /// Uses the same table as the overload that takes sensor names, but numbers the sensors 1-5
        /// in the text. It has no case 28, so a set flag at 28 is reported here as "28" instead of
        /// the relay-lock message.
        /// </summary>
        public static ObservableCollection<String> NSTranslate(this uint value)
        {
            var temp = new ObservableCollection<String>();
            var bts = value.Getbits();
            for (int i = 0; i < bts.Length; i++)
            {
                switch (i)
                {
                    case 0:
                        if (bts[i]) { temp.Add("Отказ датчика температуры 1"); continue; };
                        break;
                    case 1:
                        if (bts[i]) { temp.Add("Отказ датчика температуры 2"); continue; };
                        break;
                    case 2:
                        if (bts[i]) { temp.Add("Отказ датчика температуры 3"); continue; };
                        break;
                    case 3:
                        if (bts[i]) { temp.Add("Отказ датчика температуры 4"); continue; };
                        break;
                    case 4:
                        if (bts[i]) { temp.Add("Отказ датчика температуры 5"); continue; };
                        break;
                    case 5:
                        if (bts[i]) { temp.Add("Температура меньше минимальной 1"); continue; };
                        break;
                    case 6:
                        if (bts[i]) { temp.Add("Температура меньше минимальной 2"); continue; };
                        break;
                    case 7:
                        if (bts[i]) { temp.Add("Температура меньше минимальной 3"); continue; };
                        break;
                    case 8:
                        if (bts[i]) { temp.Add("Температура меньше минимальной 4"); continue; };
                        break;
                    case 9:
                        if (bts[i]) { temp.Add("Температура меньше минимальной 5"); continue; };
                        break;
                    case 10:
                        if (bts[i]) { temp.Add("Температура больше максимального 1"); continue; };
                        break;
                    case 11:
                        if (bts[i]) { temp.Add("Температура больше максимального 2"); continue; };
                        break;
                    case 12:
                        if (bts[i]) { temp.Add("Температура больше максимального 3"); continue; };
                        break;
                    case 13:
                        if (bts[i]) { temp.Add("Температура больше максимального 4"); continue; };
                        break;
                    case 14:
                        if (bts[i]) { temp.Add("Температура больше максимального 5"); continue; };
                        break;
                    case 16:
                        if (bts[i]) { temp.Add("Отказ датчика положения привода"); continue; };
                        break;
                    case 17:
                        if (bts[i]) { temp.Add("Нехватка температуры для ГВС Т1"); continue; };
                        break;
                    case 18:
                        if (bts[i]) { temp.Add("Авария DI(аварийное срабатывание дискретного входа)"); continue; };
                        break;
                    case 19:
                        if (bts[i]) { temp.Add("Отсутствует связь с электроприводом ЭП"); continue; };
                        break;
                    case 20:
                        if (bts[i]) { temp.Add("Крышка ЭП открыта"); continue; };
                        break;
                    case 21:
                        if (bts[i]) { temp.Add("«Заклинивание»  ЭП"); continue; };
                        break;
                    case 22:
                        if (bts[i]) { temp.Add("Неисправен AI"); continue; };
                        break;
                    case 23:
                        if (bts[i]) { temp.Add("P < Pпорог"); continue; };
                        break;
                    case 24:
                        if (bts[i]) { temp.Add("P > Pверх"); continue; };
                        break;
                    case 25:
                        if (bts[i]) { temp.Add("Тнв > Тнв откл."); continue; };
                        break;
                    case 26:
                        if (bts[i]) { temp.Add("Состояние(0 – выкл., 1 вкл.) реле"); continue; };
                        break;
                    case 27:
                        if (bts[i]) { temp.Add("Аварийное срабатывание реле"); continue; };
                        break;
                    default:
                        if (bts[i]) { temp.Add($"{i}"); continue; };
                        break;
                }
            }
            return temp;
        }
#endregion

#region ARCHIV_CONVERT



        /// <summary>
        /// Decodes one event-archive record of at least 20 bytes. The time stamp at 0-7 is read by
        /// BConverter.getDtime, then come the 16-bit channel at 8 and code at 10. The old and new
        /// values follow as four raw bytes each, at 12-15 and 16-19. These values are copied into
        /// fresh arrays rather than decoded, so their meaning is left to whoever reads the record.
        /// </summary>
        public static AdmEventsRecordL convertarraytoEventsRecord(this byte[] value)
        {
            var temp = new AdmEventsRecordL();
            temp.DT = BConverter.getDtime(value, 0);
            int offset = 8;
            temp.Channal = BitConverter.ToUInt16(value, offset);
            offset += 2;
            temp.Code = BitConverter.ToUInt16(value, offset);
            offset += 2;
            byte[] oldBytes = new Byte[4];
            System.Array.Copy(value, offset, oldBytes, 0, 4);
            temp.oldValue = oldBytes;
            byte[] newBytes = new Byte[4];
            offset += 4;
            System.Array.Copy(value, offset, newBytes, 0, 4);
            temp.newValue = newBytes;
            return temp;
        }
        /// <summary>
        /// Reads the same 12-byte head as an event record (time stamp, channel, code) and nothing
        /// after it.
        /// </summary>
        public static NSL convertarraytoNS(this byte[] value)
        {
            var temp = new NSL();
            temp.DT = BConverter.getDtime(value, 0);
            int offset = 8;
            temp.Channal = BitConverter.ToUInt16(value, offset);
            offset += 2;
            temp.Code = BitConverter.ToUInt16(value, offset);
            offset += 2;
            return temp;
        }

        /// <summary>
        /// Decodes an hourly archive record of at least 152 bytes. After the 8-byte time stamp come
        /// Cfg, then two SR values, sens_mask and regim_pump as 16-bit fields, unlike the 32-bit SR
        /// words of the current block. Two fault words follow at 20-27, then eight sensor-type
        /// bytes at 28-35, each also turned into text by DataConvert.TypeSensToStr.
        /// </summary>
        public static HArchiveL convertarraytoHour(this byte[] value)
        {
            HArchiveL data = new HArchiveL();
            data.DateAndTime = BConverter.getDtime(value, 0);
            int offset = 8;
            data.Cfg = BitConverter.ToUInt32(value, offset);
            offset += 4;
            data.SR = new System.UInt16[2];
            data.Ns = new System.UInt32[2];
            data.typeSens = new byte[8];
            data.typeSensStr = new string[8];
            data.T = new System.Single[5];
            data.Tmax = new System.Single[5];
            data.Tmin = new System.Single[5];
            data.Kv = new System.Single[2];
            data.KvMax = new System.Single[2];
            data.KvMin = new System.Single[2];
            data.P = new System.Single[2];
            data.PMax = new System.Single[2];
            data.PMin = new System.Single[2];
            data.Cnt_Rele_sec = new System.UInt32[2];
            data.SR[0] = BitConverter.ToUInt16(value, offset);
            offset += 2;
            data.SR[1] = BitConverter.ToUInt16(value, offset);
            offset += 2;
            data.sens_mask = BitConverter.ToUInt16(value, offset);
            offset += 2;
            data.regim_pump = BitConverter.ToUInt16(value, offset);
            offset += 2;
            data.Ns[0] = BitConverter.ToUInt32(value, offset);
            offset += 4;
            data.Ns[1] = BitConverter.ToUInt32(value, offset);
            offset += 4;
            for (int i = 0; i < 8; i++)
            {
                data.typeSens[i] = value[offset];
                data.typeSensStr[i] = DataConvert.TypeSensToStr(data.typeSens[i]);
                offset++;
            }
            // T, Tmax and Tmin are consecutive 20-byte blocks at 36, 56 and 76, so element i of
            // each is at offset, offset + 20 and offset + 40. The loop ends at 56, and adding 40
            // puts Kv at 96.
            int step1 = 20;
            int step = 40;
            for (int i = 0; i < 5; i++)
            {
                data.T[i] = BitConverter.ToSingle(value, offset);
                data.Tmax[i] = BitConverter.ToSingle(value, (offset + step1));
                data.Tmin[i] = BitConverter.ToSingle(value, (offset + step));
                offset += 4;
            }
            offset += step;
            // From 96, the pairs Kv, KvMax, KvMin, P, PMax and PMin take 8 bytes each, ending at
            // 144, where the two relay counters start.
            data.Kv[0] = BitConverter.ToSingle(value, offset);
            offset += 4;
            data.Kv[1] = BitConverter.ToSingle(value, offset);
            offset += 4;
            data.KvMax[0] = BitConverter.ToSingle(value, offset);
            offset += 4;
            data.KvMax[1] = BitConverter.ToSingle(value, offset);

            offset += 4;
            data.KvMin[0] = BitConverter.ToSingle(value, offset);

            offset += 4;
            data.KvMin[1] = BitConverter.ToSingle(value, offset);

            offset += 4;
            data.P[0] = BitConverter.ToSingle(value, offset);
            offset += 4;
            data.P[1] = BitConverter.ToSingle(value, offset);
            offset += 4;
            data.PMax[0] = BitConverter.ToSingle(value, offset);
            offset += 4;
            data.PMax[1] = BitConverter.ToSingle(value, offset);

            offset += 4;
            data.PMin[0] = BitConverter.ToSingle(value, offset);

            offset += 4;
            data.PMin[1] = BitConverter.ToSingle(value, offset);
            offset += 4;
            data.Cnt_Rele_sec[0] = BitConverter.ToUInt32(value, offset);
            offset += 4;
            data.Cnt_Rele_sec[1] = BitConverter.ToUInt32(value, offset);
            return data;
        }

#endregion

#region CONVERTING_DATETIME


        /// <summary>
        /// Encodes a time stamp for an archive request. Archive types 1, 4 and 7 use the variant
        /// that forces minute and second to 59. Types 2, 5, 8 and every other value keep the minute
        /// and zero the seconds, so the explicit 2/5/8 case gives the same result as default.
        /// </summary>
        public static byte[] DateTimetoByteArray(this DateTime dtime, byte TypeArch)
        {
            switch (TypeArch)
            {
                case 1:
                case 4:
                case 7:
                    {
                        return DateTimetoByteArray(dtime);
                    }
                case 2:
                case 5:
                case 8:
                    {
                        return DateTimetoByteArrayS00(dtime);
                    }
                default:
                    return DateTimetoByteArrayS00(dtime);
            }
        }

        /// <summary>
        /// Builds the 8-byte stamp: the year as two bytes at 0-1, then month, day and hour one byte
        /// each at 2-4. Minute 59 goes at 5 and second 59 as a 16-bit value at 6-7. The minute and
        /// second of dtime are ignored, so every time within one hour encodes to the same bytes,
        /// naming that hour's last second. Only the low byte of month, day and hour is copied,
        /// which holds them since they stay below 256.
        /// </summary>
        public static byte[] DateTimetoByteArray(this DateTime dtime)
        {
            byte[] value = new Byte[8];
            byte[] yearBytes = BitConverter.GetBytes((short)(dtime.Year)); //2 окт
            byte[] monthBytes = BitConverter.GetBytes((short)((byte)(dtime.Month))); //1 окт
            byte[] dayBytes = BitConverter.GetBytes((short)((byte)(dtime.Day)));//1 окт
            byte[] hourBytes = BitConverter.GetBytes((short)((byte)(dtime.Hour)));//1 окт
            byte[] minuteBytes = BitConverter.GetBytes((short)(59));//1 окт
            byte[] secondBytes = BitConverter.GetBytes((short)(59));//2 окт
            value[0] = yearBytes[0];
            value[1] = yearBytes[1];
            value[2] = monthBytes[0];
            value[3] = dayBytes[0];
            value[4] = hourBytes[0];
            value[5] = minuteBytes[0];
            value[6] = secondBytes[0];
            value[7] = secondBytes[1];
            return value;
        }

        /// <summary>
        /// Same layout as DateTimetoByteArray, but the minute comes from dtime and bytes 6-7 are
        /// both zero, so all times within one minute encode alike.
        /// </summary>
        public static byte[] DateTimetoByteArrayS00(this DateTime dtime)
        {
            byte[] value = new Byte[8];
            byte[] yearBytes = BitConverter.GetBytes((short)(dtime.Year)); //2 окт
            byte[] monthBytes = BitConverter.GetBytes((short)((byte)(dtime.Month))); //1 окт
            byte[] dayBytes = BitConverter.GetBytes((short)((byte)(dtime.Day)));//1 окт
            byte[] hourBytes = BitConverter.GetBytes((short)((byte)(dtime.Hour)));//1 окт
            byte[] minuteBytes = BitConverter.GetBytes((short)((byte)(dtime.Minute)));//1 окт
            byte[] secondBytes = BitConverter.GetBytes((short)((byte)(0)));//2 окт
            value[0] = yearBytes[0];
            value[1] = yearBytes[1];
            value[2] = monthBytes[0];
            value[3] = dayBytes[0];
            value[4] = hourBytes[0];
            value[5] = minuteBytes[0];
            value[6] = secondBytes[0];
            value[7] = secondBytes[1];
            return value;
        }

        /// <summary>
        /// Reads six 16-bit values spaced 4 bytes apart: second at offset, minute at +4, hour at
        /// +8, day at +12, month at +16 and year at +20. Only the first two bytes of each 4-byte
        /// slot are used. Out-of-range values such as month 0, or an array too short for the slots,
        /// make the call throw. The catch rethrows a plain Exception with the same message, so the
        /// original exception type and stack trace do not reach the caller.
        /// </summary>
        public static DateTime GetCurentDtime(this byte[] _bytearray, int offset = 0)
        {
            try
            {
                return new DateTime(BitConverter.ToUInt16(_bytearray, 20 + offset), BitConverter.ToUInt16(_bytearray, 16 + offset), BitConverter.ToUInt16(_bytearray, 12 + offset), BitConverter.ToUInt16(_bytearray, 8 + offset),
                                    BitConverter.ToUInt16(_bytearray, 4 + offset), BitConverter.ToUInt16(_bytearray, offset));
            }

            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }


        #endregion

        #region PROFILE_AND_SETTINGS_CONVERTING

        /// <summary>
        /// Decodes one profile from the layout ProfilToByte writes. Sixteen control words and
        /// floats sit at 0-63, and the Tnar, Tpod and Tobr curves are 24-byte blocks at 64, 88 and
        /// 112. Single values from Tnmin to stop_Eco4 follow at 136-227, then the four-element
        /// Teco3, Pr3, start_Eco3 and stop_Eco3 blocks at 228-291, then relay and input settings up
        /// to type_reset at 332. The buffer needs at least 336 bytes.
        /// </summary>
        public static ProfileL ByteConvertToProfile(this byte[] value)
        {
            var temp = new ProfileL();
            temp.Tnar = new float[6];
            temp.Tpod = new float[6];
            temp.Tobr = new float[6];
            temp.Teco3 = new float[4];
            temp.Pr3 = new uint[4];
            temp.start_Eco3 = new uint[4];
            temp.stop_Eco3 = new uint[4];
            int offset = 0;

            temp.SR = BitConverter.ToUInt32(value, offset);
            offset += 4;
            temp.type_ctrl = BitConverter.ToUInt32(value, offset);
            offset += 4;
            temp.type_Kv = BitConverter.ToUInt32(value, offset);
            offset += 4;
            temp.type_Siz = BitConverter.ToUInt32(value, offset);
            offset += 4;
            temp.Kv_Siz = BitConverter.ToUInt32(value, offset);
            offset += 4;
            temp.time_Calib = BitConverter.ToUInt32(value, offset);
            offset += 4;
            temp.Tmax_hod = BitConverter.ToUInt32(value, offset);
            offset += 4;
            temp.time_regul = BitConverter.ToUInt32(value, offset);
            offset += 4;
            temp.time_long = BitConverter.ToUInt32(value, offset);
            offset += 4;
            temp.time_short = BitConverter.ToUInt32(value, offset);
            offset += 4;
            temp.Tnch = BitConverter.ToSingle(value, offset);
            offset += 4;
            temp.Trr = BitConverter.ToSingle(value, offset);
            offset += 4;
            temp.KvMax = BitConverter.ToSingle(value, offset);
            offset += 4;
            temp.KvMin = BitConverter.ToSingle(value, offset);
            offset += 4;
            temp.KvAv = BitConverter.ToSingle(value, offset);
            offset += 4;
            temp.adr_DRV = BitConverter.ToUInt32(value, offset);
            offset += 4;
            int step1 = 6 * 4;//6 значений
            int step2 = 6 * 4 * 2;//6 значений
            // Each pass fills element i of all three curves: i = 5 reads Tnar at 84, Tpod at 108
            // and Tobr at 132.
            for (int i = 0; i < 6; i++)
            {
                temp.Tnar[i] = BitConverter.ToSingle(value, offset);
                temp.Tpod[i] = BitConverter.ToSingle(value, (offset + step1));
                temp.Tobr[i] = BitConverter.ToSingle(value, (offset + step2));
                offset += 4;
            }
            // The loop moved offset to 88; adding the two remaining blocks (48 bytes) reaches
            // Tnmin at 136.
            offset += step2;
            temp.Tnmin = BitConverter.ToSingle(value, offset);
            offset += 4;
            temp.Tpmax = BitConverter.ToSingle(value, offset);
            offset += 4;
            temp.Tomax = BitConverter.ToSingle(value, offset);
            offset += 4;
            temp.Tpb = BitConverter.ToSingle(value, offset);
            offset += 4;
            temp.Tzad = BitConverter.ToSingle(value, offset);
            offset += 4;
            temp.Vl_p = BitConverter.ToSingle(value, offset);
            offset += 4;
            temp.Vl_o = BitConverter.ToSingle(value, offset);
            offset += 4;
            temp.Kint = BitConverter.ToSingle(value, offset);
            offset += 4;
            temp.Kdif = BitConverter.ToSingle(value, offset);
            offset += 4;
            temp.dT_culc = BitConverter.ToInt32(value, offset);
            offset += 4;
            temp.Teco1 = BitConverter.ToSingle(value, offset);
            offset += 4;
            temp.Pr1 = BitConverter.ToUInt32(value, offset);
            offset += 4;
            temp.type_Eco1 = BitConverter.ToUInt32(value, offset);
            offset += 4;
            temp.start_Eco1 = BitConverter.ToUInt32(value, offset);
            offset += 4;
            temp.stop_Eco1 = BitConverter.ToUInt32(value, offset);
            offset += 4;
            temp.Teco2 = BitConverter.ToSingle(value, offset);
            offset += 4;
            temp.Pr2 = BitConverter.ToUInt32(value, offset);
            offset += 4;
            temp.type_Eco2 = BitConverter.ToUInt32(value, offset);
            offset += 4;
            temp.Teco4 = BitConverter.ToSingle(value, offset);
            offset += 4;
            temp.Pr4 = BitConverter.ToUInt32(value, offset);
            offset += 4;
            temp.type_Eco4 = BitConverter.ToUInt32(value, offset);
            offset += 4;
            temp.start_Eco4 = BitConverter.ToUInt32(value, offset);
            offset += 4;
            temp.stop_Eco4 = BitConverter.ToUInt32(value, offset);
            offset += 4;
            // step3, step4 and step5 are one, two and three 16-byte blocks, so element i of Teco3,
            // Pr3, start_Eco3 and stop_Eco3 is at 228 + 4i plus 0, 16, 32 and 48.
            int step3 = 16;
            int step4 = 2 * 16;
            int step5 = 3 * 4 * 4;
            for (int i = 0; i < 4; i++)
            {
                temp.Teco3[i] = BitConverter.ToSingle(value, offset);
                temp.Pr3[i] = BitConverter.ToUInt32(value, offset + step3);
                temp.start_Eco3[i] = BitConverter.ToUInt32(value, offset + step4);
                temp.stop_Eco3[i] = BitConverter.ToUInt32(value, offset + step5);
                offset += 4;
            }
            // 244 + 48 = 292, the start of the relay settings.
            offset += step5;
            temp.type_rele = BitConverter.ToUInt32(value, offset);
            offset += 4;
            temp.inp_logic = BitConverter.ToUInt32(value, offset);
            offset += 4;
            temp.Т_rele = BitConverter.ToUInt32(value, offset);
            offset += 4;
            temp.Tnv_off = BitConverter.ToInt32(value, offset);
            offset += 4;
            temp.type_4_20 = BitConverter.ToUInt32(value, offset);
            offset += 4;
            temp.Ppor = BitConverter.ToSingle(value, offset);
            offset += 4;
            temp.Pmax = BitConverter.ToSingle(value, offset);
            offset += 4;
            temp.fun_inp = BitConverter.ToUInt32(value, offset);
            offset += 4;
            // A word with its top bit set turns negative when cast to int and is replaced by 0, so
            // 0xFFFFFFFF becomes 0. The same rule is applied to inp_rele, inpP_rele and
            // type_reset.
            if ((int)temp.fun_inp < 0)
                temp.fun_inp=0;
            temp.inp_rele = BitConverter.ToUInt32(value, offset);
            offset += 4;
            if ((int)temp.inp_rele < 0)
                temp.inp_rele = 0;
            temp.inpP_rele = BitConverter.ToUInt32(value, offset);
            offset += 4;
            if ((int)temp.inpP_rele < 0)
                temp.inpP_rele = 0;
            // type_reset at 332 is the last field read, so offset is not advanced past it.
            temp.type_reset = BitConverter.ToUInt32(value, offset);
            if ((int)temp.type_reset < 0)
                temp.type_reset = 0;
            return temp;
        }

        /// <summary>
        /// Packs the first two profiles into one 800-byte buffer, profile 0 at 0 and profile 1 at
        /// 400. The array must hold at least two elements, and any further ones are ignored. Both
        /// profiles use needsetFF = false, so each one's unused tail stays zero.
        /// </summary>
        public static byte[] ProfilsToByte(this ProfileL[] value)
        {
            byte[] fullarray = new byte[400 * 2];
            byte[] firstarray = ProfilToByte(value[0]);
            byte[] secondarray = ProfilToByte(value[1]);
            firstarray.CopyTo(fullarray, 0);
            secondarray.CopyTo(fullarray, 400);
            return fullarray;
        }

        public static byte[] ProfilToByte(this ProfileL value, Boolean needsetFF = false)
        {
            // Writes a profile into a 400-byte buffer in the order ByteConvertToProfile reads it,
            // ending at offset 336. Tnar, Tpod and Tobr need at least six elements, and Teco3,
            // Pr3, start_Eco3 and stop_Eco3 at least four.
            byte[] array = new byte[400/4*4];
            int offset = 0;
            offset = array.setUintParam(offset, value.SR);
            offset = array.setUintParam(offset, value.type_ctrl);
            offset = array.setUintParam(offset, value.type_Kv);
            offset = array.setUintParam(offset, value.type_Siz);
            offset = array.setUintParam(offset, value.Kv_Siz);
            offset = array.setUintParam(offset, value.time_Calib);
            offset = array.setUintParam(offset, value.Tmax_hod);
            offset = array.setUintParam(offset, value.time_regul);
            offset = array.setUintParam(offset, value.time_long);
            offset = array.setUintParam(offset, value.time_short);
            offset = array.setFloatParam(offset, value.Tnch);
            offset = array.setFloatParam(offset, value.Trr);
            offset = array.setFloatParam(offset, value.KvMax);
            offset = array.setFloatParam(offset, value.KvMin);
            offset = array.setFloatParam(offset, value.KvAv);
            offset = array.setUintParam(offset, value.adr_DRV);
            int step1 = 6 * 4;//6 значений
            int step2 = 6 * 4 * 2;//6 значений
            // Inside the loop, the returned offsets are discarded and offset is advanced by hand,
            // because three blocks are written per pass; afterwards, adding 48 moves from the end
            // of Tnar (88) to 136.
            for (int i = 0; i < 6; i++)
            {
                array.setFloatParam(offset, value.Tnar[i]);
                array.setFloatParam((offset + step1), value.Tpod[i]);
                array.setFloatParam((offset + step2), value.Tobr[i]);
                offset += 4;
            }
            offset += step2;
            offset = array.setFloatParam(offset, value.Tnmin);
            offset = array.setFloatParam(offset, value.Tpmax);
            offset = array.setFloatParam(offset, value.Tomax);
            offset = array.setFloatParam(offset, value.Tpb);
            offset = array.setFloatParam(offset, value.Tzad);
            offset = array.setFloatParam(offset, value.Vl_p);
            offset = array.setFloatParam(offset, value.Vl_o);
            offset = array.setFloatParam(offset, value.Kint);
            offset = array.setFloatParam(offset, value.Kdif);
            offset = array.setIntParam(offset, value.dT_culc);              
            offset = array.setFloatParam(offset, value.Teco1);
            offset = array.setUintParam(offset, value.Pr1);
            offset = array.setUintParam(offset, value.type_Eco1);
            offset = array.setUintParam(offset, value.start_Eco1);
            offset = array.setUintParam(offset, value.stop_Eco1);
            offset= array.setFloatParam(offset, value.Teco2);
            offset = array.setUintParam(offset, value.Pr2);
            offset = array.setUintParam(offset, value.type_Eco2);
            offset = array.setFloatParam(offset, value.Teco4);
            offset = array.setUintParam(offset, value.Pr4);
            offset = array.setUintParam(offset, value.type_Eco4);
            offset = array.setUintParam(offset, value.start_Eco4);
            offset = array.setUintParam(offset, value.stop_Eco4);
            int step3 = 16;
            int step4 = 2 * 16;
            int step5 = 3 * 4 * 4;
            // Element i of the four 16-byte blocks goes to offset plus 0, 16, 32 and 48; adding 48
            // afterwards reaches 292.
            for (int i = 0; i < 4; i++)
            {
                array.setFloatParam(offset, value.Teco3[i]);
                array.setUintParam(offset + step3, value.Pr3[i]);
                array.setUintParam(offset + step4, value.start_Eco3[i]);
                array.setUintParam(offset + step5, value.stop_Eco3[i]);
                offset += 4;
            }
            offset += step5;
            offset = array.setUintParam(offset, value.type_rele);
            offset = array.setUintParam(offset, value.inp_logic);
            offset = array.setUintParam(offset, value.Т_rele);
            offset = array.setIntParam(offset, value.Tnv_off);
            offset = array.setUintParam(offset, value.type_4_20);
            offset = array.setFloatParam(offset, value.Ppor);
            offset = array.setFloatParam(offset, value.Pmax);
            offset = array.setUintParam(offset, value.fun_inp);
            offset = array.setUintParam(offset, value.inp_rele);
            offset = array.setUintParam(offset, value.inpP_rele);
            offset = array.setUintParam(offset, value.type_reset);

            // With needsetFF, Populate is given the position after type_reset (336) and the 64
            // bytes left to the end, with 0xFF; otherwise those bytes stay zero.
            if (needsetFF)
                array.Populate(offset, array.Length - offset, 0xFF);
            return array;
        }

        public static SettingsL ByteConvertToSettings(this byte[] value)
        {
            // Decodes a settings block of at least 300 bytes. The first 188 bytes are kept as a
            // raw head so SettingsConvertToByte can write them back unchanged. Then come the
            // 12-byte serial at 188 and six words from Adress to type_TC at 200-223. The sensT,
            // Tmax and Tmin blocks sit at 224, 244 and 264, and dTnv, dTpm, Tperekl and nAccess at
            // 284-299.
            var temp = new SettingsL();
            temp.head = new byte[188];
            temp.sensT = new uint[5];
            temp.Tmax = new Single[5];
            temp.Tmin = new Single[5];
            Array.Copy(value, temp.head, 188);
            int offset = 188;
            temp.sn = ReadString(ref value, (uint)offset, 12);
            offset += 12;
            temp.Adress = BitConverter.ToUInt32(value, offset);
            offset += 4;
            temp.speed = BitConverter.ToUInt32(value, offset);
            offset += 4;
            temp.time_shift = BitConverter.ToUInt32(value, offset);
            offset += 4;
            temp.mask_ns_out = BitConverter.ToUInt32(value, offset);
            offset += 4;
            // The stored configuration type is one less than the model value: a stored 0 becomes 1
            // here, and SettingsConvertToByte subtracts 1 again.
            temp.type_cfgc = BitConverter.ToUInt32(value, offset) + 1;
            offset += 4;
            temp.type_TC = BitConverter.ToUInt32(value, offset);
            offset += 4;
            // Element i is sensT at 224 + 4i, with Tmax 20 bytes and Tmin 40 bytes further on; the
            // loop stops at 244, and adding 40 reaches 284.
            int step = 40;
            int step1 = 20;
            for (int i = 0; i < 5; i++)
            {
                temp.sensT[i] = BitConverter.ToUInt32(value, offset);
                temp.Tmax[i] = BitConverter.ToSingle(value, (offset + step1));
                temp.Tmin[i] = BitConverter.ToSingle(value, (offset + step));
                offset += 4;
            }
            offset += step;
            temp.dTnv = BitConverter.ToSingle(value, offset);
            offset += 4;
            temp.dTpm = BitConverter.ToSingle(value, offset);
            offset += 4;
            temp.Tperekl = BitConverter.ToSingle(value, offset);
            offset += 4;
            temp.nAccess = BitConverter.ToUInt32(value, offset);
            return temp;
        }

        public static byte[] SettingsConvertToByte(this SettingsL value)
        {
            // Writes the settings back into a 400-byte buffer in the layout ByteConvertToSettings
            // reads, copying head unchanged. head must hold at least 188 bytes, and sensT, Tmax
            // and Tmin at least five elements each. Bytes from 300 to the end are left zero.
            byte[] array = new byte[400];
            Array.Copy(value.head, array, 188);
            int offset = 188;
            // The serial is encoded with code page RU_ENC into its 12-byte slot. A shorter serial
            // leaves zero bytes after it, which ReadString treats as the end, and a null sn makes
            // GetBytes throw.
            Encoding.GetEncoding(RU_ENC).GetBytes(value.sn).CopyTo(array, offset);
            offset += 12;
            offset = array.setUintParam(offset, value.Adress);
            offset = array.setUintParam(offset, value.speed);
            offset = array.setUintParam(offset, value.time_shift);
            offset = array.setUintParam(offset, value.mask_ns_out);
            // Undoes the +1 applied when reading, so a model value of 3 is stored as 2.
            offset = array.setUintParam(offset, value.type_cfgc - 1);
            offset = array.setUintParam(offset, value.type_TC);
            int step = 40;
            int step1 = 20;
            for (int i = 0; i < 5; i++)
            {
                array.setUintParam(offset, value.sensT[i]);
                array.setFloatParam((offset + step1), value.Tmax[i]);
                array.setFloatParam((offset + step), value.Tmin[i]);
                offset += 4;
            }
            offset += step;
            offset = array.setFloatParam(offset, value.dTnv);
            offset = array.setFloatParam(offset, value.dTpm);
            offset = array.setFloatParam(offset, value.Tperekl);
            offset = array.setUintParam(offset, value.nAccess);
            return array;
        }

        #endregion
        #region COMMON
        /// <summary>
        /// Decodes len bytes at offset with code page RU_ENC and cuts the text at the first NUL, so
        /// 12 bytes holding two letters and ten zeros give a two-letter string. A null array gives
        /// an empty string. With no NUL present, IndexOf returns -1 and Remove throws, and the
        /// catch returns the whole decoded text. If the decoding itself fails, for example when
        /// offset + len runs past the array, the result stays empty. The ref parameter is never
        /// reassigned.
        /// </summary>
        public static String ReadString(ref byte[] tmp, uint offset, uint len)
        {
            if (tmp == null) return "";
            string resulttmp = "";
            try
            {
                resulttmp = Encoding.GetEncoding(RU_ENC).GetString(tmp, (int)offset, (int)len);

                resulttmp = resulttmp.Remove(resulttmp.IndexOf('\0'));
            }
            catch (Exception)
            {
                return resulttmp;
            }

            return resulttmp;
        }
        #endregion
    }
}
