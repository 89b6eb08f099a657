/*
 * Names five relations of a node, from ancestor through descendant.
 */
namespace Termostat6.Tree
{
    public enum NodeRelationType
    {

        Ancestor, Parent, Self, Child, Descendant
    }
}
