/*
 * Lets the user read and page through the events archive, and each button hands its command to the
 * EventsRecordArhModel in DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Termostat6.Model.Archiv;

namespace Termostat6.View._720
{
    /// <summary>
    /// Interaction logic for EventsArchives.xaml
    /// </summary>
    public partial class EventsArchives : UserControl
    {
        public EventsArchives()
        {
            InitializeComponent();
        }

        private void ArchButton_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as EventsRecordArhModel).GetArhives();
        }
        private void ArchPeriodButton_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as EventsRecordArhModel).GetRange();
        }

        private void PrintArchButton_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as EventsRecordArhModel).Print();
        }

        /// <summary>
        /// DataGrid columns are not part of the visual tree and do not inherit DataContext, so each
        /// column gets the new context here so that its bindings reach the model.
        /// </summary>
        private void DataGrid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            foreach (DataGridColumn column in (sender as DataGrid).Columns)
            {
                column.SetValue(FrameworkElement.DataContextProperty, e.NewValue);
            }
        }
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as EventsRecordArhModel).GetTopArhives();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            (this.DataContext as EventsRecordArhModel).GetTailArhives();
        }

        private void ExportArchButton_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as EventsRecordArhModel).Export();
        }
    }
}
