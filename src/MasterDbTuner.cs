using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DbAgent;

namespace Colposcopy.RSIP.ClassMigration
{
    // SKELETON: to be written
    public class MasterDbTuner
    {
        public MasterDbTuner(string logFile, CDbAgent dbA) { }
        public void Tune() { throw new NotImplementedException(); }
    }
}
