using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DbAgent;

namespace Colposcopy.RSIP.ClassMigration
{
    // SKELETON: to be written
    public class FormCopyImageProgress : Form
    {
        public FormCopyImageProgress() { }
        public bool IsCancelled { get; set; }
        public void UpdateStatus(int missingImageList, int missingPic1, int missingPic2, int totalStart) { throw new NotImplementedException(); }
    }
}
