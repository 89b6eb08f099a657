using System.Windows;
using System.Windows.Controls;

namespace Termostat6.Tree
{
    /// <summary>
    /// The device tree (DataContext: Tree_Builder) beside the page of the chosen node.
    /// </summary>
    public partial class DevTree : UserControl
    {
        public DevTree()
        {
            InitializeComponent();
        }

        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var node = e.NewValue as TreeNode<TNode>;
            page.Content = node == null ? null : ((Tree_Builder)DataContext).GetPage(node.Value);
        }
    }
}
