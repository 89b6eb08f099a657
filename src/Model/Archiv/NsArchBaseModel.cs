/*
 * NS archive page built on ArchModel with the NS event tags. Result holds the records that the
 * dispatcher converts from the protocol's NS buffer. Export and Print write one report named "NS"
 * with report type 1.
 */
using System.Collections.ObjectModel;
using Termostat6.Unit;
using E = EventPoolEnum.EventPoolAllowedEvents;

namespace Termostat6.Model.Archiv
{
    public class NsArchBaseModel : ArchModel
    {
        public NsArchBaseModel()
            : base("Чтение архива НС", E.GetNSArhives, E.GetNSArhivesRange, E.GetTopNSArhives, E.GetTailNSArhives, E.GetRangeNSArhives)
        {
            Result = new ObservableCollection<NS>();
        }

        public ObservableCollection<NS> Result { get; set; }

        internal void Update()
        {
            // Result's setter raises no change, so the dispatcher calls this after replacing the
            // collection.
            OnPropertyChanged(() => Result);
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
    }
}
