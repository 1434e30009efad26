// Stands in for rzdcxLib's storage request (DCXREQ) of the outside DICOM toolkit (a Windows COM library).
// The C-STORE runs through dcmtk: storescu sends all the given files in one association, proposing JPEG baseline
// (the transfer syntax of the images DCXOBJ.saveFile makes).
namespace rzdcxLib
{
    public class DCXREQ
    {
        // C-STORE of dicomFiles from localAe to targetAe at host:port.
        public DCXASSOC.DCXRESULT Send(string localAe, string targetAe, string host, string port, string[] dicomFiles, out string errorMessage)
        {
            string log = DCXASSOC.Run("storescu", "-v -xy -aet \"" + localAe + "\" -aec \"" + targetAe + "\" \"" + host + "\" \"" + port + "\" \""
                                      + string.Join("\" \"", dicomFiles) + "\"");
            errorMessage = DCXASSOC.ErrorLines(log);
            if (log.Contains("Association Rejected"))
                return DCXASSOC.DCXRESULT.RESULT_REJECT;
            if (!log.Contains("Association Accepted") || errorMessage != "")
                return DCXASSOC.DCXRESULT.RESULT_ERROR;
            return DCXASSOC.DCXRESULT.RESULT_OK;
        }
    }
}
