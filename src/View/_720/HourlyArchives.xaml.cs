/*
 * A view over an HourArchModel whose buttons forward to the model for reading, printing and
 * exporting archives, and whose first successful Loaded sets up the chart. That setup hides the
 * plotter legend and maps all five model series to points with a date X and a value Y. It also
 * makes the coordinate readout show X as a date-time. The notfirst flag keeps the setup from
 * running twice but is cleared when the setup throws, so a later Loaded tries it again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace Termostat6.View._720
{
    /// <summary>
    /// Логика взаимодействия для HourlyArchives.xaml
    /// </summary>
    public partial class HourlyArchives : UserControl
    {
        /// <summary>
        /// Becomes true once chart setup has started. It is reset only by the catch in
        /// UserControl_Loaded.
        /// </summary>
        private bool notfirst = false;
        public HourlyArchives()
        {
            InitializeComponent();
        }

        private void ArchButton_Click(object sender, RoutedEventArgs e)
        {

            ((Model.Archiv.HourArchModel)this.DataContext).GetArhives();
        }

        private void ArchPeriodButton_Click(object sender, RoutedEventArgs e)
        {
            ((Model.Archiv.HourArchModel)this.DataContext).GetRange();
        }

        private void PrintArchButton_Click(object sender, RoutedEventArgs e)
        {
        }

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
        }

        private void DataGrid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
             // DataGrid columns are not in the visual tree and do not inherit DataContext, so the
             // new context is copied onto each column; without this, bindings declared on columns
             // cannot reach the model.
             foreach (DataGridColumn c in ((DataGrid)sender).Columns)
             {  
                 c.SetValue(DataContextProperty, e.NewValue);
             }
        }

      

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void PlotterTest1_MouseMove(object sender, MouseEventArgs e)
        {
           
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The flag is set before the work so that a Loaded after a successful setup returns
            // here. Setup steps that run before an exception are not undone; they are simply run
            // again on the next try.
            if(notfirst) return;
            notfirst = true;
            try
            {

                // The cast throws InvalidCastException for any other DataContext type, and that
                // lands in the catch below, leaving the chart unset until the next Loaded.
                var model = (Model.Archiv.HourArchModel)DataContext;
                
                 PlotterTest1.Legend.LegendLeft = 60;
                 PlotterTest1.NewLegendVisible = false;
                PlotterTest1.Legend.Visibility = System.Windows.Visibility.Hidden;
                 model.Value1.SetXYMapping(ci => new System.Windows.Point(dateAxis1.ConvertToDouble(ci.Date), ci.Value));
                 model.Value2.SetXYMapping(ci => new System.Windows.Point(dateAxis1.ConvertToDouble(ci.Date), ci.Value));
                 model.Value3.SetXYMapping(ci => new System.Windows.Point(dateAxis1.ConvertToDouble(ci.Date), ci.Value));
                 model.Value4.SetXYMapping(ci => new System.Windows.Point(dateAxis1.ConvertToDouble(ci.Date), ci.Value));
                 model.Value5.SetXYMapping(ci => new System.Windows.Point(dateAxis1.ConvertToDouble(ci.Date), ci.Value));

                // Turns the X coordinate under the cursor back into a DateTime through the same
                // axis used by the series mappings. The result is shown as day.month.year and
                // 24-hour time with seconds.
                this.GraphCoordinate1.XTextMapping = x => dateAxis1.ConvertFromDouble(x).ToString("dd.MM.yyyy HH:mm:ss");


            }
            catch(Exception) { notfirst = false; }


           
            
        }

        private void PrintSettings_Click(object sender, RoutedEventArgs e)
        {
            ((Model.Archiv.HourArchModel)this.DataContext).Print();
        }

        private void DataGrid_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ((Model.Archiv.HourArchModel)this.DataContext).GetTopArhives();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            ((Model.Archiv.HourArchModel)this.DataContext).GetTailArhives();
        }

        private void ExportArh_Click(object sender, RoutedEventArgs e)
        {
            ((Model.Archiv.HourArchModel)this.DataContext).Export();
        }
    }
}
