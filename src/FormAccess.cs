/*
 * A small fixed dialog with a masked text box. On OK the entered text is compared with the stored
 * code, and the result is returned through DialogResult.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Colposcopy
{
	/// <summary>
	/// Asks for the physician's authorize code before an admin menu. OK when the code matches,
	/// Cancel otherwise.
	/// </summary>
	public class FormAccess : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tCode;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.Button bCancel;

		private string authorizeCode;

		public FormAccess(string authorizeCode)
		{
			InitializeComponent();
			this.authorizeCode = authorizeCode;
		}

		private void bOK_Click(object sender, EventArgs e)
		{
			// The comparison is exact and case-sensitive. Setting DialogResult closes the modal
			// dialog, so a wrong code closes it as Cancel instead of letting the user try again.
			DialogResult = tCode.Text == authorizeCode ? DialogResult.OK : DialogResult.Cancel;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.tCode = new System.Windows.Forms.TextBox();
			this.bOK = new System.Windows.Forms.Button();
			this.bCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Size = new System.Drawing.Size(260, 20);
			this.label1.Text = "Authorize code";
			this.tCode.Location = new System.Drawing.Point(16, 40);
			this.tCode.Size = new System.Drawing.Size(260, 23);
			this.tCode.PasswordChar = '*';
			this.bOK.Location = new System.Drawing.Point(96, 76);
			this.bOK.Size = new System.Drawing.Size(86, 28);
			this.bOK.Text = "OK";
			this.bOK.Click += new System.EventHandler(this.bOK_Click);
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.Location = new System.Drawing.Point(190, 76);
			this.bCancel.Size = new System.Drawing.Size(86, 28);
			this.bCancel.Text = "Cancel";
			this.AcceptButton = this.bOK;
			this.CancelButton = this.bCancel;
			this.ClientSize = new System.Drawing.Size(292, 116);
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.label1, this.tCode, this.bOK, this.bCancel });
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "FormAccess";
			this.Text = "Admin access";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
