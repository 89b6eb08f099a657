/*
 * Code-behind for a service panel. It binds to the shared App.GMModel and forwards the
 * discrete-output checkbox click to the model's DoutEdit.
 */
using System.Windows;
using System.Windows.Controls;

using Termostat6.Model;
namespace Termostat6.View._720
{
    /// <summary>
    /// Interaction logic for Service.xaml
    /// </summary>
    public partial class Service : UserControl
    {

        GeneralModel model;
        public GeneralModel Model
        {
            get { return model; }
            set { model = value; this.DataContext = model; }
        }

        public Service()
        {
            // The model, and with it the DataContext, is assigned before InitializeComponent, so
            // the XAML bindings find the shared model when they are created.
            this.Model = App.GMModel;
            InitializeComponent();
        }
        /// <summary>
        /// Редактировать дискретные выходы
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DoutCHB_Click(object sender, RoutedEventArgs e)
        {
            Model.DoutEdit();
        }
    }
}
