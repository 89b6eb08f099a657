/*
 * Opens a window that shows an EcoModel as a year calendar by passing that model to the calendar
 * control's C_Yaer context.
 */
using System.Windows;

namespace Termostat6.Win
{
    /// <summary>
    /// Interaction logic for CalendarWindow.xaml
    /// </summary>
    public partial class CalendarWindow : Window
    {
        private Termostat6.Model.EcoModel _model = null;
        public Termostat6.Model.EcoModel Model
        {
            get { return _model; }
            set { _model = value; this.DataContext = _model; }
        }
        public CalendarWindow(Termostat6.Model.EcoModel data)
        {
            InitializeComponent();
            // Model has to be set before the next two lines, because UpdateGraph takes this.Model.
            this.Model = data;
            (this.Calendar_3.DataContext as Termostat_2K.Calandar.C_Yaer).UpdateGraph(this.Model, true);
            (this.Calendar_3.DataContext as Termostat_2K.Calandar.C_Yaer).Update();
        }
       
    }
}
