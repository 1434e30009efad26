/*
 * Shows the text assigned to LogText in a read-only, scrolling, non-wrapping box that fills an
 * 800x500 window, placed at the point the caller passes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Colposcopy
{
	/// <summary>
	/// Read-only log viewer.
	/// </summary>
	public class FormDisplayLog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox tLog;

		public FormDisplayLog(Point ownerLocation)
		{
			InitializeComponent();
			Location = ownerLocation;
		}

		public string LogText
		{
			get { return tLog.Text; }
			set { tLog.Text = value; }
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.tLog = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			this.tLog.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tLog.Multiline = true;
			this.tLog.ReadOnly = true;
			this.tLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.tLog.WordWrap = false;
			this.ClientSize = new System.Drawing.Size(800, 500);
			this.Controls.Add(this.tLog);
			this.Name = "FormDisplayLog";
			this.Text = "Log";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
