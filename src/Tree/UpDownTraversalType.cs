/*
 * Names the two vertical directions of traversal: top-down, bottom-up.
 */
namespace Termostat6.Tree
{
    public enum UpDownTraversalType
    {
        TopDown, BottomUp
    }
}
