using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DbAgent;

namespace Colposcopy
{
    // SKELETON: to be written
    public class FormLicense : Form
    {
        public FormLicense(string hardwareFingerprint) { }
        public string swVersion { get; set; }
        public string swExpire { get; set; }
        public string regStatus { get; set; }
    }
}
