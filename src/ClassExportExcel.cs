using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DbAgent;

namespace Colposcopy
{
    // SKELETON: to be written
    public static class ClassExportExcel
    {
        public static void ExportToExcelWithFormatDate(DataSet ds, string fileName) { throw new NotImplementedException(); }
    }
}
