using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DbAgent;

namespace LibConfigureFile
{
    // SKELETON: to be written
    public class ClassConfigureFile
    {
        public ClassConfigureFile(string xmlFilePath) { XmlFileNamePath = xmlFilePath; }
        public string XmlFileNamePath { get; private set; }
        public bool accessSucceeded;
        public int hresult;
        public string errorMessage;
        public string read(string xpath) { throw new NotImplementedException(); }
        public void update(string xpath, string value) { throw new NotImplementedException(); }
        public bool create(string parentXpath, string elementName, string value) { throw new NotImplementedException(); }
        public bool BackupConfigFile(string destPath) { throw new NotImplementedException(); }
    }
}
