using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DbAgent;

namespace Colposcopy
{
    // SKELETON: to be written
    public class FormEditPatient : Form
    {
        public FormEditPatient(CDbAgent dbA) { }
        public string Initial { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public DateTime BirthDate { get; set; }
        public string Sex { get; set; }
        public string HN { get; set; }
        public string IdCard { get; set; }
    }
}
