using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DbAgent;
using rzdcxLib;

namespace MyCommon
{
    // SKELETON: to be written
    public static class MeHand
    {
        public static DCXOBJ CreateWorkListObject(string stationAeTitle, bool exactDate, DateTime exactDt, bool fromChecked, DateTime fromDt, bool toChecked, DateTime toDt, bool anyModality, string modality) { throw new NotImplementedException(); }
        public static DCXASSOC requestAssoc(DCXOBJ query, ref DCXOBJ.DCXMSGSTATE state, out DCXASSOC.DCXRESULT result, out string errorMessage) { throw new NotImplementedException(); }
        public static void ReleaseComObject(object o) { throw new NotImplementedException(); }
    }
}
