using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DbAgent;

namespace Colposcopy.RSIP.ClassMigration
{
    // SKELETON: to be written
    public class FormPhysicianLogHistory : Form
    {
        public FormPhysicianLogHistory(CDbAgent dbA, Point ownerLocation) { }
    }
}
