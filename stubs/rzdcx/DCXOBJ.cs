// Stands in for rzdcxLib, an outside DICOM toolkit (a Windows COM library) that cannot be had here.
// Only the members the callers use. DCXOBJ is a DICOM data set, DCXELM one element of it; saveFile hands on to dcmtk's img2dcm.
using System;
using System.Collections.Generic;

namespace rzdcxLib
{
    public class DCXOBJ
    {
        public enum DCXMSGSTATE { STATE_ERROR, STATE_PENDING, STATE_SUCCESS }

        // Keyed by tag, group << 16 | element. A sequence element's Value is the DCXOBJ of its one item.
        private readonly Dictionary<int, DCXELM> elements = new Dictionary<int, DCXELM>();

        public DCXELM getElementByTag(int tag)
        {
            DCXELM elm;
            elements.TryGetValue(tag, out elm);
            return elm;
        }

        public void insertElement(int tag, object value)
        {
            elements[tag] = new DCXELM { Value = value };
        }

        // A Secondary Capture image file dicomFile of the JPEG jpegFile with this data set's elements, made by dcmtk's img2dcm.
        public void saveFile(string dicomFile, string jpegFile)
        {
            string log = DCXASSOC.Run("img2dcm", "-k \"" + string.Join("\" -k \"", Keys("")) + "\" \"" + jpegFile + "\" \"" + dicomFile + "\"");
            string error = DCXASSOC.ErrorLines(log);
            if (error != "")
                throw new Exception(error);
        }

        // The data set as dcmtk override keys (findscu, img2dcm): "gggg,eeee=value", an item's as "gggg,eeee[0].gggg,eeee=value".
        internal IEnumerable<string> Keys(string prefix)
        {
            foreach (KeyValuePair<int, DCXELM> e in elements)
            {
                string key = prefix + (e.Key >> 16).ToString("x4") + "," + (e.Key & 0xffff).ToString("x4");
                DCXOBJ item = e.Value.Value as DCXOBJ;
                if (item != null)
                    foreach (string k in item.Keys(key + "[0]."))
                        yield return k;
                else
                    yield return key + "=" + e.Value.Value;
            }
        }
    }

    public class DCXELM
    {
        public object Value { get; set; }
    }
}
