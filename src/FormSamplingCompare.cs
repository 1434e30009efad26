using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DbAgent;

namespace Colposcopy
{
    // SKELETON: to be written
    public class FormSamplingCompare : Form
    {
        public FormSamplingCompare(CDbAgent dbA) { }
    }
}
