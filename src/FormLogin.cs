using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DbAgent;

namespace Colposcopy
{
    // SKELETON: to be written
    public class FormLogin : Form
    {
        public FormLogin() { }
        public string StationName { get; set; }
        public string SwVersion { get; set; }
        public DataTable PhysicianTable { get; set; }
        public bool EnableComboLogin { get; set; }
        public string LoginName { get; set; }
        public string Password { get; set; }
        public string Note { get; set; }
        public int AssistPhysician_Id { get; set; }
        public string AssistPhysicianName { get; set; }
    }
}
