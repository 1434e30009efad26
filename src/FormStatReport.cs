using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DbAgent;

namespace Colposcopy
{
    // SKELETON: to be written
    public class FormStatReport : Form
    {
        public FormStatReport(DateTime minVisit, DateTime maxVisit) { }
        public bool selectAllVisit { get; set; }
        public bool selectRange { get; set; }
        public string startDate { get; set; }
        public string endDate { get; set; }
    }
}
