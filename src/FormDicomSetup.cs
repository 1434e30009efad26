/*
 * Edits DICOM connection settings through properties that read and write the controls directly, so
 * values are live only while the form exists. The constructor fills six connection fields, and the
 * other properties are set afterwards. EnableWmlSetup switches between the PACS layout and the
 * worklist layout.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Colposcopy
{
	/// <summary>
	/// Edits the DICOM node settings: the PACS (store) server, or with EnableWmlSetup the modality
	/// worklist server and how its dates and patient names are read.
	/// </summary>
	public class FormDicomSetup : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox tLocalAe;
		private System.Windows.Forms.TextBox tTargetAe;
		private System.Windows.Forms.TextBox tHost;
		private System.Windows.Forms.TextBox tPort;
		private System.Windows.Forms.TextBox tModality;
		private System.Windows.Forms.TextBox tAccNumPrefix;
		private System.Windows.Forms.CheckBox cbAutoGenAccNum;
		private System.Windows.Forms.GroupBox groupMwl;
		private System.Windows.Forms.TextBox tDateFormat;
		private System.Windows.Forms.TextBox tNameSeperator;
		private System.Windows.Forms.TextBox tNameFormat;
		private System.Windows.Forms.TextBox tCulture;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.Button bCancel;

		public string LocalAe { get { return tLocalAe.Text; } set { tLocalAe.Text = value; } }
		public string TargetAe { get { return tTargetAe.Text; } set { tTargetAe.Text = value; } }
		public string Host { get { return tHost.Text; } set { tHost.Text = value; } }
		public string Port { get { return tPort.Text; } set { tPort.Text = value; } }
		public string Modality { get { return tModality.Text; } set { tModality.Text = value; } }
		public string AccNumPrefix { get { return tAccNumPrefix.Text; } set { tAccNumPrefix.Text = value; } }
		public bool AutoGenAccNum { get { return cbAutoGenAccNum.Checked; } set { cbAutoGenAccNum.Checked = value; } }
		public string MwlDateFormat { get { return tDateFormat.Text; } set { tDateFormat.Text = value; } }
		public string MwlNameSeperator { get { return tNameSeperator.Text; } set { tNameSeperator.Text = value; } }
		public string MwlNameFormat { get { return tNameFormat.Text; } set { tNameFormat.Text = value; } }
		public string MwlCultureInfo { get { return tCulture.Text; } set { tCulture.Text = value; } }
		/// <summary>
		/// This property is write-only and overrides the height and title set by
		/// InitializeComponent. True keeps 380x390, so the group (y 210 to 345) fits above the
		/// buttons. False shrinks the height by 140, and the bottom-anchored OK and Cancel move
		/// from y 355 to 215.
		/// </summary>
		public bool EnableWmlSetup
		{
			set
			{
				groupMwl.Visible = value;
				tAccNumPrefix.Enabled = !value;
				this.ClientSize = new Size(380, value ? 390 : 250);
				this.Text = value ? "Setup Modality Work List Server" : "Setup PACS Server";
			}
		}

		/// <summary>
		/// Only the six connection fields come from arguments. AutoGenAccNum and the four Mwl
		/// properties are set through their properties.
		/// </summary>
		public FormDicomSetup(string localAe, string targetAe, string host, string port, string modality, string accNumPrefix)
		{
			InitializeComponent();
			LocalAe = localAe;
			TargetAe = targetAe;
			Host = host;
			Port = port;
			Modality = modality;
			AccNumPrefix = accNumPrefix;
		}

		/// <summary>
		/// Each loop pairs boxes[i] with captions[i], so both arrays must keep the same length and
		/// order. Rows are 28 pixels apart; for example, i = 5 puts its box at y 152, above the
		/// checkbox at y 180.
		/// </summary>
		private void InitializeComponent()
		{
			this.tLocalAe = new System.Windows.Forms.TextBox();
			this.tTargetAe = new System.Windows.Forms.TextBox();
			this.tHost = new System.Windows.Forms.TextBox();
			this.tPort = new System.Windows.Forms.TextBox();
			this.tModality = new System.Windows.Forms.TextBox();
			this.tAccNumPrefix = new System.Windows.Forms.TextBox();
			this.cbAutoGenAccNum = new System.Windows.Forms.CheckBox();
			this.groupMwl = new System.Windows.Forms.GroupBox();
			this.tDateFormat = new System.Windows.Forms.TextBox();
			this.tNameSeperator = new System.Windows.Forms.TextBox();
			this.tNameFormat = new System.Windows.Forms.TextBox();
			this.tCulture = new System.Windows.Forms.TextBox();
			this.bOK = new System.Windows.Forms.Button();
			this.bCancel = new System.Windows.Forms.Button();
			TextBox[] boxes = { tLocalAe, tTargetAe, tHost, tPort, tModality, tAccNumPrefix };
			string[] captions = { "Local AE title:", "Target AE title:", "Host:", "Port:", "Modality:", "Accession No. prefix:" };
			for (int i = 0; i < boxes.Length; i++)
			{
				this.Controls.Add(new Label { Text = captions[i], Location = new Point(12, 15 + i * 28), Size = new Size(140, 20) });
				boxes[i].Location = new Point(160, 12 + i * 28);
				boxes[i].Size = new Size(200, 20);
				this.Controls.Add(boxes[i]);
			}
			this.cbAutoGenAccNum.Location = new System.Drawing.Point(160, 180);
			this.cbAutoGenAccNum.Size = new System.Drawing.Size(220, 24);
			this.cbAutoGenAccNum.Text = "Auto generate accession number";
			boxes = new TextBox[] { tDateFormat, tNameSeperator, tNameFormat, tCulture };
			captions = new string[] { "Date format:", "Name seperator:", "Name format (I,N,S):", "Culture:" };
			for (int i = 0; i < boxes.Length; i++)
			{
				this.groupMwl.Controls.Add(new Label { Text = captions[i], Location = new Point(8, 23 + i * 28), Size = new Size(140, 20) });
				boxes[i].Location = new Point(152, 20 + i * 28);
				boxes[i].Size = new Size(200, 20);
				this.groupMwl.Controls.Add(boxes[i]);
			}
			this.groupMwl.Location = new System.Drawing.Point(4, 210);
			this.groupMwl.Size = new System.Drawing.Size(370, 135);
			this.groupMwl.Text = "Work list";
			this.groupMwl.Visible = false;
			this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bOK.Location = new System.Drawing.Point(180, 355);
			this.bOK.Text = "OK";
			this.bOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.Location = new System.Drawing.Point(280, 355);
			this.bCancel.Text = "Cancel";
			this.bCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.AcceptButton = this.bOK;
			this.CancelButton = this.bCancel;
			this.ClientSize = new System.Drawing.Size(380, 390);
			this.Controls.AddRange(new Control[] { this.cbAutoGenAccNum, this.groupMwl, this.bOK, this.bCancel });
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "FormDicomSetup";
			this.Text = "Setup PACS Server";
		}
	}
}
