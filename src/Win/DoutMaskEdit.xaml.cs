/*
 * Dialog that shows the low 16 bits of a mask as check boxes and rebuilds Mask from them on
 * confirm. When it is closed otherwise, Mask keeps the value passed in.
 */
using System.Windows;
using System.Windows.Controls;

namespace Termostat6.Win
{
    /// <summary>
    /// Маска НС дискретного выхода: по флажку на каждый из 16 битов.
    /// </summary>
    public partial class DoutMaskEdit : Window
    {
        public int Mask { get; private set; }

        public DoutMaskEdit(int mask)
        {
            InitializeComponent();
            Mask = mask;
            for (int i = 0; i < 16; i++)
                Bits.Children.Add(new CheckBox { Content = "Бит " + i, IsChecked = ((mask >> i) & 1) != 0, Margin = new Thickness(2) });
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Mask = 0;
            // Child i is bit i. Bits above 15 are dropped, so 0x10005 comes back as 0x0005.
            for (int i = 0; i < 16; i++)
                if (((CheckBox)Bits.Children[i]).IsChecked == true)
                    Mask |= 1 << i;
            this.DialogResult = true;
        }
    }
}
