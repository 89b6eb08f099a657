/*
 * Tests the conversions between the device's raw byte blocks and the program's records. Each test
 * uses W to build a block at fixed offsets, converts it, and checks fields and formatted strings.
 * For settings and profiles it also checks the bytes written back. RecTime, Clock and Rec lay out
 * the shared time and record shapes, and T is the time every record built by Rec carries. Tests
 * that compare formatted numbers switch the current culture to invariant first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Termostat6.Data;
using Termostat6.Unit;
using Xunit;

namespace Termostat6.Tests
{
    /// <summary>
    /// The device's records, built here from the byte layouts (shared/analysis/data.md section 4), through the converters.
    /// </summary>
    public class DataLayerTests
    {
        /// <summary>
        /// Encodes the serial numbers written into the blocks, matching the strings the converters
        /// must read back.
        /// </summary>
        static readonly Encoding Cp1251;
        /// <summary>
        /// Rec stamps every NS and event record with T, and the first hourly record uses it too, so
        /// the DT asserts compare against it.
        /// </summary>
        static readonly DateTime T = new DateTime(2024, 3, 15, 10, 25, 42);

        static DataLayerTests()
        {
            // On .NET Core the code-page provider must be registered before GetEncoding(1251), or
            // that call throws.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Cp1251 = Encoding.GetEncoding(1251);
        }

        /// <summary>
        /// Writes the values one after another, little-endian, from offset off.
        /// </summary>
        static byte[] W(byte[] b, int off, params object[] values)
        {
            // Values are laid back to back: off grows by 4 for uint, int and float, by 2 for
            // ushort, and by the length of a byte array. For example, (3u, (ushort)1, 2f) from
            // offset 0 fills bytes 0 to 9.
            foreach (var v in values)
            {
                // Literals must carry their type: 7u, 95f and (ushort)3 each pick a case, and a
                // plain -3 is an int. A double or long reaches the default and throws
                // ArgumentException naming the type.
                byte[] d = v switch
                {
                    uint u => BitConverter.GetBytes(u),
                    int i => BitConverter.GetBytes(i),
                    float f => BitConverter.GetBytes(f),
                    ushort s => BitConverter.GetBytes(s),
                    byte[] a => a,
                    _ => throw new ArgumentException(v.GetType().Name)
                };
                // BitConverter uses the machine's byte order. CopyTo throws if the data runs past
                // the end of b.
                d.CopyTo(b, off);
                off += d.Length;
            }
            // Returning b lets calls chain and nest, as Clock, Profile and Hour do.
            return b;
        }

        // record time: year u16, month, day, hour, minute, second, 0
        static byte[] RecTime(DateTime t) => new byte[] { (byte)t.Year, (byte)(t.Year >> 8), (byte)t.Month, (byte)t.Day, (byte)t.Hour, (byte)t.Minute, (byte)t.Second, 0 };

        // device clock: 11 u32 slots, second, minute, hour, day, month, year, then unused
        static byte[] Clock(DateTime t) => W(new byte[44], 0, (uint)t.Second, (uint)t.Minute, (uint)t.Hour, (uint)t.Day, (uint)t.Month, (uint)t.Year);

        // NS record (16-byte slot) or event record (32-byte slot)
        static byte[] Rec(ushort ch, ushort code, uint old = 0, uint nw = 0) => W(new byte[32], 0, RecTime(T), ch, code, old, nw);

        [Fact]
        public void SettingsAndBothProfilesGoBackToTheSameBytes()
        {
            // Unwritten bytes, 193 to 199 after the serial and 300 to 399, stay zero and take part
            // in the round trip too.
            var s = new byte[400];
            // Since 7 is odd, i * 7 cut to a byte differs for each i below 256. Every one of these
            // 188 bytes is therefore distinct, and any shifted field breaks the round trip.
            for (int i = 0; i < 188; i++)
                s[i] = (byte)(i * 7);
            // The five one-byte characters fill 188 to 192, and the zero after them ends the
            // string.
            W(s, 188, Cp1251.GetBytes("Зав12"));
            // Twenty-five words fill 200 to 299.
            W(s, 200, 7u, 3u, 1u, 0xABCDu, 4u, 2u, 1u, 0u, 1u, 1u, 0u, 95f, 70f, 10f, 30f, 110f, 40f, 20f, -30f, 15f, 60f, 1.5f, -2f, 0.25f, 1u);

            SettingsL set = s.ByteConvertToSettings();
            Assert.Equal("Зав12", set.sn);
            Assert.Equal(5u, set.type_cfgc); // the device keeps the configuration 0-based
            Assert.Equal(new[] { 1u, 0u, 1u, 1u, 0u }, set.sensT);
            Assert.Equal(-30f, set.Tmin[2]);
            Assert.Equal(0.25f, set.Tperekl);
            // All 400 bytes, zeros included, must come back unchanged.
            Assert.Equal(s, set.SettingsConvertToByte());

            // The two profiles differ only in their first word, SR, so the concatenation check
            // below also shows their order.
            byte[] p1 = Profile(3), p2 = Profile(9);
            ProfileL pr1 = p1.ByteConvertToProfile(), pr2 = p2.ByteConvertToProfile();
            Assert.Equal(9u, pr2.SR);
            Assert.Equal(1f, pr1.Tpod[0]);
            Assert.Equal(12f, pr1.Tobr[5]);
            Assert.Equal(-3, pr1.dT_culc);
            Assert.Equal(15u, pr1.Т_rele);
            Assert.Equal(-5, pr1.Tnv_off);
            // 310325 is written only at offset 276, the thirteenth of the 16 words from 228.
            Assert.Equal(310325u, pr1.stop_Eco3[0]);
            Assert.Equal(3u, pr1.type_reset);
            Assert.Equal(p1, pr1.ProfilToByte());
            // Each profile gives its 400 bytes, in list order, 800 here.
            Assert.Equal(p1.Concat(p2), new[] { pr1, pr2 }.ProfilsToByte());
            // With true only the 336 bytes of the 84 words stay, and the remaining 64 bytes become
            // 0xFF.
            Assert.Equal(p1.Take(336).Concat(Enumerable.Repeat((byte)0xFF, 64)), pr1.ProfilToByte(true));

            // fun_inp, inp_rele, inpP_rele, type_reset: a negative word reads as 0
            ProfileL bad = W(Profile(3), 320, 0xFFFFFFFFu, 0x80000000u, 5u, 0x80000001u).ByteConvertToProfile();
            // These are the four words at 320 to 335. Only 5, the one without its top bit set,
            // keeps its value.
            Assert.Equal(new[] { 0u, 0u, 5u, 0u }, new[] { bad.fun_inp, bad.inp_rele, bad.inpP_rele, bad.type_reset });
        }

        // 84 words of a contour; the rest of the 400 bytes is 0
        static byte[] Profile(uint sr)
        {
            // These 16 words end at byte 63, where the 18 floats begin.
            var p = W(new byte[400], 0, sr, 1u, 0u, 1u, 0u, 120u, 180u, 60u, 30u, 5u, 0.5f, 2f, 100f, 0f, 50f, 2u);
            // Float i holds i - 5. So Tpod[0] is float 6 with value 1, and Tobr[5] is float 17
            // with value 12, as asserted above.
            for (int i = 0; i < 18; i++)
                W(p, 64 + 4 * i, (float)(i - 5)); // Tnar, Tpod, Tobr
            // These 23 words fill 136 to 227. The int -3, tenth of them at 172, is the asserted
            // dT_culc.
            W(p, 136, -30f, 95f, 70f, 8f, 20f, 1f, 2f, 0.1f, 0.5f, -3, 10f, 30u, 1u, 480u, 1200u, 15f, 60u, 2u, 12f, 90u, 3u, 360u, 720u);
            W(p, 228, 5f, 6f, 7f, 8f, 1u, 2u, 3u, 4u, 150325u, 0u, 0u, 0u, 310325u, 0u, 0u, 0u);
            // These 11 words end at 335, closing the 84 words. The 15u at 300 and the -5 at 304
            // are the asserted Т_rele and Tnv_off.
            return W(p, 292, 2u, 1u, 15u, -5, 1u, 0.3f, 6.5f, 1u, 3u, 2u, 3u);
        }

        // hourly record in its 256-byte slot: T[j] = 10+j, Tmax 20+j, Tmin j
        static byte[] Hour(DateTime t, uint cfg)
        {
            // Bytes 0 to 35: record time, the cfg word at 8, four ushorts at 12 to 19 (sens_mask
            // 0b10111 at 16), 0x1FF at 20, 0xFFFFFFFF at 24, and eight bytes at 28.
            var b = W(new byte[256], 0, RecTime(t), cfg, (ushort)3, (ushort)9, (ushort)0b10111, (ushort)4, 0x1FFu, 0xFFFFFFFFu, new byte[] { 1, 2, 3, 4, 5, 0, 0, 0 });
            for (int j = 0; j < 5; j++)
            {
                // For j = 4 this writes 14 at 52, 24 at 72 and 4 at 92. These are the T5 value,
                // max and min, asserted as 14.00, 24.00 and 4.00.
                W(b, 36 + 4 * j, 10f + j);
                W(b, 56 + 4 * j, 20f + j);
                W(b, 76 + 4 * j, (float)j);
            }
            // Fourteen words fill 96 to 151. The last two, 3600 and 5400, are expected as 1.0 and
            // 1.5 for the two relays, the seconds over 3600.
            return W(b, 96, 0.5f, 0.7f, 0.9f, 1f, 0.1f, 0.2f, 1.234f, -1f, 2f, 3f, 0.5f, 0.25f, 3600u, 5400u);
        }

        [Fact]
        public void HourlyRecordsBecomeTheRowsOfTheHourlyPage()
        {
            // Without this, the expected strings such as 14.00 would depend on the machine's
            // decimal separator.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            var records = new List<HArchiveL> { Hour(T, 1).convertarraytoHour(), Hour(T.AddHours(1), 5).convertarraytoHour() };

            // The typed null picks the FromL overload that returns a QHArchive.
            QHArchive q = records.FromL((QHArchive)null);

            // The cfg 1 record gives one summary row, one contour 1 row and one row per relay. The
            // cfg 5 record adds a contour 2 row, hence only 1 row in hArchive2.
            Assert.Equal(new[] { 2, 2, 1, 2, 2 }, new[] { q.hArchive0.Count, q.hArchive1.Count, q.hArchive2.Count, q.hArchiveR1.Count, q.hArchiveR2.Count });
            // configuration 2 (one contour): one row for the summary and contour 1
            HArchive one = q.hArchive1[0];
            // With one contour the summary row and the contour 1 row are the same object, so a
            // change to either shows in both lists.
            Assert.Same(one, q.hArchive0[0]);
            // Cfg is 2 where the record holds 1, one higher than stored. SR 3 is the ushort at 12.
            Assert.Equal((1, T, 2, 3), (one.Num, one.DT, one.Cfg, one.SR));
            Assert.Equal(new[] { "ДТ1= Т1", "ДТ2= Т21", "ДТ3= Тнв", "ДТ4= Тпм", "ДТ5= K1Т3" }, one.Names);
            Assert.Equal(("4.00", "14.00", "24.00"), (one.T5.MinStr, one.T5.ValueStr, one.T5.MaxStr));
            Assert.Equal(("0.10", "0.50", "0.90"), (one.Kv.MinStr, one.Kv.ValueStr, one.Kv.MaxStr));
            Assert.Equal("0x000001FF", one.basensstr2);
            // 0x1FF has bits 0 to 8 set, nine in all, matching the nine texts.
            Assert.Equal(9, one.NS.Count);
            Assert.Equal("Отказ датчика температуры Т1", one.NS[0]);
            Assert.Equal("Выкл", one.T4ActivStr); // sens_mask bit 3

            // configuration 6 (two contours): summary, contour 1 (sensors 1, 2, 3, 5) and contour 2 (4, 5)
            HArchive sum = q.hArchive0[1], c1 = q.hArchive1[1], c2 = q.hArchive2[0];
            Assert.Equal((2, 6), (c1.Num, c1.Cfg));
            // Contour 1 shows sensors 1, 2, 3 and 5. T4 is hidden and left null.
            Assert.Equal(new[] { true, true, true, false, true }, c1.isvisible);
            Assert.Equal("ДТ5= K1Т3", c1.T5name);
            Assert.Null(c1.T4);
            Assert.Equal(new[] { false, false, false, true, true }, c2.isvisible);
            // Contour 2 takes the second ushort, 9, as SR, its T4 from offset 48 with value 13,
            // and the second Kv.
            Assert.Equal((9, "13.00", "0.70"), (c2.SR, c2.T4.ValueStr, c2.Kv.ValueStr));
            Assert.Equal("0x023BFFFF", c2.basensstr2);
            Assert.Equal((3, "1FF"), (sum.SR, sum.basensstr2));
            Assert.All(sum.TValues, v => Assert.NotNull(v));

            // relays: relay 2 has P below the threshold (bit 23) and no pressure sensor (-1)
            HArchiveRelay r1 = q.hArchiveR1[1], r2 = q.hArchiveR2[1];
            Assert.Equal(("1.23", "0x00000000", "1.0", "Посменный"), (r1.PStr, r1.basensstr2, r1.cnt_Rele_sec_f_str, r1.regim_pump));
            // r2's pressure strings carry a leading !, and its -1 reading shows as ---. r1 shows
            // 1.234 as 1.23.
            Assert.Equal(("!0.25", "!---", "!3", "1.5"), (r2.PMinStr, r2.PStr, r2.PMaxStr, r2.cnt_Rele_sec_f_str));
            Assert.Equal("0x1DC40000", r2.basensstr2);
            Assert.Equal(new[] { "Авария DI(аварийное срабатывание дискретного входа)", "Неисправен AI", "P < Pпорог", "P > Pверх",
                "Состояние(0 – выкл., 1 вкл.) реле", "Аварийное срабатывание реле", "Блокировка реле" }, r2.NS);
        }

        [Fact]
        public void NsRecordsBecomeTheirTexts()
        {
            // Each Rec call passes the channel and the code. The time comes from T for all four
            // records.
            var ns = new List<NSL> { Rec(100, 2).convertarraytoNS(), Rec(15105, 3).convertarraytoNS(), Rec(25100, 45).convertarraytoNS(), Rec(10000, 62).convertarraytoNS() }.FromL();

            Assert.All(ns, n => Assert.Equal(new DateTime(2024, 3, 15, 10, 25, 42), n.DT));
            Assert.Equal(("Системные", 100, "Включение питания"), (ns[0].ChannalStr, (int)ns[0].Сontour, ns[0].Text));
            Assert.Equal(("Контур1", " K1Т3 Сбой измерения температуры ", 1, 5, 51), (ns[1].ChannalStr, ns[1].Text, (int)ns[1].NumT, (int)ns[1].Tcod, (int)ns[1].SR));
            Assert.Equal(("DI", 102, "DI2 авария"), (ns[2].ChannalStr, (int)ns[2].Сontour, ns[2].Text));
            // A code with no known text falls back to its number.
            Assert.Equal(("Контур1", "62"), (ns[3].ChannalStr, ns[3].Text));
        }

        [Fact]
        public void EventRecordsBecomeTheirTextsAndValues()
        {
            var ev = new List<AdmEventsRecordL>
            {
                Rec(100, 110, 1).convertarraytoEventsRecord(),
                Rec(0, 4, 3, 4).convertarraytoEventsRecord(),
                Rec(10000, 47, 485, 65).convertarraytoEventsRecord(),
                Rec(15100, 65, 0, 150325).convertarraytoEventsRecord(),
                Rec(25100, 77, 1, 2).convertarraytoEventsRecord(),
                Rec(10000, 200, 7, 8).convertarraytoEventsRecord(),
            }.FromL();

            Assert.Equal(T, ev[0].DT);
            Assert.Equal(("Общие", "Перезапуск реле 2"), (ev[0].ChStr, ev[0].Text));
            // The configuration values 3 and 4 show as 4 and 5, one higher than stored.
            Assert.Equal(("Изменение параметров Системные", "Конфигурация контуров", "4", "5"), (ev[1].ChStr, ev[1].Text, ev[1].OldValueStr, ev[1].NewValueStr));
            // Times are minutes as hh:mm: 485 is 8 × 60 + 5, so 08:05, and 65 is 01:05.
            Assert.Equal(("Изменение параметров для Контур1", "Время старта режима 1", "08:05", "01:05"), (ev[2].ChStr, ev[2].Text, ev[2].OldValueStr, ev[2].NewValueShort));
            Assert.Equal(("Время старта для интервала 1 режима 3", "00.00.00", "15.03.2025"), (ev[3].Text, ev[3].OldValueStr, ev[3].NewValueStr));
            // Channel 25100 shows as the general channel 0, and the values 1 and 2 become names.
            Assert.Equal(("Общие", 0, "Функция AI2", "Положение", "Давление"), (ev[4].ChStr, (int)ev[4].Ch, ev[4].Text, ev[4].OldValueStr, ev[4].NewValueStr));
            // With no entry for code 200, the channel and both values also stay raw numbers.
            Assert.Equal(("10000", "200", "7", "8"), (ev[5].ChStr, ev[5].Text, ev[5].OldValueStr, ev[5].NewValueStr)); // unknown code
        }

        [Fact]
        public void CurrentValuesBlock()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            // The 408 bytes end with the two counters at 400 to 407. This first W puts SR 3 and 9
            // at 8 and 12 and Clock at 16 to 59.
            var b = W(new byte[408], 0, 0xBEEFu, 5u, 3u, 9u, Clock(T));
            // These 17 floats fill 84 to 151: five R_ch, five Ti, two Kvi, two Vi, Tchip and two
            // adc_rezalt. So R_ch[4] is 104 and adc_rezalt holds 7 and 8.
            W(b, 84, 100f, 101f, 102f, 103f, 104f, 20f, 21f, 22f, 23f, 24f, 0.4f, 0.6f, 1.5f, 2.5f, 35f, 7f, 8f); // R_ch, Ti, Kvi, Vi, Tchip, adc_rezalt
            // These 17 words fill 152 to 219. The first, 0x10000, is Status, and the rest fill the
            // pairs asserted below.
            W(b, 152, 0x10000u, 0x1000u, 0x2000u, 0u, 0x104u, 0x11u, 0x22u, 0x33u, 0x44u, 10u, 20u, 1f, 2f, 3f, 4f, 5u, 6u);
            // Five T, two Kv, two P and the eight TypeSens bytes fill 220 to 263. P[1] = -1 is the
            // second relay's missing pressure.
            W(b, 220, 60f, 45f, -10f, 21f, 70f, 0.3f, 0.8f, 2.2f, -1f, new byte[] { 1, 5, 3, 4, 15, 16, 0, 0 });
            W(b, 268, 61f, 46f, 20f, 55f);
            W(b, 336, 62f, 47f, 19f, 56f);
            // These are expected as 1.0 and 1.5, as in the hourly records.
            W(b, 400, 3600u, 5400u);

            CurrentL c = b.FromArray();

            Assert.Equal((0xBEEFu, 5, T, 0x10000u), (c.mask_ns_out, c.Conf, c.DT, c.Status));
            Assert.Equal(new[] { 3, 9 }, c.SR);
            Assert.Equal((104f, 24f, 0.6f, 2.5f, 35f), (c.R_ch[4], c.Ti[4], c.Kvi[1], c.Vi[1], c.Tchip));
            Assert.Equal(new[] { 7f, 8f }, c.adc_rezalt);
            Assert.Equal((0x2000u, 0x104u, 0x22u, 0x44u, 20u), (c.st_vlv[1], c.st_contur[1], c.ns_mask[1], c.ns_sys[1], c.type_rool[1]));
            Assert.Equal((2f, 4f, 6u), (c.time_last_vlv[1], c.time_hs_vlv[1], c.vlv_timer[1]));
            Assert.Equal(new[] { 60f, 45f, -10f, 21f, 70f }, c.T);
            Assert.Equal((0.8f, -1f), (c.Kv[1], c.P[1]));
            Assert.Equal(new byte[] { 1, 5, 3, 4, 15, 16, 0, 0 }, c.TypeSens);
            Assert.Equal(new[] { 61f, 46f, 20f, 55f }, c.T1p);
            Assert.Equal(new[] { 62f, 47f, 19f, 56f }, c.T2p);

            // The argument is the relay index, 0 or 1.
            HCurrentRelay r1 = c.RelayFromL(0), r2 = c.RelayFromL(1);
            Assert.Equal(("2.2", "Разомкнут", "Замкнут", "1.0"), (r1.P_Str, r1.RelayStat, r1.DIStat, r1.cnt_Rele_sec_f_str));
            Assert.Equal(("---", "Замкнут", "Разомкнут", "1.5", 2.5f), (r2.P_Str, r2.RelayStat, r2.DIStat, r2.cnt_Rele_sec_f_str, r2.Vi));
        }

        [Fact]
        public void DiagnosticsBlock()
        {
            // Twenty words from 0: six Rref floats, then four ads_fsr, four ads_ofs and six
            // ch_ofs. So ads_fsr[3] is 14 and ads_ofs[3] is 24.
            var b = W(new byte[400], 0, 100f, 500f, 1f, 2f, 3f, 4f, 11u, 12u, 13u, 14u, 21u, 22u, 23u, 24u, 31u, 32u, 33u, 34u, 35u, 36u);
            W(b, 80, 1.1f, 2.2f, 3.3f, 4.4f, 0.5f);
            W(b, 188, Cp1251.GetBytes("Зав-7"));
            // Clock fills 200 to 243, six ads_ch words run to 267, then the same 17 floats as in
            // the current values block fill 268 to 335.
            W(b, 200, Clock(T), 1u, 2u, 3u, 4u, 5u, 6u, 100f, 101f, 102f, 103f, 104f, 20f, 21f, 22f, 23f, 24f, 0.4f, 0.6f, 1.5f, 2.5f, 35f, 7f, 8f);
            W(b, 380, 0.0005f);
            // Hz and offset_2 fill 392 to 399, and Iadc is at 380.
            W(b, 392, 32768u, 12u);

            DiagnosticaL d = b.From_Array();

            Assert.Equal(new[] { 100f, 500f, 1f, 2f, 3f, 4f }, d.Rref);
            Assert.Equal(new[] { 14u, 24u }, new[] { d.ads_fsr[3], d.ads_ofs[3] });
            Assert.Equal(new[] { 31u, 32u, 33u, 34u, 35u, 36u }, d.ch_ofs);
            Assert.Equal((1.1f, 2.2f, 3.3f, 4.4f, 0.5f), (d.k_K, d.k_B, d.k_K_2, d.k_B_2, d.Offset));
            Assert.Equal(("Зав-7", T), (d.sn, d.DT));
            Assert.Equal(new[] { 1u, 2u, 3u, 4u, 5u, 6u }, d.ads_ch);
            Assert.Equal((104f, 24f, 0.6f, 2.5f, 35f), (d.R_ch[4], d.Ti[4], d.Kvi[1], d.Vi[1], d.Tchip));
            Assert.Equal(new[] { 7f, 8f }, d.adc_rezalt);
            Assert.Equal((0.0005f, 32768u, 12u), (d.Iadc, d.Hz, d.offset_2));
        }

        [Fact]
        public void ClockBlockAndArchiveRequestDate()
        {
            // The block starts at byte 6 of a larger array, so this checks that GetCurentDtime
            // reads from its offset argument.
            Assert.Equal(T, W(new byte[50], 6, Clock(T)).GetCurentDtime(6));
            // Month and day read as 0 here, which is no valid time. Assert.Throws passes only on
            // exactly Exception, not a subclass.
            Assert.Throws<Exception>(() => new byte[44].GetCurentDtime());

            // hourly, events (1, 4, 7): the last second of the minute; the others: its start
            Assert.Equal("E8-07-03-0F-0A-3B-3B-00", BitConverter.ToString(T.DateTimetoByteArray(1)));
            // Kind 1 ends with 3B-3B-00, minute and second both 59. Kind 2 keeps minute 0x19,
            // which is 25, and zeroes the seconds.
            Assert.Equal("E8-07-03-0F-0A-19-00-00", BitConverter.ToString(T.DateTimetoByteArray(2)));
            // the device compares the request date with its record times: a record time in the same layout reads back
            Assert.Equal(new DateTime(2024, 3, 15, 10, 25, 0), W(new byte[16], 0, T.DateTimetoByteArray(2)).convertarraytoNS().DT);
        }

        [Fact]
        public void SerialNumberIsCp1251CutAtTheFirstNul()
        {
            // Six characters fill bytes 1 to 6 with zeros after them, so the read stops at the NUL
            // before the 12-byte limit.
            var b = W(new byte[14], 1, Cp1251.GetBytes("Зав№12"));
            Assert.Equal("Зав№12", ArrayConverter.ReadString(ref b, 1, 12));
            var full = Cp1251.GetBytes("АБВГДЕЖЗИЙКЛ");
            // Twelve bytes and no NUL: the whole field is the string.
            Assert.Equal("АБВГДЕЖЗИЙКЛ", ArrayConverter.ReadString(ref full, 0, 12));
            var shortArray = new byte[5];
            // A 5-byte array is shorter than offset plus length, and the expected result is an
            // empty string rather than an exception.
            Assert.Equal("", ArrayConverter.ReadString(ref shortArray, 0, 12));
        }
    }
}
