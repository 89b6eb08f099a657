/*
 * Display model for current-value records, built like the archive model: two HCurrent lists and
 * two HCurrentRelay lists. Assigning a numbered list makes it Current or CurrentR, which in turn
 * selects that list's first record. Whichever list was assigned last becomes the current one
 * shown.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace Termostat6.Unit
{
    public class QHCurrent:BaseModel
    {
        /// <summary>
        /// A plain property: it raises no notification and is never routed into Current.
        /// </summary>
        public ObservableCollection<HCurrent> hArchive0 { get; set; }
        #region

        private ObservableCollection<HCurrent> _hArchive1;
        public ObservableCollection<HCurrent> hArchive1
        {
            get { return _hArchive1; }
            set
            {
                _hArchive1 = value;
                Current = _hArchive1;
                OnPropertyChanged(() => hArchive1);
                OnPropertyChanged(() => Current);
            }
        }
        private HCurrent _SelectedRecored;
        public HCurrent SelectedRecored
        {
            get { return _SelectedRecored; }
            set { _SelectedRecored = value; OnPropertyChanged(() => SelectedRecored); }
        }

        private ObservableCollection<HCurrent> _hArchive2;
        public ObservableCollection<HCurrent> hArchive2
        {
            get { return _hArchive2; }
            set
            {
                _hArchive2 = value;
                Current = _hArchive2;
                OnPropertyChanged(() => hArchive2);
                OnPropertyChanged(() => Current);
            }
        }

        private ObservableCollection<HCurrent> _Current;
        public ObservableCollection<HCurrent> Current
        {
            get { return _Current; }
            // An empty list yields a null selection through FirstOrDefault. A null list leaves
            // SelectedRecored unchanged, though its change is still raised.
            set
            {
                _Current = value;
                OnPropertyChanged(() => Current);
                if (Current != null) SelectedRecored = Current.FirstOrDefault();
                OnPropertyChanged(() => SelectedRecored);
            }
        }


        private ObservableCollection<HCurrentRelay> _hArchiveR1;
        public ObservableCollection<HCurrentRelay> hArchiveR1
        {
            get { return _hArchiveR1; }
            set
            {
                _hArchiveR1 = value;
                CurrentR = _hArchiveR1;
                OnPropertyChanged(() => hArchiveR1);
                OnPropertyChanged(() => CurrentR);
            }
        }

        private ObservableCollection<HCurrentRelay> _hArchiveR2;
        public ObservableCollection<HCurrentRelay> hArchiveR2
        {
            get { return _hArchiveR2; }
            set
            {
                _hArchiveR2 = value;
                CurrentR = _hArchiveR2;
                OnPropertyChanged(() => hArchiveR2);
                OnPropertyChanged(() => CurrentR);
            }
        }

        private ObservableCollection<HCurrentRelay> _CurrentR;
        public ObservableCollection<HCurrentRelay> CurrentR
        {
            get { return _CurrentR; }
            // Works the same for relays: assigning hArchiveR1 or hArchiveR2 ends here and selects
            // the first relay record, or null if the list is empty.
            set
            {
                _CurrentR = value;
                OnPropertyChanged(() => CurrentR);
                if (CurrentR != null) SelectedRRecored = CurrentR.FirstOrDefault();
                OnPropertyChanged(() => SelectedRRecored);
            }
        }

        private HCurrentRelay _SelectedRRecored;
        public HCurrentRelay SelectedRRecored
        {
            get { return _SelectedRRecored; }
            set { _SelectedRRecored = value; OnPropertyChanged(() => SelectedRRecored); }
        }
        #endregion
    }
}
