/*
 * License information dialog. The constructor fills the read-only fingerprint box, and write-only
 * properties fill the version, expiry and status labels. swVersion also keeps the version string,
 * which bRequest_Click saves with the fingerprint into a text file the user chooses.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Colposcopy
{
	/// <summary>
	/// Shows the version, the expiry, the registration status and this PC's fingerprint, and saves
	/// the Requested License File (version and fingerprint) that the user sends to the vendor for
	/// a license.xml.
	/// </summary>
	public class FormLicense : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lVersion;
		private System.Windows.Forms.Label lExpire;
		private System.Windows.Forms.Label lStatus;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tFingerprint;
		private System.Windows.Forms.Button bRequest;
		private System.Windows.Forms.Button bClose;

		private string version;

		public FormLicense(string hardwareFingerprint)
		{
			InitializeComponent();
			tFingerprint.Text = hardwareFingerprint;
		}

		public string swVersion
		{
			set
			{
				version = value;
				lVersion.Text = "Version: " + value;
			}
		}

		public string swExpire
		{
			set { lExpire.Text = "Expires: " + value; }
		}

		public string regStatus
		{
			set { lStatus.Text = value; }
		}

		private void bRequest_Click(object sender, EventArgs e)
		{
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.FileName = "RequestLicense.txt";
			dialog.Filter = "Requested License File (*.txt)|*.txt";
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				try
				{
					// Writes two CRLF-terminated key=value lines, version= and sid=. If swVersion
					// was never set, version is null and the line is written as just "version=".
					// Write errors are shown in a message box rather than thrown.
					File.WriteAllText(dialog.FileName, "version=" + version + "\r\nsid=" + tFingerprint.Text + "\r\n");
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message);
				}
			}
			dialog.Dispose();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lVersion = new System.Windows.Forms.Label();
			this.lExpire = new System.Windows.Forms.Label();
			this.lStatus = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.tFingerprint = new System.Windows.Forms.TextBox();
			this.bRequest = new System.Windows.Forms.Button();
			this.bClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.lVersion.Location = new System.Drawing.Point(16, 16);
			this.lVersion.Size = new System.Drawing.Size(500, 20);
			this.lExpire.Location = new System.Drawing.Point(16, 40);
			this.lExpire.Size = new System.Drawing.Size(500, 20);
			this.lStatus.Location = new System.Drawing.Point(16, 66);
			this.lStatus.Size = new System.Drawing.Size(500, 54);
			this.label1.Location = new System.Drawing.Point(16, 126);
			this.label1.Size = new System.Drawing.Size(500, 20);
			this.label1.Text = "This PC's fingerprint";
			this.tFingerprint.Location = new System.Drawing.Point(16, 148);
			this.tFingerprint.ReadOnly = true;
			this.tFingerprint.Size = new System.Drawing.Size(500, 23);
			this.bRequest.Location = new System.Drawing.Point(16, 186);
			this.bRequest.Size = new System.Drawing.Size(220, 28);
			this.bRequest.Text = "Save Requested License File...";
			this.bRequest.Click += new System.EventHandler(this.bRequest_Click);
			this.bClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bClose.Location = new System.Drawing.Point(430, 186);
			this.bClose.Size = new System.Drawing.Size(86, 28);
			this.bClose.Text = "Close";
			this.AcceptButton = this.bClose;
			this.ClientSize = new System.Drawing.Size(532, 228);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.lVersion, this.lExpire, this.lStatus, this.label1, this.tFingerprint, this.bRequest, this.bClose});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "FormLicense";
			this.Text = "License";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
