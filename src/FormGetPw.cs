/*
 * Masked password prompt with only an OK button. The caller reads pw after the dialog closes and
 * does the comparison itself.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Colposcopy
{
	/// <summary>
	/// Password prompt; the caller compares pw.
	/// </summary>
	public class FormGetPw : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox tPw;
		private System.Windows.Forms.Button bOK;

		public FormGetPw(Point ownerLocation)
		{
			InitializeComponent();
			Location = ownerLocation;
		}

		public string pw
		{
			get { return tPw.Text; }
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.tPw = new System.Windows.Forms.TextBox();
			this.bOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.tPw.Location = new System.Drawing.Point(16, 16);
			this.tPw.Size = new System.Drawing.Size(260, 23);
			this.tPw.PasswordChar = '*';
			this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bOK.Location = new System.Drawing.Point(190, 50);
			this.bOK.Size = new System.Drawing.Size(86, 28);
			this.bOK.Text = "OK";
			this.AcceptButton = this.bOK;
			this.ClientSize = new System.Drawing.Size(292, 90);
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.tPw, this.bOK });
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "FormGetPw";
			this.Text = "Password";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
