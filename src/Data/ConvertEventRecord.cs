/*
 * Turns administrative event-log entries (AdmEventsRecordL) into display records
 * (Unit.EventsRecord), each with a group caption (ChStr), a parameter text and formatted old and
 * new values. The list-level FromL calls the per-entry FromL for each item. That method splits
 * Channal into a group (Ch / 10000), a scheme number and a low two-digit index. It handles general
 * events when Ch is exactly 100 and system parameters for group 0, and hands groups 1 and 2 to
 * From_L. From_L and the system branch pick a From* formatter by Code; each reads the four-byte
 * old and new values with BitConverter, writes Text and both Short/Str value pairs into the record
 * and returns it, while the convert* helpers map small integers to caller-supplied labels and fall
 * back to the decimal number.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Termostat6.Data
{
    /// <summary>
    /// Has no fields and keeps no state between calls; every method works only on its arguments,
    /// and the From* methods write their results into the record passed to them.
    /// </summary>
    public static class ConvertEventRecord
    {
        // convert uint data to Two state value string
        public static string convertifbinary(byte[] value, string res1, string res2)
        {
            // Reads the first four bytes of value as an unsigned integer in the machine's byte
            // order; BitConverter throws if value is null or shorter than four bytes, and any
            // bytes after the fourth are ignored.
            var tmpov = BitConverter.ToUInt32(value, 0);

            // Stored 0 maps to res1 and 1 maps to res2; any other number is shown as its decimal
            // text, so a stored 7 comes back as "7" rather than as a label.
            if (tmpov == 0)
                return res1;
            else if (tmpov == 1)
                return res2;
            else
                return tmpov.ToString();
        }

        /// <summary>
        /// Same mapping for a value that is already decoded; because it is signed, a negative input
        /// such as -1 falls through to "-1". DINorm uses this overload.
        /// </summary>
        public static string convertifbinary(int tmpov, string res1, string res2)
        {
            if (tmpov == 0)
                return res1;
            else if (tmpov == 1)
                return res2;
            else
                return tmpov.ToString();
        }

        // convert to three state value string
        public static string convertthree(byte[] value, string res1, string res2, string res3)
        {
            // Decoded exactly as in convertifbinary, so the same four-byte length and null
            // requirements apply.
            var tmpov = BitConverter.ToUInt32(value, 0);

            // 0, 1 and 2 select res1, res2 and res3 in that order; for example a stored 2 gives
            // res3 and a stored 3 gives "3".
            switch (tmpov)
            {
                case 0:
                    return res1;
                case 1:
                    return res2;
                case 2:
                    return res3;
                default:
                    return tmpov.ToString();
            }
        }

        /// <summary>
        /// Signed counterpart used by AIconvert, DIcontrol and ReleAIConvert; values outside 0–2,
        /// negatives included, are returned as their number.
        /// </summary>
        public static string convertthree(int tmpov, string res1, string res2, string res3)
        {
            switch (tmpov)
            {
                case 0:
                    return res1;
                case 1:
                    return res2;
                case 2:
                    return res3;
                default:
                    return tmpov.ToString();
            }
        }

        // convert to 4 state value string
        public static string convertfour(int tmpov, string res1, string res2, string res3, string res4)
        {

            // 0–3 select res1–res4, used by Reletype_reset and ReleDIConvert; 4 comes back as "4"
            // and -1 as "-1".
            switch (tmpov)
            {
                case 0:
                    return res1;
                case 1:
                    return res2;
                case 2:
                    return res3;
                case 3:
                    return res4;
                default:
                    return tmpov.ToString();
            }
        }

        /// <summary>
        /// Byte-array form used by FromUINTECO1Day, FromUintTotype_reset and FromUINTR; it decodes
        /// an unsigned value, so no result here can be negative.
        /// </summary>
        public static string convertfour(byte[] value, string res1, string res2, string res3, string res4)
        {
            var tmpov = BitConverter.ToUInt32(value, 0);

            switch (tmpov)
            {
                case 0:
                    return res1;
                case 1:
                    return res2;
                case 2:
                    return res3;
                case 3:
                    return res4;
                default:
                    return tmpov.ToString();
            }
        }

        //конвертация 5 знач.
        public static string convertfive(int tmpov, string res1, string res2, string res3, string res4, string res5)
        {

            // 0–4 select res1–res5; Regim relies on this overload, and anything else prints as a
            // number.
            switch (tmpov)
            {
                case 0:
                    return res1;
                case 1:
                    return res2;
                case 2:
                    return res3;
                case 3:
                    return res4;
                case 4:
                    return res5;
                default:
                    return tmpov.ToString();
            }
        }

        public static string convertfive(byte[] value, string res1, string res2, string res3, string res4, string res5)
        {
            // Decoded unsigned and then mapped as in the int overload; FromUINTRf goes through
            // this form, so the label order must match Regim.
            var tmpov = BitConverter.ToUInt32(value, 0);

            switch (tmpov)
            {
                case 0:
                    return res1;
                case 1:
                    return res2;
                case 2:
                    return res3;
                case 3:
                    return res4;
                case 4:
                    return res5;
                default:
                    return tmpov.ToString();
            }
        }

       
        public static string convertsix(byte[] value, string res1, string res2, string res3, string res4, string res5, string res6)
        {
            // Six-label lookup used by FromUINTHCX; for example a stored 4 gives res5 and a stored
            // 6 gives "6".
            var tmpov = BitConverter.ToUInt32(value, 0);

            switch (tmpov)
            {
                case 0:
                    return res1;
                case 1:
                    return res2;
                case 2:
                    return res3;
                case 3:
                    return res4;
                case 4:
                    return res5;
                case 5:
                    return res6;
                default:
                    return tmpov.ToString();
            }
        }

        public static string convertsix(int value, string res1, string res2, string res3, string res4, string res5, string res6)
        {
            // Int counterpart used by HCXconvert; it must keep the same index order as the
            // byte-array overload so both paths label a value alike.
            switch (value)
            {
                case 0:
                    return res1;
                case 1:
                    return res2;
                case 2:
                    return res3;
                case 3:
                    return res4;
                case 4:
                    return res5;
                case 5:
                    return res6;
                default:
                    return value.ToString();
            }
        }


        // конвертирует запись в строку (для администратора)
        public static Unit.EventsRecord FromUINT(this Unit.EventsRecord er, AdmEventsRecordL value, string text)
        {
            // Overwrites Text and both value pairs; Short and Str receive the same decimal text,
            // e.g. bytes 2C 01 00 00 read as 300 on a little-endian machine and show as "300".
            er.Text = text;
            er.OldValueShort = er.OldValueStr = BitConverter.ToUInt32(value.oldValue, 0).ToString();
            er.NewValueShort = er.NewValueStr = BitConverter.ToUInt32(value.newValue, 0).ToString();
            return er;
        }

        public static Unit.EventsRecord FromINT(this Unit.EventsRecord er, AdmEventsRecordL value, string text)
        {
            er.Text = text;
            // Signed reading: bytes FF FF FF FF show as "-1" here but as "4294967295" under
            // FromUINT.
            er.OldValueShort = er.OldValueStr = BitConverter.ToInt32(value.oldValue, 0).ToString();
            er.NewValueShort = er.NewValueStr = BitConverter.ToInt32(value.newValue, 0).ToString();
            return er;
        }

        public static Unit.EventsRecord FromINTTime(this Unit.EventsRecord er, AdmEventsRecordL value, string text)
        {
            er.Text = text;
            // The old value is always shown as an empty string; only the new value is decoded, as
            // a signed number, so a stored -30 appears as "-30".
            er.OldValueShort = er.OldValueStr = "";
            er.NewValueShort = er.NewValueStr = BitConverter.ToInt32(value.newValue, 0).ToString();
            return er;
        }

        public static Unit.EventsRecord FromUINTpp(this Unit.EventsRecord er, AdmEventsRecordL value, string text)
        {
            er.Text = text;
            // Both values are shown one higher than stored, so a stored 0 appears as "1"; the
            // system group uses this for its circuit configuration entry.
            er.OldValueShort = er.OldValueStr = (BitConverter.ToUInt32(value.oldValue, 0) + 1).ToString();
            er.NewValueShort = er.NewValueStr = (BitConverter.ToUInt32(value.newValue, 0) + 1).ToString();
            return er;
        }

        public static Unit.EventsRecord FromUINTBIN(this Unit.EventsRecord er, AdmEventsRecordL value, string text, string not, string pos)
        {
            er.Text = text;
            // The not label stands for a stored 0 and pos for a stored 1; any other value is
            // printed as its number.
            er.OldValueShort = er.OldValueStr = convertifbinary(value.oldValue, not, pos);
            er.NewValueShort = er.NewValueStr = convertifbinary(value.newValue, not, pos);
            return er;
        }

        public static Unit.EventsRecord FromUINTONOFF(this Unit.EventsRecord er, AdmEventsRecordL value, string text)
        {
            er.Text = text;
            // Fixed labels: a stored 0 shows as "Выкл" and 1 as "Вкл".
            er.OldValueShort = er.OldValueStr = convertifbinary(value.oldValue, "Выкл", "Вкл");
            er.NewValueShort = er.NewValueStr = convertifbinary(value.newValue, "Выкл", "Вкл");
            return er;
        }

        public static string HCXconvert(int value)
        {
            // Lists the same six labels in the same order as FromUINTHCX, so a standalone lookup
            // and an event record describe a given value the same way; a change to one list needs
            // the same change in the other.
            return convertsix(value, "Pt100", "100П", "Pt500", "500П", "Pt1000", "1000П");
        }

        public static Unit.EventsRecord FromUINTHCX(this Unit.EventsRecord er, AdmEventsRecordL value, string text)
        {
            er.Text = text;
            // value.oldValue is a byte array, so the byte-array convertsix overload decodes it as
            // unsigned before the lookup.
            er.OldValueShort = er.OldValueStr = convertsix(value.oldValue, "Pt100", "100П", "Pt500", "500П", "Pt1000", "1000П");
            er.NewValueShort = er.NewValueStr = convertsix(value.newValue, "Pt100", "100П", "Pt500", "500П", "Pt1000", "1000П");
            return er;
        }

        public static Unit.EventsRecord FromUINTECO1Day(this Unit.EventsRecord er, AdmEventsRecordL value, string text)
        {
            er.Text = text;
            // Index 0 is "Нет" and index 3 is "Все"; both calls must carry the identical list, and
            // a stored 4 or more is shown as its number.
            er.OldValueShort = er.OldValueStr = convertfour(value.oldValue, "Нет", "ПН–ПТ", "ПН-СБ", "Все");
            er.NewValueShort = er.NewValueStr = convertfour(value.newValue, "Нет", "ПН–ПТ", "ПН-СБ", "Все");
            return er;
        }

        public static Unit.EventsRecord FromUINTECO2Day(this Unit.EventsRecord er, AdmEventsRecordL value, string text)
        {
            er.Text = text;
            // Three-entry list for the second schedule; a stored 3 or more is shown as its number.
            er.OldValueShort = er.OldValueStr = convertthree(value.oldValue, "Нет", "СБ–ВС", "ВС");
            er.NewValueShort = er.NewValueStr = convertthree(value.newValue, "Нет", "СБ–ВС", "ВС");
            return er;
        }

        public static string DINorm(int value)
        {
            // A stored 0 reads as "Замкнуто" and 1 as "Разомкнуто", the same order FromUINTH3HPDI
            // uses.
            return convertifbinary(value, "Замкнуто", "Разомкнуто");
        }

        public static Unit.EventsRecord FromUINTH3HPDI(this Unit.EventsRecord er, AdmEventsRecordL value, string text)
        {
            er.Text = text;
            // Label order matches DINorm, so both give the same text for the same stored value.
            er.OldValueShort = er.OldValueStr = convertifbinary(value.oldValue, "Замкнуто", "Разомкнуто");
            er.NewValueShort = er.NewValueStr = convertifbinary(value.newValue, "Замкнуто", "Разомкнуто");
            return er;
        }

        public static string AIconvert(int value)
        {
            // Same three labels and order as FromUINTAI.
            return convertthree(value, "НЕТ", "Положение", "Давление");
        }

        public static Unit.EventsRecord FromUINTAI(this Unit.EventsRecord er, AdmEventsRecordL value, string text)
        {
            er.Text = text;
            er.OldValueShort = er.OldValueStr = convertthree(value.oldValue, "НЕТ", "Положение", "Давление");
            er.NewValueShort = er.NewValueStr = convertthree(value.newValue, "НЕТ", "Положение", "Давление");
            return er;
        }

        public static string Regim(int value)
        {
            // Same five labels and order as FromUINTRf; a stored 5 or more comes back as its
            // number.
            return convertfive(value, "выкл", "циркуляция", "подпитка", "межсезон", "посменный");
        }

        public static Unit.EventsRecord FromUINTRf(this Unit.EventsRecord er, AdmEventsRecordL value, string text)
        {
            er.Text = text;
            er.OldValueShort = er.OldValueStr = convertfive(value.oldValue, "выкл", "циркуляция", "подпитка", "межсезон", "посменный");
            er.NewValueShort = er.NewValueStr = convertfive(value.newValue, "выкл", "циркуляция", "подпитка", "межсезон", "посменный");
            return er;
        }

        public static string DIcontrol(int value)
        {
            // Same labels as FromUINTKDI; unlike most lists here, "Нет" is the last entry (stored
            // 2), not the first.
            return convertthree(value, "До Вкл", "После Вкл", "Нет");
        }

        public static Unit.EventsRecord FromUINTKDI(this Unit.EventsRecord er, AdmEventsRecordL value, string text)
        {
            er.Text = text;
            er.OldValueShort = er.OldValueStr = convertthree(value.oldValue, "До Вкл", "После Вкл", "Нет");
            er.NewValueShort = er.NewValueStr = convertthree(value.newValue, "До Вкл", "После Вкл", "Нет");
            return er;
        }

        public static string ReleAIConvert(int value)
        {
            // Same labels as FromUINTKAI: 0 is "Нет", 1 is "AI1", 2 is "AI2".
            return convertthree(value, "Нет", "AI1", "AI2");
        }

        public static Unit.EventsRecord FromUINTKAI(this Unit.EventsRecord er, AdmEventsRecordL value, string text)
        {
            er.Text = text;
            er.OldValueShort = er.OldValueStr = convertthree(value.oldValue, "Нет", "AI1", "AI2");
            er.NewValueShort = er.NewValueStr = convertthree(value.newValue, "Нет", "AI1", "AI2");
            return er;
        }

        public static string Reletype_reset(int value)
        {
            // Same labels and order as FromUintTotype_reset.
            return convertfour(value, "Авто", "Ручной", "Ручной по AI", "Ручной по DI");
        }

        public static Unit.EventsRecord FromUintTotype_reset(this Unit.EventsRecord er, AdmEventsRecordL value, string text)
        {
            er.Text = text;
            er.OldValueShort = er.OldValueStr = convertfour(value.oldValue, "Авто", "Ручной", "Ручной по AI", "Ручной по DI");
            er.NewValueShort = er.NewValueStr = convertfour(value.newValue, "Авто", "Ручной", "Ручной по AI", "Ручной по DI");
            return er;
        }

        public static string ReleDIConvert(int value)
        {
            // Same labels as FromUINTR; a stored 3 gives the combined "DI1 и DI2".
            return convertfour(value, "Нет", "DI1", "DI2", "DI1 и DI2");
        }

        public static Unit.EventsRecord FromUINTR(this Unit.EventsRecord er, AdmEventsRecordL value, string text)
        {
            er.Text = text;
            er.OldValueShort = er.OldValueStr = convertfour(value.oldValue, "Нет", "DI1", "DI2", "DI1 и DI2");
            er.NewValueShort = er.NewValueStr = convertfour(value.newValue, "Нет", "DI1", "DI2", "DI1 и DI2");
            return er;
        }

        public static Unit.EventsRecord FromUINTECOStarStopTime(this Unit.EventsRecord er, AdmEventsRecordL value, string text)
        {
            er.Text = text;
            uint b, a;
            a = BitConverter.ToUInt32(value.oldValue, 0);
            b = BitConverter.ToUInt32(value.newValue, 0);
            // Each value is split into value / 60 and value % 60, both padded to two digits: 450
            // gives "07:30". The first part is not wrapped at 24, so 1500 gives "25:00".
            er.OldValueShort = er.OldValueStr = string.Format("{0:D2}:{1:D2}", (int)(a / 60), (int)(a % 60));
            er.NewValueShort = er.NewValueStr = string.Format("{0:D2}:{1:D2}", (int)(b / 60), (int)(b % 60));

            return er;
        }

        public static Unit.EventsRecord FromUINTECO3Time(this Unit.EventsRecord er, AdmEventsRecordL value, string text)
        {
            er.Text = text;
            uint tov, ttn;
            tov = BitConverter.ToUInt32(value.oldValue, 0);
            ttn = BitConverter.ToUInt32(value.newValue, 0);
            // A stored 0 becomes the fixed text "00.00.00" and is never passed to
            // BConverter.fromUint; any other value goes through fromUint and is printed as
            // dd.MM.yyyy, so the placeholder and a real value differ in layout.
            if (tov == 0)
                er.OldValueShort = er.OldValueStr = "00.00.00";
            else
                er.OldValueShort = er.OldValueStr = Termostat.Common.BConverter.fromUint(tov).ToString("dd.MM.yyyy");
            if (ttn == 0)
                er.NewValueShort = er.NewValueStr = "00.00.00";
            else
                er.NewValueShort = er.NewValueStr = Termostat.Common.BConverter.fromUint(ttn).ToString("dd.MM.yyyy");

            return er;
        }
        public static Unit.EventsRecord FromUINTgetbit(this Unit.EventsRecord er, AdmEventsRecordL value, string text)
        {
            er.Text = text;
            uint tov, ttn;
            tov = BitConverter.ToUInt32(value.oldValue, 0);
            ttn = BitConverter.ToUInt32(value.newValue, 0);
            // X4 gives upper-case hexadecimal padded to at least four digits: 5 gives "0005",
            // while 0x1A2B3 gives all five digits "1A2B3".
            er.OldValueShort = tov.ToString("X4");
            // Str adds a "0x" prefix and, after a line break, the text GetbitList returns for 16
            // bits; this is the one formatter in the file where Short and Str hold different text.
            er.OldValueStr = "0x" + er.OldValueShort + "\n" + Termostat.Common.BConverter.GetbitList(tov, 16);
            er.NewValueShort = ttn.ToString("X4");
            er.NewValueStr = "0x" + er.NewValueShort + "\n" + Termostat.Common.BConverter.GetbitList(ttn, 16);

            return er;
        }

        public static Unit.EventsRecord FromFloat(this Unit.EventsRecord er, AdmEventsRecordL value, string text, string format)
        {
            er.Text = text;
            // The four bytes are read as an IEEE single-precision float and printed with the
            // caller's format string in the current culture; with "F2", 3.14159 becomes "3.14",
            // with the culture's decimal separator.
            er.OldValueShort = er.OldValueStr = BitConverter.ToSingle(value.oldValue, 0).ToString(format);
            er.NewValueShort = er.NewValueStr = BitConverter.ToSingle(value.newValue, 0).ToString(format);
            return er;
        }

        public static Unit.EventsRecord FromUINTAdtess(this Unit.EventsRecord er, AdmEventsRecordL value, string text)
        {
            er.Text = text;
            // Both sides go through ByteToAdress, so only the low byte of each value is shown.
            er.OldValueShort = er.OldValueStr = ByteToAdress(value.oldValue);
            er.NewValueShort = er.NewValueStr = ByteToAdress(value.newValue);
            return er;
        }
        public static string ByteToAdress(byte[] value)
        {
            // Masking keeps only the lowest byte of the decoded value: 0x120 becomes 0x20 and
            // shows as "32", and 256 masks to 0 and shows as "Выкл".
            uint tov = BitConverter.ToUInt32(value, 0) & 0xFF;
            if (tov == 0)
                return "Выкл";
            else
                return tov.ToString();
        }

        /// <summary>
        /// Fills in Text and the values for parameter events of a circuit group; FromL calls it for
        /// groups 1 and 2 after setting the circuit caption. shema only matters for codes 10 and
        /// 38. contur is taken from Ch before any case below sets Ch to 0, so the relay and input
        /// captions still carry the original group number.
        /// </summary>
        public static Unit.EventsRecord From_L(this Unit.EventsRecord er, AdmEventsRecordL value, int shema)
        {
            // Integer division keeps the ten-thousands part: Ch 10523 gives contur 1 and Ch 20523
            // gives 2.
            int ch = er.Ch, contur = ch / 10000;
            switch (er.Code)
            {
                case 0:
                    FromUINT(er, value, "Схема регулирования");
                    break;
                case 1:
                    FromUINTBIN(er, value, "Автоматическое управление приводом", "выкл", "вкл");
                    break;
                case 2:
                    FromUINTBIN(er, value, "Способ определения положения Kv", "расчет", "датчик");
                    break;
                case 3:
                    FromUINTBIN(er, value, "Режим работы «Межсезон»", "нет", "ВКЛ");
                    break;
                case 4:
                    FromUINTBIN(er, value, "Положение привода в межсезон", "ЗАКР", "ОТКР");
                    break;
                case 5:
                    FromUINT(er, value, "Период калибровки(воздействия на привод в межсезон)");
                    break;
                case 6:
                    FromUINT(er, value, "Максимальное время хода штока привода секунд");
                    break;
                case 7:
                    FromUINT(er, value, "Время интервала регулирования секунд");
                    break;
                case 8:
                    FromUINT(er, value, "Время длинного шага секунд");
                    break;
                case 9:
                    FromUINT(er, value, "Время короткого шага секунд");
                    break;
                case 10:
                    // Below scheme 9 code 10 uses the first label with one decimal; from scheme 9
                    // upward it uses the dt1 label with no decimals.
                    if (shema < 9)
                        FromFloat(er, value, "Зона нечувствительности(Тнч), °С", "F1");
                    else
                        FromFloat(er, value, "dt1, °С", "F0");
                    break;
                case 11:
                    FromFloat(er, value, "Зона релейного регулирования °С", "F1");
                    break;
                case 12:
                    FromFloat(er, value, "Верхняя граница раскрытия привода", "F1");
                    break;
                case 13:
                    FromFloat(er, value, "Нижняя граница раскрытия привода", "F1");
                    break;
                case 14:
                    FromFloat(er, value, "Аварийное положение раскрытия привода", "F1");
                    break;
                case 15:
                    FromUINTAdtess(er, value, "Адрес ПРИВОДА");
                    break;
                default:
                    // Codes 16–21, 22–27 and 28–33 are three runs of six graph points; subtracting
                    // the run's base gives a 1-based index that replaces "#", so code 24 becomes
                    // point 3 of the second run.
                    if (er.Code >= 16 && er.Code <= 21)
                    {
                        var i = er.Code - 15;
                        FromFloat(er, value, "Температура № # наружнего воздуха для температурного графика".Replace("#", i.ToString()), "F1");
                    }
                    else if (er.Code >= 22 && er.Code <= 27)
                    {
                        var i = er.Code - 21;
                        FromFloat(er, value, "Температура № # в подающем трубопроводе для температурного графика".Replace("#", i.ToString()), "F1");
                    }
                    else if (er.Code >= 28 && er.Code <= 33)
                    {
                        var i = er.Code - 27;
                        FromFloat(er, value, "Температура № # в обратном трубопроводе для температурного графика".Replace("#", i.ToString()), "F1");
                    }
                    else
                        switch (er.Code)
                        {
                            // Изменение параметров Температурный график
                            case 34:
                                FromFloat(er, value, "Минимальная температура наружного воздуха в регионе для расчета температурного графика", "F1");
                                break;
                            case 35:
                                FromFloat(er, value, "Максимальная температура в подающем трубопроводе для расчета температурного графика", "F1");
                                break;
                            case 36:
                                FromFloat(er, value, "Максимальная температура в обратном трубопроводе для расчета температурного графика", "F1");
                                break;
                            case 37:
                                FromFloat(er, value, "Температура нулевого баланса для расчета температурного графика", "F1");
                                break;
                            // Изменение параметров Управление
                            case 38:
                                // Same scheme split as code 10: below 9 the room setpoint label,
                                // from 9 up the hot-water label.
                                if (shema < 9)
                                    FromFloat(er, value, "Заданная температура для помещения", "F1");
                                else
                                    FromFloat(er, value, "Заданная температура ГВС", "F1");
                                break;
                            case 39:
                                FromFloat(er, value, "Влияние по температуре в помещении", "F1");
                                break;
                            case 40:
                                FromFloat(er, value, "Влияние по температуре в обратном трубопроводе", "F1");
                                break;
                            case 41:
                                FromFloat(er, value, "Коэффициент пропорциональности для ПИД алгоритма", "F2");
                                break;
                            case 42:
                                FromFloat(er, value, "Коэффициент дифференциальный для ПИД алгоритма", "F2");
                                break;
                            case 43:
                                // Read as signed so that a negative correction prints with its
                                // minus sign.
                                FromINT(er, value, "Аддитивная поправка к расчетной температуре");
                                break;
                            case 44:
                                FromFloat(er, value, "Процент экономии температуры в режиме 1", "F1");
                                break;
                            case 45:
                                FromUINT(er, value, "Время прогрева в режиме 1 ,мин");
                                break;
                            case 46:
                                FromUINTECO1Day(er, value, "Дни недели в режиме 1");
                                break;
                            case 47:
                                // Codes 47 and 48 format their values as HH:MM through
                                // FromUINTECOStarStopTime.
                                FromUINTECOStarStopTime(er, value, "Время старта режима 1");
                                break;
                            case 48:
                                FromUINTECOStarStopTime(er, value, "Время останова режима 1");
                                break;
                            case 49:
                                FromFloat(er, value, "Процент экономии температуры в режиме 2", "F1");
                                break;
                            case 50:
                                FromUINT(er, value, "Время прогрева в режиме 2,мин");
                                break;
                            case 51:
                                FromUINTECO2Day(er, value, "Дни недели режима 2");
                                break;
                            // Управление 2
                            case 52:
                                FromFloat(er, value, "Процент экономии температуры в в режиме 4", "F1");
                                break;
                            case 53:
                                FromUINT(er, value, "Время прогрева в режиме 4,мин");
                                break;
                            case 56:
                                FromUINTECOStarStopTime(er, value, "Время работы режима 4(период)");
                                break;
                            // Управление 3
                            default:
                                // Codes 57–72 are four runs of four intervals; subtracting the
                                // run's base gives the interval number, e.g. code 66 is the start
                                // entry of interval 2 (66 - 64).
                                if (er.Code >= 57 && er.Code <= 60)
                                {
                                    var i = er.Code - 56;
                                    FromFloat(er, value, "Процент экономии температуры для интервала # режима 3".Replace("#", i.ToString()), "F1");
                                }
                                else if (er.Code >= 61 && er.Code <= 64)
                                {
                                    var i = er.Code - 60;
                                    FromUINT(er, value, "Время прогрева для интервала # режима 3".Replace("#", i.ToString()));
                                }
                                else if (er.Code >= 65 && er.Code <= 68)
                                {
                                    var i = er.Code - 64;
                                    // Start and stop entries for these intervals go through
                                    // FromUINTECO3Time, so a stored 0 shows the "00.00.00"
                                    // placeholder.
                                    FromUINTECO3Time(er, value, "Время старта для интервала # режима 3".Replace("#", i.ToString()));
                                }
                                else if (er.Code >= 69 && er.Code <= 72)
                                {
                                    var i = er.Code - 68;
                                    FromUINTECO3Time(er, value, "Время останова для интервала # режима 3".Replace("#", i.ToString()));
                                }
                                else
                                    switch (er.Code)
                                    {
                                        // Most cases from 73 to 83 replace the circuit caption
                                        // FromL set with a relay or "Общие" caption after
                                        // formatting; code 76 keeps the circuit caption.
                                        case 73:
                                            FromUINTRf(er, value, "Функция релейного выхода");
                                            er.ChStr = string.Format("Изменение параметров Реле{0}", contur);
                                            break;
                                        case 74:
                                            FromUINTH3HPDI(er, value, string.Format("Норма DI{0}", contur));
                                            // Ch is cleared after the caption is chosen; contur
                                            // already holds the group number used in the label and
                                            // caption.
                                            er.Ch = 0;
                                            er.ChStr = string.Format("Изменение параметров Реле{0}", contur);
                                            break;
                                        case 75:
                                            FromUINT(er, value, "Пауза реле");
                                            er.ChStr = string.Format("Изменение параметров Реле{0}", contur);
                                            break;
                                        case 76:
                                            FromINT(er, value, "Температура отключения циркуляционного насоса");
                                            break;
                                        case 77:
                                            // The input number in the label comes from contur, so
                                            // the same code reads as AI1 or AI2 depending on the
                                            // channel group.
                                            FromUINTAI(er, value, string.Format("Функция AI{0}", contur));
                                            er.Ch = 0;
                                            // Codes 77 and 80 are filed under the common "Общие"
                                            // caption instead of a relay caption.
                                            er.ChStr = "Общие";
                                            break;
                                        case 78:
                                            FromFloat(er, value, "Пороговое значение датчика давления ", "F3");
                                            er.ChStr = string.Format("Изменение параметров Реле{0}", contur);
                                            break;
                                        case 79:
                                            FromFloat(er, value, "Верхний порог давления работы насоса", "F3");
                                            er.ChStr = string.Format("Изменение параметров Реле{0}", contur);
                                            break;
                                        case 80:
                                            FromUINTKDI(er, value, string.Format("Контроль DI{0}", contur));
                                            er.Ch = 0;
                                            er.ChStr = "Общие";
                                            break;
                                        case 81:
                                            FromUINTR(er, value, string.Format("Проверка DI{0}", contur));
                                            er.ChStr = string.Format("Изменение параметров Реле{0}", contur);
                                            break;
                                        case 82:
                                            FromUINTKAI(er, value, string.Format("Проверка AI{0}", contur));
                                            er.Ch = 0;
                                            er.ChStr = string.Format("Изменение параметров Реле{0}", contur);
                                            break;
                                        case 83:
                                            FromUintTotype_reset(er, value, "Перезапуск");
                                            er.Ch = 0;
                                            er.ChStr = string.Format("Изменение параметров Реле{0}", contur);
                                            break;
                                        // Any other code, such as 54, 55 or anything above 83,
                                        // gets the raw form: ChStr becomes the numeric Ch,
                                        // replacing the circuit caption, Text becomes the code
                                        // number, and both values print as unsigned decimals.
                                        default:
                                            er.ChStr = er.Ch + "";
                                            er.Text = value.Code + "";
                                            er.OldValueStr = er.OldValueShort = BitConverter.ToUInt32(value.oldValue, 0) + "";
                                            er.NewValueStr = er.NewValueShort = BitConverter.ToUInt32(value.newValue, 0) + "";
                                            break;
                                    }
                            // Leaves the middle switch once the interval ranges or the relay codes
                            // have handled the record.
                            break;
                        }

                    break; //default

            }
            // Returns the same record it was given, now filled in.
            return er;
        }

        /// <summary>
        /// Builds a new record from one log entry; the entry itself is only read.
        /// </summary>
        public static Unit.EventsRecord FromL(this AdmEventsRecordL value)
        {
            Unit.EventsRecord TmpEventTable = new Unit.EventsRecord();
            TmpEventTable.num = value.num;
            // Rebuilt from the tick count alone, so the new DateTime always has
            // DateTimeKind.Unspecified.
            TmpEventTable.DT = new DateTime(value.DT.Ticks);

            TmpEventTable.Ch = value.Channal;
            TmpEventTable.Code = value.Code;
            // Group number: 0 for system parameters, 1 and 2 for circuits; any other result takes
            // the raw path.
            int ch = TmpEventTable.Ch;
            ch /= 10000;

            // The scheme is the hundreds and thousands digits of Channal minus 50: Channal 15812
            // gives 158 % 100 = 58 and so shema 8 (first labels in From_L), while 15912 gives 9.
            int shema = value.Channal;
            shema /= 100;
            shema = (shema % 100) - 50;

            // Lowest two digits of the channel, e.g. 12 for 15812; only the system group uses it,
            // to name a sensor.
            int i = TmpEventTable.Ch;
            i = i % 100;

            // Exactly 100 is tested first because 100 / 10000 is 0 and would otherwise fall into
            // the system group. Codes not listed here get only the "Общие" caption, with Text and
            // the value strings left as a new record has them.
            if (TmpEventTable.Ch == 100)
            {
                TmpEventTable.ChStr = "Общие";
                switch (TmpEventTable.Code)
                {
                    case 3:
                        TmpEventTable.Text = "Инициализация прибора";
                        break;
                    case 5:
                        TmpEventTable.Text = "Установлены параметры по умолчанию";
                        break;
                    case 6:
                        TmpEventTable.Text = "Параметры из 1 блока параметров восстановлены";
                        break;
                    case 7:
                        TmpEventTable.Text = "Параметры из 2 блока параметров восстановлены(резервная копия)";
                        break;
                    case 8:
                        TmpEventTable.Text = "Установка времени";
                        break;
                    case 9:
                        TmpEventTable.Text = "Архивы удалены";
                        break;
                    case 14:
                        TmpEventTable.Text = "Коррекция Заводских Параметров(ЗП)";
                        break;
                    case 15:
                        TmpEventTable.Text = "Параметры с ПК";
                        break;
                    case 16:
                        TmpEventTable.Text = "Параметры с USB";
                        break;
                    case 20:
                        TmpEventTable.Text = "Переход на «Летнее» время";
                        break;
                    case 21:
                        TmpEventTable.Text = "Переход на «Зимнее» время";
                        break;
                    case 23:
                        TmpEventTable.Text = "Первое включение(очистка журнала административных событий)";
                        break;
                    case 100:
                        TmpEventTable.Text = "Обновлено ПО ТК";
                        break;
                    case 110:
                        // oldValue is read as a signed number and shown one higher, so a stored 0
                        // reads "Перезапуск реле 1".
                        var relay=BitConverter.ToInt32(value.oldValue, 0);
                        TmpEventTable.Text = string.Format("Перезапуск реле {0}", ++relay);
                        break;
                    case 300:
                        TmpEventTable.Text = "Время скорректировано в пределах ±15 минут";
                        break;
                }
            }
            else
            {
                switch (ch)
                {
                    // Для прибора
                    case 0:
                        // System-group entries keep this caption even when the code falls through
                        // to the raw form below.
                        TmpEventTable.ChStr = "Изменение параметров Системные";
                        switch (TmpEventTable.Code)
                        {
                            case 0:
                                FromUINT(TmpEventTable, value, "Адрес в сети");
                                break;
                            case 1:
                                FromUINT(TmpEventTable, value, "Скорость обмена");
                                break;
                            case 2:
                                FromUINTONOFF(TmpEventTable, value, "Автоматический перевод часов");
                                break;
                            case 3:
                                FromUINTgetbit(TmpEventTable, value, "Настройка ДВ на действие НС");
                                break;
                            case 4:
                                FromUINTpp(TmpEventTable, value, "Конфигурация контуров");
                                break;
                            case 5:
                                FromUINTHCX(TmpEventTable, value, "Тип преобразователей температуры");
                                break;
                            default:
                                // Codes 6–10, 11–15 and 16–20 take the sensor name from i, the
                                // channel's low two digits, not from the code, so the sensor shown
                                // depends on Channal.
                                if (TmpEventTable.Code >= 6 && TmpEventTable.Code < 11)
                                    FromUINTONOFF(TmpEventTable, value, "Состояние температурного датчика #".Replace("#", DataConvert.TypeSensToStrK(i)));
                                else if (TmpEventTable.Code >= 11 && TmpEventTable.Code < 16)
                                    FromFloat(TmpEventTable, value, "Максимальная допустимая температура #".Replace("#", DataConvert.TypeSensToStrK(i)), "F2");
                                else if (TmpEventTable.Code >= 16 && TmpEventTable.Code < 21)
                                    FromFloat(TmpEventTable, value, "Минимальная допустимая температура #".Replace("#", DataConvert.TypeSensToStrK(i)), "F2");
                                else
                                    switch (TmpEventTable.Code)
                                    {
                                        case 21:
                                            FromFloat(TmpEventTable, value, "Температурная поправка датчика наружного воздуха", "F2");
                                            break;
                                        case 22:
                                            FromFloat(TmpEventTable, value, "Температурная поправка датчика помещения", "F2");
                                            break;
                                        case 23:
                                            FromFloat(TmpEventTable, value, "Время периодического переключения реле (Тсмены)", "F1");
                                            break;
                                        case 24:
                                            FromUINTONOFF(TmpEventTable, value, "Защита параметров от записи по интерфейсам");
                                            break;
                                        case 300:
                                            // Code 300 in the system group shows only the new
                                            // value as a signed number of seconds and leaves the
                                            // old value empty.
                                            FromINTTime(TmpEventTable, value, "Коррекция времени ± секунд");
                                            break;
                                        default:
                                            // Unknown system codes show the code number as Text
                                            // and both values as unsigned decimals.
                                            TmpEventTable.Text = value.Code + "";
                                            TmpEventTable.OldValueStr = TmpEventTable.OldValueShort = BitConverter.ToUInt32(value.oldValue, 0) + "";
                                            TmpEventTable.NewValueStr = TmpEventTable.NewValueShort = BitConverter.ToUInt32(value.newValue, 0) + "";
                                            break;
                                    }
                                break;
                        }
                        break; // "Изменение параметров Системные" Case  0:
                    case 1:
                        TmpEventTable.ChStr = "Изменение параметров для Контур1";
                        // Both circuit groups share From_L; the caption set just before it may
                        // still be replaced there for relay codes or the raw fallback.
                        From_L(TmpEventTable, value, shema);
                        break;
                    case 2:
                        TmpEventTable.ChStr = "Изменение параметров для Контур2";
                        From_L(TmpEventTable, value, shema);
                        break;
                    default:
                        // Any other group shows the numeric Ch as its caption, the code as Text
                        // and both values as raw unsigned decimals.
                        TmpEventTable.ChStr = TmpEventTable.Ch + "";
                        TmpEventTable.Text = value.Code + "";
                        TmpEventTable.OldValueStr = TmpEventTable.OldValueShort = BitConverter.ToUInt32(value.oldValue, 0) + "";
                        TmpEventTable.NewValueStr = TmpEventTable.NewValueShort = BitConverter.ToUInt32(value.newValue, 0) + "";
                        break;
                }
            }

            return TmpEventTable;
        }

        /// <summary>
        /// A null list gives an empty collection instead of an exception; otherwise each entry
        /// yields one record, in the same order as the list.
        /// </summary>
        public static ObservableCollection<Unit.EventsRecord> FromL(this List<AdmEventsRecordL> value)
        {
            ObservableCollection<Unit.EventsRecord> TmpList = new ObservableCollection<Unit.EventsRecord>();
            if (value == null)
                return TmpList;
            foreach (var item in value)
            {

                // Each entry is converted separately, so decoding one record depends on no other
                // entry.
                TmpList.Add(item.FromL());
            }
            return TmpList;
        }
    }
}
