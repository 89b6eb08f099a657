/*
 * Holds an archive page's read state and turns its requests into event-pool events; each subclass
 * supplies the status text and the five event tags it fires. GetArhives toggles: a call while
 * LoadArhiveNow is set only clears the flag, otherwise it raises the flag, posts the status text
 * and fires either the range event with an Arhparam or the all event. Top and tail requests send
 * ReadCount's value, and GetRange asks for the archive's first and last dates, which the
 * dispatcher writes back into Begin and End. The dispatcher clears LoadArhiveNow when a hourly or
 * NS read completes or breaks.
 */
using System;
using Termostat.ContentClasess;
using Termostat6.Common;
using UEventPools;
using E = EventPoolEnum.EventPoolAllowedEvents;

namespace Termostat6.Model.Archiv
{
    /// <summary>
    /// What the hourly and NS archive pages share with EventsRecordArhModel: the read state, the count and date range,
    /// and the requests (all, by dates, first / last N, the archive's first and last dates).
    /// </summary>
    public abstract class ArchModel : BaseModel
    {
        private readonly string readText;
        /// <summary>
        /// Event tags for the five requests. They are fixed by the subclass constructor and fired
        /// by name through ToString().
        /// </summary>
        private readonly E all, range, top, tail, borders;

        protected ArchModel(string readText, E all, E range, E top, E tail, E borders)
        {
            this.readText = readText;
            this.all = all;
            this.range = range;
            this.top = top;
            this.tail = tail;
            this.borders = borders;
            // ReadCount's value is the record count that GetTopArhives and GetTailArhives send.
            ReadCount = new IntContent(2, "Кол-во", 1, 1500);
            ReadCount.OnlyOneStep = true;
            ReadCount.NeedShowLamp = false;
            IsRangeUse = false;
            // Begin and End start at the current time until a GetRange answer replaces them.
            Begin = DateTime.Now;
            End = DateTime.Now;
            // Going through the setter at start also sets App.Cancellation to true.
            LoadArhiveNow = false;
        }

        private bool _LoadArhiveNow;
        public bool LoadArhiveNow
        {
            get { return _LoadArhiveNow; }
            // Keeps App.Cancellation the inverse of the flag: starting a read sets it to false,
            // and ending or stopping a read sets it to true.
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

        internal void GetArhives()
        {
            // A second call during a read acts as a stop. It clears the flag and fires nothing.
            if (LoadArhiveNow)
            {
                LoadArhiveNow = false;
                return;
            }
            LoadArhiveNow = true;
            App.Eventpool.FireEvent(E.OnStatusBarMsgCame.ToString(), new ElementEventArgs(readText));
            if (_IsRangeUse)
            {
                // Only whole seconds are removed, so the fraction of a second stays. For example,
                // 10:15:42.3 becomes 10:15:00.3.
                DateTime startDateTime = new DateTime(Begin.Ticks);
                startDateTime = startDateTime.AddSeconds(-1 * startDateTime.Second);

                DateTime endDateTime = new DateTime(End.Ticks);
                // End is moved to the 59th second of its minute, so 11:20:17 becomes 11:20:59. The
                // range therefore covers Begin's minute through End's minute.
                endDateTime = endDateTime.AddSeconds(-1 * endDateTime.Second);
                endDateTime = endDateTime.AddSeconds(59);
                Arhparam arh = new Arhparam();
                arh.IsRangeUse = _IsRangeUse;
                arh.StartHour = startDateTime;
                arh.StopHour = endDateTime;

                App.Eventpool.FireEvent(range.ToString(), new ElementEventArgs(arh));
            }
            else
                App.Eventpool.FireEvent(all.ToString());
        }

        internal void GetTopArhives()
        {
            LoadArhiveNow = true;
            // Unlike GetArhives, this posts no status text and does not check the flag, so a call
            // during a read starts another request.
            App.Eventpool.FireEvent(top.ToString(), new ElementEventArgs(ReadCount.Value));
        }

        internal void GetTailArhives()
        {
            LoadArhiveNow = true;
            App.Eventpool.FireEvent(tail.ToString(), new ElementEventArgs(ReadCount.Value));
        }

        internal void GetRange()
        {
            // Does not touch LoadArhiveNow; the dispatcher's Range handler sets Begin and End from
            // the protocol's two dates.
            App.Eventpool.FireEvent(borders.ToString());
        }
    }
}
