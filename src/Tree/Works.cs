/*
 * Numbers nine node flags explicitly, zero through eight, in declared order.
 */
namespace Termostat6.Tree
{
    public enum Works
    {
        HasChanged = 0, HasError = 1, IsExpanded = 2, IsVisible = 3, CanChanged = 4, CanError=5,CanHidden=6, CanSave=7, nAccess = 8
    }
}
