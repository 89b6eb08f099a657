using System;
using System.Linq;
using System.Windows;
using Termostat6.Data;
using Termostat6.Unit;

namespace Termostat6.Tree
{
    /// <summary>
    /// The device tree. A model's HasChanged / HasError (ActivateParam with the page's Id) marks the node with that Id.
    /// </summary>
    public class DevTreeModel : IDisposable
    {
        public DevTreeModel(DevTNode device)
        {
            Root = new TreeNode<TNode>(device);
            Items = new[] { Root };
            App.Eventpool.Subscribe(EventPoolEnum.EventPoolAllowedEvents.HasChanged.ToString(), OnHasChanged);
            App.Eventpool.Subscribe(EventPoolEnum.EventPoolAllowedEvents.HasError.ToString(), OnHasError);
        }

        public TreeNode<TNode> Root { get; private set; }

        /// <summary>
        /// The top level of the tree view: the device.
        /// </summary>
        public TreeNode<TNode>[] Items { get; private set; }

        private void OnHasChanged(object sender, EventArgs e)
        {
            Mark(Works.HasChanged, e.EventConvertAP());
        }

        private void OnHasError(object sender, EventArgs e)
        {
            Mark(Works.HasError, e.EventConvertAP());
        }

        // The nodes are bound to the tree view: they are set on the UI thread.
        private void Mark(Works work, ActivateParam param)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                foreach (var node in Root.Descendants().Where(n => n.Id == param.idPoint))
                    node.Dowork(work, param.Value, "");
            }));
        }

        public void Dispose()
        {
            App.Eventpool.UnSubscribe(EventPoolEnum.EventPoolAllowedEvents.HasChanged.ToString(), OnHasChanged);
            App.Eventpool.UnSubscribe(EventPoolEnum.EventPoolAllowedEvents.HasError.ToString(), OnHasError);
        }
    }
}
