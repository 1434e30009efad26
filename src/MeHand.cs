using System;
using System.Globalization;
using System.Runtime.InteropServices;
using Colposcopy;
using rzdcxLib;

namespace MyCommon
{
    /// <summary>
    /// Modality worklist query for the worklist pane: builds the C-FIND identifier and asks the
    /// server named by the MwlLocalAe, MwlTargetAe, MwlHost and MwlPort settings.
    /// </summary>
    public static class MeHand
    {
        public static DCXOBJ CreateWorkListObject(string stationAeTitle, bool exactDate, DateTime exactDt, bool fromChecked, DateTime fromDt, bool toChecked, DateTime toDt, bool anyModality, string modality)
        {
            // Scheduled Procedure Step: station AE, start date (exact, or a "from-to" range where
            // either end may be open) and modality are matching keys; empty values are return keys.
            DCXOBJ step = new DCXOBJ();
            step.insertElement(0x400001, stationAeTitle);
            step.insertElement(0x400002, exactDate ? Da(exactDt) : fromChecked || toChecked ? (fromChecked ? Da(fromDt) : "") + "-" + (toChecked ? Da(toDt) : "") : "");
            step.insertElement(0x80060, anyModality ? "" : modality);
            step.insertElement(0x400007, "");

            DCXOBJ query = new DCXOBJ();
            foreach (int tag in new int[] { 0x100010, 0x100020, 0x100030, 0x100040, 0x321032, 0x80050, 0x321060, 0x80090, 0x20000D })
                query.insertElement(tag, "");
            query.insertElement(0x400100, step);
            return query;
        }

        public static DCXASSOC requestAssoc(DCXOBJ query, ref DCXOBJ.DCXMSGSTATE state, out DCXASSOC.DCXRESULT result, out string errorMessage)
        {
            DCXASSOC assoc = new DCXASSOC();
            try
            {
                result = assoc.Query(Mainform.ConfigureFile.read("/colposcopy/config/MwlLocalAe"), Mainform.ConfigureFile.read("/colposcopy/config/MwlTargetAe"),
                                     Mainform.ConfigureFile.read("/colposcopy/config/MwlHost"), Mainform.ConfigureFile.read("/colposcopy/config/MwlPort"),
                                     query, ref state, out errorMessage);
            }
            catch (Exception error)
            {
                result = DCXASSOC.DCXRESULT.RESULT_ERROR;
                errorMessage = error.Message;
            }
            return assoc;
        }

        public static void ReleaseComObject(object o)
        {
            if (o != null && Marshal.IsComObject(o))
                Marshal.ReleaseComObject(o);
        }

        private static string Da(DateTime dt)
        {
            return dt.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
        }
    }
}
