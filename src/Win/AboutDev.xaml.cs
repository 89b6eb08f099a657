/*
 * Shows the device information from an AboutDevModel, and its button closes the window.
 */
using System.Windows;
using Termostat6.Win.models;


namespace Termostat6.Win
{
    /// <summary>
    /// Interaction logic for AboutDev.xaml
    /// </summary>
    public partial class AboutDev : Window
    {
        private Termostat6.Win.models.AboutDevModel _model = null;
        public Termostat6.Win.models.AboutDevModel Model
        {
            get { return _model; }
            // Assigning the model also makes it the DataContext, so the displayed fields come from
            // it.
            set { _model = value; this.DataContext = _model; }
        }
        public AboutDev()
        {
            InitializeComponent();
        }
        /// <summary>
        /// This constructor binds the given model; the parameterless one leaves the window without
        /// any model.
        /// </summary>
        public AboutDev(AboutDevModel model)
        {
            InitializeComponent();
            this.Model = model;
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
