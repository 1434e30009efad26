/*
 * A dialog that picks the capture source with two radio buttons and reports it through
 * mUseCaptureID as 1 or 2; OK and Cancel close it with the matching DialogResult.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Colposcopy
{
	/// <summary>
	/// Chooses the capture source: 1 the internal capture device, 2 an external capture program.
	/// </summary>
	public class FormSetupVideoDevice : System.Windows.Forms.Form
	{
		private System.Windows.Forms.RadioButton rbInternal;
		private System.Windows.Forms.RadioButton rbExternal;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.Button bCancel;

		/// <summary>
		/// Any value other than 2 selects the internal device, so setting 0 or 3 reads back as 1.
		/// </summary>
		public int mUseCaptureID
		{
			get { return rbExternal.Checked ? 2 : 1; }
			set { rbExternal.Checked = value == 2; rbInternal.Checked = value != 2; }
		}

		public FormSetupVideoDevice()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.rbInternal = new System.Windows.Forms.RadioButton();
			this.rbExternal = new System.Windows.Forms.RadioButton();
			this.bOK = new System.Windows.Forms.Button();
			this.bCancel = new System.Windows.Forms.Button();
			this.rbInternal.Checked = true;
			this.rbInternal.Location = new System.Drawing.Point(15, 12);
			this.rbInternal.Size = new System.Drawing.Size(330, 24);
			this.rbInternal.Text = "Internal capture device";
			this.rbExternal.Location = new System.Drawing.Point(15, 40);
			this.rbExternal.Size = new System.Drawing.Size(330, 24);
			this.rbExternal.Text = "External capture program (watched folders)";
			this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bOK.Location = new System.Drawing.Point(150, 80);
			this.bOK.Text = "OK";
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.Location = new System.Drawing.Point(250, 80);
			this.bCancel.Text = "Cancel";
			this.AcceptButton = this.bOK;
			this.CancelButton = this.bCancel;
			this.ClientSize = new System.Drawing.Size(350, 115);
			this.Controls.AddRange(new Control[] { this.rbInternal, this.rbExternal, this.bOK, this.bCancel });
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "FormSetupVideoDevice";
			this.Text = "Setup Video Device";
		}
	}
}
