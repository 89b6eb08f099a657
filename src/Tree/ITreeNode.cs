namespace Termostat6.Tree
{
    /// <summary>
    /// A node of a tree holding a value.
    /// </summary>
    public interface ITreeNode<T>
    {
        T Value { get; }
    }
}
