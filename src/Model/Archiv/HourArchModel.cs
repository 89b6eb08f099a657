/*
 * Hourly archive page built on ArchModel with the hourly event tags. It keeps the QHArchive that
 * the dispatcher rebuilds from the protocol's buffer after each read, and five graph sources that
 * the dispatcher clears and refills from the summary table hArchive0. Export and Print walk the
 * non-empty tables given by Tables() and hand each table's number to the protocol file, with a
 * name built from TableName and report type 0. The export and print calls differ only in the flag
 * passed to createname and in the protocol method called.
 */
using System.Collections.Generic;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Termostat6.Data;
using Termostat6.Unit;
using E = EventPoolEnum.EventPoolAllowedEvents;

namespace Termostat6.Model.Archiv
{
    public class HourArchModel : ArchModel
    {
        public HourArchModel()
            : base("Чтение часового архива", E.GetArhives, E.GetArhivesRange, E.GetTopArhives, E.GetTailArhives, E.GetRangeArhives)
        {
            // Builds an archive from an empty list so that qHArchive is not null before the first
            // read. GetArhivesComleat passes this object back into FromL.
            qHArchive = new List<HArchiveL>().FromL(null);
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

        // таблицы ProtocolFile: 0, 1 — температуры контуров 1 и 2, 2, 3 — реле; пустые не выводятся
        private IEnumerable<int> Tables()
        {
            // The four tables have different element types, so they are viewed as IList to test
            // them alike. The array index is the table number sent to ExportArh and PrintArh.
            var tables = new System.Collections.IList[] { qHArchive.hArchive1, qHArchive.hArchive2, qHArchive.hArchiveR1, qHArchive.hArchiveR2 };
            for (int num = 0; num < tables.Length; num++)
                if ((tables[num] != null) && (tables[num].Count != 0))
                    yield return num;
        }

        private string TableName(int num)
        {
            // Number 0 gives "1", 1 gives "2", 2 gives "R1" and 3 gives "R2".
            return (num < 2 ? "" : "R") + (num % 2 + 1);
        }

        internal void Export()
        {
            int repoType = 0;
            foreach (int num in Tables())
            {
                // createname is passed false here and true in Print, and is otherwise called with
                // the same arguments.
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
