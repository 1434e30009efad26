/*
 * Patient edit dialog whose properties read and write the controls directly, so callers set them
 * after construction and read them after ShowDialog. Initial and Sex are combo boxes bound to
 * master tables, but their Text still accepts typed values. Save returns OK, Cancel returns
 * Cancel, and Delete Patient returns Ignore only after a Yes in the confirmation box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DbAgent;

namespace Colposcopy
{
	/// <summary>
	/// Edits one patient's profile. OK returns the edited values for saving; Ignore asks the
	/// caller to delete the patient, after a confirmation here.
	/// </summary>
	public class FormEditPatient : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ComboBox comboInitial;
		private System.Windows.Forms.TextBox tFirstName;
		private System.Windows.Forms.TextBox tLastName;
		private System.Windows.Forms.DateTimePicker dBirthDate;
		private System.Windows.Forms.ComboBox cbSex;
		private System.Windows.Forms.TextBox tHN;
		private System.Windows.Forms.TextBox tIdCard;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.Button bDelete;
		private System.Windows.Forms.Button bCancel;

		public string Initial { get { return comboInitial.Text; } set { comboInitial.Text = value; } }
		public string FirstName { get { return tFirstName.Text; } set { tFirstName.Text = value; } }
		public string LastName { get { return tLastName.Text; } set { tLastName.Text = value; } }
		/// <summary>
		/// DateTimePicker rejects values outside its MinDate..MaxDate range with
		/// ArgumentOutOfRangeException, so for example DateTime.MinValue throws here.
		/// </summary>
		public DateTime BirthDate { get { return dBirthDate.Value; } set { dBirthDate.Value = value; } }
		public string Sex { get { return cbSex.Text; } set { cbSex.Text = value; } }
		public string HN { get { return tHN.Text; } set { tHN.Text = value; } }
		public string IdCard { get { return tIdCard.Text; } set { tIdCard.Text = value; } }

		/// <summary>
		/// Each agent call must return a DataSet with at least one table, and any exception from
		/// them escapes the constructor.
		/// </summary>
		public FormEditPatient(CDbAgent dbA)
		{
			InitializeComponent();
			// The same master lists as FormAddPatient; a typed value that is not listed is kept.
			comboInitial.DataSource = dbA.Get_InitialPatient().Tables[0];
			comboInitial.DisplayMember = "Initial";
			cbSex.DataSource = dbA.Get_SexPatient().Tables[0];
			cbSex.DisplayMember = "Sex";
		}

		/// <summary>
		/// Setting DialogResult to Ignore closes the modal dialog. On No, the form stays open
		/// unchanged. The question quotes the current, possibly edited, name boxes.
		/// </summary>
		private void bDelete_Click(object sender, System.EventArgs e)
		{
			if (MessageBox.Show("Delete patient " + tFirstName.Text + " " + tLastName.Text + "?", "WARNING", MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				this.DialogResult = DialogResult.Ignore;
			}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.comboInitial = new System.Windows.Forms.ComboBox();
			this.tFirstName = new System.Windows.Forms.TextBox();
			this.tLastName = new System.Windows.Forms.TextBox();
			this.dBirthDate = new System.Windows.Forms.DateTimePicker();
			this.cbSex = new System.Windows.Forms.ComboBox();
			this.tHN = new System.Windows.Forms.TextBox();
			this.tIdCard = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.bOK = new System.Windows.Forms.Button();
			this.bDelete = new System.Windows.Forms.Button();
			this.bCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 18);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 23);
			this.label1.Text = "Initial";
			// 
			// comboInitial
			// 
			this.comboInitial.Location = new System.Drawing.Point(120, 16);
			this.comboInitial.MaxLength = 30;
			this.comboInitial.Name = "comboInitial";
			this.comboInitial.Size = new System.Drawing.Size(136, 24);
			this.comboInitial.TabIndex = 0;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 50);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100, 23);
			this.label2.Text = "First Name";
			// 
			// tFirstName
			// 
			this.tFirstName.Location = new System.Drawing.Point(120, 48);
			this.tFirstName.MaxLength = 100;
			this.tFirstName.Name = "tFirstName";
			this.tFirstName.Size = new System.Drawing.Size(250, 22);
			this.tFirstName.TabIndex = 1;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(16, 82);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(100, 23);
			this.label3.Text = "Last Name";
			// 
			// tLastName
			// 
			this.tLastName.Location = new System.Drawing.Point(120, 80);
			this.tLastName.MaxLength = 100;
			this.tLastName.Name = "tLastName";
			this.tLastName.Size = new System.Drawing.Size(250, 22);
			this.tLastName.TabIndex = 2;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(16, 114);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(100, 23);
			this.label4.Text = "Birth Date";
			// 
			// dBirthDate
			// 
			this.dBirthDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dBirthDate.Location = new System.Drawing.Point(120, 112);
			this.dBirthDate.Name = "dBirthDate";
			this.dBirthDate.Size = new System.Drawing.Size(136, 22);
			this.dBirthDate.TabIndex = 3;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(16, 146);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(100, 23);
			this.label5.Text = "Sex";
			// 
			// cbSex
			// 
			this.cbSex.Location = new System.Drawing.Point(120, 144);
			this.cbSex.MaxLength = 20;
			this.cbSex.Name = "cbSex";
			this.cbSex.Size = new System.Drawing.Size(136, 24);
			this.cbSex.TabIndex = 4;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(16, 178);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(100, 23);
			this.label6.Text = "HN";
			// 
			// tHN
			// 
			this.tHN.Location = new System.Drawing.Point(120, 176);
			this.tHN.MaxLength = 20;
			this.tHN.Name = "tHN";
			this.tHN.Size = new System.Drawing.Size(136, 22);
			this.tHN.TabIndex = 5;
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(16, 210);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(100, 23);
			this.label7.Text = "National ID";
			// 
			// tIdCard
			// 
			this.tIdCard.Location = new System.Drawing.Point(120, 208);
			this.tIdCard.MaxLength = 20;
			this.tIdCard.Name = "tIdCard";
			this.tIdCard.Size = new System.Drawing.Size(136, 22);
			this.tIdCard.TabIndex = 6;
			// 
			// bOK
			// 
			this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bOK.Location = new System.Drawing.Point(16, 250);
			this.bOK.Name = "bOK";
			this.bOK.Size = new System.Drawing.Size(110, 32);
			this.bOK.TabIndex = 7;
			this.bOK.Text = "Save";
			// 
			// bDelete
			// 
			this.bDelete.Location = new System.Drawing.Point(138, 250);
			this.bDelete.Name = "bDelete";
			this.bDelete.Size = new System.Drawing.Size(110, 32);
			this.bDelete.TabIndex = 8;
			this.bDelete.Text = "Delete Patient";
			this.bDelete.Click += new System.EventHandler(this.bDelete_Click);
			// 
			// bCancel
			// 
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.Location = new System.Drawing.Point(260, 250);
			this.bCancel.Name = "bCancel";
			this.bCancel.Size = new System.Drawing.Size(110, 32);
			this.bCancel.TabIndex = 9;
			this.bCancel.Text = "Cancel";
			// 
			// FormEditPatient
			// 
			this.AcceptButton = this.bOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.CancelButton = this.bCancel;
			this.ClientSize = new System.Drawing.Size(390, 300);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.comboInitial);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.tFirstName);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.tLastName);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.dBirthDate);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.cbSex);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.tHN);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.tIdCard);
			this.Controls.Add(this.bOK);
			this.Controls.Add(this.bDelete);
			this.Controls.Add(this.bCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormEditPatient";
			this.Text = "Edit Patient Profile";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
