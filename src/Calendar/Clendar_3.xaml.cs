/*
 * Shows a yearly calendar whose C_Yaer model the control creates itself; each of the two buttons
 * moves the model's Year by one and then calls Update.
 */
using System.Windows;
using System.Windows.Controls;
using Termostat_2K.Calandar;

namespace Termostat6.Calendar
{
    /// <summary>
    /// Годовой календарь режимов экономии; сам держит свою модель C_Yaer.
    /// </summary>
    public partial class Clendar_3 : UserControl
    {
        public Clendar_3()
        {
            InitializeComponent();
            DataContext = new C_Yaer();
        }

        private void PrevYear_Click(object sender, RoutedEventArgs e)
        {
            ShowYear(-1);
        }

        private void NextYear_Click(object sender, RoutedEventArgs e)
        {
            ShowYear(1);
        }

        private void ShowYear(int step)
        {
            // The cast needs DataContext to still be a C_Yaer; if another object is set as
            // DataContext, the cast throws.
            var year = (C_Yaer)DataContext;
            year.Year += step;
            year.Update();
        }
    }
}
