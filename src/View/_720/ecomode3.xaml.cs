/*
 * Code-behind for a view over a ThirdEconomyMode model. The edit, up and down buttons call
 * AddRange, Up and Down on the DataContext, which must be a ThirdEconomyMode.
 */
using System.Windows;
using System.Windows.Controls;
using Termostat6.Model.Economy;

namespace Termostat6.View._720
{
    /// <summary>
    /// Interaction logic for ecomode3.xaml
    /// </summary>
    public partial class EcoMode3
    {
        public EcoMode3()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Editbutton_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ThirdEconomyMode).AddRange();
        }

        /// <summary>
        /// No index or item is passed, so Up and Down must work from state kept inside the model.
        /// </summary>
        private void UpButton_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ThirdEconomyMode).Up();
        }

        private void DownButton_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ThirdEconomyMode).Down();
        }
    }
}
