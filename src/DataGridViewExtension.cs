using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DbAgent;

namespace Colposcopy
{
    // SKELETON: to be written
    public static class DataGridViewExtension
    {
        public static void SetColumnSortMode(this DataGridView dgv, DataGridViewColumnSortMode mode) { throw new NotImplementedException(); }
    }
}
