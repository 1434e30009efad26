/*
 * Dialog whose two properties read and write an enable checkbox and a device-name box. OK and
 * Cancel (also Enter and Escape) close it with their DialogResult, and the caller reads the
 * properties afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Colposcopy
{
	/// <summary>
	/// Turns the foot pedal that triggers capture on or off and names its device.
	/// </summary>
	public class FormEditFootStramp : System.Windows.Forms.Form
	{
		private System.Windows.Forms.CheckBox cbEnable;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tDevice;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.Button bCancel;

		public bool EnableFootDevice
		{
			get { return cbEnable.Checked; }
			set { cbEnable.Checked = value; }
		}
		public string FootDeviceName
		{
			get { return tDevice.Text; }
			set { tDevice.Text = value; }
		}

		public FormEditFootStramp()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.cbEnable = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.tDevice = new System.Windows.Forms.TextBox();
			this.bOK = new System.Windows.Forms.Button();
			this.bCancel = new System.Windows.Forms.Button();
			this.cbEnable.Location = new System.Drawing.Point(15, 12);
			this.cbEnable.Size = new System.Drawing.Size(300, 24);
			this.cbEnable.Text = "Enable footswitch device";
			this.label1.Location = new System.Drawing.Point(15, 45);
			this.label1.Size = new System.Drawing.Size(100, 20);
			this.label1.Text = "Device name:";
			this.tDevice.Location = new System.Drawing.Point(120, 42);
			this.tDevice.Size = new System.Drawing.Size(220, 20);
			this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bOK.Location = new System.Drawing.Point(150, 80);
			this.bOK.Text = "OK";
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.Location = new System.Drawing.Point(250, 80);
			this.bCancel.Text = "Cancel";
			this.AcceptButton = this.bOK;
			this.CancelButton = this.bCancel;
			this.ClientSize = new System.Drawing.Size(355, 115);
			this.Controls.AddRange(new Control[] { this.cbEnable, this.label1, this.tDevice, this.bOK, this.bCancel });
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "FormEditFootStramp";
			this.Text = "Setup Footswitch Device";
		}
	}
}
