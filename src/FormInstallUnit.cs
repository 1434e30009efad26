/*
 * A settings dialog that loads the install-unit table through the database agent, shows the first
 * row's hospital, branch, report header and logo in edit boxes, and lists every unit in a grid and
 * a unit-id combo box. Edit handlers set flags in a seven-slot array. On OK, each flagged value is
 * copied into every row, the first row's organize and site ids are copied to all rows, and the
 * whole data set is written back. Picking another unit id enables a button that, once confirmed,
 * changes the id the caller reads from SetupUnitID.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using DrawTools;
using System.IO;

namespace Colposcopy
{
	public class FormInstallUnit : System.Windows.Forms.Form
	{
		/// <summary>
		/// Starts as the constructor's CurrentUnitId and changes only when the user confirms in
		/// bChangeUnit_Click, so callers read it after the dialog closes.
		/// </summary>
		public int SetupUnitID { get { return unitId;}	}
		/// <summary>
		/// The getter throws a NullReferenceException when nothing is selected. In the setter, a
		/// value that matches no item makes FindStringExact return -1, which clears the selection.
		/// </summary>
		public string HeadAlignment
		{
			get { return cbHeadAlign.SelectedItem.ToString(); }
			set { cbHeadAlign.SelectedIndex = cbHeadAlign.FindStringExact(value); }
		}
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.DataGrid dgInstallUnit;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox tOrganizeName;
		private System.Windows.Forms.TextBox tSiteName;
		private System.Windows.Forms.TextBox tUnitName;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.Button bCancel;
		private System.Windows.Forms.ComboBox comboUnitId;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private int unitId;
		private DataSet dsInstall;
		private System.Windows.Forms.TextBox tAddr;
		private System.Windows.Forms.TextBox tSiteAddr;
		private DbAgent.CDbAgent m_dbAgent;
		private System.Windows.Forms.Button bChangeUnit;
		/// <summary>
		/// Flags for OrganizeName, Addr, SiteName, SiteAddr, ReportLine1, ReportLine2 and Logo, at
		/// indexes 0 to 6. They are set by the edit handlers and openFile, read by bOK_Click and
		/// never cleared.
		/// </summary>
		private bool[] change = new bool[7];
		private System.Windows.Forms.TextBox tReportLine1;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox tReportLine2;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Button bLogo;
		private System.Windows.Forms.PictureBox picImage;
		private System.Windows.Forms.Label lSize;
		/// <summary>
		/// Logo limit in pixels: openFile warns above it, and textChange resizes to it before
		/// storing.
		/// </summary>
		private const int _w=300, _h=300;
		private System.Windows.Forms.ComboBox cbHeadAlign;
		private System.Windows.Forms.Label label8;


		/// <summary>
		/// Set once a row deletion is seen; from then on bOK_Click returns without saving.
		/// </summary>
		bool bRowDelete=false;

		/// <summary>
		/// The handlers are attached after InitializeComponent, so the designer's initial values
		/// set no flags. The text loaded in FormInstallUnit_Load does set them: a first row with
		/// OrganizeName "A" raises TextChanged on the empty box, so OK later writes "A" into every
		/// row.
		/// </summary>
		public FormInstallUnit(int CurrentUnitId, DbAgent.CDbAgent dbA)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			unitId = CurrentUnitId;
			dsInstall = new DataSet();
			m_dbAgent = dbA;
			this.Load += new System.EventHandler(this.FormInstallUnit_Load);
			this.tOrganizeName.TextChanged += new System.EventHandler(this.tOrganizeName_TextChanged);
			this.tAddr.TextChanged += new System.EventHandler(this.tAddr_TextChanged);
			this.tSiteName.TextChanged += new System.EventHandler(this.tSiteName_TextChanged);
			this.tSiteAddr.TextChanged += new System.EventHandler(this.tSiteAddr_TextChanged);
			this.comboUnitId.SelectedIndexChanged += new System.EventHandler(this.comboUnitId_SelectedIndexChanged);
			this.tReportLine1.TextChanged += new System.EventHandler(this.tReportLine1_TextChanged);
			this.tReportLine2.TextChanged += new System.EventHandler(this.tReportLine2_TextChanged);
			this.picImage.BackgroundImageChanged += new System.EventHandler(this.picImage_BackgroundImageChanged);
			this.cbHeadAlign.SelectedIndexChanged += new EventHandler(CbHeadAlign_SelectedIndexChanged);
		}

		/// <summary>
		/// Applies the chosen alignment to both report-line boxes. The choice is not stored in the
		/// data set here; it leaves only through HeadAlignment.
		/// </summary>
		private void CbHeadAlign_SelectedIndexChanged(object sender, EventArgs e)
		{
			switch(cbHeadAlign.SelectedItem.ToString())
			{
				case "Left":
					tReportLine1.TextAlign=HorizontalAlignment.Left;
					tReportLine2.TextAlign=HorizontalAlignment.Left;
					break;
				case "Center":
					tReportLine1.TextAlign=HorizontalAlignment.Center;
					tReportLine2.TextAlign=HorizontalAlignment.Center;
					break;
				case "Right":
					tReportLine1.TextAlign=HorizontalAlignment.Right;
					tReportLine2.TextAlign=HorizontalAlignment.Right;
					break;
			}
		}

		private void alignReportHead(int e)
		{
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.dgInstallUnit = new System.Windows.Forms.DataGrid();
			this.label5 = new System.Windows.Forms.Label();
			this.tOrganizeName = new System.Windows.Forms.TextBox();
			this.tAddr = new System.Windows.Forms.TextBox();
			this.tSiteName = new System.Windows.Forms.TextBox();
			this.tSiteAddr = new System.Windows.Forms.TextBox();
			this.tUnitName = new System.Windows.Forms.TextBox();
			this.bOK = new System.Windows.Forms.Button();
			this.bCancel = new System.Windows.Forms.Button();
			this.comboUnitId = new System.Windows.Forms.ComboBox();
			this.bChangeUnit = new System.Windows.Forms.Button();
			this.tReportLine1 = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.tReportLine2 = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.bLogo = new System.Windows.Forms.Button();
			this.picImage = new System.Windows.Forms.PictureBox();
			this.lSize = new System.Windows.Forms.Label();
			this.cbHeadAlign = new System.Windows.Forms.ComboBox();
			this.label8 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.dgInstallUnit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picImage)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(43, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(106, 28);
			this.label1.TabIndex = 0;
			this.label1.Text = "Hospital Name:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(24, 65);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(125, 27);
			this.label2.TabIndex = 1;
			this.label2.Text = "Branched Name:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(43, 37);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(106, 28);
			this.label3.TabIndex = 2;
			this.label3.Text = "Main Address:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(24, 92);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(125, 28);
			this.label4.TabIndex = 3;
			this.label4.Text = "Branched Address:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// dgInstallUnit
			// 
			this.dgInstallUnit.CaptionText = "List of Unit Name";
			this.dgInstallUnit.DataMember = "";
			this.dgInstallUnit.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgInstallUnit.Location = new System.Drawing.Point(10, 297);
			this.dgInstallUnit.Name = "dgInstallUnit";
			this.dgInstallUnit.Size = new System.Drawing.Size(768, 286);
			this.dgInstallUnit.TabIndex = 4;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 260);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(141, 22);
			this.label5.TabIndex = 5;
			this.label5.Text = "Current Machine Unit ID";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tOrganizeName
			// 
			this.tOrganizeName.Location = new System.Drawing.Point(153, 9);
			this.tOrganizeName.MaxLength = 50;
			this.tOrganizeName.Name = "tOrganizeName";
			this.tOrganizeName.Size = new System.Drawing.Size(288, 22);
			this.tOrganizeName.TabIndex = 6;
			// 
			// tAddr
			// 
			this.tAddr.Location = new System.Drawing.Point(153, 37);
			this.tAddr.MaxLength = 100;
			this.tAddr.Name = "tAddr";
			this.tAddr.Size = new System.Drawing.Size(412, 22);
			this.tAddr.TabIndex = 7;
			// 
			// tSiteName
			// 
			this.tSiteName.Location = new System.Drawing.Point(153, 65);
			this.tSiteName.MaxLength = 50;
			this.tSiteName.Name = "tSiteName";
			this.tSiteName.Size = new System.Drawing.Size(288, 22);
			this.tSiteName.TabIndex = 8;
			// 
			// tSiteAddr
			// 
			this.tSiteAddr.Location = new System.Drawing.Point(153, 92);
			this.tSiteAddr.MaxLength = 100;
			this.tSiteAddr.Name = "tSiteAddr";
			this.tSiteAddr.Size = new System.Drawing.Size(412, 22);
			this.tSiteAddr.TabIndex = 9;
			// 
			// tUnitName
			// 
			this.tUnitName.BackColor = System.Drawing.Color.DarkKhaki;
			this.tUnitName.Location = new System.Drawing.Point(250, 259);
			this.tUnitName.Name = "tUnitName";
			this.tUnitName.ReadOnly = true;
			this.tUnitName.Size = new System.Drawing.Size(518, 22);
			this.tUnitName.TabIndex = 10;
			// 
			// bOK
			// 
			this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bOK.Location = new System.Drawing.Point(39, 589);
			this.bOK.Name = "bOK";
			this.bOK.Size = new System.Drawing.Size(173, 27);
			this.bOK.TabIndex = 20;
			this.bOK.Text = "Save text edit && Exit";
			this.bOK.Click += new System.EventHandler(this.bOK_Click);
			// 
			// bCancel
			// 
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Ignore;
			this.bCancel.Location = new System.Drawing.Point(452, 589);
			this.bCancel.Name = "bCancel";
			this.bCancel.Size = new System.Drawing.Size(105, 27);
			this.bCancel.TabIndex = 22;
			this.bCancel.Text = "Exit";
			this.bCancel.Click += new System.EventHandler(this.bCancel_Click);
			// 
			// comboUnitId
			// 
			this.comboUnitId.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboUnitId.Location = new System.Drawing.Point(153, 259);
			this.comboUnitId.Name = "comboUnitId";
			this.comboUnitId.Size = new System.Drawing.Size(96, 24);
			this.comboUnitId.TabIndex = 13;
			// 
			// bChangeUnit
			// 
			this.bChangeUnit.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bChangeUnit.Location = new System.Drawing.Point(250, 589);
			this.bChangeUnit.Name = "bChangeUnit";
			this.bChangeUnit.Size = new System.Drawing.Size(163, 27);
			this.bChangeUnit.TabIndex = 21;
			this.bChangeUnit.Text = "Change Unit ID && Exit";
			this.bChangeUnit.Click += new System.EventHandler(this.bChangeUnit_Click);
			// 
			// tReportLine1
			// 
			this.tReportLine1.Location = new System.Drawing.Point(153, 204);
			this.tReportLine1.MaxLength = 500;
			this.tReportLine1.Name = "tReportLine1";
			this.tReportLine1.Size = new System.Drawing.Size(624, 22);
			this.tReportLine1.TabIndex = 11;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(7, 197);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(142, 28);
			this.label6.TabIndex = 15;
			this.label6.Text = "Report Head Line1:";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tReportLine2
			// 
			this.tReportLine2.Location = new System.Drawing.Point(153, 232);
			this.tReportLine2.MaxLength = 500;
			this.tReportLine2.Name = "tReportLine2";
			this.tReportLine2.Size = new System.Drawing.Size(624, 22);
			this.tReportLine2.TabIndex = 12;
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(1, 227);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(148, 27);
			this.label7.TabIndex = 17;
			this.label7.Text = "Report Head Line2:";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// bLogo
			// 
			this.bLogo.Location = new System.Drawing.Point(153, 125);
			this.bLogo.Name = "bLogo";
			this.bLogo.Size = new System.Drawing.Size(182, 26);
			this.bLogo.TabIndex = 10;
			this.bLogo.Text = "Load Report Logo";
			this.bLogo.Click += new System.EventHandler(this.bLogo_Click);
			// 
			// picImage
			// 
			this.picImage.Location = new System.Drawing.Point(614, 18);
			this.picImage.Name = "picImage";
			this.picImage.Size = new System.Drawing.Size(144, 116);
			this.picImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.picImage.TabIndex = 20;
			this.picImage.TabStop = false;
			// 
			// lSize
			// 
			this.lSize.Location = new System.Drawing.Point(355, 129);
			this.lSize.Name = "lSize";
			this.lSize.Size = new System.Drawing.Size(240, 19);
			this.lSize.TabIndex = 21;
			// 
			// cbHeadAlign
			// 
			this.cbHeadAlign.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbHeadAlign.FormattingEnabled = true;
			this.cbHeadAlign.Items.AddRange(new object[] {
            "Left",
            "Center",
            "Right"});
			this.cbHeadAlign.Location = new System.Drawing.Point(153, 171);
			this.cbHeadAlign.Name = "cbHeadAlign";
			this.cbHeadAlign.Size = new System.Drawing.Size(171, 24);
			this.cbHeadAlign.TabIndex = 24;
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(7, 167);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(142, 28);
			this.label8.TabIndex = 25;
			this.label8.Text = "Header Alignment:";
			this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// FormInstallUnit
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(781, 628);
			this.ControlBox = false;
			this.Controls.Add(this.label8);
			this.Controls.Add(this.cbHeadAlign);
			this.Controls.Add(this.lSize);
			this.Controls.Add(this.picImage);
			this.Controls.Add(this.bLogo);
			this.Controls.Add(this.tReportLine2);
			this.Controls.Add(this.tReportLine1);
			this.Controls.Add(this.tUnitName);
			this.Controls.Add(this.tSiteAddr);
			this.Controls.Add(this.tSiteName);
			this.Controls.Add(this.tAddr);
			this.Controls.Add(this.tOrganizeName);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.bChangeUnit);
			this.Controls.Add(this.comboUnitId);
			this.Controls.Add(this.bCancel);
			this.Controls.Add(this.bOK);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.dgInstallUnit);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Name = "FormInstallUnit";
			this.Text = "Setup Install Unit";
			((System.ComponentModel.ISupportInitialize)(this.dgInstallUnit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picImage)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion


		/// <summary>
		/// The table is fetched before anything is bound. If the fetch fails, the dialog shows the
		/// message and closes before any binding or column setup.
		/// </summary>
		private void FormInstallUnit_Load(object sender, System.EventArgs e)
		{
			try
			{
				dsInstall=m_dbAgent.Get_InstallUnit();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
				// There is nothing to set up: the dialog closes.
				this.Close();
				return;
			}
			dgInstallUnit.DataSource=dsInstall;
			dgInstallUnit.DataMember="InstallUnit";
			// With an empty table the boxes stay blank and RowDeleting is not hooked.
			if (dsInstall.Tables["InstallUnit"].Rows.Count==0)
			{
				MessageBox.Show("There is no data row for an install unit.\nYou must add at least one install unit at the below table.");
			}
			else
			{
				dsInstall.Tables["InstallUnit"].RowDeleting += new DataRowChangeEventHandler(this.FormInstallUnit_RowDeleting);
				// TrimEnd(null) strips trailing whitespace, so a padded value such as "ABC   "
				// shows as "ABC".
				tOrganizeName.Text=dsInstall.Tables["InstallUnit"].Rows[0]["OrganizeName"].ToString().TrimEnd(null);
				tAddr.Text=dsInstall.Tables["InstallUnit"].Rows[0]["Addr"].ToString().TrimEnd(null);
				tSiteName.Text=dsInstall.Tables["InstallUnit"].Rows[0]["SiteName"].ToString().TrimEnd(null);
				tSiteAddr.Text=dsInstall.Tables["InstallUnit"].Rows[0]["SiteAddr"].ToString().TrimEnd(null);
				tReportLine1.Text=dsInstall.Tables["InstallUnit"].Rows[0]["ReportLine1"].ToString().TrimEnd(null);
				tReportLine2.Text=dsInstall.Tables["InstallUnit"].Rows[0]["ReportLine2"].ToString().TrimEnd(null);
				try
				{
					// A DBNull or non-byte[] Logo makes the cast throw; the catch leaves the
					// picture empty. Setting Image does not raise BackgroundImageChanged, so
					// loading does not flag the logo.
					picImage.Image = new Bitmap(new MemoryStream((byte[])dsInstall.Tables["InstallUnit"].Rows[0]["Logo"]));
				}
				catch
				{
				}
			}
			comboUnitId.DataSource=dsInstall.Tables["InstallUnit"];
			comboUnitId.DisplayMember="InstallUnit_id";
			// With a DropDownList, setting Text selects the item whose displayed id matches the
			// current unit.
			comboUnitId.Text=unitId.ToString();
			// Set some column grid's properties in dgInstallUnit
			DataGridTableStyle ts1 = new DataGridTableStyle();
			// The mapping name binds the style to the InstallUnit table, whose columns then get
			// the styles indexed below.
			ts1.MappingName = "InstallUnit";
			dgInstallUnit.TableStyles.Add(ts1);
			// Width 0 hides the columns that are edited through the boxes above or that hold ids.
			// This leaves UnitName, Location and the read-only id column visible.
			dgInstallUnit.TableStyles["InstallUnit"].GridColumnStyles["OrganizeName"].Width=0;
			dgInstallUnit.TableStyles["InstallUnit"].GridColumnStyles["SiteName"].Width=0;
			dgInstallUnit.TableStyles["InstallUnit"].GridColumnStyles["Addr"].Width=0;
			dgInstallUnit.TableStyles["InstallUnit"].GridColumnStyles["SiteAddr"].Width=0;
			dgInstallUnit.TableStyles["InstallUnit"].GridColumnStyles["InstallOrganize_id"].Width=0;
			dgInstallUnit.TableStyles["InstallUnit"].GridColumnStyles["InstallSite_id"].Width=0;
			dgInstallUnit.TableStyles["InstallUnit"].GridColumnStyles["ReportLine1"].Width=0;
			dgInstallUnit.TableStyles["InstallUnit"].GridColumnStyles["ReportLine2"].Width=0;
			dgInstallUnit.TableStyles["InstallUnit"].GridColumnStyles["Logo"].Width=0;
			dgInstallUnit.TableStyles["InstallUnit"].GridColumnStyles["UnitName"].Width=218;
			dgInstallUnit.TableStyles["InstallUnit"].GridColumnStyles["Location"].Width=218;
			dgInstallUnit.TableStyles["InstallUnit"].GridColumnStyles["InstallUnit_id"].ReadOnly=true;
			dgInstallUnit.TableStyles["InstallUnit"].GridColumnStyles["InstallUnit_id"].Width=40;
			dgInstallUnit.TableStyles["InstallUnit"].GridColumnStyles["InstallUnit_id"].HeaderText="UnitID";
			try
			{
				// Called directly so that the button state and unit name match the initial id; any
				// failure is ignored.
				comboUnitId_SelectedIndexChanged(this, e);
			}
			catch {} 
		}

		/// <summary>
		/// bOK's DialogResult is OK, so the form closes after this handler unless the save failure
		/// below resets it.
		/// </summary>
		private void bOK_Click(object sender, System.EventArgs e)
		{
			if (bRowDelete) return;
			try
			{
				for (int i = 0; i < change.Length; ++i)
				{
					if (change[i]) textChange(i);
				}
				// The first row's ids are copied to every row. On an empty table Rows[0] throws;
				// the message is shown and the update is still attempted.
				int org = Convert.ToInt32(dsInstall.Tables["InstallUnit"].Rows[0]["InstallOrganize_id"]);
				int site = Convert.ToInt32(dsInstall.Tables["InstallUnit"].Rows[0]["InstallSite_id"]);
				foreach (DataRow dr in dsInstall.Tables["InstallUnit"].Rows)
				{
					dr["InstallOrganize_id"]=org;
					dr["InstallSite_id"]=site;
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			try
			{
				m_dbAgent.Update_InstallUnit(dsInstall);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
				// Not saved: the dialog stays open with the edits instead of closing as OK.
				this.DialogResult = DialogResult.None;
			}
		}

		/// <summary>
		/// Each case writes one box's value into every row, so all units share the same header
		/// data.
		/// </summary>
		private void textChange(int i)
		{
			switch (i)
			{
				case 0:
					foreach (DataRow dr in dsInstall.Tables["InstallUnit"].Rows)
					{
						dr["OrganizeName"]=tOrganizeName.Text;
					}
					break;
				case 1:
					foreach (DataRow dr in dsInstall.Tables["InstallUnit"].Rows)
					{
						dr["Addr"]=tAddr.Text;
					}
					break;
				case 2:
					foreach (DataRow dr in dsInstall.Tables["InstallUnit"].Rows)
					{
						dr["SiteName"]=tSiteName.Text;
					}
					break;
				case 3:
					foreach (DataRow dr in dsInstall.Tables["InstallUnit"].Rows)
					{
						dr["SiteAddr"]=tSiteAddr.Text;
					}
					break;
				case 4:
					foreach (DataRow dr in dsInstall.Tables["InstallUnit"].Rows)
					{
						dr["ReportLine1"]=tReportLine1.Text;
					}
					break;
				case 5:
					foreach (DataRow dr in dsInstall.Tables["InstallUnit"].Rows)
					{
						dr["ReportLine2"]=tReportLine2.Text;
					}
					break;
				case 6:
					// Without an image, Logo stays unchanged in every row, and bOK_Click still
					// saves the other changes.
					if (picImage.Image == null)
					{
						MessageBox.Show("There is no image to save!");
						return;
					}
					foreach (DataRow dr in dsInstall.Tables["InstallUnit"].Rows)
					{
						// Each row gets its own resized copy, stored as BMP bytes.
						ImageResize img = new ImageResize();
						dr["Logo"]=imageTobyte(img.FixedSize(picImage.Image, _w, _h));
					}
					break;
			}
		}



		private void tOrganizeName_TextChanged(object sender, System.EventArgs e)
		{
			change[0] = true;
		}

		private void tAddr_TextChanged(object sender, System.EventArgs e)
		{
			change[1] = true;
		}

		private void tSiteName_TextChanged(object sender, System.EventArgs e)
		{
			change[2] = true;
		}

		private void tSiteAddr_TextChanged(object sender, System.EventArgs e)
		{
			change[3] = true;
		}

		/// <summary>
		/// The button is enabled only when the selected id differs from the current one. Text that
		/// does not parse as an integer throws, and the catch leaves the button and name as they
		/// were.
		/// </summary>
		private void comboUnitId_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				if (unitId == Convert.ToInt32(comboUnitId.Text)) bChangeUnit.Enabled = false;
				else bChangeUnit.Enabled = true;
				tUnitName.Text = m_dbAgent.Get_InstallUnitName(Convert.ToInt32(comboUnitId.Text));
			}
			catch {}
		}

		/// <summary>
		/// This button's DialogResult is OK, so the dialog closes after the click whether or not
		/// the change is confirmed. The save in bOK_Click does not run on this path.
		/// </summary>
		private void bChangeUnit_Click(object sender, System.EventArgs e)
		{	if (unitId == Convert.ToInt32(comboUnitId.Text))
				MessageBox.Show("No UnitID was changed!");
			// Cancelling puts the combo back on the current unit id.
			if (MessageBox.Show("Are you sure to change from current UnitID:" + unitId.ToString() + "\n to new UnitID:" + comboUnitId.Text + "\nWarning! the existing colposcopy record is still attached to current UnitID:" + unitId.ToString()
				+ "\n\nWARNING! This change will be effected on the next time that you login to the system.",
				"WARNING!", MessageBoxButtons.OKCancel)== DialogResult.OK)
			{unitId = Convert.ToInt32(comboUnitId.Text);}
			else comboUnitId.Text=unitId.ToString();
		}

		/// <summary>
		/// bCancel's DialogResult is Ignore, so the form closes with nothing written.
		/// </summary>
		private void bCancel_Click(object sender, System.EventArgs e)
		{
		}

		private void tReportLine1_TextChanged(object sender, System.EventArgs e)
		{
			change[4] = true;
		}

		private void tReportLine2_TextChanged(object sender, System.EventArgs e)
		{
			change[5] = true;
		}

		private void picImage_BackgroundImageChanged(object sender, System.EventArgs e)
		{
			change[6] = true;
		}

		/// <summary>
		/// ทำการเปิดรูปจาก File
		/// </summary>
		private void openFile()
		{
			OpenFileDialog Op = new OpenFileDialog();
			// The first filter combines every listed extension; FilterIndex 1 selects it.
			Op.Filter = "All Image Formats (*.bmp;*.jpg;*.jpeg;*.gif;*.tif)|*.bmp;*.jpg;*.jpeg;*.gif;*.tif|" +
				"Bitmaps (*.bmp)|*.bmp|" +
				"GIFs (*.gif)|*.gif|" +
				"JPEGs (*.jpg)|*.jpg;*.jpeg|" +
				"TIFs (*.tif)|*.tif";
			Op.FilterIndex = 1;
			if ( Op.ShowDialog() == DialogResult.OK )
			{
				// A copy of the file's picture, so the file is not held open; the previous one is freed.
				Image previous = picImage.Image;
				using (Image file = Image.FromFile(Op.FileName)) picImage.Image = new Bitmap(file);
				if (previous != null) previous.Dispose();
				// For a bitmap, PhysicalDimension is its size in pixels, for example
				// "Size(WxH):640x480".
				lSize.Text="Size(WxH):"+picImage.Image.PhysicalDimension.Width.ToString()+"x"+picImage.Image.PhysicalDimension.Height.ToString();
				this.Refresh();
				// This is only a warning; the resize to 300x300 happens when textChange stores the
				// logo.
				if (picImage.Image.PhysicalDimension.Width>_w || picImage.Image.PhysicalDimension.Height>_h)
					MessageBox.Show("WARNING! Image size should not exceed (WxH) "+_w.ToString()+"x"+_h.ToString()+", so as to save the storage\nProgram will automatic resize to the limit");
				// Set directly because assigning Image does not raise BackgroundImageChanged.
				change[6]=true;
			}
			Op.Dispose();
		}

		/// <summary>
		/// Returns null for a null image. Otherwise the image is redrawn into a new Bitmap and
		/// encoded as uncompressed BMP for the Logo column.
		/// </summary>
		private byte[] imageTobyte(Image image)
		{   
			if (image == null) return null;
			using(Bitmap bp = new Bitmap(image))
			{
				MemoryStream ms=new MemoryStream();
				bp.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
				return ms.ToArray();
			}
		}

		private void bLogo_Click(object sender, System.EventArgs e)
		{
			openFile();
		}

		/// <summary>
		/// The handler does not cancel the deletion; it stops the save by setting the flag and
		/// disabling OK, while Exit still closes without writing.
		/// </summary>
		private void FormInstallUnit_RowDeleting(object sender, DataRowChangeEventArgs e)
		{
			MessageBox.Show("You are not allowed to delete any row.\n\nYou can only change the text.");
			bRowDelete=true;
			bOK.Enabled=false;
		}
	}
}
