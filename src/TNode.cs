/*
 * Holds the name, id and display flags of one node of the device tree. DevTreeModel walks the
 * tree's values, picks the nodes whose Id equals an event's idPoint, and passes the HasChanged or
 * HasError mark to them on the UI thread. Every setter stores the field and then notifies, even
 * when the new value equals the old one.
 */
namespace Termostat6
{
    /// <summary>
    /// A node of the device tree (device, group or page) with the marks the tree shows.
    /// </summary>
    public class TNode : BaseModel
    {
        protected string name;
        /// <summary>
        /// Several nodes may share an Id; a mark sent for that Id reaches all of them.
        /// </summary>
        protected long id;
        /// <summary>
        /// These fields are protected, so a subclass that writes one directly sends no change
        /// notice and a bound view keeps the old state.
        /// </summary>
        protected bool canHidden, isVisible, hasError, hasChanged, canChanged, canError, isExpanded;

        public string Name { get { return name; } set { name = value; OnPropertyChanged(() => Name); } }
        public long Id { get { return id; } set { id = value; OnPropertyChanged(() => Id); } }
        public bool CanHidden { get { return canHidden; } set { canHidden = value; OnPropertyChanged(() => CanHidden); } }
        public bool IsVisible { get { return isVisible; } set { isVisible = value; OnPropertyChanged(() => IsVisible); } }
        public bool HasError { get { return hasError; } set { hasError = value; OnPropertyChanged(() => HasError); } }
        public bool HasChanged { get { return hasChanged; } set { hasChanged = value; OnPropertyChanged(() => HasChanged); } }
        public bool CanChanged { get { return canChanged; } set { canChanged = value; OnPropertyChanged(() => CanChanged); } }
        public bool CanError { get { return canError; } set { canError = value; OnPropertyChanged(() => CanError); } }
        public bool IsExpanded { get { return isExpanded; } set { isExpanded = value; OnPropertyChanged(() => IsExpanded); } }
    }
}
