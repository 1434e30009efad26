using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DbAgent;

namespace Colposcopy
{
    // SKELETON: to be written
    public class FormShowRichText : Form
    {
        public FormShowRichText() { }
        public static void Show(string title, string text) { throw new NotImplementedException(); }
    }
}
