namespace Termostat6.View._720
{
    /// <summary>
    /// Interaction logic for ecomode2.xaml
    /// </summary>
    public partial class EcoMode2
    {
        public EcoMode2()
        {
            // The code-behind only loads the XAML; there are no handlers here.
            InitializeComponent();
        }
    }
}
