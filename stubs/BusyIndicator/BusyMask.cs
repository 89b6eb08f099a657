// Stand-in for the BusyIndicator library (not served on NuGet): BusyMask and IndicatorType, only what this program
// uses; its Indicator is src/BusyIndicator/Indicator.cs. Templates of both: Generic.xaml beside this file.
[assembly: System.Windows.ThemeInfo(System.Windows.ResourceDictionaryLocation.None,
    System.Windows.ResourceDictionaryLocation.SourceAssembly)]

namespace BusyIndicator
{
    using System.Windows;
    using System.Windows.Controls;

    public enum IndicatorType
    {
        Ellipse
    }

    // Shows its Content; while IsBusy, a mask with the indicator and BusyContent covers it.
    public class BusyMask : ContentControl
    {
        public static readonly DependencyProperty IsBusyProperty =
            DependencyProperty.Register("IsBusy", typeof(bool), typeof(BusyMask), new PropertyMetadata(false));

        public static readonly DependencyProperty BusyContentProperty =
            DependencyProperty.Register("BusyContent", typeof(object), typeof(BusyMask), new PropertyMetadata(null));

        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }

        public object BusyContent
        {
            get => GetValue(BusyContentProperty);
            set => SetValue(BusyContentProperty, value);
        }

        static BusyMask()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BusyMask),
                new FrameworkPropertyMetadata(typeof(BusyMask)));
        }
    }
}
