/*
 * Names the two orders for walking a tree: depth-first, breadth-first.
 */
namespace Termostat6.Tree
{
    public enum DepthBreadthTraversalType
    {
        DepthFirst, BreadthFirst
    }
}
