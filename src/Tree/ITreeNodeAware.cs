/*
 * Lets a T, which needs a parameterless constructor, hold its TreeNode.
 */
namespace Termostat6.Tree
{
    public interface ITreeNodeAware<T> where T : new()
    {
        TreeNode<T> Node { get; set; }
    }

}
