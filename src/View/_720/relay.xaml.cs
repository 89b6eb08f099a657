namespace Termostat6.View._720
{
    /// <summary>
    /// Interaction logic for relay.xaml
    /// </summary>
    public partial class Relay
    {
        public Relay()
        {
            // The code-behind only loads the XAML; there are no handlers here.
            InitializeComponent();
        }
    }
}
