/*
 * A modal, read-only text window: the static Show sets the title and text, waits until the user
 * closes the window, and then disposes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Colposcopy
{
	/// <summary>
	/// Shows a long text, such as a migration result, in a modal window.
	/// </summary>
	public class FormShowRichText : System.Windows.Forms.Form
	{
		private System.Windows.Forms.RichTextBox rtText;

		public FormShowRichText()
		{
			InitializeComponent();
		}

		public static void Show(string title, string text)
		{
			using (FormShowRichText f = new FormShowRichText())
			{
				f.Text = title;
				f.rtText.Text = text;
				f.ShowDialog();
			}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.rtText = new System.Windows.Forms.RichTextBox();
			this.SuspendLayout();
			this.rtText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rtText.ReadOnly = true;
			this.ClientSize = new System.Drawing.Size(700, 500);
			this.Controls.Add(this.rtText);
			this.Name = "FormShowRichText";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
