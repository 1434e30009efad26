/*
 * Applies one sort mode to every column already in the grid; columns added later keep their own
 * mode.
 */
using System.Windows.Forms;

namespace Colposcopy
{
    public static class DataGridViewExtension
    {
        public static void SetColumnSortMode(this DataGridView dgv, DataGridViewColumnSortMode mode)
        {
            foreach (DataGridViewColumn column in dgv.Columns)
                column.SortMode = mode;
        }
    }
}
