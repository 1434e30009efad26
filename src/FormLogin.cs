/*
 * Collects a login name, a password and an optional assistant physician. The caller fills the
 * dialog through its setters, shows it, and then reads the getters. PhysicianTable fills two
 * drop-downs and two lists whose indexes match the drop-down items. LoginName reads either the
 * text box or the combo, as EnableComboLogin decides.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Colposcopy
{
	/// <summary>
	/// Login dialog, reused for every login. OK is a login attempt that Mainform checks; Exit
	/// returns Abort, which ends the program. The login name is picked from the physician list
	/// (or typed into it, as the built-in admin does) when EnableComboLogin is set, else typed.
	/// </summary>
	public class FormLogin : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lStation;
		private System.Windows.Forms.Label lVersion;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox cbLogin;
		private System.Windows.Forms.TextBox tLogin;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox tPassword;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox cbAssist;
		private System.Windows.Forms.Label lNote;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.Button bExit;

		// Login and Physician_ID of each drop-down item, by index; the assistant list starts with
		// "no assistant" (-1).
		private List<string> logins = new List<string>();
		private List<int> assistIds = new List<int>();
		/// <summary>
		/// Set only by EnableComboLogin; LoginName reads it to choose between the combo and the
		/// text box.
		/// </summary>
		private bool comboLogin;

		public FormLogin()
		{
			InitializeComponent();
		}

		public string StationName
		{
			set { lStation.Text = "Station: " + value; }
		}

		public string SwVersion
		{
			set { lVersion.Text = "Version: " + value; }
		}

		public DataTable PhysicianTable
		{
			set
			{
				// Both drop-downs and both lists are cleared together, so each item index keeps
				// matching its list entry when the table is set again.
				cbLogin.Items.Clear();
				cbAssist.Items.Clear();
				logins.Clear();
				assistIds.Clear();
				cbAssist.Items.Add("-");
				assistIds.Add(-1);
				foreach (DataRow row in value.Rows)
				{
					string name = row["Initial"].ToString().Trim() + " " + row["FirstName"].ToString().Trim() + " " + row["LastName"].ToString().Trim();
					cbLogin.Items.Add(name);
					logins.Add(row["Login"].ToString().Trim());
					cbAssist.Items.Add(name);
					assistIds.Add(Convert.ToInt32(row["Physician_ID"]));
				}
				cbAssist.SelectedIndex = 0;
			}
		}

		public bool EnableComboLogin
		{
			set
			{
				comboLogin = value;
				// Both controls sit at the same place on the form, so only one of them is shown.
				cbLogin.Visible = value;
				tLogin.Visible = !value;
			}
		}

		public string LoginName
		{
			get
			{
				if (!comboLogin)
					return tLogin.Text;
				// A picked item gives that row's Login column, not the displayed name. With no
				// item picked, the typed combo text is returned as it stands.
				return cbLogin.SelectedIndex >= 0 ? logins[cbLogin.SelectedIndex] : cbLogin.Text;
			}
			set
			{
				tLogin.Text = value;
				// Index -1 makes the getter fall back to the combo text set next.
				cbLogin.SelectedIndex = -1;
				cbLogin.Text = value;
			}
		}

		public string Password
		{
			get { return tPassword.Text; }
			set { tPassword.Text = value; }
		}

		public string Note
		{
			get { return lNote.Text; }
			set { lNote.Text = value; }
		}

		public int AssistPhysician_Id
		{
			// Index 0 is the "-" item, so it and no selection both give -1.
			get { return cbAssist.SelectedIndex > 0 ? assistIds[cbAssist.SelectedIndex] : -1; }
		}

		public string AssistPhysicianName
		{
			get { return cbAssist.Text; }
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lStation = new System.Windows.Forms.Label();
			this.lVersion = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.cbLogin = new System.Windows.Forms.ComboBox();
			this.tLogin = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.tPassword = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.cbAssist = new System.Windows.Forms.ComboBox();
			this.lNote = new System.Windows.Forms.Label();
			this.bOK = new System.Windows.Forms.Button();
			this.bExit = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.lStation.Location = new System.Drawing.Point(16, 12);
			this.lStation.Size = new System.Drawing.Size(360, 20);
			this.lVersion.Location = new System.Drawing.Point(16, 34);
			this.lVersion.Size = new System.Drawing.Size(360, 20);
			this.label1.Location = new System.Drawing.Point(16, 68);
			this.label1.Size = new System.Drawing.Size(90, 20);
			this.label1.Text = "Login";
			this.cbLogin.Location = new System.Drawing.Point(110, 66);
			this.cbLogin.Size = new System.Drawing.Size(260, 23);
			this.tLogin.Location = new System.Drawing.Point(110, 66);
			this.tLogin.Size = new System.Drawing.Size(260, 23);
			this.label2.Location = new System.Drawing.Point(16, 100);
			this.label2.Size = new System.Drawing.Size(90, 20);
			this.label2.Text = "Password";
			this.tPassword.Location = new System.Drawing.Point(110, 98);
			this.tPassword.Size = new System.Drawing.Size(260, 23);
			this.tPassword.PasswordChar = '*';
			this.label3.Location = new System.Drawing.Point(16, 132);
			this.label3.Size = new System.Drawing.Size(90, 20);
			this.label3.Text = "Assistant";
			this.cbAssist.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbAssist.Location = new System.Drawing.Point(110, 130);
			this.cbAssist.Size = new System.Drawing.Size(260, 23);
			this.lNote.ForeColor = System.Drawing.Color.Red;
			this.lNote.Location = new System.Drawing.Point(16, 160);
			this.lNote.Size = new System.Drawing.Size(360, 32);
			this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bOK.Location = new System.Drawing.Point(190, 194);
			this.bOK.Size = new System.Drawing.Size(86, 28);
			this.bOK.Text = "Login";
			this.bExit.DialogResult = System.Windows.Forms.DialogResult.Abort;
			this.bExit.Location = new System.Drawing.Point(284, 194);
			this.bExit.Size = new System.Drawing.Size(86, 28);
			this.bExit.Text = "Exit";
			this.AcceptButton = this.bOK;
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.lStation, this.lVersion, this.label1, this.cbLogin, this.tLogin, this.label2,
				this.tPassword, this.label3, this.cbAssist, this.lNote, this.bOK, this.bExit});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.ClientSize = new System.Drawing.Size(390, 246);
			this.Name = "FormLogin";
			this.Text = "Login";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
