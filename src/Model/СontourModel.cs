/*
 * Groups the valve, graph, corrector, eco and relay models of one numbered contour, creates them
 * together in the constructor and clears all their change and error flags in a single call.
 */
using System;

namespace Termostat6.Model
{
    public class СontourModel : BaseModel
    {
        #region variables
        public long ID { get; set; }
        public VelveModel velveModel { get; set; }
        public GrapModel grap { get; set; }
        private EcoModel _ecoModel;
        /// <summary>
        /// Only this member raises PropertyChanged when it is replaced; the other model properties
        /// are plain auto-properties.
        /// </summary>
        public EcoModel ecoModel { get { return _ecoModel; } set { _ecoModel = value; OnPropertyChanged(() => ecoModel); } }
        public CorrectorModel corrector { get; set; }

        public RelayModel relay { get; set; }

        public int Num { get; internal set; }
        #endregion

        #region CreatingModel
        /// <summary>
        /// Of the child models, only the relay receives the contour number. Each child is
        /// constructed fresh, so the valve model runs its OnCreate defaults here.
        /// </summary>
        public СontourModel(Int32 _num)
        {
           
            this.Num = _num;
            velveModel = new VelveModel();
            grap = new GrapModel();
            corrector = new CorrectorModel();
            ecoModel = new EcoModel();
            relay = new RelayModel(_num);
        }
        #endregion

        #region FlagClear
        /// <summary>
        /// Clears each child model's flags in turn, starting with the valve model and ending with
        /// the relay.
        /// </summary>
        internal void FlagClear()
        {
            this.velveModel.FlagClear();
            this.grap.FlagClear();
            this.corrector.FlagClear();
            this.ecoModel.FlagClear();
            this.relay.FlagClear();
         }
        #endregion
    }
}
