using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DbAgent;

namespace Colposcopy
{
    // SKELETON: to be written
    public class FormPatientDetail : Form
    {
        public FormPatientDetail(int patientId, int patientLogId, DateTime birthDate, int installUnitId, CDbAgent dbA, bool fixCaptureFrame, string accNumPrefix, bool autoGenAccNum, bool viewOnly, string headAlign, int assistPhysicianId, int physicianLogId, string migrationLogFile, string dbVersion) { }
        public string physicianName { get; set; }
        public string LogFilePath { get; set; }
        public string assitantName { get; set; }
        public string patientName { get; set; }
        public string IntallUnitName { get; set; }
        public string HN { get; set; }
        public string Sex { get; set; }
        public string StudyInstanceUID { get; set; }
        public string AccessNumber { get; set; }
        public string SeriesInstanceUID { get; set; }
        public string VideoCaturePath { get; set; }
        public string FootDeviceName { get; set; }
        public string LocalAe { get; set; }
        public string TargetAe { get; set; }
        public string PacsHost { get; set; }
        public string PacsPort { get; set; }
        public string Modality { get; set; }
        public string m_ExeArguments { get; set; }
        public string m_ExeCommand { get; set; }
        public string m_ImageFilter { get; set; }
        public string m_VideoFilter { get; set; }
        public string m_WatchVdoFolder { get; set; }
        public string m_WatchImgFolder { get; set; }
        public bool EnableDcm { get; set; }
        public bool EnableFootDevice { get; set; }
        public bool FixedSplitContainer { get; set; }
        public int P2Width { get; set; }
        public int P2Height { get; set; }
        public int p9Width { get; set; }
        public int p9Height { get; set; }
        public int pBigWidth { get; set; }
        public int pBigHeight { get; set; }
        public int m_UseInternalCapture { get; set; }
        public TimeSpan RecordTimeLimit { get; set; }
    }
}
