using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DbAgent;

namespace Colposcopy
{
    // SKELETON: to be written
    public static class ComputerID
    {
        public static string UUID() { throw new NotImplementedException(); }
        public static string BoardSn() { throw new NotImplementedException(); }
        public static string GetHardwareFingerprint() { throw new NotImplementedException(); }
    }
}
