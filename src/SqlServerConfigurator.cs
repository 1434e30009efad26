using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DbAgent;

namespace Colposcopy.RSIP.ClassMigration
{
    // SKELETON: to be written
    public class SqlServerConfigurator
    {
        public SqlServerConfigurator(CDbAgent dbA, string logFile) { }
        public void AutoSetup() { throw new NotImplementedException(); }
    }
}
