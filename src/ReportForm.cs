using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DbAgent;

namespace Colposcopy
{
    // SKELETON: to be written
    public class ReportForm : Form
    {
        public ReportForm(string historyReportFolder, bool saveHistory) { }
        public void showReport(CrystalDecisions.CrystalReports.Engine.ReportDocument rpt, int n, Form owner, bool print) { throw new NotImplementedException(); }
    }
}
