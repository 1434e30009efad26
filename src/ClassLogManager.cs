using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DbAgent;

namespace Colposcopy
{
    // SKELETON: to be written
    public static class ClassLogManager
    {
        public static void Write(string logFile, string text) { throw new NotImplementedException(); }
    }
}
