using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DbAgent;

namespace Colposcopy.RSIP.ClassMigration
{
    // SKELETON: to be written
    public class TempDbTuner
    {
        public TempDbTuner(string logFile, CDbAgent dbA) { }
        public void Tune() { throw new NotImplementedException(); }
    }
}
