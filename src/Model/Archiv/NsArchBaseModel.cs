using System;
using System.Collections.ObjectModel;
using Termostat.ContentClasess;
using Termostat6.Common;
using Termostat6.Unit;
using UEventPools;

namespace Termostat6.Model.Archiv
{
    public class NsArchBaseModel : BaseModel
    {
        public NsArchBaseModel()
        {
            Result = new ObservableCollection<NS>();
            ReadCount = new IntContent(2, "Кол-во", 1, 1500);
            ReadCount.OnlyOneStep = true;
            ReadCount.NeedShowLamp = false;
            IsRangeUse = false;
            Begin = DateTime.Now;
            End = DateTime.Now;
            LoadArhiveNow = false;
        }

        private bool _LoadArhiveNow;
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

        public ObservableCollection<NS> Result { get; set; }

        #endregion
        #region Methods

        internal void GetArhives()
        {
            if (LoadArhiveNow)
            {
                LoadArhiveNow = false;
                return;
            }
            LoadArhiveNow = true;
            App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarMsgCame.ToString(), new ElementEventArgs("Чтение архива НС"));
            if (_IsRangeUse)
            {

                DateTime startDateTime = new DateTime(Begin.Ticks);
                startDateTime = startDateTime.AddSeconds(-1 * startDateTime.Second);

                DateTime endDateTime = new DateTime(End.Ticks);
                endDateTime = endDateTime.AddSeconds(-1 * endDateTime.Second);
                endDateTime = endDateTime.AddSeconds(59);
                Arhparam arh = new Arhparam();
                arh.IsRangeUse = _IsRangeUse;
                arh.StartHour = startDateTime;
                arh.StopHour = endDateTime;

                App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetNSArhivesRange.ToString(), new ElementEventArgs(arh));
            }
            else
                App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetNSArhives.ToString());
        }

        internal void Update()
        {
            OnPropertyChanged(() => Result);
        }

        internal void GetTopArhives()
        {
            LoadArhiveNow = true;
            App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetTopNSArhives.ToString(), new ElementEventArgs(ReadCount.Value));
        }

        internal void GetTailArhives()
        {
            LoadArhiveNow = true;
            App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetTailNSArhives.ToString(), new ElementEventArgs(ReadCount.Value));
        }

        internal void GetRange()
        {
            App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetRangeNSArhives.ToString());
        }

        internal void Export()
        {
            int repoType = 1;

            string defaultname = App.protocolFile.createname("NS", repoType, false);
            App.protocolFile.ExportNSArh(defaultname);
        }

        internal void Print()
        {
            int repoType = 1;
            string defaultname = App.protocolFile.createname("NS", repoType, true);

            App.protocolFile.PrintNSArh(defaultname);
        }
        #endregion
    }
}
