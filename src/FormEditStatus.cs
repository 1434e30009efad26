/*
 * Grid editor for the reminder Status table. On Load it fetches a DataSet and binds its first
 * table, with Status_id read-only. Save commits pending edits and passes the same DataSet to
 * Update_status, then shows the returned row count. Errors are only shown in message boxes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using DbAgent;

namespace Colposcopy
{
	/// <summary>
	/// Edits the reminder Status master list.
	/// </summary>
	public class FormEditStatus : System.Windows.Forms.Form
	{
		private System.Windows.Forms.DataGridView dgvStatus;
		private System.Windows.Forms.Button bSave;
		private System.Windows.Forms.Button bExit;
		private DataSet dsStatus;
		private CDbAgent m_dbAgent;

		public FormEditStatus(CDbAgent dbA)
		{
			InitializeComponent();
			m_dbAgent = dbA;
			this.Load += new EventHandler(FormEditStatus_Load);
		}

		private void FormEditStatus_Load(object sender, EventArgs e)
		{
			try
			{
				dsStatus = m_dbAgent.Get_Status();
				dgvStatus.DataSource = dsStatus.Tables[0];
				dgvStatus.Columns["Status_id"].ReadOnly = true;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		private void bSave_Click(object sender, EventArgs e)
		{
			try
			{
				// Both end-edit calls push the cell being typed and the current row into the
				// DataTable. Without them the last edit would be missing from the update.
				this.dgvStatus.EndEdit();
				this.dgvStatus.BindingContext[this.dsStatus.Tables[0]].EndCurrentEdit();
				MessageBox.Show("Update Reminder Status: " + m_dbAgent.Update_status(dsStatus) + " Rows");
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		private void InitializeComponent()
		{
			this.dgvStatus = new System.Windows.Forms.DataGridView();
			this.bSave = new System.Windows.Forms.Button();
			this.bExit = new System.Windows.Forms.Button();
			this.dgvStatus.Location = new System.Drawing.Point(12, 12);
			this.dgvStatus.Size = new System.Drawing.Size(400, 250);
			this.dgvStatus.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.bSave.Location = new System.Drawing.Point(230, 275);
			this.bSave.Text = "Save";
			this.bSave.Click += new System.EventHandler(this.bSave_Click);
			this.bExit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bExit.Location = new System.Drawing.Point(330, 275);
			this.bExit.Text = "Exit";
			this.CancelButton = this.bExit;
			this.ClientSize = new System.Drawing.Size(425, 310);
			this.Controls.AddRange(new Control[] { this.dgvStatus, this.bSave, this.bExit });
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "FormEditStatus";
			this.Text = "Reminder Status";
		}
	}
}
