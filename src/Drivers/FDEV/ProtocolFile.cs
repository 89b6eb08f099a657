/*
 * Reads and writes a binary device image file in place of a live device link, serving the Protocol
 * overrides for connection checks, settings, and the hour, NS and event archives. The file starts
 * with an 8-byte header holding a device code and a version word. Settings and profiles follow as
 * 2-byte registers shifted by those 8 bytes, and three archive regions are scanned as fixed-size
 * records. Validation, settings and archive reads each open BinReader through Open_ and close it
 * with Close(0), so the file is not kept open between operations. Export and Print methods turn
 * the app's already-loaded models into semicolon-separated text or HTML reports, createname picks
 * report paths under the user's Documents folder, and CreateFile writes a new image from the
 * current settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Termostat.Common;
using Termostat.Common.Interfaces;
using Termostat6.Common;
using Termostat6.Data;
using Termostat6.Interfaces;
using Termostat6.Properties;
using Termostat6.Unit;

namespace Termostat6.Drivers.FDEV
{
    /// <summary>
    /// All state lives in the inherited fields (HasError, ERRNO, BusStatus, isreadOK, the archive
    /// buffers and DT_Rage) and in the reader and writer properties below; every reading method
    /// works on the one shared BinReader, so overlapping calls would disturb each other's stream
    /// position.
    /// </summary>
    public class ProtocolFile : Protocol
    {
        /// <summary>
        /// Device code expected as the first uint32 (through BitConverter) of the file; Validate720
        /// answers noConnect_24 for any other value, and CreatheaderVirtual_ST writes it when a
        /// file is created.
        /// </summary>
        const uint StandartDevcode720 = 720;
        /// <summary>
        /// Header reads use Register_Count * 2 = 4 registers (8 bytes), and CreatheaderVirtual_ST
        /// builds 4 * Register_Count = 8 bytes; this is also the 8-byte shift applied before
        /// settings and archive data.
        /// </summary>
        const int Register_Count = 2;

        /// <summary>
        /// Bounds for the version word at byte 4. Validate720 and Validate720_openf report File720
        /// only when BConverter.isEquals returns &gt;= 0 against curentversion1_720 and &lt;= 0
        /// against curentversion2_720.
        /// </summary>
        const uint curentversion1_720 = 150125;
        const uint curentversion2_720 = 201025;

        /// <summary>
        /// Set to true by a Create*Buffer call when its read loop throws. The records gathered up
        /// to that point are still returned, so this flag is the only sign that the list is
        /// partial.
        /// </summary>
        public bool work_haserro = false;
        /// <summary>
        /// Count of records accepted by the most recent Create*Buffer call; it is reset to 0 at the
        /// start of the call and incremented for each block converted, across all three scan
        /// phases.
        /// </summary>
        public int Current = 0;

        /// <summary>
        /// Filled by setport and setport1 from _Device.Filename and used in the close status
        /// messages; Open itself reads Device.Filename.
        /// </summary>
        public string FileName { get; private set; }
        /// <summary>
        /// Recreated by each successful Open and released by Close; ReadBytesMassive,
        /// ReadBytesMassiveOffset8 and the Create*Buffer scans position it with their own Seek
        /// before reading.
        /// </summary>
        public BinaryReader BinReader { get; private set; }
        public BinaryWriter BinWriter { get; private set; }

        /// <summary>
        /// Loads the device parameters and captures their file name; Validate720 calls it before
        /// opening, so the path is refreshed at each connection check.
        /// </summary>
        protected override void setport()
        {
            _Device.LoadParams();
            FileName = _Device.Filename;
        }

        /// <summary>
        /// Same as setport but calls LoadParams(true); Validate720_openf uses it on the
        /// file-opening path.
        /// </summary>
        protected void setport1()
        {
            _Device.LoadParams(true);
            FileName = _Device.Filename;
        }

        /// <summary>
        /// Opens Device.Filename for reading with FileMode.Open, so a missing or inaccessible file
        /// fails here. Failure sets HasError and ERRNO 1 and returns false; success clears both.
        /// The reader must later be released with Close.
        /// </summary>
        public bool Open()
        {
            string fileTemp = Device.Filename;

            string fileDef = Device.defaultFilename;

            try
            {
                BinReader = new BinaryReader(File.Open(fileTemp, FileMode.Open));
                BusStatus = "Документ открыт " + fileTemp;
            }
            catch
            {
                HasError = true;
                ERRNO = 1;
                return false;
            }
            HasError = false;
            ERRNO = 0;
            return true;
        }

        /// <summary>
        /// Creates or truncates the named file (FileMode.Create) and wraps it in BinWriter. Errors
        /// are reported through HasError, ERRNO 1 and a false return, the same way as Open.
        /// </summary>
        public bool OpenW(string FileName)
        {
           
            try
            {
                BinWriter = new BinaryWriter(File.Open(FileName, FileMode.Create));
                BusStatus = "Документ создан " + FileName; ;
            }
            catch
            {
                HasError = true;
                ERRNO = 1;
                return false;
            }
            HasError = false;
            ERRNO = 0;
            return true;
        }

        /// <summary>
        /// Entry point used by the internal readers; its result is exactly that of Open.
        /// </summary>
        public bool Open_()
        {
            return Open();
        }

        /// <summary>
        /// Closes BinWriter. Any exception, including the one raised when no writer was ever
        /// created, becomes HasError, ERRNO 1 and a false return.
        /// </summary>
        public bool CloseW()
        {
            try
            {
                BinWriter.Close();
                BusStatus = "Документ Закрыт " + FileName;
            }
            catch
            {
                HasError = true;
                ERRNO = 1;
                return false;
            }
            HasError = false;
            ERRNO = 0;
            return true;
        }

        /// <summary>
        /// Closes BinReader and reports the outcome the same way as CloseW; the status message
        /// names FileName, not the path Open used.
        /// </summary>
        public bool Close(int type)
        {
            try
            {

                BinReader.Close();
                BusStatus = "Документ Закрыт " + FileName;

            }
            catch
            {
                HasError = true;
                ERRNO = 1;
                return false;
            }

            HasError = false;
            ERRNO = 0;
            return true;
        }

        /// <summary>
        /// Seeks to an absolute byte offset computed from a 2-byte register index and returns
        /// registers * 2 bytes. For example, start 0 with 4 registers gives the 8 header bytes.
        /// BinaryReader.ReadBytes returns a shorter array near the end of the stream instead of
        /// throwing.
        /// </summary>
        public byte[] ReadBytesMassive(ushort start, ushort registers)
        {
            int StartByte = 0;
            StartByte = start * 2;

            BinReader.BaseStream.Seek(StartByte, SeekOrigin.Begin);
            
            return BinReader.ReadBytes(registers * 2);
        }

        /// <summary>
        /// Same as ReadBytesMassive, but skips the 8-byte header first, so register n sits at byte
        /// 8 + 2n; register 94, for example, is read from byte 196.
        /// </summary>
        public byte[] ReadBytesMassiveOffset8(ushort start, ushort registers)
        {
            int StartByte = 0;
            StartByte = 8 + start * 2;

            BinReader.BaseStream.Seek(StartByte, SeekOrigin.Begin);

            return BinReader.ReadBytes(registers * 2);
        }


        #region Connection

        /// <summary>
        /// Checks that the configured file is a device image: it reads the 8-byte header, compares
        /// the device code and then the version word. The outcome is also written to
        /// App.DataPoValid. Any exception during the check sets it to false and falls through to
        /// noConnect_720.
        /// </summary>
        protected override ConnectionType Validate720()
        {
            App.ErrorReport("Connection file ReadStart", "", MsgType.Info);
            setport();
            Open_();
            try
            {
                //Device type Только считывание начального заголовка.
                var devtype = ReadBytesMassive(0, Register_Count * 2);
                //сравнение типа
                
                uint r = BitConverter.ToUInt32(devtype, 0);
                //сравнение версий. Возможность читать оба формата.
                uint curent = BitConverter.ToUInt32(devtype, 4);


                if (devtype == null) { App.DataPoValid = false; return ConnectionType.noConnect_720; }
                // A first word other than 720 returns noConnect_24 rather than noConnect_720, so a
                // file of another device type gives a different result from an unreadable one.
                if (r != StandartDevcode720) { App.DataPoValid = false; return ConnectionType.noConnect_24; }


                // A version outside the accepted bounds leaves the try without a return and ends
                // in noConnect_720, with App.DataPoValid not changed by this call.
                if ((BConverter.isEquals(curentversion1_720, curent) >= 0 && BConverter.isEquals(curentversion2_720, curent) <= 0))
                { App.DataPoValid = true; return ConnectionType.File720; } 


            }
            catch
            {
                App.DataPoValid = false;
            }
            finally
            {
                // Runs on every exit path, including the early returns inside try, so no reader
                // stays open after validation.
                Close(0);
               
            }
        
            return ConnectionType.noConnect_720;
        }

        /// <summary>
        /// Reads settings and both profiles from fixed register ranges and converts them into
        /// Settings, Profile1 and Profile2, reporting success through isreadOK. Exceptions from the
        /// reads themselves are not caught here and reach the caller, but the finally still closes
        /// the reader.
        /// </summary>
        internal override void ReadSettings()
        {
            //чтени установок и настроек единовременным запросом
            if (!Open_()) { isreadOK = false; return; }
            try
            {
                //Резиствры получаются из карты протокола



                #region регистры
                ushort Link = 94;

                ushort Profile1_start = 200;
                ushort Profile1_end = 288;
                ushort Profile1_start_c = 288;
                ushort Profile1_end_c = 368;
                ushort Profile2_start = 400;
                ushort Profile2_end = 488;
                ushort Profile2_start_c = 488;
                ushort Profile2_end_c = 568;
                ushort ProfileRegCount = 150;
                // 150 - 94 = 56 registers, so the two settings reads together cover exactly 150
                // registers and fill bytesArray of (94 + 56) * 2 = 300 bytes.
                ushort SettingsRegCount = (ushort)(ProfileRegCount - Link);
                ushort Profile1CRegCount = (ushort)(Profile1_end - Profile1_start);
                ushort Profile2CRegCount = (ushort)(Profile2_end - Profile2_start);
                ushort Profile1CCRegCount = (ushort)(Profile1_end_c - Profile1_start_c);
                ushort Profile2CCRegCount = (ushort)(Profile2_end_c - Profile2_start_c);
                #endregion

                int listoffsets = 0;
                byte[] bytesArray = new byte[(Link + SettingsRegCount) * 2];

                #region массивы
                // Each profile array holds (88 + 80) * 2 = 336 bytes, the two reads of that
                // profile laid end to end.
                byte[] DataArray = new byte[(Profile1CRegCount + Profile1CCRegCount) * 2];
                byte[] DataArray2 = new byte[(Profile2CRegCount + Profile2CCRegCount) * 2];
                #endregion


                #region Запросы

                

                //регистры от ссылок, Установки, Паспорт
                byte[] block1 = ReadBytesMassiveOffset8(0, Link);
                // Each read is followed by this check. A set HasError ends the method with
                // isreadOK false, and the finally still closes the file.
                if (HasError) { isreadOK = false; return; }

                //настройки регулирования, конфигурация
                byte[] block2 = ReadBytesMassiveOffset8(Link, SettingsRegCount);
                if (HasError) { isreadOK = false; return; }

                //настройки регулирования, конфигурация
                byte[] block3_1 = ReadBytesMassiveOffset8(Profile1_start, Profile1CRegCount);
                if (HasError) { isreadOK = false; return; }
                //настройки регулирования, схема
                byte[] block3_2 = ReadBytesMassiveOffset8(Profile1_start_c, Profile1CCRegCount );
                if (HasError) { isreadOK = false; return; }

                //настройки регулирования, конфигурация
                byte[] block4_1 = ReadBytesMassiveOffset8(Profile2_start, Profile2CRegCount);
                if (HasError) { isreadOK = false; return; }
                //настройки регулирования, схема
                byte[] block4_2 = ReadBytesMassiveOffset8(Profile2_start_c, Profile2CCRegCount);
                if (HasError) { isreadOK = false; return; }


                #region упорядочивание массивов

                // First profile: 176 bytes read from byte 408 (8 + 200 * 2) land at DataArray
                // offsets 0..175, then 160 bytes read from byte 584 land at offsets 176..335.
                block3_1.CopyTo(DataArray, listoffsets);
                listoffsets += block3_1.Length;
                block3_2.CopyTo(DataArray, listoffsets);

                // The offset goes back to 0 because the second profile starts its own array.
                listoffsets = 0;

                // Second profile: 176 bytes from byte 808 and 160 bytes from byte 984 fill
                // DataArray2 the same way.
                block4_1.CopyTo(DataArray2, listoffsets);
                listoffsets += block4_1.Length;
                block4_2.CopyTo(DataArray2, listoffsets);

                #endregion

                #endregion




                #region преобразование

                try
                {
                    // block1 (188 bytes) and block2 (112 bytes) fill bytesArray exactly; a shorter
                    // block read at the end of the file leaves zero bytes in the tail. A
                    // conversion error ends the method with isreadOK false.
                    block1.CopyTo(bytesArray, 0);
                    block2.CopyTo(bytesArray, block1.Length);
                    Settings = ArrayConverter.ByteConvertToSettings(bytesArray);
                }
                catch (Exception)
                { isreadOK = false; return; }

                try
                {
                    // Both profiles go through the same converter. A failure in either leaves
                    // isreadOK false, while Settings has already been replaced by the step above.
                    Profile1 = ArrayConverter.ByteConvertToProfile(DataArray);
                    Profile2 = ArrayConverter.ByteConvertToProfile(DataArray2);

                }
                catch (Exception)
                {
                    isreadOK = false;
                    return;
                }
                #endregion
                // Set only after the settings and both profiles have converted; OpenStartCompleat
                // reads this flag to choose its event.
                isreadOK = true;

            }
            finally
            {
                Close(0);
            }

        }

        /// <summary>
        /// The image has no device clock to query, so the current device time is reported as
        /// DateTime.MinValue.
        /// </summary>
        internal override void GetTime()
        {
            App.CurrentDtime = DateTime.MinValue;
        }

        /// <summary>
        /// Fills HourArhivBuffer with every hour record in the file and numbers the records from 1
        /// in buffer order.
        /// </summary>
        internal override void GetArhives()
        {

            // Clear empties the list object held before, so any other holder of that list sees it
            // empty. The field is then pointed at the freshly read list.
            if (HourArhivBuffer == null)
            {
                HourArhivBuffer = new List<HArchiveL>();
            }
            else
            {
                HourArhivBuffer.Clear();
            }
            HourArhivBuffer = CreateHourBuffer();

            for (int i = 0; i < HourArhivBuffer.Count; i++)
            {
                HourArhivBuffer[i].num = i + 1;
            }
        }

        /// <summary>
        /// Reads all hour records only to get the first and last timestamps. DT_Rage stays null
        /// when the file has none, and GetRangeCompleat turns that into the break event.
        /// </summary>
        internal override void GetRange()
        {
            DT_Rage = null;
            var listitem = CreateHourBuffer();
            if (listitem.Count > 0)
            {
                DT_Rage = new DateTime[2];
                // Rebuilding from Ticks keeps the time value but gives it
                // DateTimeKind.Unspecified, whatever kind the source value had.
                DT_Rage[0] = new DateTime(listitem.First().DateAndTime.Ticks);
                DT_Rage[1] = new DateTime(listitem.Last().DateAndTime.Ticks);
            }
        }

        /// <summary>
        /// Fires the completed event when GetRange found a range and the break event when DT_Rage
        /// is null, so it has to run after GetRange.
        /// </summary>
        internal override void GetRangeCompleat()
        {
            if (DT_Rage != null)
            {
                App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetRangeArhivesCompleat.ToString());
            }
            else
            {
                App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetRangeBreak.ToString());
            }
        }

        /// <summary>
        /// Same range probe as GetRange, but over the NS region and using each record's DT.
        /// </summary>
        internal override void GetRangeNS()
        {
            DT_Rage = null;
            var listitem = CreateNSBuffer();
            if (listitem.Count > 0)
            {
                DT_Rage = new DateTime[2];
                DT_Rage[0] = new DateTime(listitem.First().DT.Ticks);
                DT_Rage[1] = new DateTime(listitem.Last().DT.Ticks);
            }
        }

        /// <summary>
        /// Pairs with GetRangeNS: the completed event when DT_Rage was set, the break event
        /// otherwise.
        /// </summary>
        internal override void GetRangeNSCompleat()
        {
            if (DT_Rage != null)
            {
                App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetRangeNSArhivesCompleat.ToString());
            }
            else
            {
                App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetRangeNSBreak.ToString());
            }
        }

        /// <summary>
        /// Same range probe over the event log region.
        /// </summary>
        internal override void GetRangeEvents()
        {
            DT_Rage = null;
            var listitem = CreateEventsBuffer();
            if (listitem.Count > 0)
            {
                DT_Rage = new DateTime[2];
                DT_Rage[0] = new DateTime(listitem.First().DT.Ticks);
                DT_Rage[1] = new DateTime(listitem.Last().DT.Ticks);
            }
        }

        /// <summary>
        /// Pairs with GetRangeEvents in the same way.
        /// </summary>
        internal override void GetRangeEventsCompleat()
        {
            if (DT_Rage != null)
            {
                App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetRangeEventsArhivesCompleat.ToString());
            }
            else
            {
                App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetRangeEventsBreak.ToString());
            }
        }

        /// <summary>
        /// Rebuilds NSArhivBuffer from the whole NS region and renumbers it from 1.
        /// </summary>
        internal override void GetNSArhives()
        {
            if (NSArhivBuffer == null)
            {
                NSArhivBuffer = new List<NSL>();
            }
            else
            {
                NSArhivBuffer.Clear();
            }
            NSArhivBuffer = CreateNSBuffer();

            for (int i = 0; i < NSArhivBuffer.Count; i++)
            {
                NSArhivBuffer[i].num = i + 1;
            }
        }

        /// <summary>
        /// Rebuilds EventsRecordBuffer from the whole event region and renumbers it from 1.
        /// </summary>
        internal override void GetEventsArhives()
        {
            if (EventsRecordBuffer == null)
            {
                EventsRecordBuffer = new List<AdmEventsRecordL>();
            }
            else
            {
                EventsRecordBuffer.Clear();
            }
            EventsRecordBuffer = CreateEventsBuffer();

            for (int i = 0; i < EventsRecordBuffer.Count; i++)
            {
                EventsRecordBuffer[i].num = i + 1;
            }
        }

        /// <summary>
        /// Keeps only the last argument hour records of the full list. With 10 records and argument
        /// 3 the result is records 8..10, renumbered 1..3; an argument of zero or less gives an
        /// empty buffer.
        /// </summary>
        internal override void GetArhivesTail(int argument)
        {
            if (HourArhivBuffer == null)
            {
                HourArhivBuffer = new List<HArchiveL>();
            }
            else
            {
                HourArhivBuffer.Clear();
            }
            HourArhivBuffer = CreateHourBuffer();

            HourArhivBuffer = HourArhivBuffer.TakeLast(argument).ToList();

            for (int i = 0; i < HourArhivBuffer.Count; i++)
            {
                HourArhivBuffer[i].num = i + 1;
            }
        }

        /// <summary>
        /// Same tail selection applied to the NS records.
        /// </summary>
        internal override void GetNSArhivesTail(int argument)
        {
            if (NSArhivBuffer == null)
            {
                NSArhivBuffer = new List<NSL>();
            }
            else
            {
                NSArhivBuffer.Clear();
            }
            NSArhivBuffer = CreateNSBuffer();

            NSArhivBuffer = NSArhivBuffer.TakeLast(argument).ToList();

            for (int i = 0; i < NSArhivBuffer.Count; i++)
            {
                NSArhivBuffer[i].num = i + 1;
            }
        }

        /// <summary>
        /// Same tail selection applied to the event records.
        /// </summary>
        internal override void GetEventsArhivesTail(int argument)
        {
            if (EventsRecordBuffer == null)
            {
                EventsRecordBuffer = new List<AdmEventsRecordL>();
            }
            else
            {
                EventsRecordBuffer.Clear();
            }
            EventsRecordBuffer = CreateEventsBuffer();

            EventsRecordBuffer = EventsRecordBuffer.TakeLast(argument).ToList();

            for (int i = 0; i < EventsRecordBuffer.Count; i++)
            {
                EventsRecordBuffer[i].num = i + 1;
            }
        }

        /// <summary>
        /// Keeps the first argument hour records. Take returns all of them when argument exceeds
        /// the count, and none when it is zero or negative.
        /// </summary>
        internal override void GetArhivesTop(int argument)
        {
            if (HourArhivBuffer == null)
            {
                HourArhivBuffer = new List<HArchiveL>();
            }
            else
            {
                HourArhivBuffer.Clear();
            }
            HourArhivBuffer = CreateHourBuffer();

            HourArhivBuffer = HourArhivBuffer.Take(argument).ToList();

            for (int i = 0; i < HourArhivBuffer.Count; i++)
            {
                HourArhivBuffer[i].num = i + 1;
            }
        }

        /// <summary>
        /// Same head selection for the NS records.
        /// </summary>
        internal override void GetNSArhivesTop(int argument)
        {
            if (NSArhivBuffer == null)
            {
                NSArhivBuffer = new List<NSL>();
            }
            else
            {
                NSArhivBuffer.Clear();
            }
            NSArhivBuffer = CreateNSBuffer();

            NSArhivBuffer = NSArhivBuffer.Take(argument).ToList();

            for (int i = 0; i < NSArhivBuffer.Count; i++)
            {
                NSArhivBuffer[i].num = i + 1;
            }
        }

        /// <summary>
        /// Same head selection for the event records.
        /// </summary>
        internal override void GetEventsArhivesTop(int argument)
        {
            if (EventsRecordBuffer == null)
            {
                EventsRecordBuffer = new List<AdmEventsRecordL>();
            }
            else
            {
                EventsRecordBuffer.Clear();
            }
            EventsRecordBuffer = CreateEventsBuffer();

            EventsRecordBuffer = EventsRecordBuffer.Take(argument).ToList();

            for (int i = 0; i < EventsRecordBuffer.Count; i++)
            {
                EventsRecordBuffer[i].num = i + 1;
            }
        }

        /// <summary>
        /// Keeps hour records whose DateAndTime lies within StartHour..StopHour, with both ends
        /// inclusive, then renumbers from 1; a record stamped exactly at StopHour is kept.
        /// </summary>
        internal override void GetArhivesWithBorder(Arhparam arhparam)
        {
            if (HourArhivBuffer == null)
            {
                HourArhivBuffer = new List<HArchiveL>();
            }
            else
            {
                HourArhivBuffer.Clear();
            }
            var tempbuffer = CreateHourBuffer();

            HourArhivBuffer = tempbuffer.Where(it => (it.DateAndTime >= arhparam.StartHour) && (it.DateAndTime <= arhparam.StopHour)).ToList();

            for (int i = 0; i < HourArhivBuffer.Count; i++)
            {
                HourArhivBuffer[i].num = i + 1;
            }

        }

        /// <summary>
        /// NS records are filtered with the same inclusive StartHour/StopHour bounds, applied to
        /// DT.
        /// </summary>
        internal override void GetNSArhivesWithBorder(Arhparam arhparam)
        {
            if (NSArhivBuffer == null)
            {
                NSArhivBuffer = new List<NSL>();
            }
            else
            {
                NSArhivBuffer.Clear();
            }
            var tempbuffer = CreateNSBuffer();

            NSArhivBuffer = tempbuffer.Where(it => (it.DT >= arhparam.StartHour) && (it.DT <= arhparam.StopHour)).ToList();

            for (int i = 0; i < NSArhivBuffer.Count; i++)
            {
                NSArhivBuffer[i].num = i + 1;
            }
        }

        /// <summary>
        /// Event records use the same inclusive bounds on DT.
        /// </summary>
        internal override void GetEventsArhivesWithBorder(Arhparam arhparam)
        {
            if (EventsRecordBuffer == null)
            {
                EventsRecordBuffer = new List<AdmEventsRecordL>();
            }
            else
            {
                EventsRecordBuffer.Clear();
            }
            var tempbuffer = CreateEventsBuffer();

            EventsRecordBuffer = tempbuffer.Where(it => (it.DT >= arhparam.StartHour) && (it.DT <= arhparam.StopHour)).ToList();

            for (int i = 0; i < EventsRecordBuffer.Count; i++)
            {
                EventsRecordBuffer[i].num = i + 1;
            }
        }
        #endregion

        #region FileLoader


        /// <summary>
        /// Timestamp prefix for the console log, to the millisecond.
        /// </summary>
        private string gettime()
        {
            return DateTime.Now.ToString("HH:mm:ss:fff");
        }

        /// <summary>
        /// Reads Size bytes from the current stream position, which then advances, so consecutive
        /// calls walk consecutive records. Each chunk is echoed to the console, and HasError and
        /// ERRNO are cleared on every call.
        /// </summary>
        public byte[] GetNextByteMassive(int Size)
        {
            byte[] result;

            result = BinReader.ReadBytes(Size);

            App.printconsol(result, gettime() + " Считано <==   ");

            HasError = false;
            ERRNO = 0;
            return result;
        }

        /// <summary>
        /// Moves the reader to an absolute offset and returns the resulting position.
        /// </summary>
        public long setcursor(long beginoffset)
        {
            return BinReader.BaseStream.Seek(beginoffset, SeekOrigin.Begin);
        }


        /// <summary>
        /// Collects hour archive records from the region after 0x4000 in 256-byte steps, in up to
        /// three phases. Phase one takes blocks from the region start until HasFF flags one; phase
        /// two skips flagged blocks until an unflagged one; phase three takes unflagged blocks
        /// until the next flagged one. The run found after the gap is placed before the first run.
        /// A failed open throws IOException before any reading.
        /// </summary>
        public virtual List<HArchiveL> CreateHourBuffer()
        {

            work_haserro = false;
            int FileBegionPointer = 0x4000;
            int FileEndPointer = 0x112FFF;
            int ArchSize2K = 256;
            //FileBegionPointer и "BinReader.BaseStream.Seek(e + 0x4000, SeekOrigin.Begin);"
            //позволяют после загрузки шапки и установок перейти к "0x4000" - началу буфера часовых архивов.
            //FileEndPointer - конец архива почасовых архивов основного


            List<HArchiveL> _main = new List<HArchiveL>();
            List<HArchiveL> _temp = new List<HArchiveL>();

            if (!Open_()) throw new IOException("Документ не открыт " + Device.Filename);
            // const_read skips the 8-byte header, so reading starts at byte 16392 (8 + 0x4000).
            int const_read = 8;
            // (0x112FFF - 0x4000) / 256 - 1 = 1110015 / 256 - 1 = 4335 - 1 = 4334, using integer
            // division.
            int StepCount = (FileEndPointer - FileBegionPointer) / ArchSize2K - 1;
            int HalfArchStep = StepCount / 2;

            //0x4000
            BinReader.BaseStream.Seek(const_read + FileBegionPointer, SeekOrigin.Begin);
            int count = -1;
            int number = 0;
            Current = 0;

            bool dostuff = true;

            try
            {
                // Phase one: a flagged block found while number is below StepCount ends it, and an
                // index past StepCount ends it regardless. Every unflagged block read here,
                // including the last one, is converted and appended to _main.
                while (dostuff)
                {
                    byte[] result = GetNextByteMassive(ArchSize2K);
                    
                    bool haserro = result.HasFF();
                    if (number > StepCount)
                    {
                        dostuff = false;
                    }

                    if ((number < StepCount) & haserro)
                    {
                        dostuff = false;
                    }

                    if (!haserro)
                    {
                        count = number;
                        Current++;

                        HArchiveL tes = result.convertarraytoHour();
                        _main.Add(tes);
                        
                    }
                    number++;
                }
                
                int off = 0;
                dostuff = true;
                
                
                    // Phase two runs only when phase one stopped early. It steps over flagged
                    // blocks, counting them in off, and stops at the first unflagged block, which
                    // becomes the first entry of _temp.
                    if (number < StepCount)
                    {
                        while (dostuff)
                        {
                            byte[] result = GetNextByteMassive(ArchSize2K);

                            bool haserro = result.HasFF();
                            if (number > StepCount)
                            {
                                dostuff = false;
                            }

                            if ((number < StepCount) & !haserro)
                            {
                                dostuff = false;
                            }

                            if (!haserro)
                            {
                                count = number - off;
                                Current++;

                                HArchiveL tes = result.convertarraytoHour();
                                _temp.Add(tes);
                            }
                            number++;
                            off++;
                        }
                    
                    }

                    // Phase three continues from there, appending unflagged blocks to _temp until
                    // the next flagged block before StepCount, or until the index passes
                    // StepCount.
                    if (number < StepCount)
                    {
                        dostuff = true;
                        while (dostuff)
                        {
                            byte[] result = GetNextByteMassive(ArchSize2K);
                           
                            bool haserro = result.HasFF();
                            if (number > StepCount)
                            {
                                dostuff = false;
                            }

                            if ((number < StepCount) & haserro)
                            {
                                dostuff = false;
                            }

                            if (!haserro)
                            {
                                count = number - off ;
                                Current++;

                                HArchiveL tes = result.convertarraytoHour();
                                _temp.Add(tes);
                            }
                            number++;
                        }
                    }
            }
            catch
            {
                // Any exception in the phases marks work_haserro. The records gathered before it
                // are kept and still merged below.
                work_haserro = true;
            }


            //Если в основном конура имелись записи - то данные прошлого конура добавлем в основной блок
            //В противном случае (основно блок не создан ничем)- буффер передастся как основной
            if (_temp.Count != 0)
            {
                // AddRange puts the first run after the second. With first-run records A1..A3 and
                // second-run records B1..B2, the result is B1, B2, A1, A2, A3.
                _temp.AddRange(_main);
                _main = _temp;
            }


            // Reached even after a caught exception, because the catch does not rethrow.
            Close(0);

            return _main;
        }

        /// <summary>
        /// Same three-phase scan over the NS region, in 16-byte records converted to NSL entries.
        /// </summary>
        public virtual List<NSL> CreateNSBuffer()
        {

            work_haserro = false;
            // The NS region starts right after the hour region, at 0x113000 = 1126400, so reading
            // begins at byte 1126408. StepCount is (1155071 - 1126400) / 16 - 1 = 28671 / 16 - 1 =
            // 1791 - 1 = 1790.
            int FileBegionPointer = 0x112FFF+1;
            int FileEndPointer = 1155071;
            int ArchSize2K = 16;


            List<NSL> _main = new List<NSL>();
            List<NSL> _temp = new List<NSL>();

            if (!Open_()) throw new IOException("Документ не открыт " + Device.Filename);
            int const_read = 8;
            int StepCount = (FileEndPointer - FileBegionPointer) / ArchSize2K - 1;
            int HalfArchStep = StepCount / 2;

            BinReader.BaseStream.Seek(const_read + FileBegionPointer, SeekOrigin.Begin);
            int count = -1;
            int number = 0;
            Current = 0;

            bool dostuff = true;
            try
            {
                // Phase one collects the unflagged run at the region start into _main, with the
                // same stop rules as the hour scan.
                while (dostuff)
                {
                    byte[] result = GetNextByteMassive(ArchSize2K);
                 
                    bool haserro = result.HasFF();
                    if (number > StepCount)
                    {
                        dostuff = false;
                    }

                    if ((number < StepCount) & haserro)
                    {
                        dostuff = false;
                    }

                    if (!haserro)
                    {
                        count = number;
                        Current++;

                        NSL tes = result.convertarraytoNS();
                        _main.Add(tes);

                    }
                    number++;
                }

                int off = 0;
                dostuff = true;


                // Phase two skips the flagged gap and takes the first unflagged block after it.
                if (number < StepCount)
                {
                    while (dostuff)
                    {
                        byte[] result = GetNextByteMassive(ArchSize2K);
                       
                        bool haserro = result.HasFF();
                        if (number > StepCount)
                        {
                            dostuff = false;
                        }

                        if ((number < StepCount) & !haserro)
                        {
                            dostuff = false;
                        }

                        if (!haserro)
                        {
                            count = number - off;
                            Current++;

                            NSL tes = result.convertarraytoNS();
                            _temp.Add(tes);
                        }
                        number++;
                        off++;
                    }

                }

                // Phase three takes the rest of that run into _temp.
                if (number < StepCount)
                {
                    dostuff = true;
                    while (dostuff)
                    {
                        byte[] result = GetNextByteMassive(ArchSize2K);
                       
                        bool haserro = result.HasFF();
                        if (number > StepCount)
                        {
                            dostuff = false;
                        }

                        if ((number < StepCount) & haserro)
                        {
                            dostuff = false;
                        }

                        if (!haserro)
                        {
                            count = number - off;
                            Current++;

                            NSL tes = result.convertarraytoNS();
                            _temp.Add(tes);
                        }
                        number++;
                    }
                }
            }
            catch
            {

                work_haserro = true;
            }



            //Если в основном конура имелись записи - то данные прошлого конура добавлем в основной блок
            //В противном случае (основно блок не создан ничем)- буффер передастся как основной
            if (_temp.Count != 0)
            {
                // As in the hour scan, the run after the gap is placed ahead of the run at the
                // region start.
                _temp.AddRange(_main);
                _main = _temp;
            }


            Close(0);

            return _main;
        }

        /// <summary>
        /// Same scan over the event log region, in 32-byte records converted to AdmEventsRecordL.
        /// </summary>
        public virtual List<AdmEventsRecordL> CreateEventsBuffer()
        {

            work_haserro = false;
            // Starts at 1155072, right after the NS region's last byte 1155071, so reading begins
            // at byte 1155080. StepCount is (1208319 - 1155072) / 32 - 1 = 53247 / 32 - 1 = 1663 -
            // 1 = 1662.
            int FileBegionPointer = 1155072;
            int FileEndPointer = 1208319;
            int ArchSize2K = 32;


            List<AdmEventsRecordL> _main = new List<AdmEventsRecordL>();
            List<AdmEventsRecordL> _temp = new List<AdmEventsRecordL>();

            if (!Open_()) throw new IOException("Документ не открыт " + Device.Filename);
            int const_read = 8;
            int StepCount = (FileEndPointer - FileBegionPointer) / ArchSize2K - 1;
            int HalfArchStep = StepCount / 2;

            BinReader.BaseStream.Seek(const_read + FileBegionPointer, SeekOrigin.Begin);
            int count = -1;
            int number = 0;
            Current = 0;

            bool dostuff = true;
            try
            {
                while (dostuff)
                {
                    byte[] result = GetNextByteMassive(ArchSize2K);
                    bool haserro = result.HasFF();
                    if (number > StepCount)
                    {
                        dostuff = false;
                    }

                    if ((number < StepCount) & haserro)
                    {
                        dostuff = false;
                    }

                    if (!haserro)
                    {
                        count = number;
                        Current++;

                        AdmEventsRecordL tes = result.convertarraytoEventsRecord();
                        _main.Add(tes);

                    }
                    number++;
                }

                int off = 0;
                dostuff = true;


                if (number < StepCount)
                {
                    while (dostuff)
                    {
                        byte[] result = GetNextByteMassive(ArchSize2K);
                       
                        bool haserro = result.HasFF();
                        if (number > StepCount)
                        {
                            dostuff = false;
                        }

                        if ((number < StepCount) & !haserro)
                        {
                            dostuff = false;
                        }

                        if (!haserro)
                        {
                            count = number - off;
                            Current++;

                            AdmEventsRecordL tes = result.convertarraytoEventsRecord();
                            _temp.Add(tes);
                        }
                        number++;
                        off++;
                    }

                }

                if (number < StepCount)
                {
                    dostuff = true;
                    while (dostuff)
                    {
                        byte[] result = GetNextByteMassive(ArchSize2K);
                      
                        bool haserro = result.HasFF();
                        if (number > StepCount)
                        {
                            dostuff = false;
                        }

                        if ((number < StepCount) & haserro)
                        {
                            dostuff = false;
                        }

                        if (!haserro)
                        {
                            count = number - off;
                            Current++;

                            AdmEventsRecordL tes = result.convertarraytoEventsRecord();
                            _temp.Add(tes);
                        }
                        number++;
                    }
                }
            }
            catch {



                work_haserro = true;
            }



            //Если в основном конура имелись записи - то данные прошлого конура добавлем в основной блок
            //В противном случае (основно блок не создан ничем)- буффер передастся как основной
            if (_temp.Count != 0)
            {
                // The run after the gap again precedes the run at the region start.
                _temp.AddRange(_main);
                _main = _temp;
            }


            Close(0);

            return _main;
        }


        #region Export

        /// <summary>
        /// Selects one of the four hour collections of App.hourModel.qHArchive by index 0..3. Any
        /// other index yields an empty string, so ExportArh then appends nothing.
        /// </summary>
        private string Export(int num)
        {
            switch (num)
            {
                case 0:
                    return Export(App.hourModel.qHArchive.hArchive1, true);
                case 1:
                    return Export(App.hourModel.qHArchive.hArchive2);
                case 2:
                    return Export(App.hourModel.qHArchive.hArchiveR1, true);
                case 3:
                    return Export(App.hourModel.qHArchive.hArchiveR2);
            }

            return "";
        }

        /// <summary>
        /// One semicolon-separated line per relay record: number, time and regim_pump, then
        /// PMin_Str, P_Str, PMax_Str, cnt_Rele_sec_f_str and basensstr2.
        /// </summary>
        private string Export(ObservableCollection<HArchiveRelay> Value, bool isfirst = false)
        {

            string result = "";
            foreach (HArchiveRelay item in Value)
            {
                string str = "";
                str = $"{item.Num.ToString()}; {item.DTstr.ToString()}; {item.regim_pump}; ";

                str += $"{item.PMin_Str}; {item.P_Str}; {item.PMax_Str}; {item.cnt_Rele_sec_f_str}; {item.basensstr2};\n";
                result += str;
            }

            return result;
        }
        /// <summary>
        /// Emits three fields for each of the five channels, in the form "min; val; max;". A hidden
        /// channel still writes its separators with empty values, so every line keeps 15 channel
        /// fields and the columns stay aligned across records.
        /// </summary>
        private string Tstostring(HArchive item)
        {
            string str = "";

            for (int i = 0; i < 5; i++)
            {
                string min = item.isvisible[i] ? item.TValues[i].MinStr : "";
                string val = item.isvisible[i] ? item.TValues[i].ValueStr : "";
                string max = item.isvisible[i] ? item.TValues[i].MaxStr : "";

                str += min + "; " + val + "; " + max + ";";

            }
            return str;
        }
        /// <summary>
        /// Line layout: number, time, Cfg and SR, the 15 channel fields from Tstostring, the Kv
        /// minimum, value and maximum, then Ns in uppercase hexadecimal (26 becomes 1A).
        /// </summary>
        private string Export(ObservableCollection<HArchive> Value, bool isfirst = false)
        {

            string result = "";

            foreach (HArchive item in Value)
            {
                string str = "";
                string tes = Tstostring(item);
                string ns = item.Ns.ToString("X");
                str = $"{item.Num.ToString()}; {item.DTstr.ToString()}; {item.Cfg.ToString()}; {item.SR.ToString()}; ";

                str += tes + $" {item.Kv.MinStr};  {item.Kv.ValueStr};  {item.Kv.MaxStr}; {ns};\n";
                result += str;
            }

            return result;
        }
        /// <summary>
        /// Appends the chosen collection to the named file in code page 1251 and confirms with a
        /// message. An existing file is extended, not replaced.
        /// </summary>
        public void ExportArh(string name, int num)
        {
            string dataarray = Export(num);

            File.AppendAllText(name, dataarray, Encoding.GetEncoding(1251));
            App.ErrorReportMSG("Файл \n " + name + "\n записан.", "Экспорт", MsgType.Info);
        }

        /// <summary>
        /// One line per NS entry, taken from App.NSModel.Result as currently loaded in the model,
        /// not from the image file.
        /// </summary>
        private string ExportNS()
        {
            List<NS> temp = new List<NS>();

            var templist = App.NSModel.Result.ToList();
            string result = "";
            foreach (NS item in templist)
            {
                string str = "";
                str = $"{item.num.ToString()}; {item.DTstr.ToString()}; {item.ChannalStr}; {item.Text}; \n";
                result += str;
            }

            return result;
        }

        /// <summary>
        /// Same layout for the event log model, with the old and new values added at the end.
        /// </summary>
        private string ExportEvent()
        {
            List<EventsRecord> temp = new List<EventsRecord>();

            var templist = App.EventsRecordModel.Result.ToList();
            string result = "";
            foreach (EventsRecord item in templist)
            {
                string str = "";
                str = $"{item.num.ToString()}; {item.DTstr.ToString()}; {item.ChStr}; {item.Text}; {item.OldValueStr}; {item.NewValueStr}; \n";
                result += str;
            }

            return result;
        }
        /// <summary>
        /// Appends the NS export in code page 1251 and confirms.
        /// </summary>
        internal void ExportNSArh(string name)
        {
            string dataarray = ExportNS();
            File.AppendAllText(name, dataarray, Encoding.GetEncoding(1251));
            App.ErrorReportMSG("Файл \n " + name + "\n записан.", "Экспорт", MsgType.Info);
        }

        /// <summary>
        /// Appends the event export in code page 1251 and confirms.
        /// </summary>
        internal void ExportEventArh(string name)
        {

            string dataarray = ExportEvent();
            File.AppendAllText(name, dataarray, Encoding.GetEncoding(1251));
            App.ErrorReportMSG("Файл \n " + name + "\n записан.", "Экспорт", MsgType.Info);
        }

        /// <summary>
        /// Builds the HTML log: the logHeader resource, one logelement template per event with its
        /// # placeholders replaced, then the shared arhtail closing resource.
        /// </summary>
        private string PrintEvent()
        {

            string result = "";

         
            result += Resources.logHeader + "\n";
            List<EventsRecord> temp = new List<EventsRecord>();

            var templist = App.EventsRecordModel.Result.ToList();

            foreach (EventsRecord item in templist)
            {
                string str = "";
                str = Resources.logelement;

               
              
                str = str.Replace("#dt", item.DTstr);
                str = str.Replace("#type", item.ChStr);
                str = str.Replace("#event", item.Text);
                str = str.Replace("#old", item.OldValueShort);
                str = str.Replace("#new", item.NewValueShort);
                result += str + "\n";

            }
            result += Resources.arhtail;
            return result;
        }

        /// <summary>
        /// Maps a report type to a file name prefix: 0 gives hour, 1 nsarh, 2 log, and any other
        /// value arh.
        /// </summary>
        private string typetoname(int type)
        {
            string result = "a";
            switch (type)
            {
                case 0: result = "hour"; break;
                case 1: result = "nsarh"; break;
                case 2: result = "log"; break;
                default: result = "arh"; break;
            }
            return result;
        }


        /// <summary>
        /// Builds a report path in the serial-number subfolder from the prefix, the optional
        /// suffix, the serial number, the local time and a counter. For type 1, aditinal "_x" and
        /// SN 5, the first candidate is nsarh_x_SN_5_&lt;ddMMyyyy_HHmmss&gt;_0.csv, then _1, and so
        /// on; ishtml switches the extension to .html.
        /// </summary>
        public string createname(string aditinal = "", int type = 0, bool ishtml = false, string arg ="")
        {
            string arch = typetoname(type);
            string start = $"{arch}{aditinal}_SN_{App.GMModel.SN}_{DateTime.Now.ToString("ddMMyyyy_HHmmss")}";

            int number = 0;
            // CretePath creates Save\sum_sn<SN> if needed, so the folder exists before the
            // existence checks below.
            string subpath = App.protocolFile.CretePath("sum_sn" + App.GMModel.SN);
            string file = "";
            string fullPath = "";

            // The loop retries with the next counter while a file of that name exists, so the
            // returned path is the first candidate that did not exist when it was checked.
            do
            {
                file = start +"_"+ number.ToString() + ((ishtml) ? ".html" : ".csv");//фаил + номер+ расширение
                fullPath = Path.Combine(subpath, file);
                number++;
            } while (File.Exists(fullPath));
            return fullPath;
        }

       


        internal void PrintEventArh(string name)
        {
            string dataarray = PrintEvent();

            File.AppendAllText(name, dataarray, System.Text.Encoding.UTF8);
            if (App.ErrorReportMSG("Файл записан\n " + name + "\n Открыть?", "Отчёт сформирован", MsgType.Question))
            {
                
                ProcessStartInfo psi = new ProcessStartInfo("file:///" + name);
                psi.UseShellExecute = true;

                Process.Start(psi);
            }
        }

        
        /// <summary>
        /// Writes a new image from the current settings and contours: an 8-byte header, then two
        /// identical 4096-byte blocks holding settings, profiles and a CRC, with 0xFF filler up to
        /// 0x4008 bytes. That total ends exactly where the hour archive region (8 + 0x4000) begins,
        /// so the new file holds no archive records.
        /// </summary>
        public void CreateFile(string name)
        {
            SettingsL setings = App.GMModel.ToL();

            ProfileL[] pr = App.Сontours.ToL(App.GMModel.DIs);

            byte[] setingsB = ArrayConverter.SettingsConvertToByte(setings);
            byte[] profilesB = ArrayConverter.ProfilsToByte(pr);

            // Four trailing bytes are reserved for the CRC. GetCRC is passed offset 0 and length
            // DataArray.Length - 4, which is the data without those reserved bytes.
            byte[] DataArray = new byte[setingsB.Length + profilesB.Length + 4];
            

            setingsB.CopyTo(DataArray, 0);
            profilesB.CopyTo(DataArray, setingsB.Length);
          
            byte[] CRC = new byte[4];
            App.mb.GetCRC(DataArray, ref CRC, 0, DataArray.Length - 4);


            //write to Bin
            byte[] BinArray = new byte[0x4008].Populate(0, 0x4008, 0xFF);
            // BinArray spans the header plus 0x4000 bytes and is prefilled through Populate with
            // 0xFF; the header then overwrites its first 8 bytes.
            CreatheaderVirtual_ST().CopyTo(BinArray, 0);


            // One 0x1000-byte block holds the data, the CRC in the data's last four bytes, then
            // 0xFF filler. DataArray has to fit in 4096 bytes, or CopyTo throws.
            byte[] TempArray = new byte[0x1000];
            DataArray.CopyTo(TempArray, 0);
            CRC.CopyTo(TempArray, DataArray.Length - 4);
            TempArray.Populate(DataArray.Length, TempArray.Length - DataArray.Length, 0xFF); //Макисмально приближеное к эмулятору. 

            // The block is written twice, at byte 8 and at byte 0x1008, 4096 bytes apart;
            // ReadSettings' offset-8 reads find the first copy.
            TempArray.CopyTo(BinArray, 8);
            TempArray.CopyTo(BinArray, 0x1008);



            if (!File.Exists(name))
            {
                // The FileStream returned by File.Create is closed at once so that OpenW can open
                // the same file; FileMode.Create in OpenW truncates any existing content anyway.
                File.Create(name).Close();
            }

            // If OpenW fails, the method throws IOException before anything is written.
            if (!OpenW(name)) throw new IOException("Документ не создан " + name);

            // All 0x4008 = 16392 bytes are written in one call; CloseW then releases the file,
            // which flushes the writer.
            BinWriter.Write(BinArray);

            App.printconsol(BinArray, "Записано ==>  ");

            CloseW();


        }


        /// <summary>
        /// Builds the 8-byte header: device code 720 at byte 0 and the version word 90525 at byte
        /// 4, both as BitConverter uint32 values.
        /// </summary>
        private byte[] CreatheaderVirtual_ST()
        {
            byte[] devtype = new byte[4 * Register_Count];
            byte[] curent = BitConverter.GetBytes(90525u);



            BitConverter.GetBytes((uint)StandartDevcode720).CopyTo(devtype, 0);
            curent.CopyTo(devtype, 4);


            return devtype;
        }

        #endregion

        /// <summary>
        /// Returns a folder under the user's Documents folder (Environment.SpecialFolder.Personal):
        /// Термостат-2K\Save, or Save\&lt;path&gt; when path is not empty. Each missing level is
        /// created before it is returned.
        /// </summary>
        internal string CretePath(string path)
        {
            var APPDATAPath = Path.Combine(Path.GetFullPath(Environment.GetFolderPath(Environment.SpecialFolder.Personal)), "Термостат-2K");
            APPDATAPath = Path.GetFullPath(APPDATAPath);

            if (!Directory.Exists(APPDATAPath))
            {
                Directory.CreateDirectory(APPDATAPath);
            }

            var SavePath = Path.Combine(APPDATAPath, "Save");
            if (!Directory.Exists(SavePath))
            {
                Directory.CreateDirectory(SavePath);
            }


            if (string.IsNullOrEmpty(path))
            {
                return SavePath;
            }

            var SavePathSub = Path.Combine(SavePath, path);
            if (!Directory.Exists(SavePathSub))
            {
                Directory.CreateDirectory(SavePathSub);
            }
            return SavePathSub;
        }


        /// <summary>
        /// Variant of Validate720 that loads parameters through setport1 and leaves App.DataPoValid
        /// untouched. An exception here reports noConnect_24, while an out-of-range version falls
        /// through to noConnect_720; the finally closes the reader on every path.
        /// </summary>
        protected ConnectionType Validate720_openf()
        {
            App.ErrorReport("open file openStart", "", MsgType.Info);
            setport1();
            Open_();
            try
            {
                //Device type
                var devtype = ReadBytesMassive(0, Register_Count * 2);
                //сравнение типа

                uint r = BitConverter.ToUInt32(devtype, 0);
                //сравнение версий. Возможность читать оба формата.
                uint curent = BitConverter.ToUInt32(devtype, 4);


                if (devtype == null) { return ConnectionType.noConnect_720; }
                if (r != StandartDevcode720) { return ConnectionType.noConnect_24; }


                if ((BConverter.isEquals(curentversion1_720, curent) >= 0 && BConverter.isEquals(curentversion2_720, curent) <= 0))
                { return ConnectionType.File720; }


            }
            catch
            {
                return ConnectionType.noConnect_24;
            }
            finally
            {
                Close(0);

            }

            return ConnectionType.noConnect_720;
        }

        /// <summary>
        /// Validates the file and reads the settings only when the result is File720; any other
        /// result sets isreadOK to false without reading. OpenStartCompleat has to run afterwards
        /// to publish the outcome.
        /// </summary>
        internal void OpenStart_()
        {
            if (Validate720_openf() != ConnectionType.File720)
            {
                isreadOK = false;
                return;
            }
            ReadSettings();


        }

        /// <summary>
        /// Fires OpenFileComleat when isreadOK is set and OpenFileBreak otherwise.
        /// </summary>
        internal void OpenStartCompleat()
        {
            App.ErrorReport("Get Settings Compleat", "", MsgType.Info);
            if (isreadOK)
            {
                App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OpenFileComleat.ToString());
            }
            else
            {
                App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OpenFileBreak.ToString());
            }

        }



        #region Print

        

 

        /// <summary>
        /// HTML table of relay records: arhHeader and the arhrele header row, then, per record, an
        /// arhlinebase cell group, one arhlineElement group and an arhcell that shows "!" when bNS
        /// is set. Each row is closed with &lt;/tr&gt;.
        /// </summary>
        private string PrintArh(ObservableCollection<HArchiveRelay> Value, bool isfirst = false)
        {

            string result = "";
          
            result += Resources.arhHeader + "\n";
            result += Resources.arhrele;
            foreach (HArchiveRelay item in Value)
            {
                string str = "";
                str = Resources.arhlinebase;
                str = str.Replace("#data", item.DTstr);
                str = str.Replace("#cfg", item.regim_pump);
               
                str = str.Replace("#sp", item.PMinStr);
               
                    result += str;

                    str = Resources.arhlineElement;
                    // "#dt1min" and "#dt1max" are replaced before "#dt1", because "#dt1" is their
                    // prefix; replacing it first would leave "min" and "max" attached to the
                    // inserted text.
                    str = str.Replace("#dt1min", item.PStr);
                    str = str.Replace("#dt1max", item.cnt_Rele_sec_f_str);
                    str = str.Replace("#dt1", item.PMaxStr);
                    result += str;

                    str = Resources.arhcell;
                    if (item.bNS) str = str.Replace("#point", "!");
                    else str = str.Replace("#point", "");
                    result += str;
                    result += "\n\t</tr>\n";
            }

            result += Resources.arhtail;
            return result;
        }

        /// <summary>
        /// Renders one hour record as a table row: date, Cfg and SR, up to five channel cells, the
        /// Kv cell and an NS marker cell. With nmoreonecfg true, channels not visible in the record
        /// are left out, matching a header built from the visible channel names; with false, every
        /// channel gets a cell and null values print as empty.
        /// </summary>
        private string HArchiveLineTohtm(HArchive item, bool nmoreonecfg = false)
        {
            string result = "";
            string str = Resources.arhlinebase;
            str = str.Replace("#data", item.DTstr);
            str = str.Replace("#cfg", item.Cfg.ToString());
            str = str.Replace("#sp", item.SR.ToString());

            result += str;

            for (int i = 0; i < 5; i++)
            {
                //Если настройки модулей заморожены - и выводятся все - то блокируем вывод данных, которых нет в карте протокола
                if (nmoreonecfg && !item.isvisible[i]) { continue; }

                str = Resources.arhlineElement;
                // The longer placeholders are again replaced before their shared prefix "#dt1".
                str = str.Replace("#dt1min", item.TValues[i]?.MinStr ?? "");
                str = str.Replace("#dt1max", item.TValues[i]?.MaxStr ?? "");
                str = str.Replace("#dt1", item.TValues[i]?.ValueStr ?? "");
                result += str;
            }

            str = Resources.arhlineElement;
            str = str.Replace("#dt1min", item.Kv?.MinStr ?? "");
            str = str.Replace("#dt1max", item.Kv?.MaxStr ?? "");
            str = str.Replace("#dt1", item.Kv?.ValueStr ?? "");
            result += str;
            //delimitery


            str = Resources.arhcell;
            if (item.bNS) str = str.Replace("#point", "!");
            else str = str.Replace("#point", "");
            result += str;
            result += "\n\t</tr>\n";
            return result;
        }

        /// <summary>
        /// Pairs a configuration and a scheme with the Num of the record they came from; num is
        /// carried only to find that record again for channel names.
        /// </summary>
        private class cfgsr
        {
            public cfgsr(int c, int s, int n)
            {
                num = n;
                cfg = c;
                sr = s;
            }
            public int num { get; set; }
            public int cfg { get; set; }
            public int sr { get; set; }
        }

        /// <summary>
        /// Two cfgsr count as equal when cfg and sr match, whatever their num, so Distinct keeps
        /// the first record of each pair. The hash is cfg XOR sr: (1, 2) and (2, 1) share the hash
        /// 3, but Equals still tells them apart.
        /// </summary>
        private class cfgsrComparer : IEqualityComparer<cfgsr>
        {
            public bool Equals(cfgsr x, cfgsr y)
            {
                if (ReferenceEquals(x, y)) return true;
                if (x is null || y is null) return false;
                return x.cfg == y.cfg && x.sr == y.sr;
            }

            public int GetHashCode(cfgsr item)
            {
                if (item is null) return 0;
                int hashCfg = item.cfg.GetHashCode();
                int hashSR = item.sr.GetHashCode();
                return hashCfg ^ hashSR;
            }
        }

        /// <summary>
        /// Renders the hour archive as an HTML report. Value must not be empty, since First() is
        /// used for the header. If all records share one Cfg and one SR, the header lists the first
        /// record's visible channel names and rows hide invisible channels. Otherwise generic
        /// headers ДT1..ДT5 and Kv are used, every channel is printed, and a legend lists each
        /// configuration and scheme pair with its channel names.
        /// </summary>
        private string PrintArh(ObservableCollection<HArchive> Value, bool isfirst = false)
        {


            string result = "";
            bool morethanonecfg = false;
            bool morethanonesr = false;
              var dis = Value.Select(it => it.Cfg).Distinct().ToList();

                // SR changes are checked only when the configuration stays constant; a change in
                // either value selects the mixed-layout branch.
                morethanonecfg = Value.Select(it => it.Cfg).Distinct().Count() > 1;
                //если больше одной конфигурации
                if (!morethanonecfg)
                {
                    morethanonesr = Value.Select(it => it.SR).Distinct().Count() > 1;
                }
            


         


            result += Resources.arhHeader + "\n";
            result += Resources.arhTopbase;
            //Если нет смены конфигура
            if (!(morethanonesr | morethanonecfg))
            {


                //выводим только активные каналы. Если в конфигурации нет канала - будет пусто
                for (int i = 0; i < 6; i++)
                {

                    string str = Resources.arhTopElement;
                    var temp = Value.First();
                    //0-4 - temperature 5 - KV
                    if (i < 5)
                    {
                        // Channels hidden in the first record get no header cell.
                        // HArchiveLineTohtm called with true skips the same channels in each row,
                        // which keeps header and rows aligned while rows share the first record's
                        // visibility.
                        if (!temp.isvisible[i]) { continue; }
                        str = str.Replace("#dt", temp.Names[i]);
                    }
                    else
                    {
                        str = str.Replace("#dt", $"Kv");
                    }


                    result += str;
                }

                // The last header cell labels the NS marker column.
                string str1 = Resources.arhcell_tblr;
                str1 = str1.Replace("#point", "НС");

                result += str1;
                result += "\n\t</tr>\n";

                foreach (HArchive item in Value)
                {
                    result += HArchiveLineTohtm(item, true);
                }

                result += Resources.arhtail;
            } else
            {
                for (int i = 0; i < 6; i++)
                {
                    string str = Resources.arhTopElement;
                    //0-4 - temperature 5 - KV
                    if (i < 5)
                    {
                        // Generic numbered headers are used because channel names may differ
                        // between configurations in this branch.
                        str = str.Replace("#dt", $"ДT{i + 1}");
                    }
                    else
                    {
                        str = str.Replace("#dt", $"Kv");
                    }
                    
                    result += str;
                }

                string str1 = Resources.arhcell_tblr;
                str1 = str1.Replace("#point", "НС");

                result += str1;
                result += "\n\t</tr>\n";

                foreach (HArchive item in Value)
                {
                    result += HArchiveLineTohtm(item, false);
                }
                // The table is closed here, and the legend is written below it as separate
                // paragraphs.
                result += "\n </table>";

                result += "\n<tr>\n\t<p align=\"left\" style=\"margin-top: 0.5cm; margin-bottom: 0cm\">\n\t\tЗа выбранный диапазон было использовано больше 1 конфигурации и(или) схемы регулирования.\n\t</p>\n";

                //получим все неповторяющиеся пары конфиг - схема
                var cfgsList = Value.Select(it => new cfgsr(it.Cfg, it.SR, it.Num)).Distinct(new cfgsrComparer()).ToList();

                // One legend line for each distinct configuration and scheme pair, in the order
                // Distinct yields them.
                foreach (var item in cfgsList)
                {
                    result += "<p class=\"curier\" align=\"left\"><b>";
                        // cfg and sr are left-aligned in 3-character fields, and channel names,
                        // with their spaces removed, in 10-character fields. Every space is then
                        // turned into a non-breaking space so the HTML does not collapse the
                        // padding.
                        string cfgsr = $"\tКонфигурация {item.cfg,-3} схема {item.sr,-3} ";
                        for (int i = 0; i <5; i++)

                        {
                        // Visibility and names come from the first record whose Num matches the
                        // pair's num.
                        if (Value.First(it => it.Num == item.num).isvisible[i])
                        {
                            string val = Value.First(it => it.Num == item.num).Names[i].Replace(" ", string.Empty);
                            cfgsr += $" {val,-10}";
                        }
                        }
                    cfgsr = cfgsr.Replace(" ", "\u00A0");
                    result += cfgsr;
             
                    result += "</b></p>\n";



                }

                result += "</tr>\n</body>\n</html>";
            }




            return result;
        }

        /// <summary>
        /// Same index mapping as Export(int): 0..3 select the four hour collections, and any other
        /// index gives an empty string.
        /// </summary>
        private string PrintArh(int num)
        {
            switch (num)
            {
                case 0:
                    return PrintArh(App.hourModel.qHArchive.hArchive1, true);
                case 1:
                    return PrintArh(App.hourModel.qHArchive.hArchive2);
                case 2:
                    return PrintArh(App.hourModel.qHArchive.hArchiveR1, true);
                case 3:
                    return PrintArh(App.hourModel.qHArchive.hArchiveR2);
            }

            return "";
        }

       
        
        /// <summary>
        /// Appends the report in UTF-8 and offers to open it with the default handler through the
        /// shell.
        /// </summary>
        internal void PrintArh(string name, int num)
        {
            string dataarray = PrintArh(num);

            File.AppendAllText(name, dataarray, System.Text.Encoding.UTF8);
            if (App.ErrorReportMSG("Файл записан\n " + name + "\n Открыть?", "Отчёт сформирован", MsgType.Question))
            {

                ProcessStartInfo psi = new ProcessStartInfo("file:///" + name);
                psi.UseShellExecute = true;

                Process.Start(psi);
            }
        }

        /// <summary>
        /// HTML NS report from the NS model: nsarhheadr, one nselement per entry with #dt, #group
        /// and #ns replaced, then the shared arhtail.
        /// </summary>
        private string PrintNS()
        {

            string result = "";
            result += Resources.nsarhheadr + "\n";
            List<NS> temp = new List<NS>();

            var templist = App.NSModel.Result.ToList();

            foreach (NS item in templist)
            {
                string str = "";
                str = Resources.nselement;

                str = str.Replace("#dt", item.DTstr);
                str = str.Replace("#group", item.ChannalStr);
                str = str.Replace("#ns", item.Text);
                result += str + "\n";



            }
            result += Resources.arhtail;
            return result;
        }

        /// <summary>
        /// Appends the NS report in UTF-8 and offers to open it, the same way PrintArh(string, int)
        /// does.
        /// </summary>
        internal void PrintNSArh(string name)
        {
            string dataarray = PrintNS();
            File.AppendAllText(name, dataarray, System.Text.Encoding.UTF8);
            if (App.ErrorReportMSG("Файл записан\n " + name + "\n Открыть?", "Отчёт сформирован", MsgType.Question))
            {

                ProcessStartInfo psi = new ProcessStartInfo("file:///" + name);
                psi.UseShellExecute = true;

                Process.Start(psi);
            }
        }

        #endregion

        #endregion
    }

}
