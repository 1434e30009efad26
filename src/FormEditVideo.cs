/*
 * Dialog for the recording limit in seconds and the capture folder, exposed as properties that
 * read and write the controls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Colposcopy
{
	/// <summary>
	/// Edits the video recorder settings: the recording limit in seconds and the capture folder.
	/// </summary>
	public class FormEditVideo : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.NumericUpDown numRecLimit;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox tCapture;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.Button bCancel;

		public int MaxRacordTime
		{
			get { return (int)numRecLimit.Value; }
			// The range is 0 to 86400 seconds (one day). Setting an out-of-range value throws
			// ArgumentOutOfRangeException, and the getter casts the decimal to int.
			set { numRecLimit.Value = value; }
		}
		public string defaultCaptureFolder
		{
			get { return tCapture.Text; }
			set { tCapture.Text = value; }
		}

		public FormEditVideo()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.numRecLimit = new System.Windows.Forms.NumericUpDown();
			this.label2 = new System.Windows.Forms.Label();
			this.tCapture = new System.Windows.Forms.TextBox();
			this.bOK = new System.Windows.Forms.Button();
			this.bCancel = new System.Windows.Forms.Button();
			this.label1.Location = new System.Drawing.Point(12, 15);
			this.label1.Size = new System.Drawing.Size(200, 20);
			this.label1.Text = "Max. record time (seconds):";
			this.numRecLimit.Location = new System.Drawing.Point(220, 12);
			this.numRecLimit.Maximum = 86400;
			this.numRecLimit.Size = new System.Drawing.Size(100, 20);
			this.label2.Location = new System.Drawing.Point(12, 48);
			this.label2.Size = new System.Drawing.Size(200, 20);
			this.label2.Text = "Default capture folder:";
			this.tCapture.Location = new System.Drawing.Point(12, 70);
			this.tCapture.Size = new System.Drawing.Size(420, 20);
			this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bOK.Location = new System.Drawing.Point(220, 105);
			this.bOK.Text = "OK";
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.Location = new System.Drawing.Point(320, 105);
			this.bCancel.Text = "Cancel";
			this.AcceptButton = this.bOK;
			this.CancelButton = this.bCancel;
			this.ClientSize = new System.Drawing.Size(445, 140);
			this.Controls.AddRange(new Control[] { this.label1, this.numRecLimit, this.label2, this.tCapture, this.bOK, this.bCancel });
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "FormEditVideo";
			this.Text = "Setup Video Recorder";
		}
	}
}
