using System;
using System.IO;
using System.Xml;

namespace LibConfigureFile
{
    /// <summary>
    /// Reads and writes an XML settings file by XPath, for example "/colposcopy/config/server".
    /// The file is loaded at every call, so a file written after this object was made is seen,
    /// and update and create save at once. Every call sets accessSucceeded; a failed call also
    /// sets hresult to the exception's HResult (file missing, node missing or corrupt XML) and
    /// errorMessage.
    /// </summary>
    public class ClassConfigureFile
    {
        public bool accessSucceeded;
        public int hresult;
        public string errorMessage;

        public ClassConfigureFile(string xmlFilePath)
        {
            XmlFileNamePath = xmlFilePath;
        }

        public string XmlFileNamePath { get; private set; }

        /// <summary>
        /// The node's text, or null when the read fails.
        /// </summary>
        public string read(string xpath)
        {
            string value = null;
            access(() => value = load().SelectSingleNode(xpath).InnerText);
            return value;
        }

        public bool update(string xpath, string value)
        {
            return access(() =>
            {
                XmlDocument doc = load();
                doc.SelectSingleNode(xpath).InnerText = value;
                doc.Save(XmlFileNamePath);
            });
        }

        /// <summary>
        /// Appends &lt;elementName&gt;value&lt;/elementName&gt; under the parent node.
        /// </summary>
        public bool create(string parentXpath, string elementName, string value)
        {
            return access(() =>
            {
                XmlDocument doc = load();
                XmlElement element = doc.CreateElement(elementName);
                element.InnerText = value;
                doc.SelectSingleNode(parentXpath).AppendChild(element);
                doc.Save(XmlFileNamePath);
            });
        }

        public bool BackupConfigFile(string destPath)
        {
            return access(() => File.Copy(XmlFileNamePath, destPath, true));
        }

        private XmlDocument load()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(XmlFileNamePath);
            return doc;
        }

        private bool access(Action action)
        {
            try
            {
                action();
                accessSucceeded = true;
                hresult = 0;
                errorMessage = "";
            }
            catch (Exception ex)
            {
                accessSucceeded = false;
                hresult = ex.HResult;
                errorMessage = ex.Message;
            }
            return accessSucceeded;
        }
    }
}
