using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DbAgent;

namespace Colposcopy
{
    // SKELETON: to be written
    public class FormEditFootStramp : Form
    {
        public FormEditFootStramp() { }
        public bool EnableFootDevice { get; set; }
        public string FootDeviceName { get; set; }
    }
}
