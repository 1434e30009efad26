/*
 * Shows a loaded report document in a modal window. showReport titles the window with the report
 * file's base name and hands the document to the viewer control.
 */
using System;
using System.IO;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Windows.Forms;

namespace Colposcopy
{
    /// <summary>
    /// Modal window that shows a report document in the report viewer.
    /// </summary>
    public class ReportForm : Form
    {
        private CrystalReportViewer crystalReportViewer1;

        // The callers pass the history folder and false: nothing here saves a copy of the report.
        public ReportForm(string historyReportFolder, bool saveHistory)
        {
            InitializeComponent();
        }

        public void showReport(ReportDocument rpt, int page, IWin32Window owner, bool print)
        {
            // Backslashes become slashes first so that the name is cut correctly where Path does
            // not treat a backslash as a separator; for example, C:\Reports\Visit.rpt gives Visit.
            this.Text = Path.GetFileNameWithoutExtension(rpt.FileName.Replace('\\', '/'));
            crystalReportViewer1.ReportSource = rpt;
            this.ShowDialog(owner);
        }

        private void InitializeComponent()
        {
            this.crystalReportViewer1 = new CrystalDecisions.Windows.Forms.CrystalReportViewer();
            this.SuspendLayout();
            // 
            // crystalReportViewer1
            // 
            this.crystalReportViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.crystalReportViewer1.Location = new System.Drawing.Point(0, 0);
            this.crystalReportViewer1.Name = "crystalReportViewer1";
            this.crystalReportViewer1.Size = new System.Drawing.Size(984, 661);
            this.crystalReportViewer1.TabIndex = 0;
            // 
            // ReportForm
            // 
            this.ClientSize = new System.Drawing.Size(984, 661);
            this.Controls.Add(this.crystalReportViewer1);
            this.Name = "ReportForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Report";
            this.ResumeLayout(false);
        }
    }
}
