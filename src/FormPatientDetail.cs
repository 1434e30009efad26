using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using MediaPlayer;
using DbAgent;

namespace Colposcopy
{
	/// <summary>
	/// The patient record: shows the patient, lists the patient's visits, records a new or the
	/// selected visit with its colposcopic assessment (choices from the master lists), adds a
	/// reminder and takes video clips from FormClipBrowser as references of the selected visit. The capture, image and PACS parts of a full exam window are not written here;
	/// the properties that only they would use are kept as plain stored values.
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

		private CDbAgent m_dbAgent;
		private int patient_id, patientLog_id, installUnit_id, assistPhysician_id;
		private DateTime birth;
		private DataSet dsVisit;
		private DataRow visit;
		private FormMediaPlay playMedia;
		/// <summary>Editor of each visit column, by column name.</summary>
		private Dictionary<string, Control> editors = new Dictionary<string, Control>(StringComparer.OrdinalIgnoreCase);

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

		public FormPatientDetail(int patientId, int patientLogId, DateTime birthDate, int installUnitId, CDbAgent dbA, bool fixCaptureFrame, string accNumPrefix, bool autoGenAccNum, bool viewOnly, string headAlign, int assistPhysicianId, int physicianLogId, string migrationLogFile, string dbVersion)
		{
			InitializeComponent();
			patient_id = patientId;
			patientLog_id = patientLogId;
			birth = birthDate;
			installUnit_id = installUnitId;
			m_dbAgent = dbA;
			assistPhysician_id = assistPhysicianId;
			this.Load += new EventHandler(FormPatientDetail_Load);
			this.FormClosed += (s, e) => { if (playMedia != null) playMedia.Dispose(); };
		}

		private void FormPatientDetail_Load(object sender, EventArgs e)
		{
			int age = DateTime.Today.Year - birth.Year;
			if (birth.Date > DateTime.Today.AddYears(-age)) age--;
			lPatient.Text = "Patient: " + patientName + "    HN: " + HN + "    Sex: " + Sex + "    Age: " + age +
				"\r\nStation: " + IntallUnitName + "    Physician: " + physicianName + "    Assistant: " + assitantName;
			try
			{
				// Each master list's first column is its id and the second its text; a visit column
				// named like a list's id is chosen from that list.
				DataSet[] masters = { m_dbAgent.Get_Cytology(), m_dbAgent.Get_Contraception(), m_dbAgent.Get_Gynecologic(),
					m_dbAgent.Get_Histology(), m_dbAgent.Get_Margin(), m_dbAgent.Get_Colour(), m_dbAgent.Get_Vessels(),
					m_dbAgent.Get_Iodine(), m_dbAgent.Get_tZoneType(), m_dbAgent.Get_Anatomy() };
				loadVisits();
				foreach (DataColumn c in dsVisit.Tables["Visit"].Columns)
				{
					Control editor = null;
					foreach (DataSet ds in masters)
						if (ds.Tables[0].Columns[0].ColumnName.Equals(c.ColumnName, StringComparison.OrdinalIgnoreCase))
							editor = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DataSource = ds.Tables[0],
								ValueMember = ds.Tables[0].Columns[0].ColumnName, DisplayMember = ds.Tables[0].Columns[1].ColumnName };
					if (editor == null && (c.ColumnName.EndsWith("_id", StringComparison.OrdinalIgnoreCase) || c.ColumnName == "PhysicianAssistID" || c.DataType == typeof(byte[])))
						continue;
					if (editor == null)
						editor = c.DataType == typeof(DateTime) ? new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "dd/MM/yyyy HH:mm" } :
							c.DataType == typeof(string) ? new TextBox() :
							(Control)new NumericUpDown { Maximum = 255 };
					editor.Width = 220;
					panelFields.Controls.Add(new Label { Text = c.ColumnName.Replace("_id", "").Replace("_Id", ""), Width = 130, TextAlign = ContentAlignment.MiddleRight });
					panelFields.Controls.Add(editor);
					editors[c.ColumnName] = editor;
				}
				bNewVisit_Click(this, EventArgs.Empty);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		private void loadVisits()
		{
			dsVisit = m_dbAgent.Get_PatientVisit(patient_id);
			dgvVisit.DataSource = dsVisit.Tables["Visit"];
			dgvVisit.ClearSelection();
		}

		private void bNewVisit_Click(object sender, EventArgs e)
		{
			dgvVisit.ClearSelection();
			visit = dsVisit.Tables["Visit"].NewRow();
			visit["Patient_ID"] = patient_id;
			visit["PatientLog_ID"] = patientLog_id;
			visit["InstallUnit_id"] = installUnit_id;
			if (assistPhysician_id >= 0) visit["PhysicianAssistID"] = assistPhysician_id;
			visit["VisitDateTime"] = DateTime.Now;
			showVisit();
		}

		private void dgvVisit_CellClick(object sender, DataGridViewCellEventArgs e)
		{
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
					if (v != DBNull.Value) ((ComboBox)p.Value).SelectedValue = v;
				}
				else if (p.Value is DateTimePicker) ((DateTimePicker)p.Value).Value = v == DBNull.Value ? DateTime.Now : (DateTime)v;
				else if (p.Value is NumericUpDown) ((NumericUpDown)p.Value).Value = v == DBNull.Value ? 0 : Convert.ToDecimal(v);
				else p.Value.Text = v.ToString().Trim();
			}
			lbClip.Items.Clear();
			if (visit.RowState != DataRowState.Detached)
				foreach (DataRow r in m_dbAgent.Get_VisitClip(Convert.ToInt32(visit["PatientLogDetail_ID"])).Tables[0].Rows)
					lbClip.Items.Add(r["ClipFileName"]);
		}

		private void bSaveVisit_Click(object sender, EventArgs e)
		{
			try
			{
				foreach (KeyValuePair<string, Control> p in editors)
				{
					object v = p.Value.Text;
					if (p.Value is ComboBox) v = ((ComboBox)p.Value).SelectedValue ?? DBNull.Value;
					else if (p.Value is DateTimePicker) v = ((DateTimePicker)p.Value).Value;
					else if (p.Value is NumericUpDown) v = ((NumericUpDown)p.Value).Value;
					visit[p.Key] = v == DBNull.Value ? v : Convert.ChangeType(v, visit.Table.Columns[p.Key].DataType);
				}
				int id = m_dbAgent.Save_PatientVisit(visit);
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
			showVisit();
		}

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
			this.lPatient.BackColor = System.Drawing.Color.DarkKhaki;
			this.lPatient.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Bold);
			this.lPatient.Location = new System.Drawing.Point(8, 8);
			this.lPatient.Size = new System.Drawing.Size(984, 48);
			this.dgvVisit.AutoGenerateColumns = false;
			this.dgvVisit.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "VisitDateTime", HeaderText = "Visits", Width = 200,
				DefaultCellStyle = new DataGridViewCellStyle { Format = "dd/MM/yyyy HH:mm" } });
			this.dgvVisit.Location = new System.Drawing.Point(8, 64);
			this.dgvVisit.Size = new System.Drawing.Size(220, 470);
			this.dgvVisit.ReadOnly = true;
			this.dgvVisit.AllowUserToAddRows = false;
			this.dgvVisit.RowHeadersVisible = false;
			this.dgvVisit.MultiSelect = false;
			this.dgvVisit.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvVisit.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvVisit_CellClick);
			this.bNewVisit.Location = new System.Drawing.Point(8, 542);
			this.bNewVisit.Size = new System.Drawing.Size(220, 30);
			this.bNewVisit.Text = "New visit";
			this.bNewVisit.Click += new System.EventHandler(this.bNewVisit_Click);
			this.panelFields.AutoScroll = true;
			this.panelFields.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelFields.Location = new System.Drawing.Point(236, 64);
			this.panelFields.Size = new System.Drawing.Size(756, 470);
			this.bSaveVisit.Location = new System.Drawing.Point(236, 542);
			this.bSaveVisit.Size = new System.Drawing.Size(160, 30);
			this.bSaveVisit.Text = "Save visit";
			this.bSaveVisit.Click += new System.EventHandler(this.bSaveVisit_Click);
			this.bClip.Location = new System.Drawing.Point(236, 580);
			this.bClip.Size = new System.Drawing.Size(160, 30);
			this.bClip.Text = "Video clip browser";
			this.bClip.Click += new System.EventHandler(this.bClip_Click);
			this.lbClip.Location = new System.Drawing.Point(404, 558);
			this.lbClip.Size = new System.Drawing.Size(250, 95);
			this.Controls.Add(new Label { Text = "V.Clip reference list of the visit:", Location = new Point(404, 540), Size = new Size(250, 18) });
			this.groupReminder.Controls.AddRange(new Control[] { this.tNote, this.dtDue, this.bAddReminder });
			this.groupReminder.Location = new System.Drawing.Point(662, 536);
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
			this.bClose.Location = new System.Drawing.Point(872, 622);
			this.bClose.Size = new System.Drawing.Size(120, 30);
			this.bClose.Text = "Close";
			this.CancelButton = this.bClose;
			this.ClientSize = new System.Drawing.Size(1000, 660);
			this.Controls.AddRange(new Control[] { this.lPatient, this.dgvVisit, this.bNewVisit, this.panelFields, this.bSaveVisit,
				this.bClip, this.lbClip, this.groupReminder, this.bClose });
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "FormPatientDetail";
			this.Text = "Patient record";
		}
	}
}
