/*
 * Shows physician log-in sessions in an upper grid and, in a lower grid, the patient actions
 * recorded for the selected session. Both queries run once on Load. The detail rows are held in
 * full in a DataView, and a new selection only resets that view's RowFilter, so it makes no
 * database call.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using DbAgent;

namespace Colposcopy.RSIP.ClassMigration
{
	/// <summary>
	/// Read-only log-in history: each physician log-in with its log-out time, and below it the
	/// patient records opened during the selected log-in.
	/// </summary>
	public class FormPhysicianLogHistory : System.Windows.Forms.Form
	{
		private System.Windows.Forms.DataGridView dgvLog;
		private System.Windows.Forms.DataGridView dgvDetail;
		private System.Windows.Forms.Button bExit;
		private CDbAgent m_dbAgent;
		private DataView dvDetail;

		public FormPhysicianLogHistory(CDbAgent dbA, Point ownerLocation)
		{
			InitializeComponent();
			m_dbAgent = dbA;
			this.Location = ownerLocation;
			this.Load += new EventHandler(FormPhysicianLogHistory_Load);
		}

		private void FormPhysicianLogHistory_Load(object sender, EventArgs e)
		{
			try
			{
				// Left joins keep a log row even when its physician row is gone, with blank names;
				// the highest PhysicianLog_ID comes first.
				dgvLog.DataSource = m_dbAgent.QueryString("select l.PhysicianLog_ID, p.Initial, p.FirstName, p.LastName, l.LoginDateTime, l.LogoutDateTime " +
					"from PhysicianLog l left join Physician p on p.Physician_ID = l.Physician_ID order by l.PhysicianLog_ID desc").Tables[0];
				dvDetail = new DataView(m_dbAgent.QueryString("select d.PhysicianLog_ID, d.ActionTime, t.Initial, t.FirstName, t.LastName, t.HN, d.ActionDes " +
					"from PhysicianLogDetail d left join Patient t on t.Patient_ID = d.Patient_ID order by d.PhysicianLogDetail_ID").Tables[0]);
				dgvDetail.DataSource = dvDetail;
				// Binding dgvLog above raises SelectionChanged while dvDetail is still null, so
				// the filter is applied here once the view exists.
				dgvLog_SelectionChanged(this, EventArgs.Empty);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		private void dgvLog_SelectionChanged(object sender, EventArgs e)
		{
			// Selecting a log row whose PhysicianLog_ID is 42 gives the filter "PhysicianLog_ID =
			// 42".
			if (dvDetail != null && dgvLog.CurrentRow != null)
				dvDetail.RowFilter = "PhysicianLog_ID = " + Convert.ToInt32(dgvLog.CurrentRow.Cells["PhysicianLog_ID"].Value);
		}

		private void InitializeComponent()
		{
			this.dgvLog = new System.Windows.Forms.DataGridView();
			this.dgvDetail = new System.Windows.Forms.DataGridView();
			this.bExit = new System.Windows.Forms.Button();
			foreach (DataGridView dgv in new DataGridView[] { dgvLog, dgvDetail })
			{
				dgv.ReadOnly = true;
				dgv.AllowUserToAddRows = false;
				dgv.AllowUserToDeleteRows = false;
				dgv.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
				dgv.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			}
			this.dgvLog.Location = new System.Drawing.Point(12, 12);
			this.dgvLog.Size = new System.Drawing.Size(760, 250);
			this.dgvLog.SelectionChanged += new System.EventHandler(this.dgvLog_SelectionChanged);
			this.dgvDetail.Location = new System.Drawing.Point(12, 272);
			this.dgvDetail.Size = new System.Drawing.Size(760, 220);
			this.bExit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bExit.Location = new System.Drawing.Point(672, 502);
			this.bExit.Size = new System.Drawing.Size(100, 28);
			this.bExit.Text = "Exit";
			this.CancelButton = this.bExit;
			this.ClientSize = new System.Drawing.Size(785, 540);
			this.Controls.AddRange(new Control[] { this.dgvLog, this.dgvDetail, this.bExit });
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "FormPhysicianLogHistory";
			this.Text = "Physician LogIn History";
		}
	}
}
