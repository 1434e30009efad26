// SKELETON stand-in for the rzdcxLib DICOM toolkit: to be written
using System;

namespace rzdcxLib
{
    public class DCXOBJ
    {
        public enum DCXMSGSTATE { STATE_ERROR, STATE_PENDING, STATE_SUCCESS }
        public DCXELM getElementByTag(int tag) { throw new NotImplementedException(); }
    }
    public class DCXELM { public object Value { get; set; } }
    public class DCXASSOC
    {
        public enum DCXRESULT { RESULT_OK, RESULT_ERROR, RESULT_ABORT, RESULT_REJECT }
        public object getQueryResponses() { throw new NotImplementedException(); }
    }
}
