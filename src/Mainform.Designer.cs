using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using CrystalDecisions.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using System.Data.SqlClient; 
using System.Diagnostics; 
using System.Management;  
using Microsoft.Win32;
using System.ServiceProcess;
using System.Media;

namespace Colposcopy
{
	public partial class Mainform : System.Windows.Forms.Form
	{
		/// <summary>
		/// Layout stays suspended until every control is set; sizes are for 120 DPI and scaled at
		/// runtime.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(Mainform));
			tabControl1 = new TabControl();
			tabPatientList = new TabPage();
			splitContainer2 = new SplitContainer();
			cbSearchPatList = new CheckBox();
			tSearchHn = new TextBox();
			tSearchSurName = new TextBox();
			tVisibleRow = new TextBox();
			tSearchId = new TextBox();
			tSearchPatient = new TextBox();
			label4 = new Label();
			label15 = new Label();
			label9 = new Label();
			label3 = new Label();
			label14 = new Label();
			splitContainer3 = new SplitContainer();
			dgPatientList = new DataGridView();
			bPatientDetail = new Button();
			bPatientAdd = new Button();
			bLogOut = new Button();
			bPatientEdit = new Button();
			bVisitReport = new Button();
			tabReminder = new TabPage();
			splitContainer4 = new SplitContainer();
			label8 = new Label();
			tSearchReminder = new TextBox();
			cbSearchStatus = new ComboBox();
			label6 = new Label();
			cbEnableStatus = new CheckBox();
			splitContainer5 = new SplitContainer();
			dgReminderList = new DataGridView();
			bReminderUpdate = new Button();
			bRemindReport = new Button();
			label2 = new Label();
			tPhyName = new TextBox();
			label1 = new Label();
			tMachine = new TextBox();
			contextMenuRemind = new ContextMenu();
			label5 = new Label();
			tTotalAcc = new TextBox();
			pictureBox1 = new PictureBox();
			splitContainer1 = new SplitContainer();
			tAssist = new TextBox();
			splitContainer6 = new SplitContainer();
			splitContainer7 = new SplitContainer();
			label16 = new Label();
			tTotalMwl = new TextBox();
			tMWL = new TextBox();
			label7 = new Label();
			tMwlSearchHn = new TextBox();
			groupBox1 = new GroupBox();
			PicWait = new PictureBox();
			label10 = new Label();
			StationNameEdit = new TextBox();
			cbAnyModality = new CheckBox();
			QueryBtn = new Button();
			label11 = new Label();
			label12 = new Label();
			checkBox3 = new CheckBox();
			label13 = new Label();
			checkBox2 = new CheckBox();
			dateStartDate = new DateTimePicker();
			checkBox1 = new CheckBox();
			dateExact = new DateTimePicker();
			dateEndDate = new DateTimePicker();
			bNewPatientFromMwl = new Button();
			tPac = new TextBox();
			dgvWorklist = new DataGridView();
			menuStrip1 = new MenuStrip();
			mainMenu1 = new ToolStripMenuItem();
			menuRegPhysician = new ToolStripMenuItem();
			toolStripSeparator2 = new ToolStripSeparator();
			menuSQL = new ToolStripMenuItem();
			menuStation = new ToolStripMenuItem();
			menuVideo = new ToolStripMenuItem();
			menuVideoDevice = new ToolStripMenuItem();
			menuFoot = new ToolStripMenuItem();
			setupMasterFilesToolStripMenuItem = new ToolStripMenuItem();
			menuPacs = new ToolStripMenuItem();
			menuMwl = new ToolStripMenuItem();
			setupLicenseToolStripMenuItem = new ToolStripMenuItem();
			menuSaveConfigFile = new ToolStripMenuItem();
			toolStripSeparator3 = new ToolStripSeparator();
			fineTuneSQLSERVERToolStripMenuItem = new ToolStripMenuItem();
			masterDbAutoTuneToolStripMenuItem = new ToolStripMenuItem();
			tempDdTunerToolStripMenuItem = new ToolStripMenuItem();
			sqlServerConfiguratorToolStripMenuItem = new ToolStripMenuItem();
			msDbAutoTuneToolStripMenuItem = new ToolStripMenuItem();
			upgradeSQLManuallyToolStripMenuItem = new ToolStripMenuItem();
			migrationImageColumnToVariableBinMAXToolStripMenuItem = new ToolStripMenuItem();
			addVariableBinaryMaxToImageTableToolStripMenuItem = new ToolStripMenuItem();
			copyImageToVariableBinaryToolStripMenuItem = new ToolStripMenuItem();
			recheckCompletionOfCopyImageProcessToolStripMenuItem = new ToolStripMenuItem();
			samplingViewOriginalVSCopyImageToolStripMenuItem = new ToolStripMenuItem();
			startUsingImageFromVariableBinaryToolStripMenuItem = new ToolStripMenuItem();
			rollbackUsingPictureFromImageOldTypeToolStripMenuItem = new ToolStripMenuItem();
			dropImageColumnToolStripMenuItem = new ToolStripMenuItem();
			alterCharToVarcharInSQLTableToolStripMenuItem = new ToolStripMenuItem();
			toolStripSeparator7 = new ToolStripSeparator();
			logoutToolStripMenuItem = new ToolStripMenuItem();
			mnuEdit = new ToolStripMenuItem();
			menuProfile = new ToolStripMenuItem();
			menuFixSplitPanel = new ToolStripMenuItem();
			menuFixCaptureFrame = new ToolStripMenuItem();
			toolStripSeparator1 = new ToolStripSeparator();
			mnuHideMwl = new ToolStripMenuItem();
			toolStripSeparator6 = new ToolStripSeparator();
			menuLogout = new ToolStripMenuItem();
			mnuReport = new ToolStripMenuItem();
			mColpoStatRpt = new ToolStripMenuItem();
			toolStripSeparator4 = new ToolStripSeparator();
			mnPatVisitRpt = new ToolStripMenuItem();
			mnRemindRpt = new ToolStripMenuItem();
			toolStripSeparator5 = new ToolStripSeparator();
			mnExcel = new ToolStripMenuItem();
			viewLogFileToolStripMenuItem = new ToolStripMenuItem();
			mnuViewDcmLog = new ToolStripMenuItem();
			physicianLogInHistoryToolStripMenuItem = new ToolStripMenuItem();
			imagePerformaceLogToolStripMenuItem = new ToolStripMenuItem();
			tabControl1.SuspendLayout();
			tabPatientList.SuspendLayout();
			((ISupportInitialize)splitContainer2).BeginInit();
			splitContainer2.Panel1.SuspendLayout();
			splitContainer2.Panel2.SuspendLayout();
			splitContainer2.SuspendLayout();
			((ISupportInitialize)splitContainer3).BeginInit();
			splitContainer3.Panel1.SuspendLayout();
			splitContainer3.Panel2.SuspendLayout();
			splitContainer3.SuspendLayout();
			((ISupportInitialize)dgPatientList).BeginInit();
			tabReminder.SuspendLayout();
			((ISupportInitialize)splitContainer4).BeginInit();
			splitContainer4.Panel1.SuspendLayout();
			splitContainer4.Panel2.SuspendLayout();
			splitContainer4.SuspendLayout();
			((ISupportInitialize)splitContainer5).BeginInit();
			splitContainer5.Panel1.SuspendLayout();
			splitContainer5.Panel2.SuspendLayout();
			splitContainer5.SuspendLayout();
			((ISupportInitialize)dgReminderList).BeginInit();
			((ISupportInitialize)pictureBox1).BeginInit();
			((ISupportInitialize)splitContainer1).BeginInit();
			splitContainer1.Panel1.SuspendLayout();
			splitContainer1.Panel2.SuspendLayout();
			splitContainer1.SuspendLayout();
			((ISupportInitialize)splitContainer6).BeginInit();
			splitContainer6.Panel1.SuspendLayout();
			splitContainer6.Panel2.SuspendLayout();
			splitContainer6.SuspendLayout();
			((ISupportInitialize)splitContainer7).BeginInit();
			splitContainer7.Panel1.SuspendLayout();
			splitContainer7.Panel2.SuspendLayout();
			splitContainer7.SuspendLayout();
			groupBox1.SuspendLayout();
			((ISupportInitialize)PicWait).BeginInit();
			((ISupportInitialize)dgvWorklist).BeginInit();
			menuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			tabControl1.Controls.Add(tabPatientList);
			tabControl1.Controls.Add(tabReminder);
			tabControl1.Dock = DockStyle.Fill;
			tabControl1.Location = new Point(0, 0);
			tabControl1.Name = "tabControl1";
			tabControl1.SelectedIndex = 0;
			tabControl1.Size = new Size(2017, 606);
			tabControl1.TabIndex = 1;
			// 
			// tabPatientList
			// 
			tabPatientList.Controls.Add(splitContainer2);
			tabPatientList.Location = new Point(4, 25);
			tabPatientList.Name = "tabPatientList";
			tabPatientList.Size = new Size(2009, 577);
			tabPatientList.TabIndex = 0;
			tabPatientList.Text = "Patient list";
			// 
			// splitContainer2
			// 
			splitContainer2.Dock = DockStyle.Fill;
			splitContainer2.FixedPanel = FixedPanel.Panel1;
			splitContainer2.Location = new Point(0, 0);
			splitContainer2.Name = "splitContainer2";
			splitContainer2.Orientation = Orientation.Horizontal;
			splitContainer2.Panel1.AutoScroll = true;
			splitContainer2.Panel1.Controls.Add(cbSearchPatList);
			splitContainer2.Panel1.Controls.Add(tSearchHn);
			splitContainer2.Panel1.Controls.Add(tSearchSurName);
			splitContainer2.Panel1.Controls.Add(tVisibleRow);
			splitContainer2.Panel1.Controls.Add(tSearchId);
			splitContainer2.Panel1.Controls.Add(tSearchPatient);
			splitContainer2.Panel1.Controls.Add(label4);
			splitContainer2.Panel1.Controls.Add(label15);
			splitContainer2.Panel1.Controls.Add(label9);
			splitContainer2.Panel1.Controls.Add(label3);
			splitContainer2.Panel1.Controls.Add(label14);
			splitContainer2.Panel2.AutoScroll = true;
			splitContainer2.Panel2.Controls.Add(splitContainer3);
			splitContainer2.Size = new Size(2009, 577);
			splitContainer2.SplitterDistance = 81;
			splitContainer2.TabIndex = 68;
			// 
			// cbSearchPatList
			// 
			cbSearchPatList.AutoSize = true;
			cbSearchPatList.Font = new Font("Microsoft Sans Serif", 8F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(222)));
			cbSearchPatList.ForeColor = Color.FromArgb(192, 0, 0);
			cbSearchPatList.Location = new Point(6, 7);
			cbSearchPatList.Name = "cbSearchPatList";
			cbSearchPatList.Size = new Size(159, 21);
			cbSearchPatList.TabIndex = 71;
			cbSearchPatList.Text = "Search Criteria ->";
			cbSearchPatList.UseVisualStyleBackColor = true;
			// 
			// tSearchHn
			// 
			tSearchHn.Location = new Point(566, 7);
			tSearchHn.MaxLength = 20;
			tSearchHn.Name = "tSearchHn";
			tSearchHn.Size = new Size(76, 22);
			tSearchHn.TabIndex = 9;
			// 
			// tSearchSurName
			// 
			tSearchSurName.Location = new Point(419, 7);
			tSearchSurName.Name = "tSearchSurName";
			tSearchSurName.Size = new Size(101, 22);
			tSearchSurName.TabIndex = 69;
			// 
			// tVisibleRow
			// 
			tVisibleRow.Location = new Point(860, 7);
			tVisibleRow.Name = "tVisibleRow";
			tVisibleRow.ReadOnly = true;
			tVisibleRow.Size = new Size(66, 22);
			tVisibleRow.TabIndex = 66;
			// 
			// tSearchId
			// 
			tSearchId.Location = new Point(698, 7);
			tSearchId.MaxLength = 20;
			tSearchId.Name = "tSearchId";
			tSearchId.Size = new Size(77, 22);
			tSearchId.TabIndex = 10;
			// 
			// tSearchPatient
			// 
			tSearchPatient.Location = new Point(235, 7);
			tSearchPatient.Name = "tSearchPatient";
			tSearchPatient.Size = new Size(101, 22);
			tSearchPatient.TabIndex = 6;
			// 
			// label4
			// 
			label4.Location = new Point(640, 7);
			label4.Name = "label4";
			label4.Size = new Size(58, 21);
			label4.TabIndex = 68;
			label4.Text = "IdCard:";
			label4.TextAlign = ContentAlignment.MiddleRight;
			// 
			// label15
			// 
			label15.Location = new Point(758, 7);
			label15.Name = "label15";
			label15.Size = new Size(102, 21);
			label15.TabIndex = 65;
			label15.Text = "Total Rows:";
			label15.TextAlign = ContentAlignment.MiddleRight;
			// 
			// label9
			// 
			label9.Location = new Point(526, 7);
			label9.Name = "label9";
			label9.Size = new Size(36, 21);
			label9.TabIndex = 10;
			label9.Text = "HN:";
			label9.TextAlign = ContentAlignment.MiddleRight;
			// 
			// label3
			// 
			label3.Location = new Point(130, 7);
			label3.Name = "label3";
			label3.Size = new Size(102, 21);
			label3.TabIndex = 7;
			label3.Text = "Patient's Name:";
			label3.TextAlign = ContentAlignment.MiddleRight;
			// 
			// label14
			// 
			label14.Location = new Point(340, 7);
			label14.Name = "label14";
			label14.Size = new Size(75, 21);
			label14.TabIndex = 70;
			label14.Text = "SurName:";
			label14.TextAlign = ContentAlignment.MiddleRight;
			// 
			// splitContainer3
			// 
			splitContainer3.Dock = DockStyle.Fill;
			splitContainer3.FixedPanel = FixedPanel.Panel2;
			splitContainer3.Location = new Point(0, 0);
			splitContainer3.Name = "splitContainer3";
			splitContainer3.Orientation = Orientation.Horizontal;
			splitContainer3.Panel1.AutoScroll = true;
			splitContainer3.Panel1.Controls.Add(dgPatientList);
			splitContainer3.Panel2.AutoScroll = true;
			splitContainer3.Panel2.Controls.Add(bPatientDetail);
			splitContainer3.Panel2.Controls.Add(bPatientAdd);
			splitContainer3.Panel2.Controls.Add(bLogOut);
			splitContainer3.Panel2.Controls.Add(bPatientEdit);
			splitContainer3.Panel2.Controls.Add(bVisitReport);
			splitContainer3.Size = new Size(2009, 492);
			splitContainer3.SplitterDistance = 344;
			splitContainer3.TabIndex = 0;
			// 
			// dgPatientList
			// 
			dgPatientList.AllowUserToAddRows = false;
			dgPatientList.AllowUserToDeleteRows = false;
			dgPatientList.AllowUserToOrderColumns = true;
			dgPatientList.ColumnHeadersHeight = 34;
			dgPatientList.Dock = DockStyle.Fill;
			dgPatientList.Location = new Point(0, 0);
			dgPatientList.MultiSelect = false;
			dgPatientList.Name = "dgPatientList";
			dgPatientList.ReadOnly = true;
			dgPatientList.RowHeadersVisible = false;
			dgPatientList.RowHeadersWidth = 62;
			dgPatientList.RowTemplate.Height = 24;
			dgPatientList.RowTemplate.Resizable = DataGridViewTriState.True;
			dgPatientList.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			dgPatientList.ShowCellToolTips = false;
			dgPatientList.Size = new Size(2009, 344);
			dgPatientList.TabIndex = 67;
			// 
			// bPatientDetail
			// 
			bPatientDetail.Location = new Point(6, 8);
			bPatientDetail.Name = "bPatientDetail";
			bPatientDetail.Size = new Size(233, 28);
			bPatientDetail.TabIndex = 5;
			bPatientDetail.Text = "Entering patient record";
			bPatientDetail.Click += new EventHandler(bPatientDetail_Click);
			// 
			// bPatientAdd
			// 
			bPatientAdd.Location = new Point(258, 8);
			bPatientAdd.Name = "bPatientAdd";
			bPatientAdd.Size = new Size(233, 28);
			bPatientAdd.TabIndex = 1;
			bPatientAdd.Text = "Add patient into accout";
			bPatientAdd.Click += new EventHandler(bPatientAdd_Click);
			// 
			// bLogOut
			// 
			bLogOut.Location = new Point(1007, 8);
			bLogOut.Name = "bLogOut";
			bLogOut.Size = new Size(144, 28);
			bLogOut.TabIndex = 4;
			bLogOut.Text = "Logout";
			bLogOut.Click += new EventHandler(bLogOut_Click);
			// 
			// bPatientEdit
			// 
			bPatientEdit.Location = new Point(755, 8);
			bPatientEdit.Name = "bPatientEdit";
			bPatientEdit.Size = new Size(233, 28);
			bPatientEdit.TabIndex = 2;
			bPatientEdit.Text = "Edit Patient profile";
			bPatientEdit.Click += new EventHandler(bPatientEdit_Click);
			// 
			// bVisitReport
			// 
			bVisitReport.Location = new Point(508, 8);
			bVisitReport.Name = "bVisitReport";
			bVisitReport.Size = new Size(232, 28);
			bVisitReport.TabIndex = 3;
			bVisitReport.Text = "Patient Visit Report";
			bVisitReport.Click += new EventHandler(bVisitReport_Click);
			// 
			// tabReminder
			// 
			tabReminder.Controls.Add(splitContainer4);
			tabReminder.Location = new Point(4, 25);
			tabReminder.Name = "tabReminder";
			tabReminder.Size = new Size(2009, 579);
			tabReminder.TabIndex = 1;
			tabReminder.Text = "Reminder list";
			// 
			// splitContainer4
			// 
			splitContainer4.Dock = DockStyle.Fill;
			splitContainer4.FixedPanel = FixedPanel.Panel1;
			splitContainer4.Location = new Point(0, 0);
			splitContainer4.Name = "splitContainer4";
			splitContainer4.Orientation = Orientation.Horizontal;
			splitContainer4.Panel1.AutoScroll = true;
			splitContainer4.Panel1.Controls.Add(label8);
			splitContainer4.Panel1.Controls.Add(tSearchReminder);
			splitContainer4.Panel1.Controls.Add(cbSearchStatus);
			splitContainer4.Panel1.Controls.Add(label6);
			splitContainer4.Panel1.Controls.Add(cbEnableStatus);
			splitContainer4.Panel2.AutoScroll = true;
			splitContainer4.Panel2.Controls.Add(splitContainer5);
			splitContainer4.Size = new Size(2009, 579);
			splitContainer4.SplitterDistance = 65;
			splitContainer4.TabIndex = 69;
			// 
			// label8
			// 
			label8.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(222)));
			label8.ForeColor = Color.FromArgb(192, 0, 0);
			label8.Location = new Point(2, 9);
			label8.Name = "label8";
			label8.Size = new Size(162, 27);
			label8.TabIndex = 14;
			label8.Text = "Search criteria ->";
			label8.TextAlign = ContentAlignment.MiddleRight;
			// 
			// tSearchReminder
			// 
			tSearchReminder.Location = new Point(265, 12);
			tSearchReminder.Name = "tSearchReminder";
			tSearchReminder.Size = new Size(121, 22);
			tSearchReminder.TabIndex = 8;
			// 
			// cbSearchStatus
			// 
			cbSearchStatus.Enabled = false;
			cbSearchStatus.Location = new Point(574, 12);
			cbSearchStatus.Name = "cbSearchStatus";
			cbSearchStatus.Size = new Size(148, 24);
			cbSearchStatus.TabIndex = 12;
			// 
			// label6
			// 
			label6.Location = new Point(133, 12);
			label6.Name = "label6";
			label6.Size = new Size(127, 20);
			label6.TabIndex = 9;
			label6.Text = "Patient's Name:";
			label6.TextAlign = ContentAlignment.MiddleRight;
			// 
			// cbEnableStatus
			// 
			cbEnableStatus.Location = new Point(406, 12);
			cbEnableStatus.Name = "cbEnableStatus";
			cbEnableStatus.Size = new Size(202, 20);
			cbEnableStatus.TabIndex = 13;
			cbEnableStatus.Text = "Enable search on status";
			// 
			// splitContainer5
			// 
			splitContainer5.Dock = DockStyle.Fill;
			splitContainer5.FixedPanel = FixedPanel.Panel2;
			splitContainer5.Location = new Point(0, 0);
			splitContainer5.Name = "splitContainer5";
			splitContainer5.Orientation = Orientation.Horizontal;
			splitContainer5.Panel1.AutoScroll = true;
			splitContainer5.Panel1.Controls.Add(dgReminderList);
			splitContainer5.Panel2.AutoScroll = true;
			splitContainer5.Panel2.Controls.Add(bReminderUpdate);
			splitContainer5.Panel2.Controls.Add(bRemindReport);
			splitContainer5.Size = new Size(2009, 510);
			splitContainer5.SplitterDistance = 377;
			splitContainer5.TabIndex = 0;
			// 
			// dgReminderList
			// 
			dgReminderList.AllowUserToAddRows = false;
			dgReminderList.AllowUserToDeleteRows = false;
			dgReminderList.AllowUserToOrderColumns = true;
			dgReminderList.ColumnHeadersHeight = 34;
			dgReminderList.Cursor = Cursors.Default;
			dgReminderList.Dock = DockStyle.Fill;
			dgReminderList.EditMode = DataGridViewEditMode.EditOnEnter;
			dgReminderList.ImeMode = ImeMode.On;
			dgReminderList.Location = new Point(0, 0);
			dgReminderList.MultiSelect = false;
			dgReminderList.Name = "dgReminderList";
			dgReminderList.RowHeadersVisible = false;
			dgReminderList.RowHeadersWidth = 62;
			dgReminderList.RowTemplate.Height = 24;
			dgReminderList.RowTemplate.Resizable = DataGridViewTriState.True;
			dgReminderList.SelectionMode = DataGridViewSelectionMode.CellSelect;
			dgReminderList.Size = new Size(2009, 377);
			dgReminderList.TabIndex = 68;
			// 
			// bReminderUpdate
			// 
			bReminderUpdate.Location = new Point(50, 8);
			bReminderUpdate.Name = "bReminderUpdate";
			bReminderUpdate.Size = new Size(144, 28);
			bReminderUpdate.TabIndex = 1;
			bReminderUpdate.Text = "Update Status";
			bReminderUpdate.Click += new EventHandler(bReminderUpdate_Click);
			// 
			// bRemindReport
			// 
			bRemindReport.Location = new Point(233, 8);
			bRemindReport.Name = "bRemindReport";
			bRemindReport.Size = new Size(144, 28);
			bRemindReport.TabIndex = 2;
			bRemindReport.Text = "Reminder Report";
			bRemindReport.Click += new EventHandler(bRemindReport_Click);
			// 
			// label2
			// 
			label2.Location = new Point(14, 12);
			label2.Name = "label2";
			label2.Size = new Size(152, 17);
			label2.TabIndex = 2;
			label2.Text = "Login Physician name:";
			label2.TextAlign = ContentAlignment.MiddleRight;
			// 
			// tPhyName
			// 
			tPhyName.BackColor = Color.DarkKhaki;
			tPhyName.Location = new Point(164, 12);
			tPhyName.Name = "tPhyName";
			tPhyName.ReadOnly = true;
			tPhyName.Size = new Size(200, 22);
			tPhyName.TabIndex = 3;
			// 
			// label1
			// 
			label1.Location = new Point(665, 12);
			label1.Name = "label1";
			label1.Size = new Size(104, 18);
			label1.TabIndex = 4;
			label1.Text = "Station name:";
			label1.TextAlign = ContentAlignment.MiddleRight;
			// 
			// tMachine
			// 
			tMachine.BackColor = Color.DarkKhaki;
			tMachine.Location = new Point(769, 12);
			tMachine.Name = "tMachine";
			tMachine.ReadOnly = true;
			tMachine.Size = new Size(293, 22);
			tMachine.TabIndex = 5;
			// 
			// label5
			// 
			label5.Location = new Point(1052, 12);
			label5.Name = "label5";
			label5.Size = new Size(173, 21);
			label5.TabIndex = 7;
			label5.Text = "Total patient in account:";
			label5.TextAlign = ContentAlignment.MiddleRight;
			// 
			// tTotalAcc
			// 
			tTotalAcc.BackColor = Color.DarkKhaki;
			tTotalAcc.Location = new Point(1228, 12);
			tTotalAcc.MaxLength = 10;
			tTotalAcc.Name = "tTotalAcc";
			tTotalAcc.ReadOnly = true;
			tTotalAcc.Size = new Size(58, 22);
			tTotalAcc.TabIndex = 8;
			tTotalAcc.TextAlign = HorizontalAlignment.Center;
			// 
			// pictureBox1
			// 
			pictureBox1.Dock = DockStyle.Top;
			pictureBox1.Image = ((Image)(resources.GetObject("pictureBox1.Image")));
			pictureBox1.Location = new Point(0, 30);
			pictureBox1.Name = "pictureBox1";
			pictureBox1.Size = new Size(2017, 56);
			pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
			pictureBox1.TabIndex = 9;
			pictureBox1.TabStop = false;
			// 
			// splitContainer1
			// 
			splitContainer1.Dock = DockStyle.Fill;
			splitContainer1.FixedPanel = FixedPanel.Panel1;
			splitContainer1.Location = new Point(0, 86);
			splitContainer1.Name = "splitContainer1";
			splitContainer1.Orientation = Orientation.Horizontal;
			splitContainer1.Panel1.AutoScroll = true;
			splitContainer1.Panel1.Controls.Add(tAssist);
			splitContainer1.Panel1.Controls.Add(label2);
			splitContainer1.Panel1.Controls.Add(tMachine);
			splitContainer1.Panel1.Controls.Add(label1);
			splitContainer1.Panel1.Controls.Add(label5);
			splitContainer1.Panel1.Controls.Add(tTotalAcc);
			splitContainer1.Panel1.Controls.Add(tPhyName);
			splitContainer1.Panel2.AutoScroll = true;
			splitContainer1.Panel2.Controls.Add(splitContainer6);
			splitContainer1.Size = new Size(2017, 969);
			splitContainer1.SplitterDistance = 87;
			splitContainer1.TabIndex = 10;
			// 
			// tAssist
			// 
			tAssist.BackColor = Color.DarkKhaki;
			tAssist.Location = new Point(364, 12);
			tAssist.Name = "tAssist";
			tAssist.ReadOnly = true;
			tAssist.Size = new Size(300, 22);
			tAssist.TabIndex = 9;
			// 
			// splitContainer6
			// 
			splitContainer6.Dock = DockStyle.Fill;
			splitContainer6.FixedPanel = FixedPanel.Panel1;
			splitContainer6.Location = new Point(0, 0);
			splitContainer6.Name = "splitContainer6";
			splitContainer6.Orientation = Orientation.Horizontal;
			splitContainer6.Panel1.AutoScroll = true;
			splitContainer6.Panel1.Controls.Add(splitContainer7);
			splitContainer6.Panel2.AutoScroll = true;
			splitContainer6.Panel2.Controls.Add(tabControl1);
			splitContainer6.Size = new Size(2017, 878);
			splitContainer6.SplitterDistance = 268;
			splitContainer6.TabIndex = 2;
			// 
			// splitContainer7
			// 
			splitContainer7.Dock = DockStyle.Fill;
			splitContainer7.FixedPanel = FixedPanel.Panel1;
			splitContainer7.Location = new Point(0, 0);
			splitContainer7.Name = "splitContainer7";
			splitContainer7.Orientation = Orientation.Horizontal;
			splitContainer7.Panel1.AutoScroll = true;
			splitContainer7.Panel1.Controls.Add(label16);
			splitContainer7.Panel1.Controls.Add(tTotalMwl);
			splitContainer7.Panel1.Controls.Add(tMWL);
			splitContainer7.Panel1.Controls.Add(label7);
			splitContainer7.Panel1.Controls.Add(tMwlSearchHn);
			splitContainer7.Panel1.Controls.Add(groupBox1);
			splitContainer7.Panel1.Controls.Add(bNewPatientFromMwl);
			splitContainer7.Panel1.Controls.Add(tPac);
			splitContainer7.Panel2.AutoScroll = true;
			splitContainer7.Panel2.Controls.Add(dgvWorklist);
			splitContainer7.Size = new Size(2017, 268);
			splitContainer7.SplitterDistance = 176;
			splitContainer7.TabIndex = 0;
			// 
			// label16
			// 
			label16.AutoSize = true;
			label16.Location = new Point(602, 25);
			label16.Name = "label16";
			label16.Size = new Size(98, 17);
			label16.TabIndex = 81;
			label16.Text = "Total Worklist:";
			// 
			// tTotalMwl
			// 
			tTotalMwl.Location = new Point(750, 23);
			tTotalMwl.Name = "tTotalMwl";
			tTotalMwl.ReadOnly = true;
			tTotalMwl.Size = new Size(58, 22);
			tTotalMwl.TabIndex = 80;
			tTotalMwl.TextAlign = HorizontalAlignment.Right;
			// 
			// tMWL
			// 
			tMWL.AcceptsReturn = true;
			tMWL.Location = new Point(850, 1);
			tMWL.Multiline = true;
			tMWL.Name = "tMWL";
			tMWL.ReadOnly = true;
			tMWL.ScrollBars = ScrollBars.Both;
			tMWL.Size = new Size(202, 125);
			tMWL.TabIndex = 79;
			// 
			// label7
			// 
			label7.AutoSize = true;
			label7.Location = new Point(574, 52);
			label7.Name = "label7";
			label7.Size = new Size(134, 17);
			label7.TabIndex = 78;
			label7.Text = "Find HN (PatientID):";
			// 
			// tMwlSearchHn
			// 
			tMwlSearchHn.Location = new Point(750, 50);
			tMwlSearchHn.Name = "tMwlSearchHn";
			tMwlSearchHn.Size = new Size(88, 22);
			tMwlSearchHn.TabIndex = 73;
			// 
			// groupBox1
			// 
			groupBox1.Controls.Add(PicWait);
			groupBox1.Controls.Add(label10);
			groupBox1.Controls.Add(StationNameEdit);
			groupBox1.Controls.Add(cbAnyModality);
			groupBox1.Controls.Add(QueryBtn);
			groupBox1.Controls.Add(label11);
			groupBox1.Controls.Add(label12);
			groupBox1.Controls.Add(checkBox3);
			groupBox1.Controls.Add(label13);
			groupBox1.Controls.Add(checkBox2);
			groupBox1.Controls.Add(dateStartDate);
			groupBox1.Controls.Add(checkBox1);
			groupBox1.Controls.Add(dateExact);
			groupBox1.Controls.Add(dateEndDate);
			groupBox1.Location = new Point(18, 1);
			groupBox1.Name = "groupBox1";
			groupBox1.Size = new Size(548, 125);
			groupBox1.TabIndex = 77;
			groupBox1.TabStop = false;
			groupBox1.Text = "Filter Criteria for Modality Work List";
			// 
			// PicWait
			// 
			PicWait.Image = ((Image)(resources.GetObject("PicWait.Image")));
			PicWait.Location = new Point(202, 66);
			PicWait.Name = "PicWait";
			PicWait.Size = new Size(40, 40);
			PicWait.SizeMode = PictureBoxSizeMode.StretchImage;
			PicWait.TabIndex = 72;
			PicWait.TabStop = false;
			PicWait.Visible = false;
			// 
			// label10
			// 
			label10.AutoSize = true;
			label10.Location = new Point(10, 24);
			label10.Name = "label10";
			label10.Size = new Size(104, 17);
			label10.TabIndex = 57;
			label10.Text = "Station AE title:";
			// 
			// StationNameEdit
			// 
			StationNameEdit.Location = new Point(112, 21);
			StationNameEdit.Name = "StationNameEdit";
			StationNameEdit.Size = new Size(138, 22);
			StationNameEdit.TabIndex = 56;
			// 
			// cbAnyModality
			// 
			cbAnyModality.AutoSize = true;
			cbAnyModality.Location = new Point(112, 48);
			cbAnyModality.Name = "cbAnyModality";
			cbAnyModality.Size = new Size(110, 21);
			cbAnyModality.TabIndex = 71;
			cbAnyModality.Text = "Any Modality";
			cbAnyModality.UseVisualStyleBackColor = true;
			// 
			// QueryBtn
			// 
			QueryBtn.Location = new Point(112, 76);
			QueryBtn.Name = "QueryBtn";
			QueryBtn.Size = new Size(70, 27);
			QueryBtn.TabIndex = 55;
			QueryBtn.Text = "Query";
			QueryBtn.UseVisualStyleBackColor = true;
			QueryBtn.Click += new EventHandler(QueryBtn_Click);
			// 
			// label11
			// 
			label11.AutoSize = true;
			label11.Location = new Point(266, 53);
			label11.Name = "label11";
			label11.Size = new Size(78, 17);
			label11.TabIndex = 59;
			label11.Text = "From Date:";
			// 
			// label12
			// 
			label12.AutoSize = true;
			label12.Location = new Point(278, 81);
			label12.Name = "label12";
			label12.Size = new Size(63, 17);
			label12.TabIndex = 59;
			label12.Text = "To Date:";
			// 
			// checkBox3
			// 
			checkBox3.AutoSize = true;
			checkBox3.Location = new Point(496, 29);
			checkBox3.Name = "checkBox3";
			checkBox3.Size = new Size(18, 17);
			checkBox3.TabIndex = 69;
			checkBox3.UseVisualStyleBackColor = true;
			// 
			// label13
			// 
			label13.AutoSize = true;
			label13.Location = new Point(264, 25);
			label13.Name = "label13";
			label13.Size = new Size(78, 17);
			label13.TabIndex = 59;
			label13.Text = "Exact date:";
			// 
			// checkBox2
			// 
			checkBox2.AutoSize = true;
			checkBox2.Location = new Point(496, 55);
			checkBox2.Name = "checkBox2";
			checkBox2.Size = new Size(18, 17);
			checkBox2.TabIndex = 69;
			checkBox2.UseVisualStyleBackColor = true;
			// 
			// dateStartDate
			// 
			dateStartDate.Enabled = false;
			dateStartDate.Location = new Point(344, 50);
			dateStartDate.Name = "dateStartDate";
			dateStartDate.Size = new Size(138, 22);
			dateStartDate.TabIndex = 67;
			// 
			// checkBox1
			// 
			checkBox1.AutoSize = true;
			checkBox1.Location = new Point(496, 82);
			checkBox1.Name = "checkBox1";
			checkBox1.Size = new Size(18, 17);
			checkBox1.TabIndex = 68;
			checkBox1.UseVisualStyleBackColor = true;
			// 
			// dateExact
			// 
			dateExact.Enabled = false;
			dateExact.Location = new Point(344, 22);
			dateExact.Name = "dateExact";
			dateExact.Size = new Size(138, 22);
			dateExact.TabIndex = 67;
			// 
			// dateEndDate
			// 
			dateEndDate.Enabled = false;
			dateEndDate.Location = new Point(344, 77);
			dateEndDate.Name = "dateEndDate";
			dateEndDate.Size = new Size(138, 22);
			dateEndDate.TabIndex = 67;
			// 
			// bNewPatientFromMwl
			// 
			bNewPatientFromMwl.Enabled = false;
			bNewPatientFromMwl.Location = new Point(576, 91);
			bNewPatientFromMwl.Name = "bNewPatientFromMwl";
			bNewPatientFromMwl.Size = new Size(238, 28);
			bNewPatientFromMwl.TabIndex = 76;
			bNewPatientFromMwl.Text = "Add New Patient From MWL";
			bNewPatientFromMwl.UseVisualStyleBackColor = true;
			bNewPatientFromMwl.Click += new EventHandler(bNewPatientFromMwl_Click);
			// 
			// tPac
			// 
			tPac.AcceptsReturn = true;
			tPac.Location = new Point(1058, 1);
			tPac.Multiline = true;
			tPac.Name = "tPac";
			tPac.ReadOnly = true;
			tPac.ScrollBars = ScrollBars.Both;
			tPac.Size = new Size(200, 125);
			tPac.TabIndex = 75;
			// 
			// dgvWorklist
			// 
			dgvWorklist.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dgvWorklist.Dock = DockStyle.Fill;
			dgvWorklist.Location = new Point(0, 0);
			dgvWorklist.MultiSelect = false;
			dgvWorklist.Name = "dgvWorklist";
			dgvWorklist.ReadOnly = true;
			dgvWorklist.RowHeadersVisible = false;
			dgvWorklist.RowHeadersWidth = 62;
			dgvWorklist.RowTemplate.Height = 28;
			dgvWorklist.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			dgvWorklist.Size = new Size(2017, 88);
			dgvWorklist.TabIndex = 0;
			// 
			// menuStrip1
			// 
			menuStrip1.ImageScalingSize = new Size(20, 20);
			menuStrip1.Items.AddRange(new ToolStripItem[] {
				mainMenu1,
				mnuEdit,
				mnuReport,
				viewLogFileToolStripMenuItem});
			menuStrip1.Location = new Point(0, 0);
			menuStrip1.Name = "menuStrip1";
			menuStrip1.Size = new Size(2017, 30);
			menuStrip1.TabIndex = 11;
			menuStrip1.Text = "menuStrip1";
			// 
			// mainMenu1
			// 
			mainMenu1.DropDownItems.AddRange(new ToolStripItem[] {
				menuRegPhysician,
				toolStripSeparator2,
				menuSQL,
				menuStation,
				menuVideo,
				menuVideoDevice,
				menuFoot,
				setupMasterFilesToolStripMenuItem,
				menuPacs,
				menuMwl,
				setupLicenseToolStripMenuItem,
				menuSaveConfigFile,
				toolStripSeparator3,
				fineTuneSQLSERVERToolStripMenuItem,
				upgradeSQLManuallyToolStripMenuItem,
				migrationImageColumnToVariableBinMAXToolStripMenuItem,
				alterCharToVarcharInSQLTableToolStripMenuItem,
				toolStripSeparator7,
				logoutToolStripMenuItem});
			mainMenu1.Name = "mainMenu1";
			mainMenu1.Size = new Size(114, 26);
			mainMenu1.Text = "&Administrator";
			// 
			// menuRegPhysician
			// 
			menuRegPhysician.Name = "menuRegPhysician";
			menuRegPhysician.Size = new Size(487, 26);
			menuRegPhysician.Text = "&Physician Account Registered";
			menuRegPhysician.Click += new EventHandler(menuRegPhysician_Click);
			// 
			// toolStripSeparator2
			// 
			toolStripSeparator2.Name = "toolStripSeparator2";
			toolStripSeparator2.Size = new Size(484, 6);
			// 
			// menuSQL
			// 
			menuSQL.Name = "menuSQL";
			menuSQL.Size = new Size(487, 26);
			menuSQL.Text = "Setup S&QL Server";
			menuSQL.Click += new EventHandler(menuSQL_Click_1);
			// 
			// menuStation
			// 
			menuStation.Name = "menuStation";
			menuStation.Size = new Size(487, 26);
			menuStation.Text = "Setup &Station Name";
			menuStation.Click += new EventHandler(menuStation_Click);
			// 
			// menuVideo
			// 
			menuVideo.Name = "menuVideo";
			menuVideo.Size = new Size(487, 26);
			menuVideo.Text = "Setup &Video Recorder";
			menuVideo.Click += new EventHandler(menuVideo_Click);
			// 
			// menuVideoDevice
			// 
			menuVideoDevice.Name = "menuVideoDevice";
			menuVideoDevice.Size = new Size(487, 26);
			menuVideoDevice.Text = "Setup Video &Device";
			menuVideoDevice.Click += new EventHandler(menuVideoDevice_Click);
			// 
			// menuFoot
			// 
			menuFoot.Name = "menuFoot";
			menuFoot.Size = new Size(487, 26);
			menuFoot.Text = "Setup &Footswitch Device";
			menuFoot.Click += new EventHandler(menuFoot_Click);
			// 
			// setupMasterFilesToolStripMenuItem
			// 
			setupMasterFilesToolStripMenuItem.Name = "setupMasterFilesToolStripMenuItem";
			setupMasterFilesToolStripMenuItem.Size = new Size(487, 26);
			setupMasterFilesToolStripMenuItem.Text = "Setup &Master files";
			setupMasterFilesToolStripMenuItem.Click += new EventHandler(menuRci_Click);
			// 
			// menuPacs
			// 
			menuPacs.Name = "menuPacs";
			menuPacs.Size = new Size(487, 26);
			menuPacs.Text = "Setup &PACS Server";
			menuPacs.Click += new EventHandler(menuPacs_Click);
			// 
			// menuMwl
			// 
			menuMwl.Name = "menuMwl";
			menuMwl.Size = new Size(487, 26);
			menuMwl.Text = "Setup Modality &Work List Server";
			menuMwl.Click += new EventHandler(menuMwl_Click);
			// 
			// setupLicenseToolStripMenuItem
			// 
			setupLicenseToolStripMenuItem.Name = "setupLicenseToolStripMenuItem";
			setupLicenseToolStripMenuItem.Size = new Size(487, 26);
			setupLicenseToolStripMenuItem.Text = "Setup &License";
			setupLicenseToolStripMenuItem.Click += new EventHandler(menuLicense_Click);
			// 
			// menuSaveConfigFile
			// 
			menuSaveConfigFile.Name = "menuSaveConfigFile";
			menuSaveConfigFile.Size = new Size(487, 26);
			menuSaveConfigFile.Text = "Save Configuration File as Backup";
			menuSaveConfigFile.Click += new EventHandler(menuSaveConfigFile_Click);
			// 
			// toolStripSeparator3
			// 
			toolStripSeparator3.Name = "toolStripSeparator3";
			toolStripSeparator3.Size = new Size(484, 6);
			// 
			// fineTuneSQLSERVERToolStripMenuItem
			// 
			fineTuneSQLSERVERToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				masterDbAutoTuneToolStripMenuItem,
				tempDdTunerToolStripMenuItem,
				sqlServerConfiguratorToolStripMenuItem,
				msDbAutoTuneToolStripMenuItem});
			fineTuneSQLSERVERToolStripMenuItem.Name = "fineTuneSQLSERVERToolStripMenuItem";
			fineTuneSQLSERVERToolStripMenuItem.Size = new Size(487, 26);
			fineTuneSQLSERVERToolStripMenuItem.Text = "FineTune SQLSERVER";
			// 
			// masterDbAutoTuneToolStripMenuItem
			// 
			masterDbAutoTuneToolStripMenuItem.Name = "masterDbAutoTuneToolStripMenuItem";
			masterDbAutoTuneToolStripMenuItem.Size = new Size(355, 26);
			masterDbAutoTuneToolStripMenuItem.Text = "MasterDbAutoTune";
			masterDbAutoTuneToolStripMenuItem.Click += new EventHandler(masterDbAutoTuneToolStripMenuItem_Click);
			// 
			// tempDdTunerToolStripMenuItem
			// 
			tempDdTunerToolStripMenuItem.Name = "tempDdTunerToolStripMenuItem";
			tempDdTunerToolStripMenuItem.Size = new Size(355, 26);
			tempDdTunerToolStripMenuItem.Text = "TempDbAutoTune";
			tempDdTunerToolStripMenuItem.Click += new EventHandler(tempDdTunerToolStripMenuItem_Click);
			// 
			// sqlServerConfiguratorToolStripMenuItem
			// 
			sqlServerConfiguratorToolStripMenuItem.Name = "sqlServerConfiguratorToolStripMenuItem";
			sqlServerConfiguratorToolStripMenuItem.Size = new Size(355, 26);
			sqlServerConfiguratorToolStripMenuItem.Text = "MaxDropCostThresholdModelAutoTune";
			sqlServerConfiguratorToolStripMenuItem.Click += new EventHandler(sqlServerConfiguratorToolStripMenuItem_Click);
			// 
			// msDbAutoTuneToolStripMenuItem
			// 
			msDbAutoTuneToolStripMenuItem.Name = "msDbAutoTuneToolStripMenuItem";
			msDbAutoTuneToolStripMenuItem.Size = new Size(355, 26);
			msDbAutoTuneToolStripMenuItem.Text = "MsDbAutoTune";
			msDbAutoTuneToolStripMenuItem.Click += new EventHandler(msDbAutoTuneToolStripMenuItem_Click);
			// 
			// upgradeSQLManuallyToolStripMenuItem
			// 
			upgradeSQLManuallyToolStripMenuItem.Name = "upgradeSQLManuallyToolStripMenuItem";
			upgradeSQLManuallyToolStripMenuItem.Size = new Size(487, 26);
			upgradeSQLManuallyToolStripMenuItem.Text = "Upgrade Database version<7.0.0 to version 12.0.0  manually";
			upgradeSQLManuallyToolStripMenuItem.ToolTipText = "การทำเอง จะใช้ในกรณีที่โปรแกรมไม่สามารถดำเนินการให้แบบอัตโนมัติ";
			upgradeSQLManuallyToolStripMenuItem.Click += new EventHandler(upgradeSQLManuallyToolStripMenuItem_Click);
			// 
			// migrationImageColumnToVariableBinMAXToolStripMenuItem
			// 
			migrationImageColumnToVariableBinMAXToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				addVariableBinaryMaxToImageTableToolStripMenuItem,
				copyImageToVariableBinaryToolStripMenuItem,
				recheckCompletionOfCopyImageProcessToolStripMenuItem,
				samplingViewOriginalVSCopyImageToolStripMenuItem,
				startUsingImageFromVariableBinaryToolStripMenuItem,
				rollbackUsingPictureFromImageOldTypeToolStripMenuItem,
				dropImageColumnToolStripMenuItem});
			migrationImageColumnToVariableBinMAXToolStripMenuItem.Name = "migrationImageColumnToVariableBinMAXToolStripMenuItem";
			migrationImageColumnToVariableBinMAXToolStripMenuItem.Size = new Size(487, 26);
			migrationImageColumnToVariableBinMAXToolStripMenuItem.Text = "Migration Image to VarBinary";
			// 
			// addVariableBinaryMaxToImageTableToolStripMenuItem
			// 
			addVariableBinaryMaxToImageTableToolStripMenuItem.Name = "addVariableBinaryMaxToImageTableToolStripMenuItem";
			addVariableBinaryMaxToImageTableToolStripMenuItem.Size = new Size(388, 26);
			addVariableBinaryMaxToImageTableToolStripMenuItem.Text = "Add VarBinary to Image table";
			addVariableBinaryMaxToImageTableToolStripMenuItem.Click += new EventHandler(addVariableBinaryMaxToImageTableToolStripMenuItem_Click);
			// 
			// copyImageToVariableBinaryToolStripMenuItem
			// 
			copyImageToVariableBinaryToolStripMenuItem.Name = "copyImageToVariableBinaryToolStripMenuItem";
			copyImageToVariableBinaryToolStripMenuItem.Size = new Size(388, 26);
			copyImageToVariableBinaryToolStripMenuItem.Text = "Copy Image to VarBinary";
			copyImageToVariableBinaryToolStripMenuItem.Click += new EventHandler(copyImageToVariableBinaryToolStripMenuItem_Click);
			// 
			// recheckCompletionOfCopyImageProcessToolStripMenuItem
			// 
			recheckCompletionOfCopyImageProcessToolStripMenuItem.Name = "recheckCompletionOfCopyImageProcessToolStripMenuItem";
			recheckCompletionOfCopyImageProcessToolStripMenuItem.Size = new Size(388, 26);
			recheckCompletionOfCopyImageProcessToolStripMenuItem.Text = "Recheck Completion of Copy Image Process";
			recheckCompletionOfCopyImageProcessToolStripMenuItem.Click += new EventHandler(recheckCompletionOfCopyImageProcessToolStripMenuItem_Click);
			// 
			// samplingViewOriginalVSCopyImageToolStripMenuItem
			// 
			samplingViewOriginalVSCopyImageToolStripMenuItem.Name = "samplingViewOriginalVSCopyImageToolStripMenuItem";
			samplingViewOriginalVSCopyImageToolStripMenuItem.Size = new Size(388, 26);
			samplingViewOriginalVSCopyImageToolStripMenuItem.Text = "Sampling View Original VS  Copy Image";
			samplingViewOriginalVSCopyImageToolStripMenuItem.Click += new EventHandler(samplingViewOriginalVSCopyImageToolStripMenuItem_Click);
			// 
			// startUsingImageFromVariableBinaryToolStripMenuItem
			// 
			startUsingImageFromVariableBinaryToolStripMenuItem.Name = "startUsingImageFromVariableBinaryToolStripMenuItem";
			startUsingImageFromVariableBinaryToolStripMenuItem.Size = new Size(388, 26);
			startUsingImageFromVariableBinaryToolStripMenuItem.Text = "Start Using Picture from VarBinary(New type)";
			startUsingImageFromVariableBinaryToolStripMenuItem.Click += new EventHandler(startUsingImageFromVariableBinaryToolStripMenuItem_Click);
			// 
			// rollbackUsingPictureFromImageOldTypeToolStripMenuItem
			// 
			rollbackUsingPictureFromImageOldTypeToolStripMenuItem.Name = "rollbackUsingPictureFromImageOldTypeToolStripMenuItem";
			rollbackUsingPictureFromImageOldTypeToolStripMenuItem.Size = new Size(388, 26);
			rollbackUsingPictureFromImageOldTypeToolStripMenuItem.Text = "Rollback Using Picture from Image(Old type)";
			rollbackUsingPictureFromImageOldTypeToolStripMenuItem.Click += new EventHandler(rollbackUsingPictureFromImageOldTypeToolStripMenuItem_Click);
			// 
			// dropImageColumnToolStripMenuItem
			// 
			dropImageColumnToolStripMenuItem.Name = "dropImageColumnToolStripMenuItem";
			dropImageColumnToolStripMenuItem.Size = new Size(388, 26);
			dropImageColumnToolStripMenuItem.Text = "Delete Image(Old type) Column";
			dropImageColumnToolStripMenuItem.Click += new EventHandler(dropImageColumnToolStripMenuItem_Click);
			// 
			// alterCharToVarcharInSQLTableToolStripMenuItem
			// 
			alterCharToVarcharInSQLTableToolStripMenuItem.Name = "alterCharToVarcharInSQLTableToolStripMenuItem";
			alterCharToVarcharInSQLTableToolStripMenuItem.Size = new Size(487, 26);
			alterCharToVarcharInSQLTableToolStripMenuItem.Text = "Char to NVarchar migration V12.0.0";
			alterCharToVarcharInSQLTableToolStripMenuItem.Click += new EventHandler(alterCharToVarcharInSQLTableToolStripMenuItem_Click);
			// 
			// toolStripSeparator7
			// 
			toolStripSeparator7.Name = "toolStripSeparator7";
			toolStripSeparator7.Size = new Size(484, 6);
			// 
			// logoutToolStripMenuItem
			// 
			logoutToolStripMenuItem.Name = "logoutToolStripMenuItem";
			logoutToolStripMenuItem.Size = new Size(487, 26);
			logoutToolStripMenuItem.Text = "Logout";
			logoutToolStripMenuItem.Click += new EventHandler(logoutToolStripMenuItem_Click);
			// 
			// mnuEdit
			// 
			mnuEdit.DropDownItems.AddRange(new ToolStripItem[] {
				menuProfile,
				menuFixSplitPanel,
				menuFixCaptureFrame,
				toolStripSeparator1,
				mnuHideMwl,
				toolStripSeparator6,
				menuLogout});
			mnuEdit.Name = "mnuEdit";
			mnuEdit.Size = new Size(49, 26);
			mnuEdit.Text = "&Edit";
			// 
			// menuProfile
			// 
			menuProfile.Name = "menuProfile";
			menuProfile.Size = new Size(292, 26);
			menuProfile.Text = "&Personal Profile";
			menuProfile.Click += new EventHandler(menuProfile_Click);
			// 
			// menuFixSplitPanel
			// 
			menuFixSplitPanel.Checked = true;
			menuFixSplitPanel.CheckState = CheckState.Checked;
			menuFixSplitPanel.Name = "menuFixSplitPanel";
			menuFixSplitPanel.Size = new Size(292, 26);
			menuFixSplitPanel.Text = "FixSplitPanel";
			menuFixSplitPanel.Click += new EventHandler(menuFixSplitPanel_Click);
			// 
			// menuFixCaptureFrame
			// 
			menuFixCaptureFrame.Name = "menuFixCaptureFrame";
			menuFixCaptureFrame.Size = new Size(292, 26);
			menuFixCaptureFrame.Text = "FixImageCaptureWindow";
			menuFixCaptureFrame.Click += new EventHandler(menuFixCaptureFrame_Click);
			// 
			// toolStripSeparator1
			// 
			toolStripSeparator1.Name = "toolStripSeparator1";
			toolStripSeparator1.Size = new Size(289, 6);
			// 
			// mnuHideMwl
			// 
			mnuHideMwl.Name = "mnuHideMwl";
			mnuHideMwl.Size = new Size(292, 26);
			mnuHideMwl.Text = "Hide Modality Work List panel";
			mnuHideMwl.Click += new EventHandler(mnuHideMwl_Click);
			// 
			// toolStripSeparator6
			// 
			toolStripSeparator6.Name = "toolStripSeparator6";
			toolStripSeparator6.Size = new Size(289, 6);
			// 
			// menuLogout
			// 
			menuLogout.Name = "menuLogout";
			menuLogout.Size = new Size(292, 26);
			menuLogout.Text = "&Logout";
			menuLogout.Click += new EventHandler(menuLogout_Click);
			// 
			// mnuReport
			// 
			mnuReport.DropDownItems.AddRange(new ToolStripItem[] {
				mColpoStatRpt,
				toolStripSeparator4,
				mnPatVisitRpt,
				mnRemindRpt,
				toolStripSeparator5,
				mnExcel});
			mnuReport.Name = "mnuReport";
			mnuReport.Size = new Size(68, 26);
			mnuReport.Text = "Report";
			// 
			// mColpoStatRpt
			// 
			mColpoStatRpt.Name = "mColpoStatRpt";
			mColpoStatRpt.Size = new Size(350, 26);
			mColpoStatRpt.Text = "Procedural Colposcopy Statistic Report";
			mColpoStatRpt.Click += new EventHandler(mColpoStatRpt_Click);
			// 
			// toolStripSeparator4
			// 
			toolStripSeparator4.Name = "toolStripSeparator4";
			toolStripSeparator4.Size = new Size(347, 6);
			// 
			// mnPatVisitRpt
			// 
			mnPatVisitRpt.Name = "mnPatVisitRpt";
			mnPatVisitRpt.Size = new Size(350, 26);
			mnPatVisitRpt.Text = "Patient Visit Report";
			mnPatVisitRpt.Click += new EventHandler(mnPatVisitRpt_Click);
			// 
			// mnRemindRpt
			// 
			mnRemindRpt.Name = "mnRemindRpt";
			mnRemindRpt.Size = new Size(350, 26);
			mnRemindRpt.Text = "Reminder Report";
			mnRemindRpt.Click += new EventHandler(mnRemindRpt_Click);
			// 
			// toolStripSeparator5
			// 
			toolStripSeparator5.Name = "toolStripSeparator5";
			toolStripSeparator5.Size = new Size(347, 6);
			// 
			// mnExcel
			// 
			mnExcel.Name = "mnExcel";
			mnExcel.Size = new Size(350, 26);
			mnExcel.Text = "Export DB to Excel";
			mnExcel.Click += new EventHandler(mnExcel_Click);
			// 
			// viewLogFileToolStripMenuItem
			// 
			viewLogFileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				mnuViewDcmLog,
				physicianLogInHistoryToolStripMenuItem,
				imagePerformaceLogToolStripMenuItem});
			viewLogFileToolStripMenuItem.Name = "viewLogFileToolStripMenuItem";
			viewLogFileToolStripMenuItem.Size = new Size(103, 26);
			viewLogFileToolStripMenuItem.Text = "ViewLogFile";
			// 
			// mnuViewDcmLog
			// 
			mnuViewDcmLog.Name = "mnuViewDcmLog";
			mnuViewDcmLog.Size = new Size(244, 26);
			mnuViewDcmLog.Text = "DicomLogFile";
			mnuViewDcmLog.Click += new EventHandler(mnuViewDcmLog_Click);
			// 
			// physicianLogInHistoryToolStripMenuItem
			// 
			physicianLogInHistoryToolStripMenuItem.Name = "physicianLogInHistoryToolStripMenuItem";
			physicianLogInHistoryToolStripMenuItem.Size = new Size(244, 26);
			physicianLogInHistoryToolStripMenuItem.Text = "Physician LogIn History";
			physicianLogInHistoryToolStripMenuItem.Click += new EventHandler(physicianLogInHistoryToolStripMenuItem_Click);
			// 
			// imagePerformaceLogToolStripMenuItem
			// 
			imagePerformaceLogToolStripMenuItem.Name = "imagePerformaceLogToolStripMenuItem";
			imagePerformaceLogToolStripMenuItem.Size = new Size(244, 26);
			imagePerformaceLogToolStripMenuItem.Text = "ImagePerformace Log";
			imagePerformaceLogToolStripMenuItem.Click += new EventHandler(imagePerformaceLogToolStripMenuItem_Click);
			// 
			// Mainform
			// 
			this.AutoScaleDimensions = new SizeF(120F, 120F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.ClientSize = new Size(2017, 1055);
			this.Controls.Add(splitContainer1);
			this.Controls.Add(pictureBox1);
			this.Controls.Add(menuStrip1);
			this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = menuStrip1;
			this.MinimumSize = new Size(1008, 678);
			this.Name = "Mainform";
			this.StartPosition = FormStartPosition.Manual;
			this.Text = "ThaiColpo - The First Thai's Colposcopy System";
			tabControl1.ResumeLayout(false);
			tabPatientList.ResumeLayout(false);
			splitContainer2.Panel1.ResumeLayout(false);
			splitContainer2.Panel1.PerformLayout();
			splitContainer2.Panel2.ResumeLayout(false);
			((ISupportInitialize)splitContainer2).EndInit();
			splitContainer2.ResumeLayout(false);
			splitContainer3.Panel1.ResumeLayout(false);
			splitContainer3.Panel2.ResumeLayout(false);
			((ISupportInitialize)splitContainer3).EndInit();
			splitContainer3.ResumeLayout(false);
			((ISupportInitialize)dgPatientList).EndInit();
			tabReminder.ResumeLayout(false);
			splitContainer4.Panel1.ResumeLayout(false);
			splitContainer4.Panel1.PerformLayout();
			splitContainer4.Panel2.ResumeLayout(false);
			((ISupportInitialize)splitContainer4).EndInit();
			splitContainer4.ResumeLayout(false);
			splitContainer5.Panel1.ResumeLayout(false);
			splitContainer5.Panel2.ResumeLayout(false);
			((ISupportInitialize)splitContainer5).EndInit();
			splitContainer5.ResumeLayout(false);
			((ISupportInitialize)dgReminderList).EndInit();
			((ISupportInitialize)pictureBox1).EndInit();
			splitContainer1.Panel1.ResumeLayout(false);
			splitContainer1.Panel1.PerformLayout();
			splitContainer1.Panel2.ResumeLayout(false);
			((ISupportInitialize)splitContainer1).EndInit();
			splitContainer1.ResumeLayout(false);
			splitContainer6.Panel1.ResumeLayout(false);
			splitContainer6.Panel2.ResumeLayout(false);
			((ISupportInitialize)splitContainer6).EndInit();
			splitContainer6.ResumeLayout(false);
			splitContainer7.Panel1.ResumeLayout(false);
			splitContainer7.Panel1.PerformLayout();
			splitContainer7.Panel2.ResumeLayout(false);
			((ISupportInitialize)splitContainer7).EndInit();
			splitContainer7.ResumeLayout(false);
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			((ISupportInitialize)PicWait).EndInit();
			((ISupportInitialize)dgvWorklist).EndInit();
			menuStrip1.ResumeLayout(false);
			menuStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
