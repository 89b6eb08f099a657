/*
 * Code-behind for a schema view bound to the shared App.GMModel. Its ID_ dependency property
 * pushes each new value into the model's showId.
 */
using System.Windows;
using System.Windows.Controls;
using Termostat6.Model;


namespace Termostat6.View._720
{
    /// <summary>
    /// Interaction logic for ShemaControl.xaml
    /// </summary>
    public partial class ShemaControl : UserControl
    {
        GeneralModel model;
        public GeneralModel Model
        {
            get { return model; }
            set { model = value; this.DataContext = model; }
        }

        /// <summary>
        /// Свойство ID_
        /// </summary>
        public long ID_
        {
            get { return (long)GetValue(ID_Property); }
            set { SetValue(ID_Property, value); }
        }

        public static readonly DependencyProperty ID_Property = DependencyProperty.Register("ID_", typeof(long),
           typeof(ShemaControl), new FrameworkPropertyMetadata((long)0,
                       FrameworkPropertyMetadataOptions.None | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                       new PropertyChangedCallback(OnIDSet)));
        /// <summary>
        /// Writes to App.GMModel rather than to the instance's Model; both refer to the same object
        /// only while Model still holds App.GMModel. The callback fires only on a change, so
        /// setting ID_ back to 0 from its default does not call it.
        /// </summary>
        static private void OnIDSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            App.GMModel.showId = (long)e.NewValue;
        }




        public ShemaControl()
        {
            this.Model = App.GMModel;
            // ID_ is read before InitializeComponent, so showId receives the value held at that
            // moment, which is the registered default 0 unless something has already set it.
            Model.showId = ID_;
            InitializeComponent();
        }
    }
}
