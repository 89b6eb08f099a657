/*
 * Defines a templated WPF control whose look comes from a default style keyed to its own type,
 * with an IndicatorType dependency property that defaults to Ellipse; once the template is
 * applied, its MainGrid element is put into the Active visual state.
 */
namespace BusyIndicator
{
    using System.Windows;
    using System.Windows.Controls;

    public class Indicator : Control
    {
        public static readonly DependencyProperty IndicatorTypeProperty =
            DependencyProperty.Register("IndicatorType", typeof(IndicatorType), typeof(Indicator),
                new PropertyMetadata(IndicatorType.Ellipse));

        public IndicatorType IndicatorType
        {
            get => (IndicatorType)GetValue(IndicatorTypeProperty);
            set => SetValue(IndicatorTypeProperty, value);
        }

        static Indicator()
        {
            // Overriding the default style key makes WPF look up this control's style by the
            // Indicator type instead of using Control's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Indicator),
                new FrameworkPropertyMetadata(typeof(Indicator)));
        }

        public override void OnApplyTemplate()
        {
            // Expects the template to hold an element named MainGrid that defines an Active state;
            // true asks for its transitions to play.
            VisualStateManager.GoToElementState((FrameworkElement)GetTemplateChild("MainGrid"), "Active", true);
        }
    }
}
