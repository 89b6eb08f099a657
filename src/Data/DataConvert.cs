/*
 * Converts raw device records (the *L types for diagnostics, archives, current readings, profiles
 * and settings) into the application's models and views, and turns models back into profile and
 * settings records. Loaders named FromL write through SetValue_n, and several clear
 * HasChanged/HasError afterwards. SetnewFromL variants assign the same sources through Value
 * setters, and ToL methods rebuild the records. Archive and current conversions split one record
 * into a combined view and one view per contour point (0 and 1), choosing from the configuration
 * number which of five temperature sensors each view shows. Helpers turn status codes and bit
 * words into Russian display text and unpack event arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Termostat6.Interfaces;
using Termostat6.Unit;
using UEventPools;
using Termostat.Common;
using Termostat6.Common;
using Termostat6.Tree;
using System.Collections.ObjectModel;
using Termostat6.Model;
using Termostat6.Model.Economy;

namespace Termostat6.Data
{
    /// <summary>
    /// Static holder of extension methods with no state of its own. Several methods read App-level
    /// tables and models (App.numlistTp1, App.numlistTp2, App.GMModel), so those must be set up
    /// before current readings or profiles are converted.
    /// </summary>
    public static class DataConvert
    {
        /// <summary>
        /// Fills an existing Diagnostics from a raw diagnostic record and returns the same
        /// instance. The two analog inputs take their coefficients from paired fields (k_K/k_B and
        /// k_K_2/k_B_2) and from index 0 and 1 of Vi and Kvi. value.AIs must already hold two
        /// entries, and curDatT and SerNum must exist, because they are written into rather than
        /// created.
        /// </summary>
        public static Diagnostics FromL(this Diagnostics value, DiagnosticaL from)
        {
            value.AIs[0].A = from.k_K;
            value.AIs[0].B = from.k_B;
            value.AIs[0].fVi = from.Vi[0];
            value.AIs[0].fKvi = from.Kvi[0];

            value.AIs[1].A = from.k_K_2;
            value.AIs[1].B = from.k_B_2;
            value.AIs[1].fVi = from.Vi[1];
            value.AIs[1].fKvi = from.Kvi[1];

            // Each of the five channel entries is replaced by a new CurDatTSteam numbered 1 to 5,
            // so nothing from an earlier fill survives. R_ch and Ti are rounded to two decimals,
            // e.g. 12.3456 becomes 12.35.
            for (int i = 0; i < 5; i++)
            {
                value.curDatT[i] = new CurDatTSteam(i + 1);
                value.curDatT[i].R_ch = (float)Math.Round(from.R_ch[i], 2);
                value.curDatT[i].Ti = (float)Math.Round(from.Ti[i], 2);
            }
            // Iadc is stored multiplied by 1000, e.g. 0.0125 becomes 12.5.
            value.Iadc = from.Iadc * 1000;
            // Rebuilding the DateTime from Ticks keeps the clock value, but the new DateTime has
            // Kind Unspecified. Every timestamp in this class is copied the same way.
            value.CurrentDtime = new DateTime(from.DT.Ticks);
            value.SerNum.SetValue_n(from.sn);
            // K is reallocated with six entries copied from ch_ofs, and Rref with two; the source
            // arrays must have at least that many elements.
            value.K = new uint[6];
            for (int i = 0; i < 6; i++)
            {
                value.K[i] = from.ch_ofs[i];
            }

            value.Offset = from.Offset;
            value.Rref = new float[2];
            value.Rref[0] = from.Rref[0];
            value.Rref[1] = from.Rref[1];
            value.Hz = from.Hz;
            value.offset_2 = from.offset_2;
            // calculate runs last so that it sees every field assigned above; moving it earlier
            // would make it compute from stale inputs.
            value.calculate();
            return value;
        }
        /// <summary>
        /// Maps the pump mode code 0-4 to its display text; any other code is returned as its
        /// decimal number, e.g. 7 gives "7".
        /// </summary>
        public static string Regim_pumpToString(ushort value)
        {
            switch (value)
            {
                case 0:
                    return "Нет";

                case 1:
                    return "Первое реле активно";

                case 2:
                    return "Второе реле активно";

                case 3:
                    return "Оба реле";

                case 4:
                    return "Посменный";

                default:
                    return value.ToString();
            }
        }
        /// <summary>
        /// Builds the relay row for contour point (0 or 1) of an archive record, numbered i + 1 for
        /// display.
        /// </summary>
        public static HArchiveRelay ARelayFromL(this HArchiveL _from, int point, int i)
        {
            var to = new HArchiveRelay();

            to.DT = new DateTime(_from.DateAndTime.Ticks);
            to.Num = i + 1;

            uint ns = _from.Ns[point];
            // Keeps only bits 18, 22, 23, 24, 26, 27 and 28 of the status word. These bits do not
            // overlap the mask used in FromL for the contour row, so the same raw word is split
            // between the two rows. For raw 0x00040001 the relay row keeps 0x00040000 and the
            // contour row keeps 0x00000001.
            uint ns2 = ns & 0b_0001_1101_1100_0100_0000_0000_0000_0000;
            to.Ns = ns2;
            to.bNS = ns2 != 0;
            // basensstr1 holds the unmasked word in hex with no prefix.
            to.basensstr1 = _from.Ns[point].ToString("X");
            to.basensstr2 = ns2.ToString("X");

            // This replaces the value set on the line above, so basensstr2 ends up as "0x" plus
            // eight upper-case hex digits, e.g. 0x00400000.
            to.basensstr2 = string.Format("0x{0:X8}", ns2);
            // NSTranslate receives the masked word together with the record's sensor type strings.
            to.NS = ArrayConverter.NSTranslate(to.Ns, _from.typeSensStr);
            to.P = new MinVMaxValue()
            {
                Min = _from.PMin[point],
                Value = _from.P[point],
                Max = _from.PMax[point]
            };
            // CreatePstr runs after P is assigned, because it formats the Min/Value/Max that were
            // just set.
            to.CreatePstr();

            to.cnt_Rele_sec = _from.Cnt_Rele_sec[point];
            // Relay running time is kept in seconds and shown in hours with one decimal, in the
            // current culture. For example, 5400 s becomes "1.5", or "1,5" where a comma is the
            // decimal separator.
            to.cnt_Rele_sec_f_str = ((float)_from.Cnt_Rele_sec[point] / 3600.0f).ToString("F1");
            // The pump mode is one record-wide field, not a per-point one, so both relay rows of a
            // record show the same mode text.
            to.regim_pump = Regim_pumpToString(_from.regim_pump);
            return to;
        }
        /// <summary>
        /// Reports whether the sensor type at the given index belongs to a fixed set. Types 1, 2,
        /// 5, 6, 7, 8, 15, 16, 17 and 18 give true; 0, 3, 4, 9 and every unlisted type give false.
        /// </summary>
        public static bool Test(this HArchiveL value, int point)
        {
            switch (value.typeSens[point])
            {
                case 0:
                    return false;

                case 1:
                    return true;

                case 2:
                    return true;

                case 3:
                    return false;

                case 4:
                    return false;

                case 5: return true;
                case 6: return true;
                case 7: return true;
                case 8: return true;
                case 9: return false;
                case 15: return true;
                case 16: return true;
                case 17: return true;
                case 18: return true;

                default:
                    return false;
            }
        }
        /// <summary>
        /// Builds the archive row for one contour point. Cfg is the raw configuration plus one, so
        /// raw 4 becomes 5. With Cfg below 5, only point 0 is mapped and it shows all five sensors.
        /// With Cfg 5 to 9, the switch below divides the five sensors between point 0 and point 1.
        /// Names and TValues entries for sensors owned by the other point stay null, and their
        /// isvisible flag is false.
        /// </summary>
        public static HArchive FromL(this HArchiveL _from, int point, int i)
        {
            var to = new HArchive();
            to.TValues = new MinVMaxValue[5];
            to.Names = new string[5];
            to.DT = new DateTime(_from.DateAndTime.Ticks);
            to.Cfg = (int)_from.Cfg + 1;
            to.SR = _from.SR[point];

            uint ns = _from.Ns[point];
            to.basensstr1 = ns.ToString("X");
            // Keeps bits 0-17, 19-21 and 25, which clears every bit that ARelayFromL keeps for the
            // relay row.
            to.Ns = ns & 0b_0000_0010_0011_1011_1111_1111_1111_1111;
            to.basensstr2 = to.Ns.ToString("X");
            // Same replacement as in the relay row: the "0x"-prefixed eight-digit form overwrites
            // the plain hex set on the previous line.
            to.basensstr2 = string.Format("0x{0:X8}", to.Ns);
            to.NS = ArrayConverter.NSTranslate(to.Ns, _from.typeSensStr);
            to.Kv = new MinVMaxValue() { Min = _from.KvMin[point], Value = _from.Kv[point], Max = _from.KvMax[point] };

            to.Num = i + 1;
            // Visibility and activity start as all true, and the switch below turns off the
            // sensors that belong to the other point. isActive is not changed anywhere in this
            // method.
            to.isvisible = new bool[5];
            to.isvisible.Full(true);
            to.isActive = new bool[5];
            to.isActive.Full(true);
            to.sens_mask = _from.sens_mask;

            // Single-contour layouts (Cfg 1-4) show all five sensors on point 0. No case below
            // matches when Cfg is below 5 with point 1, or when Cfg is above 9. In that case the
            // row is returned with null names and values, but every sensor is still flagged
            // visible.
            if (to.Cfg < 5 && point == 0)
            {
                for (int j = 0; j < 5; j++)
                {
                    to.Names[j] = string.Format("ДТ{0}= ", j + 1) + _from.typeSensStr[j];
                    to.TValues[j] = new MinVMaxValue()
                    {
                        Min = _from.Tmin[j],
                        Value = _from.T[j],
                        Max = _from.Tmax[j]
                    };
                }
            }
            else
            {
                switch (to.Cfg)
                {
                    // Cfg 5: point 0 owns sensors 1-3 and point 1 owns sensors 4-5.
                    case 5:
                        if (point == 0)
                        {
                            for (int j = 0; j < 3; j++)
                            {
                                to.Names[j] = string.Format("ДТ{0}= ", j + 1) + _from.typeSensStr[j];
                                to.TValues[j] = new MinVMaxValue()
                                {
                                    Min = _from.Tmin[j],
                                    Value = _from.T[j],
                                    Max = _from.Tmax[j]
                                };
                            }
                            for (int j = 3; j < 5; j++)
                                to.isvisible[j] = false;
                        }
                        else
                        {
                            for (int j = 0; j < 3; j++)
                                to.isvisible[j] = false;
                            for (int j = 3; j < 5; j++)
                            {
                                to.TValues[j] = new MinVMaxValue()
                                {
                                    Min = _from.Tmin[j],
                                    Value = _from.T[j],
                                    Max = _from.Tmax[j]
                                };

                                to.Names[j] = string.Format("ДТ{0}= ", j + 1) + _from.typeSensStr[j];
                                to.isvisible[j] = true;
                            }
                        }
                        break;

                    // Cfg 6: point 0 owns sensors 1-3 and sensor 5, while point 1 owns sensors
                    // 4-5, so sensor 5 appears in both rows.
                    case 6:
                        if (point == 0)
                        {
                            for (int j = 0; j < 3; j++)
                            {
                                to.TValues[j] = new MinVMaxValue()
                                {
                                    Min = _from.Tmin[j],
                                    Value = _from.T[j],
                                    Max = _from.Tmax[j]
                                };
                                to.Names[j] = string.Format("ДТ{0}= ", j + 1) + _from.typeSensStr[j];
                                to.isvisible[j] = true;
                            }
                            to.Names[4] = string.Format("ДТ{0}= ", 5) + _from.typeSensStr[4];
                            to.TValues[4] = new MinVMaxValue() { Min = _from.Tmin[4], Value = _from.T[4], Max = _from.Tmax[4] };
                            to.isvisible[3] = false;
                            to.isvisible[4] = true;
                        }
                        else
                        {
                            for (int j = 0; j < 3; j++)
                                to.isvisible[j] = false;
                            for (int j = 3; j < 5; j++)
                            {
                                to.Names[j] = string.Format("ДТ{0}= ", j + 1) + _from.typeSensStr[j];
                                to.TValues[j] = new MinVMaxValue()
                                {
                                    Min = _from.Tmin[j],
                                    Value = _from.T[j],
                                    Max = _from.Tmax[j]
                                };
                                to.isvisible[j] = true;
                            }
                        }
                        break;

                    // Cfg 7 interleaves the sensors: point 0 owns 1, 3 and 5, and point 1 owns 2
                    // and 4. Every visibility flag is set explicitly.
                    case 7:
                        if (point == 0)
                        {
                            to.Names[0] = string.Format("ДТ{0}= ", 1) + _from.typeSensStr[0];
                            to.Names[2] = string.Format("ДТ{0}= ", 3) + _from.typeSensStr[2];
                            to.Names[4] = string.Format("ДТ{0}= ", 5) + _from.typeSensStr[4];
                            to.TValues[0] = new MinVMaxValue() { Min = _from.Tmin[0], Value = _from.T[0], Max = _from.Tmax[0] };
                            to.TValues[2] = new MinVMaxValue() { Min = _from.Tmin[2], Value = _from.T[2], Max = _from.Tmax[2] };
                            to.TValues[4] = new MinVMaxValue() { Min = _from.Tmin[4], Value = _from.T[4], Max = _from.Tmax[4] };
                            to.isvisible[0] = true; to.isvisible[1] = false; to.isvisible[2] = true; to.isvisible[3] = false; to.isvisible[4] = true;
                        }
                        else
                        {
                            to.Names[1] = string.Format("ДТ{0}= ", 2) + _from.typeSensStr[1];
                            to.Names[3] = string.Format("ДТ{0}= ", 4) + _from.typeSensStr[3];
                            to.TValues[1] = new MinVMaxValue() { Min = _from.Tmin[1], Value = _from.T[1], Max = _from.Tmax[1] };
                            to.TValues[3] = new MinVMaxValue() { Min = _from.Tmin[3], Value = _from.T[3], Max = _from.Tmax[3] };
                            to.isvisible[0] = false; to.isvisible[1] = true; to.isvisible[2] = false; to.isvisible[3] = true; to.isvisible[4] = false;
                        }
                        break;

                    // Cfg 8: point 0 owns sensors 1-3 and point 1 owns sensors 3-5, so sensor 3
                    // appears in both rows.
                    case 8:    //Cfg == 8
                        if (point == 0)
                        {
                            for (int j = 0; j < 3; j++)
                            {
                                to.Names[j] = string.Format("ДТ{0}= ", j + 1) + _from.typeSensStr[j];
                                to.TValues[j] = new MinVMaxValue()
                                {
                                    Min = _from.Tmin[j],
                                    Value = _from.T[j],
                                    Max = _from.Tmax[j]
                                };
                            }

                            for (int j = 3; j < 5; j++)
                                to.isvisible[j] = false;
                        }
                        else
                        {
                            for (int j = 0; j < 2; j++)
                                to.isvisible[j] = false;
                            for (int j = 2; j < 5; j++)
                            {
                                to.Names[j] = string.Format("ДТ{0}= ", j + 1) + _from.typeSensStr[j];
                                to.TValues[j] = new MinVMaxValue()
                                {
                                    Min = _from.Tmin[j],
                                    Value = _from.T[j],
                                    Max = _from.Tmax[j]
                                };

                                to.isvisible[j] = true;
                            }
                        }

                        break;

                    // Cfg 9: point 0 owns sensors 1, 2 and 5, and point 1 owns sensors 3, 4 and 5,
                    // so sensor 5 is shared.
                    case 9:
                        if (point == 0)
                        {
                            to.Names[0] = string.Format("ДТ{0}= ", 1) + _from.typeSensStr[0];
                            to.Names[1] = string.Format("ДТ{0}= ", 2) + _from.typeSensStr[1];
                            to.Names[4] = string.Format("ДТ{0}= ", 5) + _from.typeSensStr[4];
                            to.TValues[0] = new MinVMaxValue() { Min = _from.Tmin[0], Value = _from.T[0], Max = _from.Tmax[0] };
                            to.TValues[1] = new MinVMaxValue() { Min = _from.Tmin[1], Value = _from.T[1], Max = _from.Tmax[1] };
                            to.TValues[4] = new MinVMaxValue() { Min = _from.Tmin[4], Value = _from.T[4], Max = _from.Tmax[4] };
                            to.isvisible[0] = true; to.isvisible[1] = true; to.isvisible[2] = false; to.isvisible[3] = false; to.isvisible[4] = true;
                        }
                        else
                        {
                            to.Names[2] = string.Format("ДТ{0}= ", 3) + _from.typeSensStr[2];
                            to.Names[3] = string.Format("ДТ{0}= ", 4) + _from.typeSensStr[3];
                            to.Names[4] = string.Format("ДТ{0}= ", 5) + _from.typeSensStr[4];
                            to.TValues[2] = new MinVMaxValue() { Min = _from.Tmin[2], Value = _from.T[2], Max = _from.Tmax[2] };
                            to.TValues[3] = new MinVMaxValue() { Min = _from.Tmin[3], Value = _from.T[3], Max = _from.Tmax[3] };
                            to.TValues[4] = new MinVMaxValue() { Min = _from.Tmin[4], Value = _from.T[4], Max = _from.Tmax[4] };
                            to.isvisible[0] = false; to.isvisible[1] = false; to.isvisible[2] = true; to.isvisible[3] = true; to.isvisible[4] = true;
                        }
                        break;
                }
            }

            return to;
        }
        /// <summary>
        /// Builds the combined archive row used for two-contour records. SR, Ns and Kv are taken
        /// from point 0, and all five sensors are shown whatever Cfg is.
        /// </summary>
        public static Termostat6.Unit.HArchive From_2L(this HArchiveL _from, int i)
        {
            var to = new HArchive();
            to.TValues = new MinVMaxValue[5];
            to.Names = new string[5];
            to.DT = new DateTime(_from.DateAndTime.Ticks);
            to.Cfg = (int)_from.Cfg + 1;
            to.SR = _from.SR[0];
            uint ns = _from.Ns[0];
            to.basensstr1 = ns.ToString("X");
            // Keeps the same bits as the contour-row mask plus bits 28-31. Bit 28, which the relay
            // mask also keeps, therefore shows in the combined row as well.
            to.Ns = ns & 0b_1111_0010_0011_1011_1111_1111_1111_1111;
            // Unlike the per-point rows, basensstr2 here is plain hex, without the 0x prefix or
            // zero padding.
            to.basensstr2 = to.Ns.ToString("X");
            to.NS = ArrayConverter.NSTranslate(to.Ns, _from.typeSensStr);
            to.Kv = new MinVMaxValue() { Min = _from.KvMin[0], Value = _from.Kv[0], Max = _from.KvMax[0] };
            to.Num = i + 1;
            to.isvisible = new bool[5];
            to.isvisible.Full(true);
            to.isActive = new bool[5];
            to.isActive.Full(true);
            to.sens_mask = _from.sens_mask;

            for (int j = 0; j < 5; j++)
            {
                to.Names[j] = string.Format("ДТ{0}= ", j + 1) + _from.typeSensStr[j];
                to.TValues[j] = new MinVMaxValue() { Min = _from.Tmin[j], Value = _from.T[j], Max = _from.Tmax[j] };
            }
            return to;
        }
        /// <summary>
        /// Converts the control state code into text, stores it in impactcondition and returns it.
        /// The case labels mix binary and decimal literals: codes 1-8, 10-13, 20-22 and 25 are
        /// written in binary (0b_1_0101 is 21), while 30 and above are decimal. Some codes share a
        /// text (60-62, 70-72, 100-102). An unknown code, e.g. 99, is stored as "99".
        /// </summary>
        public static string Translatetype_rool(this HCurrent Date)
        {
            uint val = Date.type_rool;
            switch (val)
            {
                case 0b_0001: Date.impactcondition = "Аварийное состояние"; break;
                case 0b_0010: Date.impactcondition = "Режим \"МЕЖСЕЗОН\""; break;
                case 0b_0011: Date.impactcondition = "Режим \"СТАРТ\"(ожидание стартовой калибровки привода)"; break;
                case 0b_0_0101: Date.impactcondition = "Kv > MAX"; break;
                case 0b_0_0100: Date.impactcondition = "Kv < MIN"; break;
                case 0b_0_0110: Date.impactcondition = "Принудительное закрытие привода при экономии"; break;
                case 0b_0_0111: Date.impactcondition = "Принудительный прогрев отопительной системы"; break;
                case 0b_0_1000: Date.impactcondition = "Калибровка алгоритма определения положения привода"; break;
                case 0b_1011: Date.impactcondition = "T11 < Tp"; break;
                case 0b_1010: Date.impactcondition = "T11 = Tp"; break;
                case 0b_1100: Date.impactcondition = "T11 > Tp"; break;
                case 0b_1101: Date.impactcondition = "T11 > Tmax"; break;
                case 0b_1_0100: Date.impactcondition = "T2 = Tp"; break;
                case 0b_1_0101: Date.impactcondition = "T2 < Tp"; break;
                case 0b_1_0110: Date.impactcondition = "T2 > Tp"; break;
                case 0b_1_1001: Date.impactcondition = "T2 > T21р+5%"; break;
                case 30: Date.impactcondition = "Tпм = Tp"; break;
                case 31: Date.impactcondition = "Tпм < Tp"; break;
                case 32: Date.impactcondition = "Tпм > Tp"; break;
                case 35: Date.impactcondition = "Tпм ≈ Tp"; break;
                case 40: Date.impactcondition = "T3 = Tp"; break;
                case 41: Date.impactcondition = "T3 < Tp"; break;
                case 42: Date.impactcondition = "T3 > Tp"; break;
                case 43: Date.impactcondition = "T3 < Tmin"; break;
                case 44: Date.impactcondition = "T3 > Tmax"; break;
                case 45: Date.impactcondition = "T3 ≈ Tp"; break;
                case 50: Date.impactcondition = "T4 = Tp"; break;
                case 51: Date.impactcondition = "T4 < Tp"; break;
                case 52: Date.impactcondition = "T4 > Tp"; break;
                case 55: Date.impactcondition = "T4 ≈ Tp"; break;
                case 60:
                case 61:
                case 62: Date.impactcondition = "ЭКОНОМ(принудительное закрытие привода)"; break;
                case 70:
                case 71:
                case 72: Date.impactcondition = "ПРОГРЕВ(открытие привода до максимальной температуры)"; break;
                case 80: Date.impactcondition = "ЭП ОТКР(открыта крышка ЭП)"; break;
                case 81: Date.impactcondition = "КАЛИБРОВКА ЭП"; break;
                case 100:
                case 101:
                case 102: Date.impactcondition = "Ручное управление"; break;

                default: Date.impactcondition = Date.type_rool.ToString(); break;
            }
            return Date.impactcondition;
        }
        /// <summary>
        /// Returns the text for one bit of the contour status word, or null when that state has no
        /// text. Most bits produce text only when set. Bit 2 produces text only when cleared, and
        /// bits 8 and 9 produce a text for both states. A set bit above 22 yields its index, e.g.
        /// "23".
        /// </summary>
        public static string TranslateSt_contur(int point, bool value)
        {
            switch (point)
            {
                case 0:
                    if (!value)
                        return null;
                    return "процедура расчёта новых заданий";

                case 1:
                    if (!value)
                        return null;
                    return "определение Кv по расчёту";

                case 2:
                    if (!value)
                        return "дискретный вход замкнут";
                    return null;

                case 3:
                    if (!value)
                        return null;
                    return "ручное управление приводом";

                case 4:
                    if (!value)
                        return null;
                    return "точки подачи рассчитаны по базовому графику";

                case 5:
                    if (!value)
                        return null;
                    return "точки обратки рассчитаны по базовому графику";

                case 6:
                    if (!value)
                        return null;
                    return "перегрев обратки";

                case 7:
                    if (!value)
                        return null;
                    return "перезапуск расчетов";

                case 8:
                    if (!value)
                        return "Состояние реле разомкнуто";
                    return "Состояние реле замкнуто";

                case 9:
                    if (!value)
                        return "Состояние реле на предыдущем шаге разомкнуто";
                    return "Состояние реле на предыдущем шаге замкнуто";

                case 10:
                    if (!value)
                        return null;
                    return "Проход границы температуры отключения реле";

                case 11:
                    if (!value)
                        return null;
                    return "Неисправность датчика давления";

                case 12:
                    if (!value)
                        return null;
                    return "Неисправность датчика положения";

                case 13:
                    if (!value)
                        return null;
                    return "Текущее реле выбрано  для замыкания в посменном режиме";

                case 14:
                    if (!value)
                        return null;
                    return "Неисправность насоса по состоянию дискретного входа";

                case 15:
                    if (!value)
                        return null;
                    return "Старт тестирования дискретного входа";

                case 16:
                    if (!value)
                        return null;
                    return "Неисправность насоса по состоянию давления";

                case 17:
                    if (!value)
                        return null;
                    return "Старт замыкания реле";

                case 18:
                    if (!value)
                        return null;
                    return "Рестарт реле при смене параметров";

                case 19:
                    if (!value)
                        return null;
                    return "Старт размыкания реле";

                case 20:
                    if (!value)
                        return null;
                    return "Подготовка исходных данных при старте контура";

                case 21:
                    if (!value)
                        return null;
                    return "Подготовка данных при смене времени интервала регулирования контура";

                case 22:
                    if (!value)
                        return null;
                    return "Начальный старт ПИД регулирования в контуре";

                default:
                    if (!value)
                        return null;
                    return string.Format("{0}", point);
            }
        }
        /// <summary>
        /// Expands St_contur into per-bit flags with BConverter.Getbits and collects the non-empty
        /// texts in bit order. The list is empty when no bit yields text.
        /// </summary>
        public static List<string> TranslateSt_contur(this HCurrent Date)
        {
            List<string> texts = new List<string>();
            global::Termostat.Common.BConverter.Getbits(Date.St_contur, out var bits);
            for (int i = 0; i < bits.Length; i++)
            {
                string text = TranslateSt_contur(i, bits[i]);
                if (!string.IsNullOrEmpty(text))
                    texts.Add(text);
            }
            return texts;
        }
        /// <summary>
        /// Builds one current-reading view. _point 0 or 1 selects a contour and lays out sensors
        /// and setpoints as in the archive conversion. The default -1 gives the combined view: it
        /// indexes per-point data at point 0 and shows all five sensors. Because point is forced to
        /// 0, it also takes the point-0 setpoint branch below.
        /// </summary>
        public static HCurrent FromL(this CurrentL _from, VLVTranslator vLV, int _point = -1)
        {
            var to = new HCurrent();

            to.DT = new DateTime(_from.DT.Ticks);
            // DTstr uses a fixed day.month.year hours:minutes:seconds pattern.
            to.DTstr = to.DT.ToString("dd.MM.yyyy HH:mm:ss");
            // Conf is stored plus one, like Cfg in the archive rows.
            to.Cfg = _from.Conf + 1;
            int point = _point;
            if (point < 0)
                point = 0;
            to.Vi = _from.Vi[point];
            to.SR = _from.SR[point];
            to.Status = _from.Status;

            to.Step = _from.time_last_vlv[point];

            // open and close are read from bits 12 and 13 of the unmasked valve state; the mask
            // applied on the next lines keeps both bits too.
            to.open = _from.st_vlv[point].GetBit(12);
            to.close = _from.st_vlv[point].GetBit(13);
            to.St_vlv = _from.st_vlv[point];
            // Keeps bits 0-13, 15, 17, 20-21 and 24-29 before Nstarnslate turns the word into
            // items whose Text values form St_vlvLS.
            to.St_vlv &= 0b_0011_1111_0011_0010_1011_1111_1111_1111;
            to.St_vlvLS = vLV.
                Nstarnslate(to.St_vlv).
                Select(it => it.Text).
                ToList();

            to.St_contur = _from.st_contur[point];
            // The 16-bit literal keeps only the low 16 bits and also clears bit 9, so neither bit
            // 9 nor anything above bit 15 reaches the text list built below.
            to.St_contur &= 0b_1111_1101_1111_1111;

            to.type_rool = _from.type_rool[point];
            // Translatetype_rool is called for its effect on impactcondition; its return value is
            // not needed here.
            to.Translatetype_rool();
            // Must come after the mask on St_contur, so that the cleared bits are not translated.
            to.St_contur_LS_str = to.TranslateSt_contur();
            // Temperatures and setpoints start at -100, and entries this layout does not fill keep
            // that value. Visibility starts true for sensors and false for setpoints.
            to.T = new float[5];
            to.T.Full(-100f);
            to.Tp = new float[4];
            to.Tp.Full(-100f);
            to.T_p = new float[5];
            to.T_p.Full(-100f);
            to.isvisible = new bool[5];
            to.isvisible.Full(true);
            to.Tpvis = new bool[5];
            to.Tpvis.Full(false);

            // nst is sized from TypeSens, but only its first five entries are filled, so TypeSens
            // must hold at least five codes.
            string[] nst = new string[_from.TypeSens.Length];

            to.Names = new string[5];

            for (int j = 0; j < 5; j++)
            {
                nst[j] = _from.TypeSens[j].TypeSensToStr();
            }
            // The combined view (_point below zero) always shows all five sensors, whatever Cfg
            // is.
            if (_point < 0)
            {
                for (int i = 0; i < 5; i++)
                {
                    to.T[i] = _from.T[i];
                    to.Names[i] = string.Format("ДТ{0}= ", i + 1) + nst[i];
                }
            }
            else
            {
                // Sensor ownership per Cfg matches the archive row. Cfg 5 splits sensors 1-3 and
                // 4-5, Cfg 6 shares sensor 5, Cfg 7 interleaves, Cfg 8 shares sensor 3 and Cfg 9
                // shares sensor 5. For Cfg below 5 with point 1, no case matches, so the names
                // stay null and the temperatures stay -100.
                if (to.Cfg < 5 && point == 0)
                {
                    for (int i = 0; i < 5; i++)
                    {
                        to.T[i] = _from.T[i];
                        to.Names[i] = string.Format("ДТ{0}= ", i + 1) + nst[i];
                    }
                }
                else
                {
                    switch (to.Cfg)
                    {
                        case 5:
                            if (point == 0)
                            {
                                for (int j = 0; j < 3; j++)
                                {
                                    to.Names[j] = string.Format("ДТ{0}= ", j + 1) + nst[j];
                                    to.T[j] = _from.T[j];
                                }

                                for (int j = 3; j < 5; j++)
                                    to.isvisible[j] = false;
                            }
                            else
                            {
                                for (int j = 0; j < 3; j++)
                                    to.isvisible[j] = false;
                                for (int j = 3; j < 5; j++)
                                {
                                    to.T[j] = _from.T[j];

                                    to.Names[j] = string.Format("ДТ{0}= ", j + 1) + nst[j];
                                    to.isvisible[j] = true;
                                }
                            }
                            break;

                        case 6:
                            if (point == 0)
                            {
                                for (int j = 0; j < 3; j++)
                                {
                                    to.T[j] = _from.T[j];
                                    to.Names[j] = string.Format("ДТ{0}= ", j + 1) + nst[j];
                                    to.isvisible[j] = true;
                                }
                                to.Names[4] = string.Format("ДТ{0}= ", 5) + nst[4];
                                to.T[4] = _from.T[4];
                                to.isvisible[3] = false;
                                to.isvisible[4] = true;
                            }
                            else
                            {
                                for (int j = 0; j < 3; j++)
                                    to.isvisible[j] = false;
                                for (int j = 3; j < 5; j++)
                                {
                                    to.T[j] = _from.T[j];
                                    to.Names[j] = string.Format("ДТ{0}= ", j + 1) + nst[j];
                                    to.isvisible[j] = true;
                                }
                            }
                            break;

                        case 7:
                            if (point == 0)
                            {
                                to.Names[0] = string.Format("ДТ{0}= ", 1) + nst[0];
                                to.Names[2] = string.Format("ДТ{0}= ", 3) + nst[2];
                                to.Names[4] = string.Format("ДТ{0}= ", 5) + nst[4];
                                to.T[0] = _from.T[0];
                                to.T[2] = _from.T[2];
                                to.T[4] = _from.T[4];
                                to.isvisible[0] = true; to.isvisible[1] = false; to.isvisible[2] = true; to.isvisible[3] = false; to.isvisible[4] = true;
                            }
                            else
                            {
                                to.T[1] = _from.T[1];
                                to.T[3] = _from.T[3];
                                to.Names[1] = string.Format("ДТ{0}= ", 2) + nst[1];
                                to.Names[3] = string.Format("ДТ{0}= ", 4) + nst[3];
                                to.isvisible[0] = false; to.isvisible[1] = true; to.isvisible[2] = false; to.isvisible[3] = true; to.isvisible[4] = false;
                            }
                            break;

                        case 8:    //Cfg == 8
                            if (point == 0)
                            {
                                for (int j = 0; j < 3; j++)
                                {
                                    to.T[j] = _from.T[j];
                                    to.Names[j] = string.Format("ДТ{0}= ", j + 1) + nst[j];
                                }

                                for (int j = 3; j < 5; j++)
                                    to.isvisible[j] = false;
                            }
                            else
                            {
                                for (int j = 0; j < 2; j++)
                                    to.isvisible[j] = false;
                                for (int j = 2; j < 5; j++)
                                {
                                    to.T[j] = _from.T[j];
                                    to.Names[j] = string.Format("ДТ{0}= ", j + 1) + nst[j];
                                    to.isvisible[j] = true;
                                }
                            }

                            break;

                        case 9:
                            if (point == 0)
                            {
                                to.Names[0] = string.Format("ДТ{0}= ", 1) + nst[0];
                                to.Names[1] = string.Format("ДТ{0}= ", 2) + nst[1];
                                to.Names[4] = string.Format("ДТ{0}= ", 5) + nst[4];
                                to.T[0] = _from.T[0];
                                to.T[1] = _from.T[1];
                                to.T[4] = _from.T[4];
                                to.isvisible[0] = true; to.isvisible[1] = true; to.isvisible[2] = false; to.isvisible[3] = false; to.isvisible[4] = true;
                            }
                            else
                            {
                                to.Names[2] = string.Format("ДТ{0}= ", 3) + nst[2];
                                to.Names[3] = string.Format("ДТ{0}= ", 4) + nst[3];
                                to.Names[4] = string.Format("ДТ{0}= ", 5) + nst[4];
                                to.T[2] = _from.T[2];
                                to.T[3] = _from.T[3];
                                to.T[4] = _from.T[4];

                                to.isvisible[0] = false; to.isvisible[1] = false; to.isvisible[2] = true; to.isvisible[3] = true; to.isvisible[4] = true;
                            }
                            break;
                    }
                }
            }
            // Setpoints for point 0 come from T1p. numlist lists 1-based sensor numbers and is
            // looked up by Cfg - 1 and SR in App.numlistTp1. The lookup runs before the switch, so
            // an entry must exist even for Cfg 4 and 9, whose branches do not use it for
            // visibility.
            if (point == 0)
            {
                List<int> numlist = App.numlistTp1[to.Cfg - 1][to.SR];

                // Cfg 4 and Cfg 9 choose the displayed slot from SR and always take the value from
                // T1p[3]. Cfg 4 with SR 11 also shows T1p[1] in slot 3.
                switch (to.Cfg)
                {
                    case 4:
                        switch (to.SR)
                        {
                            case 9:
                                to.Tpvis[0] = true;
                                to.T_p[0] = _from.T1p[3];
                                break;
                            case 10:
                                to.Tpvis[1] = true;
                                to.T_p[1] = _from.T1p[3];
                                break;
                            case 11:
                                to.Tpvis[0] = true;
                                to.T_p[0] = _from.T1p[3];
                                to.Tpvis[3] = true;
                                to.T_p[3] = _from.T1p[1];
                                break;
                            default:
                                to.Tpvis[0] = true;
                                to.T_p[0] = _from.T1p[3];
                                break;
                        }
                        break;

                    case 9:
                        if (to.SR == 10)
                        {
                            to.Tpvis[1] = true;
                            to.T_p[1] = _from.T1p[3];
                        }
                        else
                        {
                            to.Tpvis[0] = true;
                            to.T_p[0] = _from.T1p[3];
                        }
                        break;
                    // For other Cfg values, a sensor number of 3 or more is shown one slot above
                    // its own index, while the value still comes from T1p[number - 1]. Example:
                    // numlist {1, 3} shows T1p[0] in slot 0 and T1p[2] in slot 3.
                    default:
                        foreach (var it in numlist)
                        {
                            if (it >= 3)
                            {
                                to.Tpvis[it] = true;
                                to.T_p[it] = _from.T1p[it - 1];
                            }
                            else
                            {
                                to.Tpvis[it - 1] = true;
                                to.T_p[it - 1] = _from.T1p[it - 1];
                            }
                        }
                        break;
                }
                // Tp has four entries indexed by sensor number minus one, so every number in
                // numlist must be between 1 and 4.
                foreach (var it in numlist)
                {
                    to.Tp[it - 1] = _from.T1p[it - 1];
                }
            }
            else if (point == 1)
            {
                // Setpoints for point 1 come from T2p, with the sensor list looked up in
                // App.numlistTp2 the same way as for point 0.
                List<int> numw = App.numlistTp2[to.Cfg - 1][to.SR];

                // Cfg 5, 6, 7 and 9 choose the displayed slot from SR and take the value from
                // T2p[3]. Cfg 8 shows T2p[0] and T2p[1] in slots 3 and 4.
                switch (to.Cfg)
                {
                    case 5:
                    case 6:
                        if (to.SR == 10)
                        {
                            to.Tpvis[4] = true;
                            to.T_p[4] = _from.T2p[3];
                        }
                        else
                        {
                            to.Tpvis[3] = true;
                            to.T_p[3] = _from.T2p[3];
                        }
                        break;

                    case 7:
                        if (to.SR == 10)
                        {
                            to.Tpvis[1] = true;
                            to.T_p[1] = _from.T2p[3];
                        }
                        else
                        {
                            to.Tpvis[3] = true;
                            to.T_p[3] = _from.T2p[3];
                        }
                        break;

                    case 8:
                        to.Tpvis[3] = true;
                        to.Tpvis[4] = true;
                        to.T_p[3] = _from.T2p[0];
                        to.T_p[4] = _from.T2p[1];
                        break;

                    case 9:
                        if (to.SR == 10)
                        {
                            to.Tpvis[3] = true;
                            to.T_p[3] = _from.T2p[3];
                        }
                        else
                        {
                            to.Tpvis[2] = true;
                            to.T_p[2] = _from.T2p[3];
                        }
                        break;

                    // For other Cfg values, only the visibility flags are set here, and those T_p
                    // slots keep their starting value of -100.
                    default:
                        foreach (var it in numw)
                        {
                            to.Tpvis[it - 1] = true;
                        }

                        break;
                }
                // As for point 0, the numbers in numw must be 1-4, because Tp has four entries.
                foreach (var it in numw)
                {
                    to.Tp[it - 1] = _from.T2p[it - 1];
                }
            }

            // Kv and ns_mask are read at point, which is 0 for the combined view.
            to.Kv = _from.Kv[point];
            to.Ns = _from.ns_mask[point] & 0xFFFFFFFF;
            to.NS = ArrayConverter.NSTranslateCur(to.Ns);
            // NSd_1 comes from the record-wide mask_ns_out and NSd from the per-point ns_sys.
            // BConverter.ByteToBoolArray expands each into 16 flags.
            to.NSd_1 = BConverter.ByteToBoolArray(_from.mask_ns_out, 16);
            to.NSd = BConverter.ByteToBoolArray(_from.ns_sys[point], 16);
            return to;
        }
        /// <summary>
        /// Builds a relay row of the current reading for _point (0 or 1). _point must be a valid
        /// index into P, Vi, st_contur and cnt_rele_sec.
        /// </summary>
        public static HCurrentRelay RelayFromL(this CurrentL _from, int _point)
        {
            HCurrentRelay to = new HCurrentRelay
            {
                DT = new DateTime(_from.DT.Ticks)
            };
            to.P = _from.P[_point];
            // CreateP formats the pressure passed to it, with 0 as the second argument.
            to.P_Str = to.CreateP(to.P, 0);
            to.Vi = _from.Vi[_point];

            // Same 16-bit mask as in FromL; bits 2 and 8, which are read next, are not affected by
            // it.
            uint st = _from.st_contur[_point] & 0b_1111_1101_1111_1111;
            to.DIoffon = st.GetBit(2);
            to.releoffon = st.GetBit(8);

            to.cnt_Rele_sec = _from.cnt_rele_sec[_point];
            to.cnt_Rele_sec_f_str = ((float)to.cnt_Rele_sec / 3600.0f).ToString("F1");
            return to;
        }
        /// <summary>
        /// Adds one current reading to a running history and returns the history. When value is
        /// null, it first creates the history with five empty collections. Each call runs three
        /// HCurrent conversions (combined with -1, point 0 and point 1) and builds two relay rows.
        /// </summary>
        public static QHCurrent FromL(this CurrentL _from, QHCurrent value, VLVTranslator vLV)
        {
            if (value == null)
            {
                value = new QHCurrent();
                value.hArchive0 = new ObservableCollection<HCurrent>();
                value.hArchive1 = new ObservableCollection<HCurrent>();
                value.hArchive2 = new ObservableCollection<HCurrent>();
                value.hArchiveR1 = new ObservableCollection<HCurrentRelay>();
                value.hArchiveR2 = new ObservableCollection<HCurrentRelay>();
            }

            var current0 = _from.FromL(vLV);
            var current1 = _from.FromL(vLV, 0);
            var current2 = _from.FromL(vLV, 1);
            // The combined history grows at the end, while the per-point and relay histories
            // insert at index 0. Those lists therefore keep the newest reading first, and the
            // combined list keeps it last.
            value.hArchive0.Add(current0);
            value.hArchive1.Insert(0, current1);
            value.hArchive2.Insert(0, current2);
            value.hArchiveR1.Insert(0, _from.RelayFromL(0));
            value.hArchiveR2.Insert(0, _from.RelayFromL(1));
            return value;
        }
        /// <summary>
        /// Rebuilds the archive view from a list of records. Unlike the current-reading history,
        /// the five collections are replaced on every call, so earlier rows are dropped even when
        /// value is reused.
        /// </summary>
        public static QHArchive FromL(this List<HArchiveL> _from, QHArchive value)
        {
            if (value == null)
            {
                value = new QHArchive();
            }
            value.hArchive0 = new ObservableCollection<HArchive>();
            value.hArchive1 = new ObservableCollection<HArchive>();
            value.hArchive2 = new ObservableCollection<HArchive>();
            value.hArchiveR1 = new ObservableCollection<HArchiveRelay>();
            value.hArchiveR2 = new ObservableCollection<HArchiveRelay>();
            for (int i = 0; i < _from.Count; i++)
            {
                // For single-contour records (Cfg below 5), the same HArchive instance goes into
                // both hArchive0 and hArchive1, and nothing goes into hArchive2. A change to that
                // row object therefore shows in both lists.
                if (_from[i].Cfg + 1 < 5)
                {
                    var h = _from[i].FromL(0, i);
                    value.hArchive0.Add(h);
                    value.hArchive1.Add(h);
                }
                else
                {
                    // Two-contour records get the combined From_2L row in hArchive0 and one row
                    // per point in hArchive1 and hArchive2.
                    value.hArchive0.Add(_from[i].From_2L(i));
                    value.hArchive1.Add(_from[i].FromL(0, i));
                    value.hArchive2.Add(_from[i].FromL(1, i));
                }
                // Relay rows are added for both points of every record, whatever Cfg is.
                value.hArchiveR1.Add(_from[i].ARelayFromL(0, i));
                value.hArchiveR2.Add(_from[i].ARelayFromL(1, i));
            }
            return value;
        }
        /// <summary>
        /// Maps a sensor type code to its short label. Codes 10-14 and codes above 18 give an empty
        /// string rather than a number.
        /// </summary>
        public static string TypeSensToStr(this byte value)
        {
            switch (value)
            {
                case 0:
                    return "нет";

                case 1:
                    return "Т1";
                case 2:
                    return "Т21";
                case 3:
                    return "Тнв";
                case 4:
                    return "Тпм";
                case 5:
                    return "K1Т3";
                case 6:
                    return "K1Т4";
                case 7:
                    return "K1Т11";
                case 8:
                    return "K1Т2";
                case 9:
                    return "Тинф";
                case 15:
                    return "K2Т3";
                case 16:
                    return "K2Т4";
                case 17:
                    return "K2Т11";
                case 18:
                    return "K2Т2";

                default:
                    return "";
            }
        }
        /// <summary>
        /// Same table as TypeSensToStr but for an int code; a change to one table needs the same
        /// change in the other.
        /// </summary>
        public static string TypeSensToStrK(this int value)
        {
            switch (value)
            {
                case 0:
                    return "нет";

                case 1:
                    return "Т1";
                case 2:
                    return "Т21";
                case 3:
                    return "Тнв";
                case 4:
                    return "Тпм";
                case 5:
                    return "K1Т3";
                case 6:
                    return "K1Т4";
                case 7:
                    return "K1Т11";
                case 8:
                    return "K1Т2";
                case 9:
                    return "Тинф";
                case 15:
                    return "K2Т3";
                case 16:
                    return "K2Т4";
                case 17:
                    return "K2Т11";
                case 18:
                    return "K2Т2";

                default:
                    return "";
            }
        }
        /// <summary>
        /// Loads a profile's relay settings into an existing RelayModel through SetValue_n and the
        /// Setdins/SetAis helpers; value must not be null.
        /// </summary>
        public static Termostat6.Model.RelayModel FromL(this ProfileL _from, Termostat6.Model.RelayModel value, int Rnum)
        {
            value.type_Relay.SetValue_n((int)_from.type_rele);
            value.Setdins((int)_from.inp_rele);
            value.SetAis((int)_from.inpP_rele);
            value.Trelay.SetValue_n((int)_from.Т_rele);
            value.Toff.SetValue_n(_from.Tnv_off);
            value.Ppor.SetValue_n(_from.Ppor);
            value.Pmax.SetValue_n(_from.Pmax);
            value.type_reset.SetValue_n((int)_from.type_reset);
            return value;
        }
        /// <summary>
        /// Counterpart of the relay FromL that writes through Value setters and the _1 helper
        /// variants. Here the analog input is set after the other fields rather than right after
        /// the digital input.
        /// </summary>
        public static Termostat6.Model.RelayModel SetnewFromL(this ProfileL _from, Termostat6.Model.RelayModel value, int Rnum)
        {
            value.type_Relay.Value = (int)_from.type_rele;
            value.Setdins_1((int)_from.inp_rele);
            value.Trelay.Value = (int)_from.Т_rele;
            value.Toff.Value = _from.Tnv_off;
            value.Ppor.Value = _from.Ppor;
            value.Pmax.Value = _from.Pmax;
            value.SetAis_1((int)_from.inpP_rele);
            value.type_reset.Value = (int)_from.type_reset;
            return value;
        }
        /// <summary>
        /// Loads economy mode 1 (temperature, heating flag, day type, start and stop), then clears
        /// HasChanged and HasError so the freshly read state counts as unchanged.
        /// </summary>
        public static FirstEconomyMode FromL(this ProfileL _from, FirstEconomyMode value)
        {
            value.Teko.SetValue_n(_from.Teco1);
            value.Heating.SetValue_n((int)_from.Pr1);
            value.SetDays((int)_from.type_Eco1);
            value.SetStart(_from.start_Eco1);
            value.SetStop(_from.stop_Eco1);
            value.HasChanged = false;
            value.HasError = false;
            return value;
        }
        /// <summary>
        /// Assigns the same mode 1 fields through Value setters and the Start/Stop properties.
        /// HasChanged and HasError are left as the setters leave them.
        /// </summary>
        public static FirstEconomyMode SetnewFromL(this ProfileL _from, FirstEconomyMode value)
        {
            value.Teko.Value = _from.Teco1;
            value.Heating.Value = (int)_from.Pr1;
            value.type_Eco.Value = (int)_from.type_Eco1;
            value.Start = _from.start_Eco1;
            value.Stop = _from.stop_Eco1;
            return value;
        }
        /// <summary>
        /// Mode 2 has no start or stop times, so only temperature, heating and day type are loaded
        /// before the flags are cleared.
        /// </summary>
        public static SecondEconomyMode FromL(this ProfileL _from, SecondEconomyMode value)
        {
            value.Teko.SetValue_n(_from.Teco2);
            value.Heating.SetValue_n((int)_from.Pr2);
            value.SetDays((int)_from.type_Eco2);
            value.HasChanged = false;
            value.HasError = false;
            return value;
        }
        public static SecondEconomyMode SetnewFromL(this ProfileL _from, SecondEconomyMode value)
        {
            value.Teko.Value = _from.Teco2;
            value.Heating.Value = (int)_from.Pr2;
            value.type_Eco.Value = (int)_from.type_Eco2;
            return value;
        }
        /// <summary>
        /// Loads the four ranges of economy mode 3 and clears each range's flags. It then marks a
        /// range as having a value only when both its start and stop are non-zero; e.g. start 0
        /// with stop 360 counts as empty.
        /// </summary>
        public static ThirdEconomyMode FromL(this ProfileL _from, ThirdEconomyMode value)
        {
            for (int i = 0; i < 4; i++)
            {
                value.Ranges[i].TBegin = _from.start_Eco3[i];
                value.Ranges[i].TEnd = _from.stop_Eco3[i];
                value.Ranges[i].Teco.SetValue_n(_from.Teco3[i]);
                value.Ranges[i].H.SetValue_n((int)_from.Pr3[i]);
                value.Ranges[i].HasChanged = false;
                value.Ranges[i].HasError = false;
            }
            for (int i = 0; i < 4; i++)
            {
                // Selected is pointed at each range before that range's flag is set, so after the
                // loop Selected is the fourth range.
                value.Selected = value.Ranges[i];
                if (_from.start_Eco3[i] != 0 && _from.stop_Eco3[i] != 0)
                {
                    value.Ranges[i].SetItHasValue_and_event_n(true);
                }
                else
                {
                    value.Ranges[i].SetItHasValue_and_event_n(false);
                }
            }

            value.HasChanged = false;
            value.HasError = false;
            return value;
        }
        /// <summary>
        /// Same as the mode 3 FromL, but through Value setters and without clearing any HasChanged
        /// or HasError flags.
        /// </summary>
        public static ThirdEconomyMode SetnewFromL(this ProfileL _from, ThirdEconomyMode value)
        {
            for (int i = 0; i < 4; i++)
            {
                value.Ranges[i].TBegin = _from.start_Eco3[i];
                value.Ranges[i].TEnd = _from.stop_Eco3[i];
                value.Ranges[i].Teco.Value = _from.Teco3[i];
                value.Ranges[i].H.Value = (int)_from.Pr3[i];
            }
            for (int i = 0; i < 4; i++)
            {
                value.Selected = value.Ranges[i];
                if (_from.start_Eco3[i] != 0 && _from.stop_Eco3[i] != 0)
                {
                    value.Ranges[i].SetItHasValue_and_event_n(true);
                }
                else
                {
                    value.Ranges[i].SetItHasValue_and_event_n(false);
                }
            }

            return value;
        }
        /// <summary>
        /// Mode 4 sets type_Eco directly through SetValue_n, whereas modes 1 and 2 go through
        /// SetDays.
        /// </summary>
        public static FourthEconomyMode FromL(this ProfileL _from, FourthEconomyMode value)
        {
            value.Teko.SetValue_n(_from.Teco4);
            value.Heating.SetValue_n((int)_from.Pr4);
            value.type_Eco.SetValue_n((int)_from.type_Eco4);
            value.SetStart(_from.start_Eco4);
            value.SetStop(_from.stop_Eco4);
            value.HasChanged = false;
            value.HasError = false;
            return value;
        }
        public static FourthEconomyMode SetnewFromL(this ProfileL _from, FourthEconomyMode value)
        {
            value.Teko.Value = _from.Teco4;
            value.Heating.Value = (int)_from.Pr4;
            value.type_Eco.Value = (int)_from.type_Eco4;
            value.Start = _from.start_Eco4;
            value.Stop = _from.stop_Eco4;

            return value;
        }
        /// <summary>
        /// Loads all economy modes into value. Mode 4 is loaded only when _num is 1, so for other
        /// contours Emodes4 keeps its previous content.
        /// </summary>
        public static EcoModel FromL(this ProfileL _from, EcoModel value, int _num)
        {
            value.Emodes1 = _from.FromL(value.Emodes1);
            value.Emodes2 = _from.FromL(value.Emodes2);
            value.Emodes3 = _from.FromL(value.Emodes3);
            if (_num == 1)
                value.Emodes4 = _from.FromL(value.Emodes4);
            return value;
        }
        /// <summary>
        /// Unlike FromL, this assigns all four modes whatever the contour number is.
        /// </summary>
        public static EcoModel SetnewFromL(this ProfileL _from, EcoModel value)
        {
            value.Emodes1 = _from.SetnewFromL(value.Emodes1);
            value.Emodes2 = _from.SetnewFromL(value.Emodes2);
            value.Emodes3 = _from.SetnewFromL(value.Emodes3);
            value.Emodes4 = _from.SetnewFromL(value.Emodes4);
            return value;
        }
        /// <summary>
        /// Loads corrector settings. SelectShema is set from SR, the same field the valve model
        /// uses.
        /// </summary>
        public static CorrectorModel FromL(this ProfileL _from, CorrectorModel value)
        {
            value.Cr.SetValue_n(_from.Vl_p);
            value.Ch.SetValue_n(_from.Vl_o);
            value.PIDcdif.SetValue_n(_from.Kdif);
            value.PIDcint.SetValue_n(_from.Kint);
            value.SelectShema.SetValue_n((int)_from.SR);
            value.dTp.SetValue_n(_from.dT_culc);
            value.TC.SetValue_n(_from.Tzad);
            return value;
        }
        public static CorrectorModel SetnewFromL(this ProfileL _from, CorrectorModel value)
        {
            value.Cr.Value = _from.Vl_p;
            value.Ch.Value = _from.Vl_o;
            value.PIDcdif.Value = _from.Kdif;
            value.PIDcint.Value = _from.Kint;
            // SelectShema still goes through SetValue_n here, unlike the other fields in this
            // method.
            value.SelectShema.SetValue_n((int)_from.SR);
            value.dTp.Value = _from.dT_culc;
            value.TC.Value = _from.Tzad;
            return value;
        }
        /// <summary>
        /// Loads valve settings. The four flag fields become true for any non-zero stored value and
        /// false for zero.
        /// </summary>
        public static VelveModel FromL(this ProfileL _from, VelveModel value)
        {
            value.SelectShema.SetValue_n((int)_from.SR);
            value.KV_Stop.SetValue_n(_from.type_ctrl != 0);
            value.type_Kv.SetValue_n(_from.type_Kv != 0);
            value.type_Siz.SetValue_n(_from.type_Siz != 0);
            value.Kv_Siz.SetValue_n(_from.Kv_Siz != 0);
            value.time_Calib.SetValue_n((int)_from.time_Calib);
            value.Tmax_hod.SetValue_n((int)_from.Tmax_hod);
            value.time_regul.SetValue_n((int)_from.time_regul);
            value.time_long.SetValue_n((int)_from.time_long);
            value.time_short.SetValue_n((int)_from.time_short);
            value.Tnch.SetValue_n(_from.Tnch);
            value.Trr.SetValue_n(_from.Trr);
            value.KvMax.SetValue_n(_from.KvMax);
            value.KvMin.SetValue_n(_from.KvMin);
            value.KvAv.SetValue_n(_from.KvAv);
            value.Vel.SetValue_n((int)_from.adr_DRV);
            return value;
        }
        public static VelveModel SetnewFromL(this ProfileL _from, VelveModel value)
        {
            value.SelectShema.SetValue_n((int)_from.SR);
            value.KV_Stop.Value = _from.type_ctrl != 0;
            value.type_Kv.Value = _from.type_Kv != 0;
            value.type_Siz.Value = _from.type_Siz != 0;
            value.Kv_Siz.Value = _from.Kv_Siz != 0;
            value.time_Calib.Value = (int)_from.time_Calib;
            value.Tmax_hod.Value = (int)_from.Tmax_hod;
            value.time_regul.Value = (int)_from.time_regul;
            value.time_long.Value = (int)_from.time_long;
            value.time_short.Value = (int)_from.time_short;
            value.Tnch.Value = _from.Tnch;
            value.Trr.Value = _from.Trr;
            value.KvMax.Value = _from.KvMax;
            value.KvMin.Value = _from.KvMin;
            value.KvAv.Value = _from.KvAv;
            value.Vel.Value = (int)_from.adr_DRV;
            return value;
        }
        /// <summary>
        /// Loads the heating graph, and the order matters. Basis values come first, and
        /// RecreatePointTemperature rebuilds the points from them. Then the eight point
        /// temperatures are set, and recalc_n and setMIN_MAX run before the supply and return
        /// values are set; ranges are set again afterwards. Point0_0 and Point0_7 take Tnmin and
        /// Tpb, and the six inner points take Tnar.
        /// </summary>
        public static GrapModel FromL(this ProfileL _from, GrapModel value)
        {
            value.Basis.Tmin.SetValue_n(_from.Tnmin);
            value.Basis.T11.SetValue_n(_from.Tpmax);
            value.Basis.T21.SetValue_n(_from.Tomax);
            value.Basis.Tn.SetValue_n(_from.Tpb);
            value.Basis.Unchanged();
            value.RecreatePointTemperature();
            value.Basis.HasChanged = false;
            value.Basis.HasError = false;
            // Point temperatures are truncated toward zero by the int cast, e.g. -25.6 becomes
            // -25.
            value.Point0_0.Tempertature.SetValue_n((int)_from.Tnmin);
            value.Point0_1.Tempertature.SetValue_n((int)_from.Tnar[0]);
            value.Point0_2.Tempertature.SetValue_n((int)_from.Tnar[1]);
            value.Point0_3.Tempertature.SetValue_n((int)_from.Tnar[2]);
            value.Point0_4.Tempertature.SetValue_n((int)_from.Tnar[3]);
            value.Point0_5.Tempertature.SetValue_n((int)_from.Tnar[4]);
            value.Point0_6.Tempertature.SetValue_n((int)_from.Tnar[5]);
            value.Point0_7.Tempertature.SetValue_n((int)_from.Tpb);
            value.recalc_n();
            value.setMIN_MAX();

            // Only points 1-6 carry supply (Tpod) and return (Tobr) values, so Tpod and Tobr need
            // at least six entries.
            value.Point0_1.Point11.SetValue_n(_from.Tpod[0]);
            value.Point0_1.Point21.SetValue_n(_from.Tobr[0]);
            value.Point0_2.Point11.SetValue_n(_from.Tpod[1]);
            value.Point0_2.Point21.SetValue_n(_from.Tobr[1]);
            value.Point0_3.Point11.SetValue_n(_from.Tpod[2]);
            value.Point0_3.Point21.SetValue_n(_from.Tobr[2]);
            value.Point0_4.Point11.SetValue_n(_from.Tpod[3]);
            value.Point0_4.Point21.SetValue_n(_from.Tobr[3]);
            value.Point0_5.Point11.SetValue_n(_from.Tpod[4]);
            value.Point0_5.Point21.SetValue_n(_from.Tobr[4]);
            value.Point0_6.Point11.SetValue_n(_from.Tpod[5]);
            value.Point0_6.Point21.SetValue_n(_from.Tobr[5]);

            value.setMIN_MAX();
            value.setMIN_MAXPoint();
            value.HasChanged = false;
            value.HasError = false;
            // ValueUpdate and Addpoints run as the last steps, after the flags are cleared and all
            // points are set.
            value.ValueUpdate();
            value.Addpoints();
            return value;
        }
        /// <summary>
        /// Same sequence as the graph FromL, but through Value setters and without
        /// RecreatePointTemperature, Unchanged or clearing the flags.
        /// </summary>
        public static GrapModel SetnewFromL(this ProfileL _from, GrapModel value)
        {
            value.Basis.Tmin.Value = _from.Tnmin;
            value.Basis.T11.Value = _from.Tpmax;
            value.Basis.T21.Value = _from.Tomax;
            value.Basis.Tn.Value = _from.Tpb;
            value.Point0_0.Tempertature.Value = (int)_from.Tnmin;
            value.Point0_1.Tempertature.Value = (int)_from.Tnar[0];
            value.Point0_2.Tempertature.Value = (int)_from.Tnar[1];
            value.Point0_3.Tempertature.Value = (int)_from.Tnar[2];
            value.Point0_4.Tempertature.Value = (int)_from.Tnar[3];
            value.Point0_5.Tempertature.Value = (int)_from.Tnar[4];
            value.Point0_6.Tempertature.Value = (int)_from.Tnar[5];
            value.Point0_7.Tempertature.Value = (int)_from.Tpb;
            value.recalc_n();
            value.setMIN_MAX();

            value.Point0_1.Point11.Value = _from.Tpod[0];
            value.Point0_1.Point21.Value = _from.Tobr[0];
            value.Point0_2.Point11.Value = _from.Tpod[1];
            value.Point0_2.Point21.Value = _from.Tobr[1];
            value.Point0_3.Point11.Value = _from.Tpod[2];
            value.Point0_3.Point21.Value = _from.Tobr[2];
            value.Point0_4.Point11.Value = _from.Tpod[3];
            value.Point0_4.Point21.Value = _from.Tobr[3];
            value.Point0_5.Point11.Value = _from.Tpod[4];
            value.Point0_5.Point21.Value = _from.Tobr[4];
            value.Point0_6.Point11.Value = _from.Tpod[5];
            value.Point0_6.Point21.Value = _from.Tobr[5];

            value.setMIN_MAX();
            value.setMIN_MAXPoint();
            value.ValueUpdate();
            value.Addpoints();
            return value;
        }
        /// <summary>
        /// Loads one contour from a profile, creating the model for num when value is null. When
        /// the profile is null, the model is returned unchanged (possibly newly created).
        /// </summary>
        public static Termostat6.Model.СontourModel FromL(this Termostat6.Model.СontourModel value, ProfileL _from, int num)
        {
            if (value == null)
            {
                value = new Termostat6.Model.СontourModel(num);
            }
            if (_from == null)
                return value;
            value.velveModel =  _from.FromL(value.velveModel);
            value.grap =  _from.FromL(value.grap);
            value.corrector = _from.FromL(value.corrector);
            value.ecoModel = _from.FromL(value.ecoModel, num);

            // The relay result is not assigned back; the call writes into value.relay in place, so
            // value.relay must already exist.
            _from.FromL(value.relay, num);
            return value;
        }
        /// <summary>
        /// Same as the contour FromL but through the SetnewFromL overloads; here the relay result
        /// is assigned back to value.relay.
        /// </summary>
        public static Termostat6.Model.СontourModel SetnewFromL(this Termostat6.Model.СontourModel value, ProfileL _from, int num)
        {
            if (value == null)
            {
                value = new Termostat6.Model.СontourModel(num);
            }
            if (_from == null)
                return value;
            value.velveModel = _from.SetnewFromL(value.velveModel);
            value.grap = _from.SetnewFromL(value.grap);
            value.corrector = _from.SetnewFromL(value.corrector);
            value.ecoModel = _from.SetnewFromL(value.ecoModel);

            value.relay = _from.SetnewFromL(value.relay, num);
            return value;
        }
        /// <summary>
        /// Loads the digital input's logic (valid 0-1) and function (valid 0-2). An out-of-range
        /// value is replaced by 0, kept through SetPrevValue1 and marked changed. Example:
        /// inp_logic 3 sets din to 0, with previous value 3 and HasChanged true.
        /// </summary>
        public static Termostat6.Unit.DI FromL(this Termostat6.Unit.DI value, ProfileL _from)
        {
            if (value == null) return value;
            if (_from == null)
                return value;
            if (_from.inp_logic > 1 || (int)_from.inp_logic < 0)
            {
                value.Setdins(0);
                value.din.SetPrevValue1((int)_from.inp_logic);
                value.din.HasChanged = true;
            }
            else
                value.Setdins((int)_from.inp_logic);
            if (_from.fun_inp > 2 || (int)_from.fun_inp < 0)
            {
                value.Setfuns(0);
                value.fun.SetPrevValue1((int)_from.fun_inp);
                value.fun.HasChanged = true;
            }
            else
                value.Setfuns((int)_from.fun_inp);

            return value;
        }
        /// <summary>
        /// Same range checks as the DI FromL, but an out-of-range value is only replaced by 0 and
        /// flagged; the raw value is not kept.
        /// </summary>
        public static Termostat6.Unit.DI SetnewFromL(this Termostat6.Unit.DI value, ProfileL _from)
        {
            if (value == null) return value;
            if (_from == null)
                return value;
            if (_from.inp_logic > 1 || (int)_from.inp_logic < 0)
            {
                value.Setnewdins(0);
                value.din.HasChanged = true;
            }
            else
                value.Setnewdins((int)_from.inp_logic);
            if (_from.fun_inp > 2 || (int)_from.fun_inp < 0)
            {
                value.Setnewfuns(0);
                value.fun.HasChanged = true;
            }
            else
                value.Setnewfuns((int)_from.fun_inp);

            return value;
        }
        /// <summary>
        /// Loads general settings into value, creating it when null; a null source returns value
        /// untouched.
        /// </summary>
        public static GeneralModel FromL(this GeneralModel value, SettingsL _from)
        {
            if (value == null)
            {
                value = new GeneralModel();
            }

            if (_from == null)
                return value;
            value.SN = _from.sn;
            // head is always 188 bytes, and CopyTo throws if the source header is longer.
            value.head = new byte[188];
            _from.head.CopyTo(value.head, 0);
            value.Address.SetValue_n((int)_from.Adress);
            value.BaudRate.SetValue_n((int)_from.speed);
            value.mask_ns(_from.mask_ns_out);

            value.TimeBreake.SetValue_n(_from.time_shift != 0);
            value.type_cfgc.SetValue_n((int)_from.type_cfgc);

            // Tperekl is in hours and is converted to whole seconds by truncation, e.g. 1.5 h
            // gives 5400 s and 0.2501 h gives 900 s.
            int seconds = (int)(_from.Tperekl * 3600);
            HourMinuteModel period = new HourMinuteModel(seconds);

            float periodHours = (float)period.TotalSeconds / 3600.0f;
            // If the HourMinuteModel total, converted back to hours, exceeds the stored hours by
            // more than 0.01, its seconds are used. The field is then marked changed, with the raw
            // seconds as its previous value. Otherwise the truncated seconds are kept. Only an
            // upward difference triggers this.
            if (periodHours - _from.Tperekl > 0.01f)
            {
                value.Time_Pump.SetValue_n(period.TotalSeconds);
            }
            else
            {
                value.Time_Pump.SetValue_n(seconds);
            }
            if (periodHours - _from.Tperekl > 0.01f)
            {
                value.Time_Pump.HasChanged = true;
                value.Time_Pump.SetPrevValue1((int)(_from.Tperekl * 3600f));
            }

            // A type_TC above 5 is replaced by 0, with the raw value kept through SetPrevValue1
            // and the field marked changed.
            if (_from.type_TC > 5 || (int)_from.type_TC < 0)
            {

                value.type_TC.SetValue_n(0);
                value.type_TC.SetPrevValue1((int)_from.type_TC);
                value.type_TC.HasChanged = true;
            }
            else
                value.type_TC.SetValue_n((int)_from.type_TC);

            // The sensor limits below are written into the preset selected here, so SetSelectedPr
            // must run before the loop.
            value.SetSelectedPr((int)_from.type_cfgc);
            value.SelectedId.SetValue_n((int)_from.type_cfgc);
            for (int i = 0; i < 5; i++)
            {
                value.SelectedPr.Iks[i].IsEnabled.SetValue_n(_from.sensT[i] != 0);
                value.SelectedPr.Iks[i].Max.SetValue_n(_from.Tmax[i]);
                value.SelectedPr.Iks[i].Min.SetValue_n(_from.Tmin[i]);
            }

            value.dTnv.SetValue_n(_from.dTnv);
            value.dTpm.SetValue_n(_from.dTpm);
            // nAccess is loaded only here; SetnewFromL leaves it as it was.
            value.nAccess = _from.nAccess != 0;
            return value;
        }
        /// <summary>
        /// Counterpart of the general FromL through Value setters. Time_Pump takes the
        /// HourMinuteModel seconds without the 0.01-hour check, and type_TC is assigned without the
        /// range check.
        /// </summary>
        public static GeneralModel SetnewFromL(this GeneralModel value, SettingsL _from)
        {
            if (value == null)
            {
                value = new GeneralModel();
            }

            if (_from == null)
                return value;
            value.SN = _from.sn;
            value.head = new byte[188];
            _from.head.CopyTo(value.head, 0);
            value.Address.Value = (int)_from.Adress;
            value.BaudRate.Value = (int)_from.speed;
            value.mask_ns_new(_from.mask_ns_out);

            value.TimeBreake.Value = _from.time_shift != 0;
            value.type_cfgc.Value = (int)_from.type_cfgc;

            int seconds = (int)(_from.Tperekl * 3600);
            HourMinuteModel period = new HourMinuteModel(seconds);

            value.Time_Pump.Value = period.TotalSeconds;
            value.type_TC.Value = (int)_from.type_TC;

            value.SetSelectedPr((int)_from.type_cfgc);
            value.SelectedId.Value = (int)_from.type_cfgc;

            for (int i = 0; i < 5; i++)
            {
                value.SelectedPr.Iks[i].IsEnabled.Value = _from.sensT[i] != 0;
                value.SelectedPr.Iks[i].Max.Value = _from.Tmax[i];
                value.SelectedPr.Iks[i].Min.Value = _from.Tmin[i];
            }

            value.dTnv.Value = _from.dTnv;
            value.dTpm.Value = _from.dTpm;
            return value;
        }
        /// <summary>
        /// Builds a settings record from the model; a null model gives an empty SettingsL. The
        /// serial number defaults to "1" when SN is null, and value.head must hold no more than 188
        /// bytes.
        /// </summary>
        public static SettingsL ToL(this GeneralModel value)
        {
            SettingsL _from = new SettingsL();
            if (value == null)
                return _from;
            _from.head = new byte[188];
            value.head.CopyTo(_from.head, 0);
            _from.sn = value.SN != null ? value.SN : "1";
            _from.Adress = (uint)value.Address.Value;
            _from.speed = (uint)value.BaudRate.Value;
            _from.mask_ns_out = value.mask_ns_out1i;
            _from.time_shift = value.TimeBreake.Value != false ? 1u : 0u;
            // type_cfgc is taken from the selected preset's Num, not from the type_cfgc field.
            _from.type_cfgc = (uint)value.SelectedPr.Num;
            _from.type_TC = (uint)value.type_TC.Value;
            _from.sensT = new uint[5];
            _from.Tmax = new float[5];
            _from.Tmin = new float[5];
            for (int i = 0; i < 5; i++)
            {
                _from.sensT[i] = value.SelectedPr.Iks[i].IsEnabled.Value != false ? 1u : 0u;
                _from.Tmax[i] = value.SelectedPr.Iks[i].Max.Value;
                _from.Tmin[i] = value.SelectedPr.Iks[i].Min.Value;
            }
            _from.dTnv = value.dTnv.Value;
            _from.dTpm = value.dTpm.Value;
            // Pump time goes back from seconds to hours, e.g. 5400 s gives 1.5.
            _from.Tperekl = (float)value.Time_Pump.Value / 3600f;
            _from.nAccess = value.nAccess != false ? 1u : 0u;
            return _from;
        }
        /// <summary>
        /// Converts each contour together with the DI at the same index, so ds must be at least as
        /// long as value.
        /// </summary>
        public static ProfileL[] ToL(this Termostat6.Model.СontourModel[] value, Termostat6.Unit.DI[] ds)
        {
            ProfileL[] prs = new ProfileL[value.Length];
            for (int i = 0; i < value.Length; i++)
            {
                prs[i] = value[i].ToL(ds[i]);
            }
            return prs;
        }
        /// <summary>
        /// Builds one profile record from a contour and its digital input; a null contour gives an
        /// empty ProfileL. The 4-20 type is read from App.GMModel: type_4_20 for DI number 1,
        /// type_4_20_2 otherwise.
        /// </summary>
        public static ProfileL ToL(this Termostat6.Model.СontourModel value, Termostat6.Unit.DI di)
        {
            ProfileL to = new ProfileL();
            if (value == null)
                return to;
            // Each section writer fills its own set of ProfileL fields, and no two sets overlap,
            // so the order of these calls does not change the result.
            to.VelveToL(value.velveModel);
            to.GraphToL(value.grap);
            to.CorrectorToL(value.corrector);
            to.EcoModelToL(value.ecoModel);
            to.RelayToL(value.relay);

            to.type_4_20 = (uint)(di.Num == 1 ? App.GMModel.type_4_20 : App.GMModel.type_4_20_2).Value;
            to.fun_inp = (uint)di.fun.Value;
            to.inp_logic = (uint)di.din.Value;
            return to;
        }
        /// <summary>
        /// Flags are written as 1 for true and 0 for false, the inverse of the non-zero test used
        /// when loading.
        /// </summary>
        public static ProfileL VelveToL(this ProfileL value, VelveModel Model)
        {
            value.SR = (uint)Model.SelectShema.Value;
            value.type_ctrl = (uint)(Model.KV_Stop.Value != false ? 1 : 0);
            value.type_Kv = (uint)(Model.type_Kv.Value != false ? 1 : 0);
            value.type_Siz = (uint)(Model.type_Siz.Value != false ? 1 : 0);
            value.Kv_Siz = (uint)(Model.Kv_Siz.Value != false ? 1 : 0);
            value.time_Calib = (uint)Model.time_Calib.Value;
            value.Tmax_hod = (uint)Model.Tmax_hod.Value;
            value.time_regul = (uint)Model.time_regul.Value;
            value.time_long = (uint)Model.time_long.Value;
            value.time_short = (uint)Model.time_short.Value;
            value.Tnch = Model.Tnch.Value;
            value.Trr = Model.Trr.Value;
            value.KvMax = Model.KvMax.Value;
            value.KvMin = Model.KvMin.Value;
            value.KvAv = Model.KvAv.Value;
            value.adr_DRV = (uint)Model.Vel.Value;
            return value;
        }
        public static ProfileL GraphToL(this ProfileL value, GrapModel Model)
        {
            value.Tnar = new float[6];
            value.Tpod = new float[6];
            value.Tobr = new float[6];
            // Tnmin and Tpb are written twice. The first and last point temperatures, assigned a
            // few lines below, overwrite the Basis values, so the stored values come from Point0_0
            // and Point0_7.
            value.Tnmin = Model.Basis.Tmin.Value;
            value.Tpmax = Model.Basis.T11.Value;
            value.Tomax = Model.Basis.T21.Value;
            value.Tpb = Model.Basis.Tn.Value;
            value.Tnmin = Model.Point0_0.Tempertature.Value;
            value.Tnar[0] = Model.Point0_1.Tempertature.Value;
            value.Tnar[1] = Model.Point0_2.Tempertature.Value;
            value.Tnar[2] = Model.Point0_3.Tempertature.Value;
            value.Tnar[3] = Model.Point0_4.Tempertature.Value;
            value.Tnar[4] = Model.Point0_5.Tempertature.Value;
            value.Tnar[5] = Model.Point0_6.Tempertature.Value;
            value.Tpb = Model.Point0_7.Tempertature.Value;
            value.Tpod[0] = Model.Point0_1.Point11.Value;
            value.Tobr[0] = Model.Point0_1.Point21.Value;
            value.Tpod[1] = Model.Point0_2.Point11.Value;
            value.Tobr[1] = Model.Point0_2.Point21.Value;
            value.Tpod[2] = Model.Point0_3.Point11.Value;
            value.Tobr[2] = Model.Point0_3.Point21.Value;
            value.Tpod[3] = Model.Point0_4.Point11.Value;
            value.Tobr[3] = Model.Point0_4.Point21.Value;
            value.Tpod[4] = Model.Point0_5.Point11.Value;
            value.Tobr[4] = Model.Point0_5.Point21.Value;
            value.Tpod[5] = Model.Point0_6.Point11.Value;
            value.Tobr[5] = Model.Point0_6.Point21.Value;
            return value;
        }
        public static ProfileL CorrectorToL(this ProfileL value, CorrectorModel Model)
        {
            value.Vl_p = Model.Cr.Value;
            value.Vl_o = Model.Ch.Value;
            value.Kdif = Model.PIDcdif.Value;
            value.Kint = Model.PIDcint.Value;
            value.dT_culc = Model.dTp.Value;
            value.Tzad = Model.TC.Value;
            return value;
        }
        /// <summary>
        /// inp_rele and inpP_rele are read back from the model's din and Ai fields.
        /// </summary>
        public static ProfileL RelayToL(this ProfileL value, RelayModel Model)
        {
            value.type_rele = (uint)Model.type_Relay.Value;
            value.Т_rele = (uint)Model.Trelay.Value;
            value.Tnv_off = Model.Toff.Value;
            value.Ppor = Model.Ppor.Value;
            value.Pmax = Model.Pmax.Value;
            value.inp_rele = (uint)Model.din.Value;
            value.inpP_rele = (uint)Model.Ai.Value;
            value.type_reset = (uint)Model.type_reset.Value;
            return value;
        }
        /// <summary>
        /// The mode 3 arrays are allocated with four entries to match the four ranges; mode 2 has
        /// no start or stop fields to write.
        /// </summary>
        public static ProfileL EcoModelToL(this ProfileL value, EcoModel Model)
        {
            value.Teco3 = new float[4];
            value.Pr3 = new uint[4];
            value.start_Eco3 = new uint[4];
            value.stop_Eco3 = new uint[4];
            value.Teco1 = Model.Emodes1.Teko.Value;
            value.Pr1 = (uint)Model.Emodes1.Heating.Value;
            value.type_Eco1 = (uint)Model.Emodes1.type_Eco.Value;
            value.start_Eco1 = Model.Emodes1.Start;
            value.stop_Eco1 = Model.Emodes1.Stop;

            value.Teco2 = Model.Emodes2.Teko.Value;
            value.Pr2 = (uint)Model.Emodes2.Heating.Value;
            value.type_Eco2 = (uint)Model.Emodes2.type_Eco.Value;

            for (int i = 0; i < 4; i++)
            {
                value.start_Eco3[i] = Model.Emodes3.Ranges[i].TBegin;
                value.stop_Eco3[i] = Model.Emodes3.Ranges[i].TEnd;
                value.Teco3[i] = Model.Emodes3.Ranges[i].Teco.Value;
                value.Pr3[i] = (uint)Model.Emodes3.Ranges[i].H.Value;

            }

            value.Teco4 = Model.Emodes4.Teko.Value;
            value.Pr4 = (uint)Model.Emodes4.Heating.Value;
            value.type_Eco4 = (uint)Model.Emodes4.type_Eco.Value;
            value.start_Eco4 = Model.Emodes4.Start;
            value.stop_Eco4 = Model.Emodes4.Stop;
            return value;
        }
        /// <summary>
        /// Maps the connection type to an index: no connection gives -1, device 0 and file 2. Any
        /// other type also gives -1, and no case returns 1.
        /// </summary>
        public static int ConnectionTypeTOi(this ConnectionType value)
        {
            switch (value)
            {
                case ConnectionType.noConnect_720:
                    return -1;
                case ConnectionType.Dev720:
                    return 0;
                case ConnectionType.File720:        //file
                    return 2;

                default:
                    return -1;
            }
        }

        /// <summary>
        /// Returns the event's Param as a CMD_param. It returns null when e is not an
        /// ElementEventArgs (the null dereference is caught) or when Param has another type.
        /// </summary>
        internal static CMD_param GetCMD_paramFromEventArg(this EventArgs e)
        {
            CMD_param pr=null;
            var param = e as ElementEventArgs;
            try
            {
                pr = (param).Param as CMD_param;
                return pr;

            }
            catch
            {


            }
            return pr;
        }
         /// <summary>
         /// Returns the event's Param as a long. It returns long.MinValue when e is not an
         /// ElementEventArgs or the conversion throws. A null Param converts to 0, not to
         /// long.MinValue.
         /// </summary>
         public static long GetLongValueFromEventArg_2(this EventArgs e)
        {
            long value= long.MinValue;
            var param = e as ElementEventArgs;
            try
            {
                value = Convert.ToInt64( (param).Param);
                return value;

            }
            catch
            {


            }
            return value;
        }
        /// <summary>
        /// True only for schemes 1 through 8.
        /// </summary>
        public static bool IsCO(this int shem)
        {

            if ((new int[] { 1, 2, 3, 4, 5, 6, 7, 8 }).Contains(shem))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// True only for schemes 9, 10 and 11, so no value passes both this and IsCO.
        /// </summary>
        public static bool IsGVS(this int shem)
        {

            if ((new int[] { 9, 10, 11 }).Contains(shem))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the Parity enum position, from None as 0 to Space as 4; any other value gives 0.
        /// </summary>
        public static int ParitytoInt(this System.IO.Ports.Parity parity)
        {
            switch (parity)
            {
                case System.IO.Ports.Parity.None:
                    return 0;
                case System.IO.Ports.Parity.Odd:
                    return 1;
                case System.IO.Ports.Parity.Even:
                    return 2;
                case System.IO.Ports.Parity.Mark:
                    return 3;
                case System.IO.Ports.Parity.Space:
                    return 4;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Copies the sequence into a new collection. Items that are not DevTNode are added as
        /// null, so the count is kept.
        /// </summary>
        public static ObservableCollection<DevTNode> ToObservableCollection<T>( this IEnumerable<T> enumerable)
        {
            ObservableCollection<DevTNode> items = new ObservableCollection<DevTNode>();
            foreach (var item in enumerable)
            {
                items.Add(item as DevTNode);
            }
            return items;
        }
        /// <summary>
        /// Applies one flag operation to a tree node and returns the node for chaining. HasChanged
        /// and HasError are set only when CanChanged or CanError allow it. CanSave and nAccess
        /// apply only to NodeTNode instances, and an unknown operation leaves the node unchanged.
        /// </summary>
        public static TNode Dowork(this TNode node,Works works,bool v2,string offset)
        {
            switch (works)
            {
                case Works.HasChanged:
                    if (node.CanChanged)
                    {
                        node.HasChanged = v2;
                    }
                    break;
                case Works.HasError:
                    if (node.CanError)
                    {
                        node.HasError = v2;
                    }
                    break;
                case Works.IsExpanded:
                    node.IsExpanded = v2;
                    break;
                case Works.IsVisible:
                    node.IsVisible = v2;
                    break;
                case Works.CanChanged:
                    node.CanChanged = v2;
                    break;
                case Works.CanError:
                    node.CanError = v2;
                    break;
                case Works.CanHidden:
                    node.CanHidden = v2;
                    break;
                case Works.CanSave:
                    try
                    {
                        if (node is NodeTNode)
                        {
                            (node as NodeTNode).CanSave = v2;
                        }
                    }
                    catch
                    { }
                    break;
                case Works.nAccess:
                    try
                    {
                        if (node is NodeTNode)
                        {
                            (node as NodeTNode).nAccess = v2;
                        }
                    }
                    catch
                    {
                    }

                    break;
                default:
                    return node;
            }

            return node;
        }
        /// <summary>
        /// Copies id and Shema from the event's Param into a new ShemaChenge. If the event is not
        /// an ElementEventArgs, a default one is returned. If Param has another type, par is null
        /// and the member access throws.
        /// </summary>
        public static Termostat6.Unit.ShemaChenge EventConvert(this EventArgs value)
        {
            ElementEventArgs param = value as ElementEventArgs;

            if (param != null)
            {
                ShemaChenge par = param.Param as ShemaChenge;

                return new ShemaChenge(par.id, par.Shema);
            }
            return new ShemaChenge();
        }
        /// <summary>
        /// Copies the archive range parameters into a new Arhparam. The timestamps are rebuilt from
        /// Ticks, so their Kind becomes Unspecified.
        /// </summary>
        public static Arhparam EventConvertArhP(this EventArgs value)
        {
            ElementEventArgs param = value as ElementEventArgs;

            if (param != null)
            {
                Arhparam par = param.Param as Arhparam;
                return new Arhparam() { IsRangeUse = par.IsRangeUse, StartHour = new DateTime(par.StartHour.Ticks), StopHour = new DateTime(par.StopHour.Ticks) };
            }
            return new Arhparam();
        }
        /// <summary>
        /// Copies idPoint and Value into a new ActivateParam, or returns a default one when the
        /// event is not an ElementEventArgs.
        /// </summary>
        public static ActivateParam EventConvertAP(this EventArgs value)
        {
            ElementEventArgs param = value as ElementEventArgs;

            if (param != null)
            {
                ActivateParam par = param.Param as ActivateParam;

                return new ActivateParam(par.idPoint, par.Value);
            }
            return new ActivateParam();
        }
    }
}
