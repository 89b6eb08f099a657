namespace Termostat6.View._720
{
    /// <summary>
    /// Interaction logic for ecomode1.xaml
    /// </summary>
    public partial class EcoMode1
    {
        /// <summary>
        /// The code-behind only loads the XAML; there are no handlers here.
        /// </summary>
        public EcoMode1()
        {
            InitializeComponent();
        }
    }
}
