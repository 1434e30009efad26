using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DbAgent;

namespace Colposcopy
{
    // SKELETON: to be written
    public class FormDicomSetup : Form
    {
        public FormDicomSetup(string localAe, string targetAe, string host, string port, string modality, string accNumPrefix) { }
        public bool EnableWmlSetup { get; set; }
        public bool AutoGenAccNum { get; set; }
        public string LocalAe { get; set; }
        public string TargetAe { get; set; }
        public string Host { get; set; }
        public string Port { get; set; }
        public string Modality { get; set; }
        public string AccNumPrefix { get; set; }
        public string MwlDateFormat { get; set; }
        public string MwlNameSeperator { get; set; }
        public string MwlNameFormat { get; set; }
        public string MwlCultureInfo { get; set; }
    }
}
