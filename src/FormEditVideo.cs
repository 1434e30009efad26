using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DbAgent;

namespace Colposcopy
{
    // SKELETON: to be written
    public class FormEditVideo : Form
    {
        public FormEditVideo() { }
        public int MaxRacordTime { get; set; }
        public string defaultCaptureFolder { get; set; }
    }
}
