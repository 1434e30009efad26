using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DbAgent;

namespace Colposcopy
{
    // SKELETON: to be written
    public class FormEditSql : Form
    {
        public FormEditSql() { }
        public string Server { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public string SqlServiceName { get; set; }
        public bool AutoSqlServiceRun { get; set; }
        public bool StartSql { get; set; }
    }
}
