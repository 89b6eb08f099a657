/*
 * A view whose buttons each call one method of its NsArchBaseModel data context to read, print or
 * export archives. Each handler casts DataContext, so any other type throws on the click.
 */
using System.Windows;
using System.Windows.Controls;


namespace Termostat6.View._720
{
    /// <summary>
    /// Логика взаимодействия для NSArchives.xaml
    /// </summary>
    public partial class NSArchives : UserControl
    {
        public NSArchives()
        {
            InitializeComponent();
        }

        private void ArchButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ((Model.Archiv.NsArchBaseModel)DataContext).GetArhives();
        }

        private void ArchPeriodButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ((Model.Archiv.NsArchBaseModel)DataContext).GetRange();
        }

        private void PrintArchButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
           ((Model.Archiv.NsArchBaseModel)DataContext).Print();
    }

        private void DataGrid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Columns sit outside the visual tree and get no inherited DataContext. Handing each
            // column the grid's new context lets bindings declared on the columns resolve against
            // the model.
            foreach (DataGridColumn c in ((DataGrid)sender).Columns)
            {
                c.SetValue(DataContextProperty, e.NewValue);
            }
        }

 

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ((Model.Archiv.NsArchBaseModel)this.DataContext).GetTopArhives();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            ((Model.Archiv.NsArchBaseModel)this.DataContext).GetTailArhives();
        }

        private void ExportArchButton_Click(object sender, RoutedEventArgs e)
        {
            ((Model.Archiv.NsArchBaseModel)this.DataContext).Export();
            
        }
    }
}
