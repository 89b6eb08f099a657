/*
 * Turns raw event records (NSL) into display records (NS) by decoding each record's channel number
 * and event code into a contour, a sensor index and a Russian message. The list overload maps each
 * item through FromL(NSL), which copies the base fields and then chooses the message. Channel 100
 * is handled first as system events. For other channels, codes 0–29 form paired sensor events that
 * also decode Tcod and SR through Numconv. Codes 40 and above use a fixed table. The six text
 * helpers share one pattern: a sensor-type name replaces a "#" placeholder.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Termostat6.Unit;

namespace Termostat6.Data
{
    /// <summary>
    /// Преобразование кодов НС
    /// </summary>
    public static class ConvertNS
    {
        #region remap
        /// <summary>
        /// Keeps only the last two decimal digits of code and passes them to
        /// DataConvert.TypeSensToStrK. The returned name replaces "#" in the template. For example,
        /// channel 10203 gives ch = 3. The five helpers below work the same way and differ only in
        /// their template.
        /// </summary>
        public static string MeasurementRestoredText(this ushort code)
        {
            string result = "";
            string ss = "# Измерения температуры восстановлены";
            int ch = code;
            ch = ch % 100;
            if (ss.Contains("#"))
            {
                result = ss.Replace("#", DataConvert.TypeSensToStrK(ch));
            }
            return result;
        }
        public static string MeasurementFailedText(this ushort code)
        {
            string result = "";
            string ss = " # Сбой измерения температуры ";
            int ch = code;
            ch = ch % 100;
            if (ss.Contains("#"))
            {
                result = ss.Replace("#", DataConvert.TypeSensToStrK(ch));
            }
            return result;
        }
        /// <summary>
        /// Uses the same template as AboveMaxClearedText, so a cleared low alarm and a cleared high
        /// alarm read the same to the user.
        /// </summary>
        public static string BelowMinClearedText(this ushort code)
        {
            string result = "";
            string ss = "# Температура в диапазоне измерений";
            int ch = code;
            ch = ch % 100;
            if (ss.Contains("#"))
            {
                result = ss.Replace("#", DataConvert.TypeSensToStrK(ch));
            }
            return result;
        }
        public static string BelowMinText(this ushort code)
        {
            string result = "";
            string ss = " # Температура меньше минимального";
            int ch = code;
            ch = ch % 100;
            if (ss.Contains("#"))
            {
                result = ss.Replace("#", DataConvert.TypeSensToStrK(ch));
            }
            return result;
        }
        public static string AboveMaxClearedText(this ushort code)
        {
            string result = "";
            string ss = "# Температура в диапазоне измерений";
            int ch = code;
            ch = ch % 100;
            if (ss.Contains("#"))
            {
                result = ss.Replace("#", DataConvert.TypeSensToStrK(ch));
            }
            return result;
        }
        public static string AboveMaxText(this ushort code)
        {
            string result = "";
            string ss = " # Температура больше максимального";
            int ch = code;
            ch = ch % 100;
            if (ss.Contains("#"))
            {
                result = ss.Replace("#", DataConvert.TypeSensToStrK(ch));
            }
            return result;
        }
        /// <summary>
        /// Builds a new collection with one converted NS per input item, in input order.
        /// </summary>
        public static ObservableCollection<NS> FromL(this List<NSL> value)
        {
            ObservableCollection<NS> rez = new ObservableCollection<NS>();
            // A null list yields an empty collection rather than null, so callers can bind the
            // result directly.
            if (value == null)
                return rez;
            foreach (NSL item in value)
            {
                rez.Add(item.FromL());
            }
            return rez;
        }
        /// <summary>
        /// Splits Channal into decimal fields, writes them onto value and returns it. For example,
        /// Channal 10203 gives Tcod = 10203 % 100 = 3 and SR = (10203 % 10000) / 100 = 2. The
        /// digits above the ten-thousands are not stored here; FromL reads them as the contour.
        /// </summary>
        public static NS Numconv(this NS value)
        {
            int r = value.Channal;
            r = r % 100;
            value.Tcod = (byte)r;
            r = value.Channal;
            r = r % 10000;
            r = r / 100;
            value.SR = (byte)r;
            return value;
        }
        /// <summary>
        /// Copies num, DT, Channal and Code, then sets ChannalStr, Сontour, Text and, for sensor
        /// events, Tcod, SR and NumT. Every branch returns as soon as its case is filled.
        /// </summary>
        public static NS FromL(this NSL value)
        {
            NS ns = new NS();
            ns.num = value.num;
            // Rebuilds the timestamp from its ticks, which gives a DateTime with Kind Unspecified.
            ns.DT = new DateTime(value.DT.Ticks);
            ns.Channal = value.Channal;
            ns.Code = value.Code;
            // The digits of Channal from the ten-thousands up select the contour, and for DI, AI
            // and relay events they are also the input number shown in the text. For example,
            // 10203 gives 1 and 20005 gives 2.
            int i = ns.Channal / 10000;
            // Channal exactly 100 marks system events. This path returns before the contour and
            // code-range decoding, so Tcod, SR and NumT stay unset. Codes not listed here leave
            // Text unassigned.
            if (ns.Channal == 100)
            {
                ns.ChannalStr = "Системные";
                ns.Сontour = 100;
                switch (ns.Code)
                {
                    case 1:
                        ns.Text = "Выключение питания";
                        break;
                    case 2:
                        ns.Text = "Включение питания";
                        break;
                    case 25:
                        ns.Text = "Ошибка записи во флеш-память в момент отключения питания";
                        break;
                    case 26:
                        ns.Text = "Сбой работы АЦП каналов измерения температуры";
                        break;
                    default:
                        break;
                }
                return ns;
            }

            // Only 1 and 2 name a contour. Any other value leaves ChannalStr and Сontour unset
            // unless a later fixed code assigns them.
            switch (i)
            {
                case 1:
                    ns.ChannalStr = "Контур1";
                    ns.Сontour = 1;
                    break;
                case 2:
                    ns.ChannalStr = "Контур2";
                    ns.Сontour = 2;
                    break;
                default:
                    break;
            }

            // Codes 0–29 come in groups of ten. Within a group, even codes report the clear or
            // restore event and odd codes report the fault. The sensor index NumT is half the
            // offset inside the group. The checks run in order, and each one accepts only its own
            // parity and range.
            if (((ns.Code % 2) == 0) && (ns.Code >= 0) && (ns.Code < 9))
            {
                ns = ns.Numconv();
                ns.Text = MeasurementRestoredText(ns.Channal);
                ns.NumT = (byte)(ns.Code / 2);
                return ns;
            }
            if ((((ns.Code - 1) % 2) == 0) && (ns.Code >= 1) && (ns.Code < 10))
            {
                ns = ns.Numconv();
                ns.Text = MeasurementFailedText(ns.Channal);
                ns.NumT = (byte)((ns.Code - 1) / 2);
                return ns;
            }
            if ((((ns.Code - 10) % 2) == 0) && (ns.Code >= 10) && (ns.Code < 19))
            {
                ns = ns.Numconv();
                ns.Text = BelowMinClearedText(ns.Channal);
                ns.NumT = (byte)((ns.Code - 10) / 2);
                return ns;
            }
            // For example, Code 13 fails the first three checks on range or parity. Here (13 − 11)
            // % 2 == 0 and 11 ≤ 13 < 20, so it is a below-minimum alarm with NumT = (13 − 11) / 2
            // = 1.
            if ((((ns.Code - 11) % 2) == 0) && (ns.Code >= 11) && (ns.Code < 20))
            {
                ns = ns.Numconv();
                ns.Text = BelowMinText(ns.Channal);
                ns.NumT = (byte)((ns.Code - 11) / 2);
                return ns;
            }
            if ((((ns.Code - 20) % 2) == 0) && (ns.Code >= 20) && (ns.Code < 29))
            {
                ns = ns.Numconv();
                ns.Text = AboveMaxClearedText(ns.Channal);
                ns.NumT = (byte)((ns.Code - 20) / 2);
                return ns;
            }
            if ((((ns.Code - 21) % 2) == 0) && (ns.Code >= 21) && (ns.Code < 30))
            {
                ns = ns.Numconv();
                ns.Text = AboveMaxText(ns.Channal);
                ns.NumT = (byte)((ns.Code - 21) / 2);
                return ns;
            }

            // Codes outside 0–29 are fixed events. Most keep the contour already chosen from i,
            // while the DI, AI and relay codes replace it with their own group and Сontour value.
            switch (ns.Code)
            {
                case 40:
                    ns.Text = "Датчик положения привода в норме";
                    break;
                case 41:
                    ns.Text = "Датчик положения привода неисправен";
                    break;
                case 42:
                    ns.Text = "Т1 больше заданного Тгвс";
                    break;
                case 43:
                    ns.Text = "Т1 меньше заданного Тгвс";
                    break;
                case 44:
                    // Here i serves as the input number, so channel 30000 with code 44 reads "DI3
                    // норма".
                    ns.Text = string.Format("DI{0} норма", i);
                    ns.ChannalStr = "DI";
                    ns.Сontour = 102;
                    break;
                case 45:
                    ns.Text = string.Format("DI{0} авария", i);
                    ns.ChannalStr = "DI";
                    ns.Сontour = 102;
                    break;
                case 46:
                    ns.Text = "Соединение с ЭП установлено";
                    break;
                case 47:
                    ns.Text = "Соединение с ЭП нарушено";
                    break;
                case 48:
                    ns.Text = "Крышка корпуса ЭП - 200 закрыта";
                    break;
                case 49:
                    ns.Text = "Крышка корпуса ЭП - 200 открыта";
                    break;
                case 51:
                    ns.Text = "Заклинивание привода в рабочей зоне хода(Kv stop !)";
                    break;
                case 52:
                    ns.Text = string.Format("AI{0} норма", i);
                    ns.ChannalStr = "AI";
                    ns.Сontour = 101;
                    break;
                case 53:
                    ns.Text = string.Format("AI{0} Неисправность ", i);
                    ns.ChannalStr = "AI";
                    ns.Сontour = 101;
                    break;
                case 54:
                    ns.Text = "Р > Рпорог";
                    break;
                case 55:
                    ns.Text = "Р < Рпорог";
                    break;
                case 56:
                    ns.Text = "Р < Рверх";
                    break;
                case 57:
                    ns.Text = "Р > Рверх";
                    break;
                case 58:
                    ns.Text = "Тнв<Тнв откл";
                    break;
                case 59:
                    ns.Text = "Тнв > Тнв откл.";
                    break;
                case 60:
                    ns.Text = string.Format("Реле{0} выключено", i);
                    ns.ChannalStr = "Реле";
                    ns.Сontour = 103;
                    break;
                case 61:
                    ns.Text = string.Format("Реле{0} включено", i);
                    ns.ChannalStr = "Реле";
                    ns.Сontour = 103;
                    break;
                case 63:
                    ns.Text = string.Format("Блокировка реле{0}", i);
                    ns.ChannalStr = "Реле";
                    ns.Сontour = 103;
                    break;
                case 99:
                    ns.Text = "Осуществлялось ручное управление клапаном из меню термоконтроллера";
                    break;
                // An unknown code is shown as its number, so every non-system record leaves this
                // method with a non-empty Text.
                default:
                    ns.Text = ns.Code.ToString();
                    break;
            }

            return ns;
        }
        #endregion
    }
}
