/*
 * A view over a CurrentModel that sets up its chart on load and sends its two buttons to the
 * model's GetCurrent and Clear. Each of the model's four series is plotted with the item's Date,
 * converted by dateAxis1, as X and its Value as Y.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Termostat6.View._720
{
    /// <summary>
    /// Логика взаимодействия для Current.xaml
    /// </summary>
    public partial class Current : UserControl
    {
        public Current()
        {
            InitializeComponent();
        }

        // точки графиков: время по оси дат, температура
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The cast throws if DataContext is another type; if it is null, the cast succeeds and
            // reading Value1 throws instead.
            var model = (Termostat6.Unit.CurrentModel)DataContext;
            // This runs on every Loaded with no guard, so each load sets the same mapping again.
            foreach (var series in new[] { model.Value1, model.Value2, model.Value3, model.Value4 })
                series.SetXYMapping(ci => new Point(dateAxis1.ConvertToDouble(ci.Date), ci.Value));
        }

        private void StartStop_Click(object sender, RoutedEventArgs e)
        {
           ((Termostat6.Unit.CurrentModel)DataContext).GetCurrent();
        }

        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            ((Termostat6.Unit.CurrentModel)DataContext).Clear();
        }

        private void DGCurrenValue_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

 

        private void DGCurrenValue_Loaded(object sender, RoutedEventArgs e)
        {
        }

  
        private void PlotterTest1_MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
           
        }

        private void DataGrid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        private void DataGrid_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
    }
