/*
 * Base of the two data sources. Job methods in subclasses fill the public result fields, then the
 * matching Compleat method turns the outcome into one event name, completed or break, fired
 * through App.Eventpool. Each Compleat method uses its own success test, such as App.DataPoValid,
 * App.CurrentDtime, isreadOK, commandsend or ArhivRead, so a job must set that value before its
 * Compleat method runs.
 */
using System;
using System.Collections.Generic;
using Termostat.Drivers;
using Termostat6.Common;
using Termostat6.Data;
using Termostat6.Interfaces;
using E = EventPoolEnum.EventPoolAllowedEvents;

namespace Termostat6.Drivers
{
    /// <summary>
    /// Общее у прибора (ProtocolDev) и документа (ProtocolFile): подключение, результаты заданий и события их окончания.
    /// </summary>
    public abstract class Protocol
    {
        protected FDevBase _Device;
        public FDevBase Device
        {
            get { return _Device; }
            set { _Device = value; }
        }

        public bool HasError { get; set; }
        public int ERRNO { get; set; }
        public string BusStatus { get; set; }
        // тип подключения, найденный последним ReadStart
        public ConnectionType CT { get; private set; } = ConnectionType.noConnect;

        /// <summary>
        /// ReadSettingsCompleat reads only this flag, so ReadSettings must set it.
        /// </summary>
        public bool isreadOK;
        /// <summary>
        /// Shared by Getflag, CMD_Delete, GetWorkMode and GetSynchTime; the base versions clear it,
        /// so GetflagCompleat fires GetflagBreak unless an override sets it.
        /// </summary>
        public bool commandsend;
        public bool Flag;
        public uint WorkMode;
        public SettingsL Settings;
        public ProfileL Profile1, Profile2;
        public CurrentL current;
        public List<HArchiveL> HourArhivBuffer;
        public List<NSL> NSArhivBuffer;
        public List<AdmEventsRecordL> EventsRecordBuffer;
        // первая и последняя даты архива
        public DateTime[] DT_Rage;

        /// <summary>
        /// Подключение: Validate720 загружает настройки подключения (setport) и проверяет прибор или документ.
        /// </summary>
        public ConnectionType ReadStart()
        {
            // CT is replaced on every call, so after a failed check it holds what that attempt
            // returned, not the earlier connection.
            CT = Validate720();
            return CT;
        }

        protected abstract void setport();
        protected abstract ConnectionType Validate720();

        public virtual void ReadStartCompleat()
        {
            // The success test is App.DataPoValid, not CT, so that flag must be set before this
            // runs.
            Fire(App.DataPoValid, E.ConnetionDevComleat, E.ConnetionDevBreak);
        }

        internal abstract void ReadSettings();

        internal void ReadSettingsCompleat()
        {
            Fire(isreadOK, E.ReadSettingsCompleat, E.ReadSettingsBreak);
        }

        internal abstract void GetTime();

        // у документа часов нет: его GetTime даёт DateTime.MinValue
        internal void GetTimeCompleat()
        {
            // DateTime.MinValue marks "no time", so a GetTime that reads no clock must set
            // App.CurrentDtime to it rather than leave an older value.
            Fire(App.CurrentDtime != DateTime.MinValue, E.GetTimeCompleat, E.GetTimeBreak);
        }

        // флага опроса у документа нет
        internal virtual void Getflag()
        {
            Flag = false;
            commandsend = false;
        }

        internal virtual void GetflagCompleat()
        {
            Fire(commandsend, E.GetflagComleat, E.GetflagBreak);
        }

        internal abstract void GetArhives();
        internal abstract void GetArhivesTop(int argument);
        internal abstract void GetArhivesTail(int argument);
        internal abstract void GetArhivesWithBorder(Arhparam arhparam);
        internal abstract void GetRange();
        internal abstract void GetRangeCompleat();

        internal abstract void GetNSArhives();
        internal abstract void GetNSArhivesTop(int argument);
        internal abstract void GetNSArhivesTail(int argument);
        internal abstract void GetNSArhivesWithBorder(Arhparam arhparam);
        internal abstract void GetRangeNS();
        internal abstract void GetRangeNSCompleat();

        internal abstract void GetEventsArhives();
        internal abstract void GetEventsArhivesTop(int argument);
        internal abstract void GetEventsArhivesTail(int argument);
        internal abstract void GetEventsArhivesWithBorder(Arhparam arhparam);
        internal abstract void GetRangeEvents();
        internal abstract void GetRangeEventsCompleat();

        // Архив прочитан, если в буфере есть записи или прибор ответил «записей нет» (ERRNO -4), как в ProtocolDev
        internal virtual void GetArhivesCompleat()
        {
            Fire(ArhivRead(HourArhivBuffer), E.GetArhivesComleat, E.GetArhivesBreak);
        }

        /// <summary>
        /// Top reads go through the same buffer test and hour events as a full read, so listeners
        /// cannot tell the two apart.
        /// </summary>
        internal void GetTopArhivesCompleat()
        {
            GetArhivesCompleat();
        }

        // хвост документа уже идёт от старых к новым (ProtocolDev переворачивает свой)
        internal virtual void GetTailArhivesCompleat()
        {
            GetArhivesCompleat();
        }

        internal virtual void GetNSArhivesCompleat()
        {
            Fire(ArhivRead(NSArhivBuffer), E.GetNSArhivesComleat, E.GetNSArhivesBreak);
        }

        internal void GetTopNSArhivesCompleat()
        {
            GetNSArhivesCompleat();
        }

        internal virtual void GetTailNSArhivesCompleat()
        {
            GetNSArhivesCompleat();
        }

        internal void GetNSArhivesWithBorderCompleat()
        {
            GetNSArhivesCompleat();
        }

        /// <summary>
        /// The events archive has no plain Compleat method: top, tail and border reads all end here
        /// with the same buffer test and events.
        /// </summary>
        internal void GetTopEventsArhivesCompleat()
        {
            Fire(ArhivRead(EventsRecordBuffer), E.GetEventsArhivesComleat, E.GetEventsArhivesBreak);
        }

        internal virtual void GetTailEventsArhivesCompleat()
        {
            GetTopEventsArhivesCompleat();
        }

        internal void GetEventsArhivesWithBorderCompleat()
        {
            GetTopEventsArhivesCompleat();
        }

        // команды, которых документ не выполняет: ничего не отправлено
        internal virtual void CMD_Delete(int argument)
        {
            commandsend = false;
        }

        public virtual void GetWorkMode()
        {
            commandsend = false;
        }

        internal virtual void GetSynchTime()
        {
            commandsend = false;
        }

        // документ без записей — пустой архив; ERRNO касается только обмена с прибором
        private bool ArhivRead<T>(List<T> buffer)
        {
            // For example, an empty list in ProtocolFile gives true, while an empty or null buffer
            // in ProtocolDev gives true only when App.mb.ERRNO is -4. That value comes from the
            // shared ModbusMaster, which resets it at each exchange.
            return ((buffer != null) && ((buffer.Count != 0) || (this is FDEV.ProtocolFile))) || (App.mb.ERRNO == -4);
        }

        private static void Fire(bool ok, E compleat, E fail)
        {
            // The event is fired under the enum member's name as a string, so subscribers must use
            // that exact name, and renaming a member changes the event text.
            App.Eventpool.FireEvent((ok ? compleat : fail).ToString());
        }
    }
}
