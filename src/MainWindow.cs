using System.Windows;
using System.Windows.Controls;
using System.Data.SqlClient;
using System.Windows.Controls.Primitives;
using Termostat.Common.Interfaces;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Linq.Expressions; 
using System.Printing;
using System.Drawing.Printing;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using Termostat_2K.Calandar;

namespace Termostat6
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            App.Сontours = new Model.СontourModel[2];
            App.Сontours[0] = new Model.СontourModel(1);
            App.Сontours[0].ID = 10531009;
            App.Сontours[1] = new Model.СontourModel(2);
            App.Сontours[1].ID = 10531010;
            App.GMModel = new Model.GeneralModel();

            InitializeComponent();
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void ConnectToDEV_1_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
