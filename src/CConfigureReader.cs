using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DbAgent;

namespace MyCommon
{
    // SKELETON: to be written
    public class CConfigureReader
    {
        public bool Load(string path) { throw new NotImplementedException(); }
        public string Read(string xpath) { throw new NotImplementedException(); }
    }
}
