/*
 * Code-behind for a thermometer view. Its constructor sets the shared App.GMModel as the
 * DataContext before the XAML is loaded.
 */
using Termostat6.Model;
using System.Windows;
using System.Windows.Controls;

namespace Termostat6.View._720
{
    /// <summary>
    /// Interaction logic for Termometr.xaml
    /// </summary>
    public partial class Termometr : UserControl
    {

        GeneralModel model;
        public GeneralModel Model
        {
            get { return model; }
            set { model = value; this.DataContext = model; }
        }

        public Termometr()
        {
            this.Model=App.GMModel;       
            InitializeComponent();
        }
    }
}
