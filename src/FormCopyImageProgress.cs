/*
 * Shows how far the copy has come as counts of images still missing and a percentage. The form
 * only displays what UpdateStatus is given and does no copying itself.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Colposcopy.RSIP.ClassMigration
{
	/// <summary>
	/// Modeless progress window of the image copy: Mainform polls the recheck every second and
	/// passes the missing counts here. Cancel only stops the watching.
	/// </summary>
	public class FormCopyImageProgress : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lStatus;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Button bCancel;

		public FormCopyImageProgress()
		{
			InitializeComponent();
		}

		public bool IsCancelled { get; private set; }

		public void UpdateStatus(int missingImageList, int missingPic1, int missingPic2, int totalStart)
		{
			int missing = missingImageList + missingPic1 + missingPic2;
			// Percent done is the share of the starting total that is no longer missing, by
			// integer division and clamped to 0–100: totalStart 200 with 50 missing gives 75.
			progressBar1.Value = Math.Max(0, Math.Min(100, (totalStart - missing) * 100 / totalStart));
			lStatus.Text = "Missing ImageList Picture: " + missingImageList + "\nMissing Pic1: " + missingPic1 +
				"\nMissing Pic2: " + missingPic2 + "\nDone: " + progressBar1.Value + " %";
			// Repaints at once, so the new counts show without waiting for the next paint.
			Refresh();
		}

		private void bCancel_Click(object sender, System.EventArgs e)
		{
			IsCancelled = true;
		}

		private void InitializeComponent()
		{
			this.lStatus = new System.Windows.Forms.Label();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.bCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lStatus
			// 
			this.lStatus.Location = new System.Drawing.Point(12, 9);
			this.lStatus.Name = "lStatus";
			this.lStatus.Size = new System.Drawing.Size(360, 72);
			this.lStatus.Text = "Copying images to VarBinary...";
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(12, 86);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(360, 23);
			// 
			// bCancel
			// 
			this.bCancel.Location = new System.Drawing.Point(297, 118);
			this.bCancel.Name = "bCancel";
			this.bCancel.Size = new System.Drawing.Size(75, 23);
			this.bCancel.Text = "Cancel";
			this.bCancel.Click += new System.EventHandler(this.bCancel_Click);
			// 
			// FormCopyImageProgress
			// 
			this.ClientSize = new System.Drawing.Size(384, 151);
			this.Controls.Add(this.lStatus);
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.bCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "FormCopyImageProgress";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Copy Image To VarBinary";
			this.ResumeLayout(false);
		}
	}
}
