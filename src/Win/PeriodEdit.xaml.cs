using System.Windows;

namespace Termostat6.Win
{
    /// <summary>
    /// Период в часах и минутах (DataContext: Model.HourMinuteModel).
    /// </summary>
    public partial class PeriodEdit : Window
    {
        public PeriodEdit()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window shown with ShowDialog.
            this.DialogResult = true;
        }
    }
}
