using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DbAgent;

namespace Colposcopy
{
    // SKELETON: to be written
    public class FormRegPhysician : Form
    {
        public FormRegPhysician(CDbAgent dbA) { }
        public bool ComboLoginEnable { get; set; }
    }
}
