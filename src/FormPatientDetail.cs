/*
 * Shows one patient's visits and edits either the selected visit or a new one, through editors
 * built at load from the visit table's columns and the master lists. The row held in visit is the
 * shared state: showVisit copies it into the editors and reloads its clips and pictures, and
 * bSaveVisit_Click copies the editors back and saves it. Adding a picture saves a new visit first
 * so that it gets an id. Pictures come from the internal device's frame timer, the foot switch, or
 * files appearing in watched folders, and stopCapture releases these on close. Sending to PACS
 * writes each picture as a DICOM file in a temporary folder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Windows.Forms;
using MediaPlayer;
using DbAgent;
using FootSwitch;
using rzdcxLib;
using VideoCapture;

namespace Colposcopy
{
	/// <summary>
	/// The patient record: shows the patient, lists the patient's visits, records a new or the
	/// selected visit with its colposcopic assessment (choices from the master lists), adds a
	/// reminder and takes video clips from FormClipBrowser as references of the selected visit.
	/// The exam part: the visit's pictures (captured from the video device, the foot switch or an
	/// external capture program's watched folder), Pic1/Pic2 of the assessment, recording of clips,
	/// sending the pictures to PACS and the exam report.
	/// </summary>
	public class FormPatientDetail : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lPatient;
		private System.Windows.Forms.DataGridView dgvVisit;
		private System.Windows.Forms.Button bNewVisit;
		private System.Windows.Forms.FlowLayoutPanel panelFields;
		private System.Windows.Forms.Button bSaveVisit;
		private System.Windows.Forms.Button bClip;
		private System.Windows.Forms.ListBox lbClip;
		private System.Windows.Forms.GroupBox groupReminder;
		private System.Windows.Forms.TextBox tNote;
		private System.Windows.Forms.DateTimePicker dtDue;
		private System.Windows.Forms.Button bAddReminder;
		private System.Windows.Forms.Button bClose;
		private System.Windows.Forms.FlowLayoutPanel panelPictures;
		private System.Windows.Forms.PictureBox picBig;
		private System.Windows.Forms.PictureBox pic1;
		private System.Windows.Forms.PictureBox pic2;
		private System.Windows.Forms.Button bCapture;
		private System.Windows.Forms.Button bRecord;
		private System.Windows.Forms.Button bDeletePic;
		private System.Windows.Forms.Button bPic1;
		private System.Windows.Forms.Button bPic2;
		private System.Windows.Forms.Button bSendPacs;
		private System.Windows.Forms.Button bReport;
		private System.Windows.Forms.Timer frameTimer;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.SplitContainer splitContainer2;

		private CDbAgent m_dbAgent;
		private int patient_id, patientLog_id, installUnit_id, assistPhysician_id;
		private DateTime birth;
		private DataSet dsVisit;
		/// <summary>
		/// The visit being shown. It is a detached new row until it is saved, and otherwise a row
		/// of dsVisit. Every editor, picture and clip action works on it.
		/// </summary>
		private DataRow visit;
		private FormMediaPlay playMedia;
		/// <summary>Editor of each visit column, by column name.</summary>
		private Dictionary<string, Control> editors = new Dictionary<string, Control>(StringComparer.OrdinalIgnoreCase);
		/// <summary>
		/// viewOnly disables capture, recording and PACS sending, and Load then starts no capture
		/// source.
		/// </summary>
		private bool fixCapture, autoGenAccNum, viewOnly;
		private string accNumPrefix, headAlign, migrationLogFile, dbVersion;
		private int physicianLog_id;
		/// <summary>
		/// Rows of the current visit's pictures, or null for an unsaved visit or a failed read.
		/// bSendPacs_Click sends these rows.
		/// </summary>
		private DataTable pictures;
		/// <summary>
		/// The picture row shown enlarged, which Delete picture and Set as Pic1/Pic2 act on.
		/// loadPictures resets it to null.
		/// </summary>
		private DataRow bigPicture;
		private CaptureDevice device;
		private Form captureFrame;
		private PictureBox picLive;
		/// <summary>
		/// frameTimer_Tick compares the time since this moment with RecordTimeLimit.
		/// </summary>
		private DateTime recordStart;
		private FootSwitchDevice footSwitch;
		private List<FileSystemWatcher> watchers = new List<FileSystemWatcher>();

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
		/// <summary>
		/// The caller must set this above zero: at its default of zero, the first timer tick after
		/// Record stops the clip.
		/// </summary>
		public TimeSpan RecordTimeLimit { get; set; }

		/// <summary>
		/// Only stores the arguments; Load reads the database and starts capture, after the caller
		/// has set the public properties. stopCapture is wired to both FormClosed and Disposed, so
		/// it can run twice for one form.
		/// </summary>
		public FormPatientDetail(int patientId, int patientLogId, DateTime birthDate, int installUnitId, CDbAgent dbA, bool fixCaptureFrame, string accNumPrefix, bool autoGenAccNum, bool viewOnly, string headAlign, int assistPhysicianId, int physicianLogId, string migrationLogFile, string dbVersion)
		{
			InitializeComponent();
			patient_id = patientId;
			patientLog_id = patientLogId;
			birth = birthDate;
			installUnit_id = installUnitId;
			m_dbAgent = dbA;
			assistPhysician_id = assistPhysicianId;
			fixCapture = fixCaptureFrame;
			this.accNumPrefix = accNumPrefix;
			this.autoGenAccNum = autoGenAccNum;
			this.viewOnly = viewOnly;
			this.headAlign = headAlign;
			physicianLog_id = physicianLogId;
			this.migrationLogFile = migrationLogFile;
			this.dbVersion = dbVersion;
			this.Load += new EventHandler(FormPatientDetail_Load);
			this.FormClosed += (s, e) => { if (playMedia != null) playMedia.Dispose(); };
			this.FormClosed += new FormClosedEventHandler(FormPatientDetail_FormClosed);
			this.FormClosed += new FormClosedEventHandler(stopCapture);
			this.Disposed += new EventHandler(stopCapture);
		}

		private void FormPatientDetail_Load(object sender, EventArgs e)
		{
			// The size, splitters and place the window had when it was last closed; 0 and "0,0" keep the designer's.
			LibConfigureFile.ClassConfigureFile conf = Mainform.ConfigureFile;
			int width = Mainform.ConvertToInt32(conf.read("/colposcopy/config/DetailWidth")), height = Mainform.ConvertToInt32(conf.read("/colposcopy/config/DetailHeight"));
			if (width != 0) Width = width;
			if (height != 0) Height = height;
			int split = Mainform.ConvertToInt32(conf.read("/colposcopy/config/DetailSplit1"));
			if (split != 0) splitContainer1.SplitterDistance = split;
			split = Mainform.ConvertToInt32(conf.read("/colposcopy/config/DetailSplit2"));
			if (split != 0) splitContainer2.SplitterDistance = split;
			Point place = Mainform.ConvertToDrawingPoint(conf.read("/colposcopy/config/FormPatientDatailLocation"));
			if (place != Point.Empty) Location = place;
			splitContainer1.IsSplitterFixed = splitContainer2.IsSplitterFixed = FixedSplitContainer;
			// Age in whole years. For example, someone born in June of a year 24 years back, seen
			// in March, gets 24, and the check below lowers it to 23 because the birthday has not
			// come yet.
			int age = DateTime.Today.Year - birth.Year;
			if (birth.Date > DateTime.Today.AddYears(-age)) age--;
			lPatient.Text = "Patient: " + patientName + "    HN: " + HN + "    Sex: " + Sex + "    Age: " + age +
				"\r\nStation: " + IntallUnitName + "    Physician: " + physicianName + "    Assistant: " + assitantName;
			// A failure here shows a message and leaves the form open with whatever editors were
			// built; the picture and capture setup below still runs.
			try
			{
				// Each master list's first column is its id and the second its text; a visit column
				// named like a list's id is chosen from that list.
				DataSet[] masters = { m_dbAgent.Get_Cytology(), m_dbAgent.Get_Contraception(), m_dbAgent.Get_Gynecologic(),
					m_dbAgent.Get_Histology(), m_dbAgent.Get_Margin(), m_dbAgent.Get_Colour(), m_dbAgent.Get_Vessels(),
					m_dbAgent.Get_Iodine(), m_dbAgent.Get_tZoneType(), m_dbAgent.Get_Anatomy() };
				// Must run before the loop, which builds one editor per column of dsVisit's Visit
				// table.
				loadVisits();
				foreach (DataColumn c in dsVisit.Tables["Visit"].Columns)
				{
					Control editor = null;
					foreach (DataSet ds in masters)
						if (ds.Tables[0].Columns[0].ColumnName.Equals(c.ColumnName, StringComparison.OrdinalIgnoreCase))
							editor = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DataSource = ds.Tables[0],
								ValueMember = ds.Tables[0].Columns[0].ColumnName, DisplayMember = ds.Tables[0].Columns[1].ColumnName };
					// Other id columns, the assistant column and binary columns get no editor.
					// bNewVisit_Click fills the ids, and setAssessmentPicture fills Pic1 and Pic2.
					if (editor == null && (c.ColumnName.EndsWith("_id", StringComparison.OrdinalIgnoreCase) || c.ColumnName == "PhysicianAssistID" || c.DataType == typeof(byte[])))
						continue;
					if (editor == null)
						editor = c.DataType == typeof(DateTime) ? new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "dd/MM/yyyy HH:mm" } :
							c.DataType == typeof(string) ? new TextBox() :
							(Control)new NumericUpDown { Maximum = 255 };
					editor.Width = 220;
					// The label drops the id suffix, so a column Colour_id is labelled Colour.
					panelFields.Controls.Add(new Label { Text = c.ColumnName.Replace("_id", "").Replace("_Id", ""), Width = 130, TextAlign = ContentAlignment.MiddleRight });
					panelFields.Controls.Add(editor);
					editors[c.ColumnName] = editor;
				}
				// The form opens on a new, unsaved visit.
				bNewVisit_Click(this, EventArgs.Empty);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			// For example, pBigWidth 640 with pBigHeight 0 keeps the designer's 360 by 270.
			picBig.Size = sizeOr(pBigWidth, pBigHeight, picBig.Size);
			pic1.Size = pic2.Size = sizeOr(P2Width, P2Height, pic1.Size);
			pic2.Left = pic1.Right + 8;
			// m_UseInternalCapture: 1 the internal capture device, 2 an external capture program.
			bool external = m_UseInternalCapture == 2;
			// With an external program, pictures and clips arrive through the watched folders
			// instead of these buttons.
			bCapture.Enabled = bRecord.Enabled = !viewOnly && !external;
			bSendPacs.Enabled = !viewOnly && EnableDcm;
			if (viewOnly) return;
			try
			{
				if (external) startExternalCapture(); else startInternalCapture();
				// The foot switch exists only with the internal device, because bCapture_Click
				// reads its frame from device.
				if (EnableFootDevice && !string.IsNullOrEmpty(FootDeviceName) && !external)
				{
					footSwitch = new FootSwitchDevice(FootDeviceName);
					// BeginInvoke runs the capture on the form's thread, whatever thread raises
					// Pressed.
					footSwitch.Pressed += (s, ev) => BeginInvoke((Action)(() => bCapture_Click(footSwitch, EventArgs.Empty)));
					footSwitch.Start();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>Stores the window's size, splitters and place, and the capture frame's place, under the keys Load reads.</summary>
		private void FormPatientDetail_FormClosed(object sender, FormClosedEventArgs e)
		{
			LibConfigureFile.ClassConfigureFile conf = Mainform.ConfigureFile;
			// RestoreBounds is used when the window is maximized or minimized, so the next Load
			// gets the normal size and place.
			Rectangle bounds = WindowState == FormWindowState.Normal ? Bounds : RestoreBounds;
			conf.update("/colposcopy/config/DetailWidth", bounds.Width.ToString());
			conf.update("/colposcopy/config/DetailHeight", bounds.Height.ToString());
			conf.update("/colposcopy/config/DetailSplit1", splitContainer1.SplitterDistance.ToString());
			conf.update("/colposcopy/config/DetailSplit2", splitContainer2.SplitterDistance.ToString());
			conf.update("/colposcopy/config/FormPatientDatailLocation", Mainform.ConvertPointToString(bounds.Location));
			// startInternalCapture reads this key back when it places the next capture frame.
			if (captureFrame != null) conf.update("/colposcopy/config/FormCaptureLocation", Mainform.ConvertPointToString(captureFrame.Location));
		}

		/// <summary>
		/// Replaces dsVisit with a fresh read. A row held from the old set, such as visit, is no
		/// longer one of the grid's rows.
		/// </summary>
		private void loadVisits()
		{
			dsVisit = m_dbAgent.Get_PatientVisit(patient_id);
			dgvVisit.DataSource = dsVisit.Tables["Visit"];
			dgvVisit.ClearSelection();
		}

		/// <summary>
		/// The new row is made but never added to the table, so its RowState stays Detached. The
		/// rest of the form takes that state to mean an unsaved visit.
		/// </summary>
		private void bNewVisit_Click(object sender, EventArgs e)
		{
			dgvVisit.ClearSelection();
			visit = dsVisit.Tables["Visit"].NewRow();
			visit["Patient_ID"] = patient_id;
			visit["PatientLog_ID"] = patientLog_id;
			visit["InstallUnit_id"] = installUnit_id;
			// -1 means no assistant, which the login dialog returns for its "-" item.
			if (assistPhysician_id >= 0) visit["PhysicianAssistID"] = assistPhysician_id;
			visit["VisitDateTime"] = DateTime.Now;
			showVisit();
		}

		private void dgvVisit_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			// A click on the column header gives RowIndex -1 and is ignored.
			if (e.RowIndex < 0) return;
			visit = ((DataRowView)dgvVisit.Rows[e.RowIndex].DataBoundItem).Row;
			showVisit();
		}

		/// <summary>Copies the current visit into the editors and lists its clip references.</summary>
		private void showVisit()
		{
			foreach (KeyValuePair<string, Control> p in editors)
			{
				object v = visit[p.Key];
				if (p.Value is ComboBox)
				{
					// A bound ComboBox goes back to its first item after the first -1; the second clears it.
					((ComboBox)p.Value).SelectedIndex = -1;
					((ComboBox)p.Value).SelectedIndex = -1;
					// A null column leaves the combo empty after the two resets above.
					if (v != DBNull.Value) ((ComboBox)p.Value).SelectedValue = v;
				}
				else if (p.Value is DateTimePicker) ((DateTimePicker)p.Value).Value = v == DBNull.Value ? DateTime.Now : (DateTime)v;
				else if (p.Value is NumericUpDown) ((NumericUpDown)p.Value).Value = v == DBNull.Value ? 0 : Convert.ToDecimal(v);
				else p.Value.Text = v.ToString().Trim();
			}
			lbClip.Items.Clear();
			// A detached visit has no PatientLogDetail_ID yet, so it cannot have clips.
			if (visit.RowState != DataRowState.Detached)
				foreach (DataRow r in m_dbAgent.Get_VisitClip(Convert.ToInt32(visit["PatientLogDetail_ID"])).Tables[0].Rows)
					lbClip.Items.Add(r["ClipFileName"]);
			// as byte[] turns DBNull into null before ToImage is called.
			pic1.Image = FormSamplingCompare.ToImage(visit["Pic1"] as byte[]);
			pic2.Image = FormSamplingCompare.ToImage(visit["Pic2"] as byte[]);
			loadPictures();
		}

		private void bSaveVisit_Click(object sender, EventArgs e)
		{
			try
			{
				foreach (KeyValuePair<string, Control> p in editors)
				{
					object v = p.Value.Text;
					// A combo with nothing chosen stores DBNull.
					if (p.Value is ComboBox) v = ((ComboBox)p.Value).SelectedValue ?? DBNull.Value;
					else if (p.Value is DateTimePicker) v = ((DateTimePicker)p.Value).Value;
					else if (p.Value is NumericUpDown) v = ((NumericUpDown)p.Value).Value;
					// The editor value is converted to the column's type; for example, the decimal
					// 3 from a NumericUpDown becomes Int32 3. Text that cannot convert throws, and
					// the catch shows it, with the columns before it already copied.
					visit[p.Key] = v == DBNull.Value ? v : Convert.ChangeType(v, visit.Table.Columns[p.Key].DataType);
				}
				// The returned id is the saved visit's PatientLogDetail_ID, as the match below
				// shows.
				int id = m_dbAgent.Save_PatientVisit(visit);
				m_dbAgent.Add_PhysicianLogDetail(physicianLog_id, patient_id, id, "Save Visit", DateTime.Now.ToString("HH:mm:ss"));
				// After the reload, the saved row is selected and passed to dgvVisit_CellClick, so
				// visit becomes the stored row with its id. addPicture relies on this to attach a
				// new visit.
				loadVisits();
				foreach (DataGridViewRow row in dgvVisit.Rows)
					if (Convert.ToInt32(((DataRowView)row.DataBoundItem)["PatientLogDetail_ID"]) == id)
					{
						row.Selected = true;
						dgvVisit_CellClick(this, new DataGridViewCellEventArgs(0, row.Index));
					}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		private void bAddReminder_Click(object sender, EventArgs e)
		{
			try
			{
				// The reminder belongs to the patient's log, not to a visit, and the note is
				// cleared only when adding it succeeded.
				m_dbAgent.Add_ReminderLog(patientLog_id, tNote.Text, dtDue.Value);
				tNote.Text = "";
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		private void bClip_Click(object sender, EventArgs e)
		{
			// One player is made on first use and shared by every browser opened from this form;
			// FormClosed disposes it.
			if (playMedia == null) playMedia = new FormMediaPlay();
			FormClipBrowser f = new FormClipBrowser(patient_id.ToString(), patientName, playMedia, m_dbAgent, VideoCaturePath, m_VideoFilter);
			f.OnAddRefListEvent += new FormClipBrowser.OnAddRefListEventHandler(clipBrowser_OnAddRefListEvent);
			f.StartPosition = FormStartPosition.CenterParent;
			f.ShowDialog();
			f.Dispose();
		}

		/// <summary>The clips sent back by FormClipBrowser become references of the selected visit.</summary>
		private void clipBrowser_OnAddRefListEvent(object sender, FormClipBrowser.AddRefListEventArgs e)
		{
			// A clip reference needs the saved visit's PatientLogDetail_ID.
			if (visit == null || visit.RowState == DataRowState.Detached)
			{
				MessageBox.Show("Please save or select a visit first");
				return;
			}
			try
			{
				foreach (string file in e.ClipFileName)
					m_dbAgent.Add_VisitClip(Convert.ToInt32(visit["PatientLogDetail_ID"]), file);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			// showVisit also copies the row back into the editors, so unsaved edits are replaced
			// by the row's values.
			showVisit();
		}

		// A size of 0 leaves the window's own size.
		private static Size sizeOr(int width, int height, Size size)
		{
			// Both sides must be positive; sizeOr(0, 300, s) returns s.
			return width > 0 && height > 0 ? new Size(width, height) : size;
		}

		/// <summary>The selected visit's pictures as thumbnails; a click enlarges one.</summary>
		private void loadPictures()
		{
			panelPictures.Controls.Clear();
			picBig.Image = null;
			bigPicture = null;
			pictures = null;
			// An unsaved visit shows no pictures, and pictures stays null, so sending to PACS
			// refuses.
			if (visit.RowState == DataRowState.Detached) return;
			try
			{
				pictures = m_dbAgent.Get_Image(Convert.ToInt32(visit["PatientLogDetail_ID"])).Tables[0];
			}
			catch (Exception ex)
			{
				ClassLogManager.Write(migrationLogFile, "Reading the pictures of visit " + visit["PatientLogDetail_ID"] + " (" + dbVersion + ") failed: " + CDbAgent.ErrorText(ex));
				MessageBox.Show(ex.Message);
				return;
			}
			foreach (DataRow r in pictures.Rows)
			{
				// The default thumbnail is 120 by 90. Tag holds the picture's row so a click can
				// find it.
				PictureBox thumbnail = new PictureBox { Size = sizeOr(p9Width, p9Height, new Size(120, 90)), SizeMode = PictureBoxSizeMode.Zoom,
					BorderStyle = BorderStyle.FixedSingle, Image = FormSamplingCompare.ToImage(r["Picture"] as byte[]), Tag = r };
				thumbnail.Click += (s, e) => { bigPicture = (DataRow)((Control)s).Tag; picBig.Image = ((PictureBox)s).Image; };
				panelPictures.Controls.Add(thumbnail);
			}
		}

		/// <summary>Adds the picture to the visit, which is saved first when it is new.</summary>
		private void addPicture(Image picture)
		{
			// A new visit is saved first. If that save fails, the visit stays detached and the
			// picture is dropped.
			if (visit.RowState == DataRowState.Detached) bSaveVisit_Click(this, EventArgs.Empty);
			if (visit.RowState == DataRowState.Detached) return;
			int id = Convert.ToInt32(visit["PatientLogDetail_ID"]);
			try
			{
				MemoryStream jpeg = new MemoryStream();
				// Every picture is stored as JPEG, whatever source it came from.
				picture.Save(jpeg, ImageFormat.Jpeg);
				m_dbAgent.Add_Image(id, jpeg.ToArray(), dbVersion);
				m_dbAgent.Add_PhysicianLogDetail(physicianLog_id, patient_id, id, "Capture Picture", DateTime.Now.ToString("HH:mm:ss"));
			}
			catch (Exception ex)
			{
				ClassLogManager.Write(migrationLogFile, "Adding a picture to visit " + id + " (" + dbVersion + ") failed: " + CDbAgent.ErrorText(ex));
				MessageBox.Show(ex.Message);
			}
			// The reload rereads all pictures and clears the enlarged one.
			loadPictures();
		}

		private void bDeletePic_Click(object sender, EventArgs e)
		{
			if (bigPicture == null || MessageBox.Show("Delete the enlarged picture?", "Delete", MessageBoxButtons.YesNo) != DialogResult.Yes) return;
			try
			{
				// Only the enlarged picture can be deleted; the reload below clears it.
				m_dbAgent.Delete_Image(Convert.ToInt32(bigPicture["ImageList_ID"]));
			}
			catch (Exception ex)
			{
				ClassLogManager.Write(migrationLogFile, "Deleting picture " + bigPicture["ImageList_ID"] + " failed: " + CDbAgent.ErrorText(ex));
				MessageBox.Show(ex.Message);
			}
			loadPictures();
		}

		private void bPic1_Click(object sender, EventArgs e) { setAssessmentPicture("Pic1", pic1); }

		private void bPic2_Click(object sender, EventArgs e) { setAssessmentPicture("Pic2", pic2); }

		// Pic1 or Pic2 of the assessment takes the enlarged picture; it is saved with the visit.
		private void setAssessmentPicture(string column, PictureBox box)
		{
			if (bigPicture == null) return;
			visit[column] = bigPicture["Picture"];
			// The box is redrawn from the bytes now in the row.
			box.Image = FormSamplingCompare.ToImage(visit[column] as byte[]);
		}

		/// <summary>Live frames of the video device named by the videodevice setting, in their own capture frame.</summary>
		private void startInternalCapture()
		{
			device = new CaptureDevice(Mainform.ConfigureFile.read("/colposcopy/config/videodevice"));
			picLive = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };
			// A fixed frame has no border or title bar, so it cannot be moved or resized.
			captureFrame = new Form { Text = "Capture", ClientSize = new Size(640, 480), ShowInTaskbar = false, ControlBox = false,
				FormBorderStyle = fixCapture ? FormBorderStyle.None : FormBorderStyle.SizableToolWindow };
			captureFrame.Controls.Add(picLive);
			// A stored place of 0,0 comes back as Point.Empty and leaves the frame at Windows'
			// default position.
			Point place = Mainform.ConvertToDrawingPoint(Mainform.ConfigureFile.read("/colposcopy/config/FormCaptureLocation"));
			if (place != Point.Empty)
			{
				captureFrame.StartPosition = FormStartPosition.Manual;
				captureFrame.Location = place;
			}
			// The frame is owned by this form, so it stays in front of it.
			captureFrame.Show(this);
			// At the designer's 100 ms interval, this shows about ten frames a second.
			frameTimer.Start();
		}

		private void frameTimer_Tick(object sender, EventArgs e)
		{
			Image old = picLive.Image;
			picLive.Image = device.GetFrame();
			// The old frame is disposed only after the box holds the new one.
			if (old != null) old.Dispose();
			// For example, with a 30-second limit the clip stops at the first tick at or after 30
			// seconds, which is at most about 100 ms late. Calling bRecord_Click also resets the
			// button text.
			if (device.IsRecording && DateTime.Now - recordStart >= RecordTimeLimit) bRecord_Click(this, EventArgs.Empty);
		}

		/// <summary>The current frame, stamped as the settings say, becomes a picture of the visit.</summary>
		private void bCapture_Click(object sender, EventArgs e)
		{
			// Reached only with the internal device: the button is disabled, and no foot switch is
			// made, for external capture or view only.
			using (Bitmap frame = device.GetFrame())
			{
				LibConfigureFile.ClassConfigureFile conf = Mainform.ConfigureFile;
				// With the name and HN switches on and the date off, the stamp is two lines,
				// "<name>\n" and "HN: <HN>\n".
				string stamp = "";
				if (Mainform.ConvertToBoolean(conf.read("/colposcopy/config/bShowFileName"))) stamp += patientName + "\n";
				if (Mainform.ConvertToBoolean(conf.read("/colposcopy/config/bShowHn"))) stamp += "HN: " + HN + "\n";
				if (Mainform.ConvertToBoolean(conf.read("/colposcopy/config/bShowDateTime"))) stamp += DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
				using (Graphics g = Graphics.FromImage(frame))
				using (Font font = new Font(conf.read("/colposcopy/config/TextFontName") ?? "Arial", Math.Max(1, Mainform.ConvertToInt32(conf.read("/colposcopy/config/TextFontSize"))),
					(FontStyle)Mainform.ConvertToInt32(conf.read("/colposcopy/config/TextFontStyle"))))
				using (Brush brush = new SolidBrush(Color.FromName(conf.read("/colposcopy/config/DateColor") ?? "Red")))
					g.DrawString(stamp, font, brush, Mainform.ConvertToInt32(conf.read("/colposcopy/config/DateLeft")), Mainform.ConvertToInt32(conf.read("/colposcopy/config/DateTop")));
				// The frame is saved as JPEG inside the using, before it is disposed.
				addPicture(frame);
			}
		}

		// A clip of this patient, named as FormClipBrowser reads them: ClipLog<patient id>_yyyy-MM-dd-HH-mm-ss<extension>.
		private string clipPath(string extension)
		{
			// The clip folder is created when it is missing.
			Directory.CreateDirectory(VideoCaturePath);
			return Path.Combine(VideoCaturePath, "ClipLog" + patient_id + "_" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + extension);
		}

		/// <summary>Record starts a clip of the device's frames; Stop, or the record time limit, ends it.</summary>
		private void bRecord_Click(object sender, EventArgs e)
		{
			if (device.IsRecording)
			{
				device.StopRecording();
				bRecord.Text = "Record";
				return;
			}
			// Internal recordings are AVI files under clipPath's name, so FormClipBrowser lists
			// them.
			device.StartRecording(clipPath(".avi"));
			recordStart = DateTime.Now;
			bRecord.Text = "Stop";
		}

		/// <summary>Runs the external capture program and takes each new file of its watched folders.</summary>
		private void startExternalCapture()
		{
			// The watchers are set up even when no program is started.
			if (!string.IsNullOrEmpty(m_ExeCommand)) Process.Start(m_ExeCommand, m_ExeArguments);
			watch(m_WatchImgFolder, m_ImageFilter, file =>
			{
				// The bytes are read into memory first, so the decoded image does not keep a
				// handle on the file.
				using (Image picture = Image.FromStream(new MemoryStream(File.ReadAllBytes(file))))
					addPicture(picture);
			});
			// External clips keep their own extension but are renamed into the clip folder with
			// this patient's name pattern.
			watch(m_WatchVdoFolder, m_VideoFilter, file => File.Move(file, clipPath(Path.GetExtension(file))));
		}

		private void watch(string folder, string filter, Action<string> take)
		{
			// A missing folder simply gets no watcher.
			if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder)) return;
			// Entries are compared as written against lowercase extensions, so ".jpg,.png" matches
			// A.JPG but " .png" with a space matches nothing. An empty filter setting matches
			// every file.
			string[] extensions = (filter ?? ".*").Split(',');
			// The synchronizing object makes the watcher raise Created on the form's thread, so
			// take may update controls.
			FileSystemWatcher watcher = new FileSystemWatcher(folder) { SynchronizingObject = this };
			watcher.Created += (s, e) =>
			{
				if (extensions.Contains(".*") || extensions.Contains(Path.GetExtension(e.FullPath).ToLower())) takeWhenWritten(e.FullPath, take);
			};
			watcher.EnableRaisingEvents = true;
			watchers.Add(watcher);
		}

		// The capture program may still be writing the file when it appears: it is tried again for 2 seconds, then reported.
		private void takeWhenWritten(string file, Action<string> take)
		{
			// Attempts 0 to 20 make 21 tries with 20 pauses of 100 ms, about 2 seconds.
			for (int i = 0; ; i++)
				try
				{
					take(file);
					return;
				}
				catch (Exception ex)
				{
					if (i == 20)
					{
						MessageBox.Show(file + ": " + ex.Message);
						return;
					}
					System.Threading.Thread.Sleep(100);
				}
		}

		private void stopCapture(object sender, EventArgs e)
		{
			// The timer stops first, so no tick reads a frame or checks the record limit while the
			// rest shuts down.
			frameTimer.Stop();
			if (device != null && device.IsRecording) device.StopRecording();
			if (footSwitch != null) footSwitch.Stop();
			foreach (FileSystemWatcher w in watchers) w.Dispose();
			if (captureFrame != null) captureFrame.Dispose();
		}

		private static string newUid()
		{
			// The appended zero byte keeps the little-endian BigInteger positive, so a GUID whose
			// last byte is 0xFF still gives an unsigned decimal after the 2.25 root.
			return "2.25." + new BigInteger(Guid.NewGuid().ToByteArray().Concat(new byte[] { 0 }).ToArray());
		}

		// DICOM's patient sex: M, F or O (other) from the sex list's text.
		private string dicomSex()
		{
			// For example, "Male" gives M, "female" gives F, and null or any other text gives O.
			return (Sex ?? "").StartsWith("M", StringComparison.OrdinalIgnoreCase) ? "M" : (Sex ?? "").StartsWith("F", StringComparison.OrdinalIgnoreCase) ? "F" : "O";
		}

		private void dicomLog(string message)
		{
			// One line per send attempt, stamped with the time and the patient's HN.
			File.AppendAllText(LogFilePath, DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + "   [" + HN + "]   " + message + Environment.NewLine);
		}

		/// <summary>Sends the visit's pictures to PACS as secondary capture images, in one association or one each (MultiFilePac).</summary>
		private void bSendPacs_Click(object sender, EventArgs e)
		{
			if (pictures == null || pictures.Rows.Count == 0)
			{
				MessageBox.Show("The visit has no picture to send");
				return;
			}
			// UIDs are made only when none was passed in and auto-generation is on. They are kept
			// in the properties, so later sends from this form go to the same study.
			if (string.IsNullOrEmpty(StudyInstanceUID) && autoGenAccNum)
			{
				StudyInstanceUID = newUid();
				SeriesInstanceUID = newUid();
				// The accession number is the prefix followed by 14 digits of the current time to
				// the second.
				AccessNumber = accNumPrefix + DateTime.Now.ToString("yyyyMMddHHmmss");
			}
			// A fresh random folder per send keeps files named by ImageList_ID from clashing with
			// an earlier send.
			string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(folder);
			try
			{
				List<string> files = new List<string>();
				foreach (DataRow r in pictures.Rows)
				{
					string jpeg = Path.Combine(folder, r["ImageList_ID"] + ".jpg"), dicom = Path.Combine(folder, r["ImageList_ID"] + ".dcm");
					File.WriteAllBytes(jpeg, (byte[])r["Picture"]);
					DCXOBJ dicomObject = new DCXOBJ();
					// The text goes in as UTF-8 (ISO_IR 192), so a Thai name reaches PACS as it is written.
					string[,] elements = { { "00080005", "ISO_IR 192" }, { "00100010", patientName }, { "00100020", HN }, { "00100040", dicomSex() }, { "00100030", birth.ToString("yyyyMMdd") },
						{ "0020000D", StudyInstanceUID }, { "0020000E", SeriesInstanceUID }, { "00080050", AccessNumber }, { "00080060", Modality } };
					for (int i = 0; i < elements.GetLength(0); i++)
						if (!string.IsNullOrEmpty(elements[i, 1])) dicomObject.insertElement(Convert.ToInt32(elements[i, 0], 16), elements[i, 1]);
					dicomObject.saveFile(dicom, jpeg);
					files.Add(dicom);
				}
				// With MultiFilePac on, all files go in one association; otherwise each file gets
				// its own. Three pictures therefore make one send or three.
				IEnumerable<string[]> associations = Mainform.ConvertToBoolean(Mainform.ConfigureFile.read("/colposcopy/config/MultiFilePac"))
					? new[] { files.ToArray() } : files.Select(f => new[] { f });
				string errorMsg = "";
				foreach (string[] send in associations)
				{
					string error;
					DCXASSOC.DCXRESULT result = new DCXREQ().Send(LocalAe, TargetAe, PacsHost, PacsPort, send, out error);
					dicomLog("Send " + send.Length + " picture(s) to " + TargetAe + "@" + PacsHost + ":" + PacsPort + " Study " + StudyInstanceUID + " Acc " + AccessNumber + ": " +
						(result == DCXASSOC.DCXRESULT.RESULT_OK ? "Succeeded" : result + " " + error));
					// Only the last failure's text is shown, though every attempt is logged.
					if (result != DCXASSOC.DCXRESULT.RESULT_OK) errorMsg = "Error : " + result + "\n" + error;
				}
				if (errorMsg != "")
					MessageBox.Show(this, errorMsg, "Send to PACS Fail!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (Exception ex)
			{
				dicomLog("Send to " + TargetAe + "@" + PacsHost + ":" + PacsPort + " failed: " + ex.Message);
				MessageBox.Show(ex.Message);
			}
			Directory.Delete(folder, true);
		}

		/// <summary>The exam report: the station's header lines aligned by the HeadAlignment setting, the visit and its assessment pictures.</summary>
		private void bReport_Click(object sender, EventArgs e)
		{
			try
			{
				// Only the installation unit of this visit is kept as the report's header row.
				DataTable header = new DataView(m_dbAgent.Get_InstallUnit().Tables[0], "InstallUnit_id = " + installUnit_id, "", DataViewRowState.CurrentRows).ToTable("Header");
				header.Columns.Add("HeadAlignment");
				// The alignment goes into every header row because the report reads it as a
				// column.
				foreach (DataRow r in header.Rows) r["HeadAlignment"] = headAlign;
				// The cloned table has the visit columns, with the current row copied in.
				DataTable exam = visit.Table.Clone();
				exam.TableName = "Exam";
				exam.ImportRow(visit);
				// The patient columns are added after the import, so they are filled one by one.
				foreach (string c in new[] { "PatientName", "HN", "Sex", "BirthDate", "Physician" }) exam.Columns.Add(c);
				exam.Rows[0]["PatientName"] = patientName;
				exam.Rows[0]["HN"] = HN;
				exam.Rows[0]["Sex"] = Sex;
				exam.Rows[0]["BirthDate"] = birth.ToString("dd/MM/yyyy");
				exam.Rows[0]["Physician"] = physicianName;
				// The master-list choices as their texts, under the list's name.
				foreach (KeyValuePair<string, Control> p in editors)
					if (p.Value is ComboBox)
					{
						// The column takes the same name as the editor's label, for example Colour
						// for Colour_id.
						string name = p.Key.Replace("_id", "").Replace("_Id", "");
						exam.Columns.Add(name);
						exam.Rows[0][name] = p.Value.Text;
					}
				CrystalDecisions.CrystalReports.Engine.ReportDocument rpt = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
				// The report's first table takes the header and its second the exam, in this
				// order.
				rpt.Load(Application.StartupPath + "\\rptColpoExam.rpt");
				rpt.Database.Tables[0].SetDataSource(header);
				rpt.Database.Tables[1].SetDataSource(exam);
				ReportForm reportForm = new ReportForm("", false);
				reportForm.showReport(rpt, 0, this, false);
				reportForm.Dispose();
				rpt.Dispose();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Builds the layout in code. The seven exam buttons stand in a column at 36-pixel steps
		/// from y 208 and get their captions and handlers by index, so the three arrays must stay
		/// in the same order.
		/// </summary>
		private void InitializeComponent()
		{
			this.lPatient = new System.Windows.Forms.Label();
			this.dgvVisit = new System.Windows.Forms.DataGridView();
			this.bNewVisit = new System.Windows.Forms.Button();
			this.panelFields = new System.Windows.Forms.FlowLayoutPanel();
			this.bSaveVisit = new System.Windows.Forms.Button();
			this.bClip = new System.Windows.Forms.Button();
			this.lbClip = new System.Windows.Forms.ListBox();
			this.groupReminder = new System.Windows.Forms.GroupBox();
			this.tNote = new System.Windows.Forms.TextBox();
			this.dtDue = new System.Windows.Forms.DateTimePicker();
			this.bAddReminder = new System.Windows.Forms.Button();
			this.bClose = new System.Windows.Forms.Button();
			this.panelPictures = new System.Windows.Forms.FlowLayoutPanel();
			this.picBig = new System.Windows.Forms.PictureBox();
			this.pic1 = new System.Windows.Forms.PictureBox();
			this.pic2 = new System.Windows.Forms.PictureBox();
			this.bCapture = new System.Windows.Forms.Button();
			this.bRecord = new System.Windows.Forms.Button();
			this.bDeletePic = new System.Windows.Forms.Button();
			this.bPic1 = new System.Windows.Forms.Button();
			this.bPic2 = new System.Windows.Forms.Button();
			this.bSendPacs = new System.Windows.Forms.Button();
			this.bReport = new System.Windows.Forms.Button();
			this.frameTimer = new System.Windows.Forms.Timer();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.splitContainer2 = new System.Windows.Forms.SplitContainer();
			// splitContainer1: the visit list | splitContainer2: the visit fields | the pictures and exam buttons.
			this.splitContainer1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitContainer1.Location = new System.Drawing.Point(8, 64);
			this.splitContainer1.Size = new System.Drawing.Size(1240, 650);
			this.splitContainer1.SplitterDistance = 228;
			this.splitContainer1.Panel1.Controls.AddRange(new Control[] { this.dgvVisit, this.bNewVisit });
			this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
			this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this.splitContainer2.Size = new System.Drawing.Size(1008, 650);
			this.splitContainer2.SplitterDistance = 440;
			this.splitContainer2.Panel1.Controls.AddRange(new Control[] { this.panelFields, this.bSaveVisit, this.bClip, this.lbClip, this.groupReminder });
			this.splitContainer2.Panel2.Controls.AddRange(new Control[] { this.panelPictures, this.picBig, this.pic1, this.pic2 });
			this.panelPictures.AutoScroll = true;
			this.panelPictures.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelPictures.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.panelPictures.Location = new System.Drawing.Point(0, 0);
			this.panelPictures.Size = new System.Drawing.Size(552, 200);
			this.picBig.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.picBig.Location = new System.Drawing.Point(0, 208);
			this.picBig.Size = new System.Drawing.Size(360, 270);
			this.picBig.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pic1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pic1.Location = new System.Drawing.Point(0, 502);
			this.pic1.Size = new System.Drawing.Size(176, 132);
			this.pic1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pic2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pic2.Location = new System.Drawing.Point(184, 502);
			this.pic2.Size = new System.Drawing.Size(176, 132);
			this.pic2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.splitContainer2.Panel2.Controls.Add(new Label { Text = "Pic1", Location = new Point(0, 484), Size = new Size(176, 18) });
			this.splitContainer2.Panel2.Controls.Add(new Label { Text = "Pic2", Location = new Point(184, 484), Size = new Size(176, 18) });
			Button[] exam = { this.bCapture, this.bRecord, this.bDeletePic, this.bPic1, this.bPic2, this.bSendPacs, this.bReport };
			string[] captions = { "Capture", "Record", "Delete picture", "Set as Pic1", "Set as Pic2", "Send to PACS", "Exam report" };
			EventHandler[] handlers = { this.bCapture_Click, this.bRecord_Click, this.bDeletePic_Click, this.bPic1_Click, this.bPic2_Click, this.bSendPacs_Click, this.bReport_Click };
			for (int i = 0; i < exam.Length; i++)
			{
				exam[i].Location = new System.Drawing.Point(372, 208 + i * 36);
				exam[i].Size = new System.Drawing.Size(180, 30);
				exam[i].Text = captions[i];
				exam[i].Click += handlers[i];
			}
			this.frameTimer.Interval = 100;
			this.frameTimer.Tick += new System.EventHandler(this.frameTimer_Tick);
			this.lPatient.BackColor = System.Drawing.Color.DarkKhaki;
			this.lPatient.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Bold);
			this.lPatient.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.lPatient.Location = new System.Drawing.Point(8, 8);
			this.lPatient.Size = new System.Drawing.Size(1240, 48);
			this.dgvVisit.AutoGenerateColumns = false;
			this.dgvVisit.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "VisitDateTime", HeaderText = "Visits", Width = 200,
				DefaultCellStyle = new DataGridViewCellStyle { Format = "dd/MM/yyyy HH:mm" } });
			this.dgvVisit.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.dgvVisit.Location = new System.Drawing.Point(0, 0);
			this.dgvVisit.Size = new System.Drawing.Size(228, 612);
			this.dgvVisit.ReadOnly = true;
			this.dgvVisit.AllowUserToAddRows = false;
			this.dgvVisit.RowHeadersVisible = false;
			this.dgvVisit.MultiSelect = false;
			this.dgvVisit.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvVisit.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvVisit_CellClick);
			this.bNewVisit.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.bNewVisit.Location = new System.Drawing.Point(0, 620);
			this.bNewVisit.Size = new System.Drawing.Size(228, 30);
			this.bNewVisit.Text = "New visit";
			this.bNewVisit.Click += new System.EventHandler(this.bNewVisit_Click);
			this.panelFields.AutoScroll = true;
			this.panelFields.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelFields.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.panelFields.Location = new System.Drawing.Point(0, 0);
			this.panelFields.Size = new System.Drawing.Size(440, 432);
			this.bSaveVisit.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.bSaveVisit.Location = new System.Drawing.Point(0, 440);
			this.bSaveVisit.Size = new System.Drawing.Size(160, 30);
			this.bSaveVisit.Text = "Save visit";
			this.bSaveVisit.Click += new System.EventHandler(this.bSaveVisit_Click);
			this.bClip.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.bClip.Location = new System.Drawing.Point(0, 478);
			this.bClip.Size = new System.Drawing.Size(160, 30);
			this.bClip.Text = "Video clip browser";
			this.bClip.Click += new System.EventHandler(this.bClip_Click);
			this.lbClip.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.lbClip.Location = new System.Drawing.Point(168, 458);
			this.lbClip.Size = new System.Drawing.Size(250, 95);
			this.splitContainer2.Panel1.Controls.Add(new Label { Text = "V.Clip reference list of the visit:", Location = new Point(168, 440), Size = new Size(250, 18),
				Anchor = AnchorStyles.Bottom | AnchorStyles.Left });
			this.groupReminder.Controls.AddRange(new Control[] { this.tNote, this.dtDue, this.bAddReminder });
			this.groupReminder.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.groupReminder.Location = new System.Drawing.Point(0, 562);
			this.groupReminder.Size = new System.Drawing.Size(330, 80);
			this.groupReminder.Text = "Reminder (note, due date)";
			this.tNote.Location = new System.Drawing.Point(8, 20);
			this.tNote.Size = new System.Drawing.Size(314, 20);
			this.dtDue.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dtDue.Location = new System.Drawing.Point(8, 48);
			this.dtDue.Size = new System.Drawing.Size(150, 20);
			this.bAddReminder.Location = new System.Drawing.Point(202, 46);
			this.bAddReminder.Size = new System.Drawing.Size(120, 26);
			this.bAddReminder.Text = "Add reminder";
			this.bAddReminder.Click += new System.EventHandler(this.bAddReminder_Click);
			this.bClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.bClose.Location = new System.Drawing.Point(1128, 722);
			this.bClose.Size = new System.Drawing.Size(120, 30);
			this.bClose.Text = "Close";
			this.CancelButton = this.bClose;
			this.ClientSize = new System.Drawing.Size(1256, 760);
			this.Controls.AddRange(new Control[] { this.lPatient, this.splitContainer1, this.bClose });
			this.splitContainer2.Panel2.Controls.AddRange(exam);
			this.Name = "FormPatientDetail";
			this.Text = "Patient record";
		}
	}
}
