using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Termostat6.Tree
{
    public interface ITreeNodeList<T> : IList<ITreeNode<T>>, INotifyPropertyChanged
    {
        /// <summary>
        /// Adds an ITreeNode to the list of children.
        /// </summary>
        /// <param name="node">The ITreeNode element</param>
        /// <returns>The ITreeNode that was added</returns>
        new ITreeNode<T> Add(ITreeNode<T> node);
    }
}
