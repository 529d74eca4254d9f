using System.Windows.Controls;

namespace BelsaTra.GarmeRix
{
    /// <summary>
    /// A tree view whose rows are laid out in GridView columns, which AutoStretchColumn sizes.
    /// </summary>
    public class ColumnTreeView : TreeView
    {
        public GridViewColumnCollection Columns { get; } = new GridViewColumnCollection();
    }
}
