using System;
using System.Collections.Generic;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Termostat.ContentClasess;
using Termostat6.Common;
using Termostat6.Data;
using Termostat6.Unit;
using UEventPools;

namespace Termostat6.Model.Archiv
{
    public class HourArchModel : BaseModel
    {
        public HourArchModel()
        {
            qHArchive = new List<HArchiveL>().FromL(null);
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

        private QHArchive _qHArchive;
        public QHArchive qHArchive
        {
            get { return _qHArchive; }
            set { _qHArchive = value; OnPropertyChanged(() => qHArchive); }
        }

        // графики пяти температур: заполняются (Collection) в потоке окна, сами источники не заменяются
        public ObservableDataSource<GraphPoint> Value1 { get; } = new ObservableDataSource<GraphPoint>();
        public ObservableDataSource<GraphPoint> Value2 { get; } = new ObservableDataSource<GraphPoint>();
        public ObservableDataSource<GraphPoint> Value3 { get; } = new ObservableDataSource<GraphPoint>();
        public ObservableDataSource<GraphPoint> Value4 { get; } = new ObservableDataSource<GraphPoint>();
        public ObservableDataSource<GraphPoint> Value5 { get; } = new ObservableDataSource<GraphPoint>();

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
            App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarMsgCame.ToString(), new ElementEventArgs("Чтение часового архива"));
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

                App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetArhivesRange.ToString(), new ElementEventArgs(arh));
            }
            else
                App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetArhives.ToString());
        }

        internal void GetTopArhives()
        {
            LoadArhiveNow = true;
            App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetTopArhives.ToString(), new ElementEventArgs(ReadCount.Value));
        }

        internal void GetTailArhives()
        {
            LoadArhiveNow = true;
            App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetTailArhives.ToString(), new ElementEventArgs(ReadCount.Value));
        }

        internal void GetRange()
        {
            App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetRangeArhives.ToString());
        }

        // таблицы ProtocolFile: 0, 1 — температуры контуров 1 и 2, 2, 3 — реле; пустые не выводятся
        private IEnumerable<int> Tables()
        {
            var tables = new System.Collections.IList[] { qHArchive.hArchive1, qHArchive.hArchive2, qHArchive.hArchiveR1, qHArchive.hArchiveR2 };
            for (int num = 0; num < tables.Length; num++)
                if ((tables[num] != null) && (tables[num].Count != 0))
                    yield return num;
        }

        private string TableName(int num)
        {
            return (num < 2 ? "" : "R") + (num % 2 + 1);
        }

        internal void Export()
        {
            int repoType = 0;
            foreach (int num in Tables())
            {
                string defaultname = App.protocolFile.createname(TableName(num), repoType, false);
                App.protocolFile.ExportArh(defaultname, num);
            }
        }

        internal void Print()
        {
            int repoType = 0;
            foreach (int num in Tables())
            {
                string defaultname = App.protocolFile.createname(TableName(num), repoType, true);
                App.protocolFile.PrintArh(defaultname, num);
            }
        }
        #endregion
    }
}
