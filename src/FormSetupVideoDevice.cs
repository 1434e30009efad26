using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DbAgent;

namespace Colposcopy
{
    // SKELETON: to be written
    public class FormSetupVideoDevice : Form
    {
        public FormSetupVideoDevice() { }
        public int mUseCaptureID { get; set; }
    }
}
