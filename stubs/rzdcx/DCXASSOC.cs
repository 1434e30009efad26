// Stands in for rzdcxLib's association (DCXASSOC) of the outside DICOM toolkit (a Windows COM library).
// The C-FIND runs through dcmtk: findscu asks the worklist server and writes each response to a file,
// dcmdump prints it. A response's elements, those inside its sequence items too, are read by tag.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace rzdcxLib
{
    public class DCXASSOC
    {
        public enum DCXRESULT { RESULT_OK, RESULT_ERROR, RESULT_ABORT, RESULT_REJECT }

        private DCXOBJ[] responses = new DCXOBJ[0];

        public object getQueryResponses()
        {
            return responses;
        }

        // Modality worklist C-FIND of query from localAe to targetAe at host:port.
        public DCXRESULT Query(string localAe, string targetAe, string host, string port, DCXOBJ query, ref DCXOBJ.DCXMSGSTATE state, out string errorMessage)
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            try
            {
                string log = Run("findscu", "-v -W -X -od \"" + dir + "\" -aet \"" + localAe + "\" -aec \"" + targetAe + "\" -k \""
                                 + string.Join("\" -k \"", query.Keys("")) + "\" \"" + host + "\" \"" + port + "\"");
                errorMessage = string.Join("\n", Regex.Matches(log, "^E: (.*)$", RegexOptions.Multiline).Cast<Match>().Select(m => m.Groups[1].Value));
                if (log.Contains("Association Rejected"))
                    return DCXRESULT.RESULT_REJECT;
                if (log.Contains("Aborted"))
                    return DCXRESULT.RESULT_ABORT;
                if (!log.Contains("Association Accepted"))
                    return DCXRESULT.RESULT_ERROR;
                state = log.Contains("Final Find Response (Success)") ? DCXOBJ.DCXMSGSTATE.STATE_SUCCESS : DCXOBJ.DCXMSGSTATE.STATE_ERROR;
                string[] files = Directory.GetFiles(dir);
                Array.Sort(files, StringComparer.Ordinal);
                responses = files.Select(f => Parse(Run("dcmdump", "+L +U8 \"" + f + "\""))).ToArray();
                return DCXRESULT.RESULT_OK;
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        // Lines of dcmdump such as "(0010,0010) PN [DOE^JANE]  # 8, 1 PatientName"; an element without value reads "".
        private static DCXOBJ Parse(string dump)
        {
            DCXOBJ obj = new DCXOBJ();
            foreach (Match m in Regex.Matches(dump, @"^\s*\(([0-9a-f]{4}),([0-9a-f]{4})\) (\w\w) (?:\[(.*)\]\s+#)?", RegexOptions.Multiline))
            {
                int tag = Convert.ToInt32(m.Groups[1].Value + m.Groups[2].Value, 16);
                if (m.Groups[1].Value != "0002" && m.Groups[3].Value != "SQ" && m.Groups[3].Value != "na" && obj.getElementByTag(tag) == null)
                    obj.insertElement(tag, m.Groups[4].Value);
            }
            return obj;
        }

        // The error and fatal lines ("E: ", "F: ") of a dcmtk tool's output, without their prefix.
        internal static string ErrorLines(string log)
        {
            return string.Join("\n", Regex.Matches(log, "^[EF]: (.*)$", RegexOptions.Multiline).Cast<Match>().Select(m => m.Groups[1].Value));
        }

        // stdout and stderr of one dcmtk tool run.
        internal static string Run(string tool, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo(tool, arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8
            };
            using (Process p = Process.Start(info))
            {
                var output = p.StandardOutput.ReadToEndAsync();
                string error = p.StandardError.ReadToEnd();
                p.WaitForExit();
                return output.Result + error;
            }
        }
    }
}
