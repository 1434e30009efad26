using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DbAgent;

namespace Colposcopy
{
    // SKELETON: to be written
    public class FormGetPw : Form
    {
        public FormGetPw(Point ownerLocation) { }
        public string pw { get; set; }
    }
}
