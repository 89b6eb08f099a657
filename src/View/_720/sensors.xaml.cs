/*
 * Code-behind for the sensors page. Like General, it sets Model and DataContext from App.GMModel
 * before InitializeComponent, so both views bind to that same model.
 */
using Termostat6.Model;

namespace Termostat6.View._720
{
    /// <summary>
    /// Interaction logic for sensors.xaml
    /// </summary>
    public partial class Sensors
    {
        public GeneralModel Model
        {
            get { return this.model; }
            set { this.model = value; this.DataContext = this.model; }
        }

        private GeneralModel model;

        public Sensors()
        {
            this.Model = App.GMModel;
            InitializeComponent();
        }
    }
}
