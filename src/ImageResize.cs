using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DbAgent;

namespace DrawTools
{
    // SKELETON: to be written
    public class ImageResize
    {
        public Image FixedSize(Image imgPhoto, int width, int height) { throw new NotImplementedException(); }
    }
}
