// Stand-in for the Crystal Reports viewer control (CrystalDecisions.Windows.Forms), which cannot be had here.
// It shows each table bound to the ReportDocument in its own tab, so the report's data can be read on screen.
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDecisions.Windows.Forms
{
    public class CrystalReportViewer : UserControl
    {
        private readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };
        private object reportSource;

        public CrystalReportViewer() { Controls.Add(tabs); }

        public object ReportSource
        {
            get { return reportSource; }
            set
            {
                reportSource = value;
                tabs.TabPages.Clear();
                ReportDocument rpt = value as ReportDocument;
                if (rpt == null)
                    return;
                foreach (Table table in rpt.Database.Tables)
                {
                    if (table.DataSource == null)
                        continue;
                    TabPage page = new TabPage(table.DataSource.TableName);
                    DataGridView grid = new DataGridView
                    {
                        Dock = DockStyle.Fill,
                        ReadOnly = true,
                        AllowUserToAddRows = false,
                        AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells
                    };
                    // Mono's grid makes no column for a picture (byte[]) by itself,
                    foreach (System.Data.DataColumn c in table.DataSource.Columns)
                        if (c.DataType == typeof(byte[]))
                        {
                            grid.RowTemplate.Height = 120;
                            grid.Columns.Add(new DataGridViewImageColumn { DataPropertyName = c.ColumnName, Name = c.ColumnName, Width = 160, AutoSizeMode = DataGridViewAutoSizeColumnMode.None, ImageLayout = DataGridViewImageCellLayout.Zoom });
                        }
                    // and converts a missing picture (DBNull) to an error instead of an empty cell.
                    grid.CellFormatting += (s, e) =>
                    {
                        if (e.Value == System.DBNull.Value && grid.Columns[e.ColumnIndex] is DataGridViewImageColumn) { e.Value = null; e.FormattingApplied = true; }
                    };
                    grid.DataSource = table.DataSource;
                    page.Controls.Add(grid);
                    tabs.TabPages.Add(page);
                }
            }
        }
    }
}
