/*
 * Tells whether a node change added or removed a node.
 */
namespace Termostat6.Tree
{
    public enum NodeChangeType
    {
        NodeAdded,
        NodeRemoved
    }
}
