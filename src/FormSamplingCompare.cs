/*
 * Samples stored pictures from three image columns and compares each with its VarBinary copy, byte
 * for byte in a list and side by side as images. Load first detects the stage. After the switch,
 * the original is in the _Old column and the copy in the base column; before it, the original is
 * the base column and the copy the Bin column. One batch of three queries fills dtSample, whose
 * row index matches the list index used when a sample is selected.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DbAgent;

namespace Colposcopy
{
	/// <summary>
	/// Shows a sample of pictures from the old image column beside their VarBinary copy: Picture
	/// beside PicBin while copying, Picture_Old beside Picture after the switch (the same for Pic1
	/// and Pic2 of ColpoAssessment).
	/// </summary>
	public class FormSamplingCompare : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListBox listSample;
		private System.Windows.Forms.PictureBox picOriginal;
		private System.Windows.Forms.PictureBox picCopy;
		private System.Windows.Forms.Label lOriginal;
		private System.Windows.Forms.Label lCopy;
		private System.Windows.Forms.Label lStatus;

		private CDbAgent m_dbAgent;
		private DataTable dtSample = new DataTable();

		public FormSamplingCompare(CDbAgent dbA)
		{
			InitializeComponent();
			m_dbAgent = dbA;
			this.Load += new EventHandler(FormSamplingCompare_Load);
		}

		private void FormSamplingCompare_Load(object sender, System.EventArgs e)
		{
			try
			{
				bool switched = m_dbAgent.HasOldImageColumns();
				if (!switched && !m_dbAgent.HasVarBinColumns())
				{
					lStatus.Text = "No VarBinary copy to compare: run Add VarBinary and Copy Image first.";
					return;
				}
				string sql = "";
				foreach (string[] c in new string[][] { new[] { "ImageList", "Picture", "PicBin" }, new[] { "ColpoAssessment", "Pic1", "Pic1Bin" }, new[] { "ColpoAssessment", "Pic2", "Pic2Bin" } })
				{
					// For ImageList before the switch this gives Picture against PicBin; after it,
					// Picture_Old against Picture.
					string original = switched ? c[1] + "_Old" : c[1], copy = switched ? c[1] : c[2];
					// Each query takes at most 10 rows with a stored original, so the sample has
					// at most 30 rows.
					sql += "SELECT TOP 10 '" + c[0] + "." + c[1] + "' AS Source, " + original + " AS Original, " + copy + " AS Copy FROM " + c[0] + " WHERE " + original + " IS NOT NULL;";
				}
				foreach (DataTable t in m_dbAgent.QueryString(sql).Tables)
					dtSample.Merge(t);
				lOriginal.Text = switched ? "Original (Picture_Old, image)" : "Original (Picture, image)";
				lCopy.Text = switched ? "Copy (Picture, varbinary)" : "Copy (PicBin, varbinary)";
				for (int i = 0; i < dtSample.Rows.Count; i++)
				{
					DataRow r = dtSample.Rows[i];
					byte[] originalData = r["Original"] as byte[], copyData = r["Copy"] as byte[];
					// A line reads, for example, "1: ImageList.Picture  2048 / 2048 bytes, same";
					// a null copy shows "missing".
					listSample.Items.Add((i + 1) + ": " + r["Source"] + "  " + originalData.Length + " / " + (copyData == null ? "missing" : copyData.Length + (originalData.SequenceEqual(copyData) ? " bytes, same" : " bytes, DIFFERENT")));
				}
				lStatus.Text = dtSample.Rows.Count + " sampled pictures";
				if (listSample.Items.Count > 0)
					listSample.SelectedIndex = 0;
			}
			catch (Exception ex)
			{
				lStatus.Text = ex.Message;
			}
		}

		private void listSample_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			DataRow r = dtSample.Rows[listSample.SelectedIndex];
			picOriginal.Image = ToImage(r["Original"] as byte[]);
			picCopy.Image = ToImage(r["Copy"] as byte[]);
		}

		internal static Image ToImage(byte[] data)
		{
			// Bytes that do not load as an image give null instead of an exception, so that box
			// stays blank.
			try { return data == null ? null : Image.FromStream(new MemoryStream(data)); }
			catch { return null; }
		}

		private void InitializeComponent()
		{
			this.listSample = new System.Windows.Forms.ListBox();
			this.picOriginal = new System.Windows.Forms.PictureBox();
			this.picCopy = new System.Windows.Forms.PictureBox();
			this.lOriginal = new System.Windows.Forms.Label();
			this.lCopy = new System.Windows.Forms.Label();
			this.lStatus = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// listSample
			// 
			this.listSample.Location = new System.Drawing.Point(12, 12);
			this.listSample.Name = "listSample";
			this.listSample.Size = new System.Drawing.Size(300, 342);
			this.listSample.SelectedIndexChanged += new System.EventHandler(this.listSample_SelectedIndexChanged);
			// 
			// lOriginal
			// 
			this.lOriginal.Location = new System.Drawing.Point(322, 12);
			this.lOriginal.Name = "lOriginal";
			this.lOriginal.Size = new System.Drawing.Size(320, 20);
			this.lOriginal.Text = "Original";
			// 
			// picOriginal
			// 
			this.picOriginal.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.picOriginal.Location = new System.Drawing.Point(322, 34);
			this.picOriginal.Name = "picOriginal";
			this.picOriginal.Size = new System.Drawing.Size(320, 320);
			this.picOriginal.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			// 
			// lCopy
			// 
			this.lCopy.Location = new System.Drawing.Point(652, 12);
			this.lCopy.Name = "lCopy";
			this.lCopy.Size = new System.Drawing.Size(320, 20);
			this.lCopy.Text = "Copy";
			// 
			// picCopy
			// 
			this.picCopy.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.picCopy.Location = new System.Drawing.Point(652, 34);
			this.picCopy.Name = "picCopy";
			this.picCopy.Size = new System.Drawing.Size(320, 320);
			this.picCopy.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			// 
			// lStatus
			// 
			this.lStatus.Location = new System.Drawing.Point(12, 362);
			this.lStatus.Name = "lStatus";
			this.lStatus.Size = new System.Drawing.Size(960, 20);
			// 
			// FormSamplingCompare
			// 
			this.ClientSize = new System.Drawing.Size(984, 391);
			this.Controls.Add(this.listSample);
			this.Controls.Add(this.lOriginal);
			this.Controls.Add(this.picOriginal);
			this.Controls.Add(this.lCopy);
			this.Controls.Add(this.picCopy);
			this.Controls.Add(this.lStatus);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "FormSamplingCompare";
			this.Text = "Sampling View Original VS Copy Image";
			this.ResumeLayout(false);
		}
	}
}
