using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Termostat6.Tree
{
    /// <summary>
    /// A node of a tree: its value and its child nodes.
    /// </summary>
    public class TreeNode<T> : ITreeNode<T>
    {
        public TreeNode(T value)
        {
            Value = value;
            Children = new ObservableCollection<TreeNode<T>>();
        }

        public T Value { get; private set; }

        public ObservableCollection<TreeNode<T>> Children { get; private set; }

        /// <summary>
        /// Adds a child node holding value and returns it.
        /// </summary>
        public TreeNode<T> Add(T value)
        {
            var node = new TreeNode<T>(value);
            Children.Add(node);
            return node;
        }

        /// <summary>
        /// The values of this node and of every node below it.
        /// </summary>
        public IEnumerable<T> Descendants()
        {
            yield return Value;
            foreach (var child in Children)
                foreach (var value in child.Descendants())
                    yield return value;
        }
    }
}
