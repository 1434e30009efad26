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
                    page.Controls.Add(new DataGridView
                    {
                        Dock = DockStyle.Fill,
                        ReadOnly = true,
                        AllowUserToAddRows = false,
                        AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells,
                        DataSource = table.DataSource
                    });
                    tabs.TabPages.Add(page);
                }
            }
        }
    }
}
