namespace Termostat6.View._720
{
    /// <summary>
    /// Interaction logic for ecomode4.xaml
    /// </summary>
    public partial class EcoMode4
    {
        public EcoMode4()
        {
            // The code-behind only loads the XAML; there are no handlers here.
            InitializeComponent();
        }
    }
}
