using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DbAgent;

namespace Colposcopy
{
    // SKELETON: to be written
    public static class ConvertChoiceToString
    {
        public static string ChoiceString(string choice) { throw new NotImplementedException(); }
    }
}
