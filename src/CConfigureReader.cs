using System;
using System.Xml;

namespace MyCommon
{
    /// <summary>
    /// Reads license.xml. Read throws when the node is missing and gives null when it is empty.
    /// </summary>
    public class CConfigureReader
    {
        private XmlDocument doc = new XmlDocument();

        public bool Load(string path)
        {
            try
            {
                doc.Load(path);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public string Read(string xpath)
        {
            string text = doc.SelectSingleNode(xpath).InnerText;
            return text == "" ? null : text;
        }
    }
}
