/*
 * Loads the physician table once on Load and lets the user add or change rows through
 * FormEditPhysician. The whole DataSet is written back with Update_Physician only when OK is
 * pressed. Until then every change stays in memory, so Cancel closes the form without a database
 * write.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using DbAgent;

namespace Colposcopy
{
	/// <summary>
	/// Lists every registered physician; adds and edits them through FormEditPhysician and saves
	/// the list with Update_Physician on OK. Also holds the "drop-down list at login" choice.
	/// </summary>
	public class FormRegPhysician : System.Windows.Forms.Form
	{
		private System.Windows.Forms.DataGridView dgvPhysician;
		private System.Windows.Forms.Button bAdd;
		private System.Windows.Forms.Button bEdit;
		private System.Windows.Forms.CheckBox cbComboLogin;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.Button bCancel;
		private DataSet dsPhysician;
		private CDbAgent m_dbAgent;

		public bool ComboLoginEnable
		{
			get { return cbComboLogin.Checked; }
			set { cbComboLogin.Checked = value; }
		}

		public FormRegPhysician(CDbAgent dbA)
		{
			InitializeComponent();
			m_dbAgent = dbA;
			this.Load += new EventHandler(FormRegPhysician_Load);
		}

		private void FormRegPhysician_Load(object sender, EventArgs e)
		{
			try
			{
				dsPhysician = m_dbAgent.Get_Physician();
				dgvPhysician.DataSource = dsPhysician.Tables["Physician"];
				// Password and AuthorizeCode stay in the bound table, but their columns are hidden
				// when the query returns them.
				foreach (string col in new string[] { "Password", "AuthorizeCode" })
					if (dgvPhysician.Columns.Contains(col)) dgvPhysician.Columns[col].Visible = false;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		private void bAdd_Click(object sender, EventArgs e)
		{
			// The new row takes the table's schema but stays detached; it joins the table only if
			// the editor returns OK, so a cancelled add leaves nothing behind.
			DataRow dr = dsPhysician.Tables["Physician"].NewRow();
			dr["bAdmin"] = false;
			dr["bHideProcess"] = false;
			dr["bHideList"] = false;
			FormEditPhysician f = new FormEditPhysician(false, dr, m_dbAgent);
			f.StartPosition = FormStartPosition.CenterParent;
			if (f.ShowDialog() == DialogResult.OK)
			{
				dsPhysician.Tables["Physician"].Rows.Add(dr);
			}
			f.Dispose();
		}

		private void bEdit_Click(object sender, EventArgs e)
		{
			if (dgvPhysician.CurrentRow == null) return;
			// The editor gets the row behind the current grid line and works on it in place; a
			// double-click on the grid also ends up here.
			FormEditPhysician f = new FormEditPhysician(false, ((DataRowView)dgvPhysician.CurrentRow.DataBoundItem).Row, m_dbAgent);
			f.StartPosition = FormStartPosition.CenterParent;
			f.ShowDialog();
			f.Dispose();
		}

		private void bOK_Click(object sender, EventArgs e)
		{
			try
			{
				m_dbAgent.Update_Physician(dsPhysician);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
				// None cancels the OK button's close, so a failed save keeps the form open with
				// the edits still in memory.
				this.DialogResult = DialogResult.None;
			}
		}

		private void InitializeComponent()
		{
			this.dgvPhysician = new System.Windows.Forms.DataGridView();
			this.bAdd = new System.Windows.Forms.Button();
			this.bEdit = new System.Windows.Forms.Button();
			this.cbComboLogin = new System.Windows.Forms.CheckBox();
			this.bOK = new System.Windows.Forms.Button();
			this.bCancel = new System.Windows.Forms.Button();
			this.dgvPhysician.Location = new System.Drawing.Point(12, 12);
			this.dgvPhysician.Size = new System.Drawing.Size(760, 330);
			this.dgvPhysician.ReadOnly = true;
			this.dgvPhysician.AllowUserToAddRows = false;
			this.dgvPhysician.AllowUserToDeleteRows = false;
			this.dgvPhysician.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvPhysician.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler((s, e) => this.bEdit_Click(s, e));
			this.bAdd.Location = new System.Drawing.Point(12, 355);
			this.bAdd.Size = new System.Drawing.Size(120, 28);
			this.bAdd.Text = "Add Physician";
			this.bAdd.Click += new System.EventHandler(this.bAdd_Click);
			this.bEdit.Location = new System.Drawing.Point(140, 355);
			this.bEdit.Size = new System.Drawing.Size(120, 28);
			this.bEdit.Text = "Edit Physician";
			this.bEdit.Click += new System.EventHandler(this.bEdit_Click);
			this.cbComboLogin.Location = new System.Drawing.Point(280, 357);
			this.cbComboLogin.Size = new System.Drawing.Size(260, 24);
			this.cbComboLogin.Text = "Use drop-down list at login";
			this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bOK.Location = new System.Drawing.Point(600, 355);
			this.bOK.Size = new System.Drawing.Size(80, 28);
			this.bOK.Text = "OK";
			this.bOK.Click += new System.EventHandler(this.bOK_Click);
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.Location = new System.Drawing.Point(692, 355);
			this.bCancel.Size = new System.Drawing.Size(80, 28);
			this.bCancel.Text = "Cancel";
			this.CancelButton = this.bCancel;
			this.ClientSize = new System.Drawing.Size(785, 395);
			this.Controls.AddRange(new Control[] { this.dgvPhysician, this.bAdd, this.bEdit, this.cbComboLogin, this.bOK, this.bCancel });
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "FormRegPhysician";
			this.Text = "Physician Account Registered";
		}
	}
}
