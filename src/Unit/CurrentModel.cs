/*
 * View-model state for the current-readings display. It holds polling period and point count
 * settings, four chart data sources, a read-in-progress flag tied to App.Cancellation, and a
 * four-way selection over a QHCurrent archive. GetCurrent toggles that flag and fires event-pool
 * events that start a read; a call made while the flag is set only clears it. The
 * Selected1–Selected4 setters act as radio buttons: choosing one clears the others, points
 * qHArchive.Current or CurrentR at the matching archive, sets TVis, and enables CanExport only
 * when that archive has entries.
 */
using Microsoft.Research.DynamicDataDisplay.DataSources;

namespace Termostat6.Unit
{
    public class CurrentModel: BaseModel
    {
        /// <summary>
        /// LoadArhiveNow is assigned through its setter, so construction also sets App.Cancellation
        /// to true. selected1 is written to the field directly, so no archive or CanExport logic
        /// runs here.
        /// </summary>
        public CurrentModel()
        {
            InterrogationPeriod = new Termostat.ContentClasess.IntContent(2, "Период опроса", 2, 200, 0);
            InterrogationPeriod.OnlyOneStep = true;
            InterrogationPeriod.NeedShowLamp = true;
            PointCount=new Termostat.ContentClasess.IntContent(50, "Количество точек", 2, 2000, 1);
            PointCount.OnlyOneStep = true;  
            PointCount.NeedShowLamp = true;
            IsPeriod=false;
            LoadArhiveNow=false;
            selected1 = true;
        }
        public Termostat.ContentClasess.IntContent InterrogationPeriod { get; set; }
        public Termostat.ContentClasess.IntContent PointCount { get; set; }

        // графики ДТ1..ДТ4 сводной таблицы: заполняются (Collection) в потоке окна, сами источники не заменяются
        public ObservableDataSource<GraphPoint> Value1 { get; } = new ObservableDataSource<GraphPoint>();
        public ObservableDataSource<GraphPoint> Value2 { get; } = new ObservableDataSource<GraphPoint>();
        public ObservableDataSource<GraphPoint> Value3 { get; } = new ObservableDataSource<GraphPoint>();
        public ObservableDataSource<GraphPoint> Value4 { get; } = new ObservableDataSource<GraphPoint>();


        private bool _IsPeriod;
        public bool IsPeriod
        {
            get { return _IsPeriod; }
            set
            {
                _IsPeriod = value;      
                OnPropertyChanged(() => IsPeriod);
            }
        }
        public object Mapper { get; set; }
        private bool _LoadArhiveNow;
        /// <summary>
        /// App.Cancellation is always set to the opposite of this flag, so clearing the flag
        /// signals cancellation to anything that reads App.Cancellation.
        /// </summary>
        public bool LoadArhiveNow
        {
            get { return _LoadArhiveNow; }
            set
            {
                _LoadArhiveNow = value;
                if (value)
                    App.Cancellation = false;
                else
                    App.Cancellation =true;
                OnPropertyChanged(() => LoadArhiveNow);
            }
        }

        /// <summary>
        /// This property raises no notification itself; the Selected setters raise the TVis change
        /// after writing it, true for selections 1 and 2 and false for 3 and 4.
        /// </summary>
        public bool TVis { get; set; }
        
        /// <summary>
        /// Works as a start/stop toggle. If a read is already flagged, the call only clears the
        /// flag, which sets App.Cancellation, and returns without firing events. Otherwise it sets
        /// the flag first, so App.Cancellation is false before GetCurrent handlers run, then posts
        /// a status-bar message and fires GetCurrent.
        /// </summary>
        internal void GetCurrent()
        {
            if (LoadArhiveNow)
            {
                LoadArhiveNow = false;  
                return;
            }
            LoadArhiveNow = true;
            App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarMsgCame.ToString(), new UEventPools.ElementEventArgs("Чтение текущих"));
            App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetCurrent.ToString());
        }
        /// <summary>
        /// Selected1 is set before anything is emptied, so it may briefly set CanExport from
        /// hArchive1's old count; the final assignment overrides that. When qHArchive is null, only
        /// the four chart series are cleared, and Selected1 has already set CanExport to false.
        /// </summary>
        internal void Clear()
        {
            Selected1 = true;
            foreach (var series in new[] { Value1, Value2, Value3, Value4 })
                series.Collection.Clear();
            if (qHArchive == null) return;
            qHArchive.hArchive1.Clear();
            qHArchive.hArchive2.Clear();
            qHArchive.hArchive0.Clear();
            qHArchive.hArchiveR1.Clear();
            qHArchive.hArchiveR2.Clear();
            CanExport = false;
        }
        private QHCurrent _qHArchive;
        /// <summary>
        /// The setter notifies but does not refresh Current, CurrentR or CanExport; those are
        /// recomputed only when a Selected setter runs.
        /// </summary>
        public QHCurrent qHArchive
        {
            get
            { return _qHArchive; }
            set
            {
                _qHArchive = value; OnPropertyChanged(() => qHArchive);
            }
        }
        private bool _CanExport;
        public bool CanExport
        {
            get { return _CanExport; }
            set { _CanExport = value; OnPropertyChanged(() => CanExport); }
        }
         
      

        bool selected1;
        /// <summary>
        /// Assigning true pushes false into the other three properties. Their false branches only
        /// store and notify, so nothing recurses back. With qHArchive null, it sets CanExport false
        /// and notifies early without touching Current. The notifications after the else run for
        /// both true and false. Example: if hArchive1 holds 0 items, CanExport becomes false; with
        /// 5 items, it becomes true.
        /// </summary>
        public bool Selected1
        {
            get { return selected1; }
            set { if (value) { selected1 = value; TVis=true;  Selected2 = false; Selected3 = false; Selected4 = false; 
                    if (qHArchive == null)
                    {
                        CanExport = false;
                        OnPropertyChanged(() => Selected1); OnPropertyChanged(() => TVis); return;
                    }
                    qHArchive.Current = qHArchive.hArchive1;
                    if (qHArchive.hArchive1 == null)
                    { CanExport = false; }
                    else
                    {
                        if (qHArchive.hArchive1.Count == 0)
                            CanExport = false;
                        else
                            CanExport = true;

                    }

                } 
                else selected1 = value; OnPropertyChanged(() => Selected1); OnPropertyChanged(() => TVis); }
        }
        bool selected2;
        public bool Selected2
        {
            get { return selected2; }
            // Same pattern as Selected1, but Selected1 is cleared before selected2 is stored, and
            // Current is pointed at hArchive2.
            set { if (value) { Selected1 = false; selected2 = value; TVis=true; Selected3 = false; Selected4 = false;
                    if (qHArchive == null)
                    {
                        CanExport = false;
                        OnPropertyChanged(() => Selected2); OnPropertyChanged(() => TVis); return;
                    }
                    qHArchive.Current = qHArchive.hArchive2;
                    if (qHArchive.hArchive2 == null)
                    { CanExport = false; }
                    else
                    {
                        if (qHArchive.hArchive2.Count == 0)
                            CanExport = false;
                        else
                            CanExport = true;

                    }

                }
                else selected2 = value; OnPropertyChanged(()=>Selected2); OnPropertyChanged(() => TVis); }
        }
        bool selected3;
        public bool Selected3
        {
            get { return selected3; }
            // Like the first two selections, but it points CurrentR at hArchiveR1 and sets TVis
            // false; Current keeps the archive it last referred to.
            set { if (value) { Selected1 = false; Selected2 = false; selected3 = value; TVis=false; Selected4 = false; 
                if (qHArchive == null)
                {
                    CanExport = false;
                    OnPropertyChanged(() => Selected3); OnPropertyChanged(() => TVis); return;
                }
                    qHArchive.CurrentR =qHArchive?.hArchiveR1;
                    if (qHArchive.hArchiveR1 == null)
                    { CanExport = false; }
                    else
                    {
                        if (qHArchive.hArchiveR1.Count == 0)
                            CanExport = false;
                        else
                            CanExport = true;

                    }
                }
                else selected3 = value; OnPropertyChanged(() => Selected3); OnPropertyChanged(() => TVis); }
        }
        bool selected4;
        public bool Selected4
        {
            get { return selected4; }
            // Same as Selected3, but it uses hArchiveR2 for CurrentR and the CanExport check.
            set { if (value) { Selected1 = false; Selected2 = false; Selected3 = false; selected4 = value; TVis=false;
                    if (qHArchive == null)
                    {
                        CanExport = false;
                        OnPropertyChanged(() => Selected4); OnPropertyChanged(() => TVis); return;
                    }
                    qHArchive.CurrentR = qHArchive.hArchiveR2;
                    if (qHArchive.hArchiveR2 == null)
                    { CanExport = false; }
                    else
                    {
                        if (qHArchive.hArchiveR2.Count == 0)
                            CanExport = false;
                        else
                            CanExport = true;

                    }

                }
                else selected4 = value; OnPropertyChanged(() => Selected4); OnPropertyChanged(() => TVis); }
        }
    }
}
