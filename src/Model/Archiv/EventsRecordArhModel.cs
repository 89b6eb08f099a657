/*
 * Holds the query settings and the result list for the event journal archive, and turns user
 * commands into named events on the application event pool. Reads, exports and printing are done
 * elsewhere: this model only sends requests, such as a date range, a record count or an output
 * name. LoadArhiveNow is the shared busy flag, and it always sets App.Cancellation to its
 * opposite. The code that handles the reply fills Result and then calls Update so that the bound
 * view refreshes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Termostat.ContentClasess;
using Termostat6.Common;
using Termostat6.Unit;
using UEventPools;

namespace Termostat6.Model.Archiv
{
    public class EventsRecordArhModel : BaseModel
    {
        Dictionary<int, List<int>> nscode;

        public EventsRecordArhModel()
        {
            Result = new ObservableCollection<EventsRecord>();
            ReadCount = new IntContent(2, "Кол-во", 1, 1500);
            ReadCount.OnlyOneStep = true;
            ReadCount.NeedShowLamp = false;
            IsRangeUse = false;
            // Both bounds start at the current time, so a range that is never edited covers only
            // the current minute once GetArhives rounds it.
            Begin = DateTime.Now;
            End = DateTime.Now;
            LoadArhiveNow = false;
            nscode = new Dictionary<int, List<int>>();
        }

        private bool _LoadArhiveNow;
        /// <summary>
        /// The setter also drives App.Cancellation as the inverse of this flag. Setting it true
        /// clears cancellation, and setting it false asks any read in progress to stop.
        /// </summary>
        public bool LoadArhiveNow
        {
            get { return _LoadArhiveNow; }
            set { _LoadArhiveNow = value; if (value) App.Cancellation = false; else App.Cancellation = true; OnPropertyChanged(() => LoadArhiveNow); }
        }

        protected DateTime _Begin;
        public DateTime Begin
        {
            get { return _Begin; }
            set { _Begin = value; OnPropertyChanged(() => Begin); }
        }

        protected DateTime _End;
        public DateTime End
        {
            get { return _End; }
            set { _End = value; OnPropertyChanged(() => End); }
        }

        private IntContent _ReadCount;
        public IntContent ReadCount
        {
            get { return _ReadCount; }
            set { _ReadCount = value; OnPropertyChanged(() => ReadCount); }
        }


        private bool _IsRangeUse;
        public bool IsRangeUse
        {
            get { return _IsRangeUse; }
            set { _IsRangeUse = value; OnPropertyChanged(() => IsRangeUse); }
        }

        #region Properties

        public ObservableCollection<EventsRecord> Result { get; set; }

        #endregion
        #region Methods

        /// <summary>
        /// Works as a start/stop toggle. If a load is already running, the call only clears
        /// LoadArhiveNow, which raises App.Cancellation, and returns without sending a new request.
        /// </summary>
        internal void GetArhives()
        {
            if (LoadArhiveNow)
            {
                LoadArhiveNow = false;
                return;
            }
            LoadArhiveNow = true;
            App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarMsgCame.ToString(), new ElementEventArgs("Чтение журнала событий"));
            // With a range, the request carries an Arhparam with both bounds. Without one, the
            // plain journal request is sent with no arguments.
            if (_IsRangeUse)
            {

                // Whole seconds are dropped from the start and the end is pushed to the end of its
                // minute, so whole minutes are covered: Begin 10:15:42 becomes 10:15:00, and End
                // 10:20:07 becomes 10:20:00 and then 10:20:59. Any fraction below one second is
                // left as it is.
                DateTime startDateTime = new DateTime(Begin.Ticks);
                startDateTime = startDateTime.AddSeconds(-1 * startDateTime.Second);

                DateTime endDateTime = new DateTime(End.Ticks);
                endDateTime = endDateTime.AddSeconds(-1 * endDateTime.Second);
                endDateTime = endDateTime.AddSeconds(59);
                Arhparam arh = new Arhparam();
                arh.IsRangeUse = _IsRangeUse;
                arh.StartHour = startDateTime;
                arh.StopHour = endDateTime;

                App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetEventsArhivesRange.ToString(), new ElementEventArgs(arh));
            }
            else
                App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetEventsArhives.ToString());
        }

        /// <summary>
        /// Raises a change for Result itself, so the view re-reads the collection after the loader
        /// has filled it.
        /// </summary>
        internal void Update()
        {
            OnPropertyChanged(() => Result);
        }

        /// <summary>
        /// Unlike GetArhives, this does not toggle. It always marks a load as running and sends
        /// ReadCount.Value as the number of records to read.
        /// </summary>
        internal void GetTopArhives()
        {
            LoadArhiveNow = true;
            App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetTopEventsArhives.ToString(), new ElementEventArgs(ReadCount.Value));
        }

        internal void GetTailArhives()
        {
            LoadArhiveNow = true;
            App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetTailEventsArhives.ToString(), new ElementEventArgs(ReadCount.Value));
        }

        /// <summary>
        /// Does not touch LoadArhiveNow, so this request does not change the busy or cancellation
        /// state.
        /// </summary>
        internal void GetRange()
        {
            App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetRangeEventsArhives.ToString());
        }

        /// <summary>
        /// Builds an output name from the "Event" prefix and report type 2. The false argument here
        /// and the true one in Print are the only difference between the two names.
        /// </summary>
        internal void Export()
        {
            int repoType = 2;

            string defaultname = App.protocolFile.createname("Event", repoType, false);
            App.protocolFile.ExportEventArh(defaultname);
        }

        internal void Print()
        {
            int repoType = 2;
            string defaultname = App.protocolFile.createname("Event", repoType, true);

            App.protocolFile.PrintEventArh(defaultname);
        }
        #endregion
    }
}
