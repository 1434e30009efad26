using System;
using System.IO;

namespace Colposcopy
{
    public static class ClassLogManager
    {
        /// <summary>
        /// Appends a timestamped entry, creating the folder and file when missing.
        /// </summary>
        public static void Write(string logFile, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(logFile));
            File.AppendAllText(logFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + text + Environment.NewLine);
        }
    }
}
