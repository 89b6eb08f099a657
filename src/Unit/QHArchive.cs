/*
 * View-model that holds two archive record lists and two relay record lists for display. Assigning
 * hArchive1 or hArchive2 makes that list Current, and assigning Current selects its first record.
 * The relay lists drive CurrentR and SelectedRRecored in the same way. The list set most recently
 * is the one exposed as current.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace Termostat6.Unit
{
    public class QHArchive:BaseModel
    {
        /// <summary>
        /// A plain property: it raises no change notification and does not affect Current.
        /// </summary>
        public ObservableCollection<HArchive> hArchive0 { get; set; }

        ObservableCollection<HArchive> _hArchive1;
        public ObservableCollection<HArchive> hArchive1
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
        HArchive _SelectedRecored;
        public HArchive SelectedRecored
        { 
            get{return _SelectedRecored;}
            set{ _SelectedRecored = value;OnPropertyChanged(() => SelectedRecored);}
         }

        ObservableCollection<HArchive> _hArchive2;
        public ObservableCollection<HArchive> hArchive2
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

        ObservableCollection<HArchive> _Current;
        public ObservableCollection<HArchive> Current
        {
            get { return _Current; }
            // An empty list sets SelectedRecored to null through FirstOrDefault. A null list keeps
            // the previous selection but still raises the SelectedRecored change.
            set { _Current = value;
               OnPropertyChanged(() => Current);
                if(Current != null)SelectedRecored = Current.FirstOrDefault();
                OnPropertyChanged(() => SelectedRecored);
            }
        }


        ObservableCollection<HArchiveRelay> _hArchiveR1;
        public ObservableCollection<HArchiveRelay> hArchiveR1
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

        ObservableCollection<HArchiveRelay> _hArchiveR2;
        public ObservableCollection<HArchiveRelay> hArchiveR2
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

        ObservableCollection<HArchiveRelay> _CurrentR;
        public ObservableCollection<HArchiveRelay> CurrentR
        {
            get { return _CurrentR; }
            // Example: setting hArchiveR2 to a three-item list makes it CurrentR and selects its
            // first item. A null list keeps the old relay selection.
            set
            {
                _CurrentR = value;
                OnPropertyChanged(() => CurrentR);
                if (CurrentR != null) SelectedRRecored = CurrentR.FirstOrDefault();
                OnPropertyChanged(() => SelectedRRecored);
            }
        }

        HArchiveRelay _SelectedRRecored;
        public HArchiveRelay SelectedRRecored
        {
            get { return _SelectedRRecored; }
            set { _SelectedRRecored = value; OnPropertyChanged(() => SelectedRRecored); }
        }
    }
}
