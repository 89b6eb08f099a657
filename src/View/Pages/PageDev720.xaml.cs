/*
 * Displays the device page for a Tree_Builder, and that builder also becomes the DataContext so
 * the XAML bindings resolve against it.
 */
using System.Windows.Controls;

namespace Termostat6.View.Pages
{
    /// <summary>
    /// Interaction logic for PageDev720.xaml
    /// </summary>
    public partial class PageDev720 : UserControl
    {
        protected Termostat6.Tree.Tree_Builder _model = null;



        public Termostat6.Tree.Tree_Builder Model
        {
            get { return _model; }
            // Setting Model also sets DataContext, so a new builder rebinds the whole page.
            set { _model = value; this.DataContext = _model; }
        }
        public PageDev720()
        {
            InitializeComponent();
        }
        public PageDev720(Termostat6.Tree.Tree_Builder model)
        {
            InitializeComponent();
            this.Model = model;
        }
    }
}
