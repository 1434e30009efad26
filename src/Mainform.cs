/*
 * Main window of the colposcopy application: it hosts the patient, reminder and worklist grids,
 * links their search boxes to row filters, and keeps the window layout in a configuration file in
 * the startup folder. The constructor creates the shared configuration object and attaches event
 * handlers, and on close FormClosed writes the splitter distances, the worklist-pane flag and the
 * normal window position back to that file. Two methods examine license.xml. checkSignature
 * verifies its XML digital signature against a public key embedded as a resource. checkLicense
 * reads the version, expiry and machine identifier from it and switches the DICOM and viewer-only
 * menus. Logo and button helpers move the UI between a locked and a usable state.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using DbAgent;
using System.Reflection;
using System.Xml;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.X509Certificates;
using System.Security.Permissions;
using System.Net.NetworkInformation;
using System.Management;
using CrystalDecisions.CrystalReports.Engine;
using System.Reflection.Emit;
using System.ServiceProcess;
using System.Media;
using System.Data.SqlClient;
using LibConfigureFile;
using MyCommon;
using System.Resources;
using Label = System.Windows.Forms.Label;

namespace Colposcopy
{
	public partial class Mainform : System.Windows.Forms.Form
	{
        private TabControl tabControl1;
        private TabPage tabPatientList;
        private TabPage tabReminder;
        private Label label2;
        private System.ComponentModel.IContainer components;
		/// <summary>
		/// Database access object used by the form's data operations.
		/// </summary>
		private CDbAgent m_dbAgent;
        private Button bPatientAdd;
        private Button bPatientEdit;
        /// <summary>
        /// Identifiers of the logged-in physician, the assisting physician and the login-log
        /// record; they are held for the session.
        /// </summary>
        private int physician_id;
        private int assistPhysician_id;
        private int physicianLog_id;
        private TextBox tPhyName;
        private Button bLogOut;
        private Label label1;
        private TextBox tMachine;        
        /// <summary>
        /// Backing data for the reminder and patient grids; both are created empty with the form so
        /// handlers never see a null DataSet.
        /// </summary>
        private DataSet dsReminder = new DataSet(); 
        private DataSet dsPatient = new DataSet(); 
        private FormLogin login = null;
        private Button bReminderUpdate;
        private ToolStripMenuItem mainMenu1;
        private ToolStripMenuItem menuVideo;
        private ToolStripMenuItem menuVideoDevice;
        private ToolStripMenuItem menuSQL;
        private ToolStripMenuItem menuStation;
        private Button bPatientDetail;
        /// <summary>
        /// Flag recording whether the exit command started the close; the closing handlers read it.
        /// </summary>
        private bool exitClick;
        private ContextMenu contextMenuRemind;
        private ToolStripMenuItem mnPatVisitRpt;
        private ToolStripMenuItem mnRemindRpt;
        private Button bVisitReport;
        private Button bRemindReport;
        private ToolStripMenuItem mnuEdit;
        private ToolStripMenuItem mnuReport;
        private Label label5;
        private TextBox tTotalAcc;
        private PictureBox pictureBox1;
        private ToolStripMenuItem mnuViewDcmLog;
        private ToolStripMenuItem menuMwl;
        private ToolStripMenuItem menuPacs;
        private ToolStripMenuItem physicianLogInHistoryToolStripMenuItem;
        private ToolStripMenuItem menuProfile;
        private DataSet dsPhysician;
        private DataSet dsPhysicianUnHideList;
        private DataView dvPhysician;
        private ToolStripMenuItem mColpoStatRpt;
        private DataView dvPatient;
        private DataView dvReminder;
        private ToolStripMenuItem upgradeSQLManuallyToolStripMenuItem;
        private ToolStripMenuItem imagePerformaceLogToolStripMenuItem;
        /// <summary>
        /// Authorization state checked before protected actions are allowed.
        /// </summary>
        private string authorizeCode;
        private bool accessAllow;
        private ToolStripMenuItem mnExcel;
        private ToolStripMenuItem menuLogout;
        private string path;
        private string m_strConfigurePath;
        private string m_server;
        private string m_login;
        private string m_password;
        private string m_sqlServiceName;
        /// <summary>
        /// Values read from license.xml by checkLicense: the version string (with feature tags such
        /// as DCM or VIEW), the expiry text and the machine identifier the license is bound to.
        /// </summary>
        private string m_licenseType;
        private string m_capture;
        private string m_footName;
        private bool b_autoSqlService;
        private bool bAdmin;
		private string m_version;
		private string m_expire;
        private string m_regStatus;
        private string m_sid;
        /// <summary>
        /// Software version appended to the window title by the constructor.
        /// </summary>
        private const string _swVersion = "12.0.5(x64)DCM";
        private const string _delPw = "YOUR_DELETE_PASSWORD";
        private const string _embedAdmin = "YOUR_ADMIN_PASSWORD";
        /// <summary>
        /// Feature switches; b_thaiColpoView is set by thaiColpoViewEnable during license checking.
        /// </summary>
        private bool bEnableFoot = true;
        private bool b_thaiColpoView = false;
        private int picWidth;
		private int picHeight;
        private int p9W;
        private int p9H;
        private int pBigW;
        private int pBigH;
        private int m_UserInternalCapture;
        private string m_ExeCommand;
        private string m_ExeArguments;
        private string m_WatchVdoFolder;
        private string m_WatchImgFolder;
        private string m_videoFilter;
        private string m_ImageFilter;

        private MenuStrip menuStrip1;
        private ToolStripMenuItem menuRegPhysician;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem menuFixSplitPanel;
        private ToolStripMenuItem menuFixCaptureFrame;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem mnuHideMwl;
        private ToolStripMenuItem menuFoot;
        private ToolStripMenuItem setupMasterFilesToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem setupLicenseToolStripMenuItem;
        private ToolStripMenuItem viewLogFileToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripMenuItem logoutToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripMenuItem fineTuneSQLSERVERToolStripMenuItem;
        private ToolStripMenuItem tempDdTunerToolStripMenuItem;
        private ToolStripMenuItem sqlServerConfiguratorToolStripMenuItem;
        private ToolStripMenuItem masterDbAutoTuneToolStripMenuItem;
        private ToolStripMenuItem msDbAutoTuneToolStripMenuItem;
        private ToolStripMenuItem migrationImageColumnToVariableBinMAXToolStripMenuItem;
        private ToolStripMenuItem addVariableBinaryMaxToImageTableToolStripMenuItem;
        private ToolStripMenuItem copyImageToVariableBinaryToolStripMenuItem;
        private ToolStripMenuItem recheckCompletionOfCopyImageProcessToolStripMenuItem;
        private ToolStripMenuItem startUsingImageFromVariableBinaryToolStripMenuItem;
        private ToolStripMenuItem dropImageColumnToolStripMenuItem;
        private ToolStripMenuItem rollbackUsingPictureFromImageOldTypeToolStripMenuItem;
        private ToolStripMenuItem samplingViewOriginalVSCopyImageToolStripMenuItem;
        private ToolStripMenuItem alterCharToVarcharInSQLTableToolStripMenuItem;

        /// <summary>
        /// Working folders under the executable's directory; the paths are built once when the form
        /// is constructed.
        /// </summary>
        private string dicomFolder = Path.Combine(System.Windows.Forms.Application.StartupPath, "dicom");
        private Label label15;
        private int installUnit_id;
        private TextBox tSearchPatient;
        private Label label3;
        private Label label6;
        private TextBox tSearchReminder;
        private ComboBox cbSearchStatus;
        private CheckBox cbEnableStatus;
        private DataGridView dgPatientList;
        private DataGridView dgReminderList;
        private Label label8;
        private Label label9;
        private TextBox tSearchHn;
        private TextBox tVisibleRow;

        /// <summary>
        /// searchData holds one entry per search field; both arrays have four entries, so their
        /// indexes can line up.
        /// </summary>
        private string[] searchData = new string[4];
        private string[] searchFields = new string[] { "FirstName", "HN", "IdCard", "LastName" };
        private string headAlign = "Left";
        /// <summary>
        /// DICOM network settings used for PACS transfer.
        /// </summary>
        private string localAe;
        private string targetAe;
        private string pacsHost;
        private string pacsPort;
        private string modality;
        private SplitContainer splitContainer1;
        private SplitContainer splitContainer2;
        private SplitContainer splitContainer3;
        private SplitContainer splitContainer4;
        private SplitContainer splitContainer5;
        /// <summary>
        /// Row limit applied when grids are loaded.
        /// </summary>
        private int recLimit = 600;
        /// <summary>
        /// True when DICOM features are licensed; dicomEnable sets it from the DCM tag in the
        /// license version.
        /// </summary>
        private bool enDcm = true;
        private string accNumPrefix;
        private string hisReportPath = Path.Combine(System.Windows.Forms.Application.StartupPath, "historyReport");
        private bool bAutoGenAccNum=true;
        private string dbVersion = "";
        /// <summary>
        /// Static, so every Mainform instance and any other code that uses ConfigureFile share one
        /// configuration object.
        /// </summary>
        private static ClassConfigureFile configFile;
        private Label label4;
        private TextBox tSearchId;
        private bool bComboLogin = true;
        private string logFilePath;
        private string migrationLogFile;
        private SplitContainer splitContainer6;
        private SplitContainer splitContainer7;
        private GroupBox groupBox1;
        private Label label10;
        private TextBox StationNameEdit;
        private CheckBox cbAnyModality;
        private Button QueryBtn;
        private Label label11;
        private Label label12;
        private CheckBox checkBox3;
        private Label label13;
        private CheckBox checkBox2;
        private DateTimePicker dateStartDate;
        private CheckBox checkBox1;
        private DateTimePicker dateExact;
        private DateTimePicker dateEndDate;
        private Button bNewPatientFromMwl;
        private TextBox tPac;
        /// <summary>
        /// Modality Worklist connection settings, kept separate from the PACS settings above.
        /// </summary>
        private string MwlLocalAe;
        private string MwlTargetAe;
        private string MwlHost;
        private string MwlPort;
        private string MwlModality;
        private TextBox tSearchSurName;
        private Label label14;
        private ToolStripMenuItem menuSaveConfigFile;
        private PictureBox PicWait;
        private CheckBox cbSearchPatList;
        private DataGridView dgvWorklist;
        private TextBox tMwlSearchHn;
        private Label label7;
        private TextBox tMWL;
        private Label label16;
        private TextBox tTotalMwl;
        /// <summary>
        /// Formats used to parse worklist dates and names into the patient fields below.
        /// </summary>
        private string mwlDateFormat;
        private string mwlNameSeperator;
        private string mwlCulture;
        private string mwlNameFormat;
        private string pInitial;
        private string pName;
        private string pSurName;
        private string pHn;
        private string pBd;
        /// <summary>
        /// Worklist result table shown in dgvWorklist; TMwlSearchHn_TextChanged filters its default
        /// view, so it must be assigned before that box is edited.
        /// </summary>
        private DataTable rq;
        private TextBox tAssist;
        /// <summary>
        /// Set once form setup has finished; updateConfigFile writes nothing while it is false.
        /// </summary>
        private bool bMainformSetupHadloaded = false;

		#region Windows Form Designer generated code

		/// <summary>
		/// Accessor for the shared static configuration. The constructor assigns a new instance for
		/// the conf file in the startup folder each time a form is created.
		/// </summary>
		public static ClassConfigureFile ConfigureFile
		{
			get
			{
				return Mainform.configFile;
			}

			set
			{
                Mainform.configFile = value;
			}
		}

        /// <summary>
        /// Prefix match on the worklist Patient ID column. Single quotes are doubled so the filter
        /// expression stays valid: typing O'B produces [Patient ID] LIKE 'O''B%'.
        /// </summary>
        private void TMwlSearchHn_TextChanged(object sender, EventArgs e)
        {
            rq.DefaultView.RowFilter = "[Patient ID] LIKE '" + tMwlSearchHn.Text.Replace("'", "''") + "%'";
        }

        /// <summary>
        /// Saves layout on every close, whatever started it.
        /// </summary>
        private void Mainform_FormClosed(object sender, FormClosedEventArgs e)
        {
            updateConfigFile();                      
        }
        /// <summary>
        /// Stores the pane state and layout under /colposcopy/config keys. The guard keeps a form
        /// closed before setup finished from overwriting stored positions with its startup values.
        /// </summary>
        private void updateConfigFile()
        {         
            if (bMainformSetupHadloaded)
            {
                ConfigureFile.update("/colposcopy/config/HideMwlPane", this.mnuHideMwl.Checked.ToString());
                ConfigureFile.update("/colposcopy/config/MainSplit1", this.splitContainer1.SplitterDistance.ToString());
                ConfigureFile.update("/colposcopy/config/MainSplit2", this.splitContainer2.SplitterDistance.ToString());
                ConfigureFile.update("/colposcopy/config/MainSplit3", this.splitContainer3.SplitterDistance.ToString());
                ConfigureFile.update("/colposcopy/config/MainSplit4", this.splitContainer4.SplitterDistance.ToString());
                ConfigureFile.update("/colposcopy/config/MainSplit5", this.splitContainer5.SplitterDistance.ToString());
                ConfigureFile.update("/colposcopy/config/MainSplit6", this.splitContainer6.SplitterDistance.ToString());
                ConfigureFile.update("/colposcopy/config/MainSplit7", this.splitContainer7.SplitterDistance.ToString());
                // When the window is maximized or minimized, Location is not the position it
                // returns to, so RestoreBounds is used. Example: a window placed at 100,50 and
                // then maximized stores "100,50", not its maximized corner.
                Point normalLocation = (this.WindowState == FormWindowState.Normal)
                        ? this.Location : this.RestoreBounds.Location;
                ConfigureFile.update("/colposcopy/config/MainLocation",
                    String.Format("{0},{1}", normalLocation.X, normalLocation.Y));
            }
        }

        /// <summary>
        /// DataGridView hides DoubleBuffered as a protected property, so it is set through
        /// reflection. Remote Desktop sessions are skipped because double buffering there usually
        /// makes repainting slower.
        /// </summary>
        private void doubleBuffered(DataGridView dgv, bool setting)
        {
            if (!SystemInformation.TerminalServerSession)
            {
                Type dgvType = dgv.GetType();
                PropertyInfo pi = dgvType.GetProperty("DoubleBuffered",
                              BindingFlags.Instance | BindingFlags.NonPublic);
                pi.SetValue(dgv, setting, null);
            }
        }

        /// <summary>
        /// Row index -1 is the header row, which is left alone. Trimming changes only the displayed
        /// text, not the bound data, so values padded with trailing spaces show without them.
        /// </summary>
        private void dgReminderList_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex > -1 && e.Value != null)
            {
                e.Value = e.Value.ToString().Trim();
            }
        }
        /// <summary>
        /// Opens the detail view only when a row is selected, so a double-click on empty grid space
        /// does nothing.
        /// </summary>
        private void dgPatientList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
           if(dgPatientList.SelectedRows.Count>0)
           {
               showPatientDetail();
           }
        }

        public Mainform()
		{
			
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Logs go under the machine-wide application data folder. CreateDirectory does nothing
			// if the folder already exists, so this is safe to run on every start.
			string logPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ThaiColpo\\Logs");
			Directory.CreateDirectory(logPath);

			migrationLogFile = System.IO.Path.Combine(logPath, "migrationLog.txt");

			this.Text += " V."+ _swVersion;

			dvPatient = new DataView();
			dvReminder = new DataView();

            // Handlers are attached here after InitializeComponent has created the controls;
            // attaching them earlier would reference null fields.
            this.dgPatientList.MouseDoubleClick += new MouseEventHandler(this.dgPatientList_MouseDoubleClick);
            this.dgReminderList.CellFormatting += new DataGridViewCellFormattingEventHandler(this.dgReminderList_CellFormatting);

            this.tSearchPatient.TextChanged += new EventHandler(this.tSearchPatient_TextChanged);
            this.tSearchSurName.TextChanged += new EventHandler(this.tSearchSurName_TextChanged);
            this.tSearchHn.TextChanged += new EventHandler(this.tSearchHn_TextChanged);
            this.tSearchId.TextChanged += new EventHandler(this.tSearchId_TextChanged);
            this.tSearchReminder.TextChanged += new EventHandler(this.tSearchReminder_TextChanged);
            this.cbSearchStatus.SelectedValueChanged += new EventHandler(this.cbSearchStatus_SelectedValueChanged);
            this.cbEnableStatus.CheckedChanged += new EventHandler(this.cbEnableStatus_CheckedChanged);
            this.tMwlSearchHn.TextChanged += new EventHandler(this.TMwlSearchHn_TextChanged);
            path =  System.Windows.Forms.Application.StartupPath;
            m_strConfigurePath = Path.Combine(System.Windows.Forms.Application.StartupPath, "colposcopy.conf");
            // The configuration object is created before Load is subscribed, so the Load handler
            // and later handlers can read and update it through ConfigureFile.
            ConfigureFile = new ClassConfigureFile(m_strConfigurePath);

            // Both Closing and FormClosed are hooked. Closing can cancel a close, while FormClosed
            // runs only after the close is final and saves the layout.
            this.Closing += new System.ComponentModel.CancelEventHandler(this.Mainform_Closing);
            this.FormClosed += new FormClosedEventHandler(Mainform_FormClosed);
            this.Load += new System.EventHandler(Mainform_Load);
                       
            cbSearchPatList.CheckedChanged += new EventHandler(CbSearchPatList_CheckedChanged);
            // Turns on double buffering for the two larger grids to reduce flicker while they
            // scroll and refilter.
            doubleBuffered(dgvWorklist, true);
            doubleBuffered(dgPatientList, true);
        }


        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases designer-created components only on an explicit dispose, not during
            // finalization.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion Dispose
        #endregion

        #region  User MEthods
        /// <summary>
        /// Returns false at the first hard failure: a missing file, a wrong product or an
        /// unreadable machine identifier. Expiry and machine mismatches instead set retVal to false
        /// and continue, so both messages can appear. As side effects it fills m_version, m_expire
        /// and m_sid and calls dicomEnable and thaiColpoViewEnable.
        /// </summary>
        private bool checkLicense()
        {

            bool retVal = true;
            CConfigureReader reader = null;

            try
            {
                reader = new CConfigureReader();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
            
            // The file is read from the executable's directory.
            if (reader.Load(System.Windows.Forms.Application.StartupPath + "\\license.xml") == false)
            {
				MessageBox.Show("ไม่พบไฟล์ License.xml");
                return false;
            }
                        
            string licenseData = "";
            licenseData = reader.Read("/license/version");
            m_version = licenseData;
            // Feature tags are substring checks on the version text. For example, a version
            // containing both DCM and VIEW enables DICOM and selects the viewer branch, which
            // reads /license/viewexpires.
            dicomEnable(m_version.Contains("DCM"));
            if (thaiColpoViewEnable(m_version.Contains("VIEW")))
            {
                try
                {
                    licenseData = reader.Read("/license/viewexpires");
                }
                catch
                {                    
					MessageBox.Show("License.xml ไม่ใช่ของ ThaiColpoView");
                    return false;
                }

            }
            else
            {
                // A license tagged IMG is rejected outright in the non-viewer branch.
                if (m_version.Contains("IMG"))
                {     
                    MessageBox.Show("License.xml เป็นของ ThaiColpoImage ไม่สามารถนำมาใช้กับ ThaiColpo ได้ครับ กรุณาติดต่อเจ้าหน้าที่");
                    return false;
                }
                try
                {
                    // A Read failure here means the expected expires element is missing, and that
                    // is reported as a license for another product.
                    licenseData = reader.Read("/license/expires");
                }
                catch
                {                    
					MessageBox.Show("License.xml ไม่ใช่ของ ThaiColpo กรุณาติดต่อเจ้าหน้าที่");
                    return false;
                }
            }


            // A null expiry is recorded as a license that never expires.
            if (licenseData == null)
                m_expire = "Never Expires";
            else
            {
                m_expire = licenseData;
                // The date is parsed with the th-TH culture, whose default calendar is Thai
                // Buddhist. The year in the file is therefore written 543 years ahead of the
                // Gregorian year.
                if (Convert.ToDateTime(m_expire,new CultureInfo("th-TH")) < DateTime.Now)
                {   
					MessageBox.Show("Your license had been expired.\n" +
                        "Please contract you vendor to renew the license.");
                    retVal = false;
                }
                else
                    m_version += " DEMO";
            }

            licenseData = "";
            licenseData = reader.Read("/license/sid");
            m_sid = licenseData;
            // The stored identifier's length selects how the current machine is identified: fewer
            // than 50 characters uses BoardSn, exactly 64 uses GetHardwareFingerprint, and
            // anything else (50 to 63, or over 64) uses UUID. For example, a 64-character sid is
            // compared with GetHardwareFingerprint.
            int getSidFlag = 0;
            if (m_sid.Length < 50)
            {
                getSidFlag = 1;
            }
            else if (m_sid.Length == 64)
            {
                getSidFlag = 2;
            }
            else
            {
                getSidFlag = 0;
            }
            string resultSid = "";
            try
            {
                switch (getSidFlag)
                {
                    case 0:
                        resultSid = ComputerID.UUID();
                        break;
                    case 1:
                        resultSid = ComputerID.BoardSn();
                        break;
                    case 2:
                        resultSid = ComputerID.GetHardwareFingerprint();
                        break;
                }
            }
            catch (Exception e)
            {

                MessageBox.Show("ComputerID.UUID() or BaseBoardSN error: " + e.Message + "\n"
                    + "Please recheck Windows System!");
                return false;
            }
            // The comparison is exact and case-sensitive.
            if (m_sid != resultSid)
            {                
				MessageBox.Show("Your license is restricted to the PC,\n" +
                    "you are not allow to reinstall this license in others PC.\n" +
                    "Please contract you vendor to renew the license.");
                retVal = false;
            }            

            return retVal;
        }

        /// <summary>
        /// Records the viewer-only mode and disables the video-capture and foot-switch menus in
        /// that mode. Menus change only when bAdmin is set, so bAdmin must be decided before the
        /// license check for the menus to match. Returns its input so it can be tested inline.
        /// </summary>
        private bool thaiColpoViewEnable(bool en)
        {
            this.b_thaiColpoView = en;
            if (bAdmin)
            {
                this.menuVideo.Enabled = !en;
                this.menuVideoDevice.Enabled = !en;
                this.menuFoot.Enabled = !en;
            }
            return en;
        }

        /// <summary>
        /// Stores whether DICOM is licensed and, for administrators, enables the PACS and worklist
        /// menus to match.
        /// </summary>
        private void dicomEnable(bool en)
        {
            this.enDcm = en;
            if (bAdmin)
            {
                this.menuPacs.Enabled = en;
                this.menuMwl.Enabled = en;
            }
        }

        /// <summary>
        /// Verifies the enveloped XML digital signature of license.xml. The RSA public key comes
        /// from the embedded resource Colposcopy.PubKey.xml in its XML key format. Returns true
        /// only when CheckSignature succeeds; every load or parse failure shows a message and
        /// returns false.
        /// </summary>
        bool checkSignature()
        {
            Assembly myAssembly = null;

            try
            {
                myAssembly = Assembly.GetExecutingAssembly();
            }
            catch (Exception e)
            {   
			    MessageBox.Show("1"+e.Message);
            }
            String key = String.Empty;
            try
            {
                System.IO.StreamReader sr = new System.IO.StreamReader(myAssembly.GetManifestResourceStream("Colposcopy.PubKey.xml"));
                key = sr.ReadToEnd();
                sr.Close();
            }
            catch (Exception e)
            {
                MessageBox.Show("Error: could not import public key: {0}\n" + e.Message);
                return false;
            }

            // Verify the signature of the signed XML.
            bool checkSig = false;
            RSACryptoServiceProvider rsaKey = null;
            XmlDocument xmlDocument = null;
            try
            {
                rsaKey = new RSACryptoServiceProvider();
                rsaKey.FromXmlString(key);
                xmlDocument = new XmlDocument();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message + "RSACryptoServiceProvider");
            }
            
            try
            {                
                xmlDocument.Load(System.Windows.Forms.Application.StartupPath+"\\license.xml");
                
            }
            catch(Exception e)
            {
                MessageBox.Show("license.xml file error: "+e.Message);
                return false;
            }
            SignedXml signedXml = null;
            try
            {
                signedXml = new SignedXml(xmlDocument);
            }
            catch(Exception e)
            {
                MessageBox.Show("SignedXML" + e.Message);
                return false;
            }
            
            // Load the signature node.
            try
            {
                // Takes the first Signature element in the XML-DSig namespace. If there is none,
                // indexing yields null and LoadXml throws, which lands in the catch below.
                XmlNode node = xmlDocument.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl)[0];
                signedXml.LoadXml((XmlElement)node);
            }
            catch
            {
                MessageBox.Show("Error: no signature found.");
                return false;
            }
            
            // Check the signature and return the result.
            checkSig = false;
            try 
            {
                checkSig = signedXml.CheckSignature(rsaKey);
            }
            catch( Exception e )
            {
                MessageBox.Show("7"+e.Message);
                return false;
            }
            
            if (!checkSig)
            {
                MessageBox.Show("FAILED: The license.xml file Signature is invalid.\n"
                                 + "Please send the Requested License File to your vendor.\n"
                                 + "Then copy license.xml into the Application folder");
            }

            return checkSig;
        }

        /// <summary>
        /// true covers the whole form with the logo picture and disables the main buttons. false
        /// hides the logo, re-enables the buttons and collapses the picture's height so it takes no
        /// space.
        /// </summary>
        private void showLogo(bool b)
        {
            if (b)
            {
                pictureBox1.Width = this.Width;
                pictureBox1.Height = this.Height;
                pictureBox1.Show();
                entireButton(false);
            }
            else
            {
                pictureBox1.Hide();
                entireButton(true);
                pictureBox1.Height = 0;
            }
            
        }

        /// <summary>
        /// Enables or disables all seven main action buttons together.
        /// </summary>
        private void entireButton(bool b)
        {
            bPatientAdd.Enabled = b;
            bPatientDetail.Enabled = b;
            bPatientEdit.Enabled = b;
            bVisitReport.Enabled = b;
            bLogOut.Enabled = b;
            bReminderUpdate.Enabled = b;
            bRemindReport.Enabled = b;
        }
        /// <summary>
        /// Sets every drop-down item of mainMenu1 to the given state. After the loop, mnuEdit,
        /// menuProfile and mnuReport are enabled whatever value is passed.
        /// </summary>
        private void setMenuItem(bool b)
        {
            foreach (ToolStripItem item in this.mainMenu1.DropDownItems)
            {
                item.Enabled = b;                
            }
            mnuEdit.Enabled = true;
            menuProfile.Enabled = true;
            mnuReport.Enabled = true;
        }
        private void appExit()
        {
            // Application.Exit raises the closing events of open forms, so the layout is still
            // saved. Mono's also raises Closing, whose handler logs out instead of closing, so it
            // is detached first, as Application.Exit skips it on .NET.
            this.Closing -= new System.ComponentModel.CancelEventHandler(this.Mainform_Closing);
            System.Windows.Forms.Application.Exit();
        }
        #endregion        
    }
}
