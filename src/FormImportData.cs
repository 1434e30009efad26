/*
 * Imports rows from a source table into a destination table of a DataSet, then saves them through
 * a CDbAgent. The user builds a list of source-to-destination column pairs, by hand or by matching
 * equal names, and picks a culture for reading dates. Before that, the user may check the source
 * against existing rows on one to three field pairs. Transform turns every source row into a new
 * destination row and keeps the rows it stages in a list, which a later clear deletes or the OK
 * button saves one by one. The transfer-count box doubles as state between these steps, and
 * bSelected tells the row-added handler to highlight rows while a transform or duplicate check
 * runs.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DbAgent;  // user defined.

namespace Colposcopy
{
	/// <summary>
	/// Data Importer  program
	/// </summary>
	public class FormImportData : System.Windows.Forms.Form
	{
		/// <summary>
		/// Pairs a source column name with a destination column name; the same pair type serves
		/// both the transform map and the duplicate-check list.
		/// </summary>
		public struct mapField
		{
			public string sourceField;
			public string destField;
			public mapField(string source, string dest)
			{
				sourceField = source;
				destField = dest;
			}
		};

		private System.ComponentModel.Container components;
		private System.Windows.Forms.Button bMap;
		private System.Windows.Forms.ComboBox cbSource;
		private System.Windows.Forms.ComboBox cbDest;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox tMapResult;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.Button bCancel;
		private System.Windows.Forms.Button bTransform;
		private System.Data.DataTable sTable;
		private System.Data.DataTable dTable;
		private System.Windows.Forms.Button bClearMap;
		private System.Windows.Forms.Button bClearTransform;
		private System.Windows.Forms.Button bAutoMap;
		private System.Windows.Forms.DataGridView dgShow;
		private System.Windows.Forms.ComboBox cbCulture;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label lCulture;
		/// <summary>
		/// Column pairs applied in order to every source row by Transform; entries are not checked
		/// for repeats.
		/// </summary>
		private ArrayList fieldTrans = new ArrayList();
		private string tableN;	// destination table name.
		/// <summary>
		/// Destination column names whose values are parsed as dates with the chosen culture rather
		/// than copied.
		/// </summary>
		private string[] dateF;	// date field name string.
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox tCSVcount;
		private System.Windows.Forms.TextBox tRecCount;
		private System.Windows.Forms.TextBox tTransCount;
		private System.Windows.Forms.TextBox tTotalCount;
		private System.Windows.Forms.Label label8;
        private System.Windows.Forms.DataGridView dgSn;
		private System.Windows.Forms.Button bDup;
		private System.Windows.Forms.TextBox tDupCheckList;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Button bAddDup;
		private System.Windows.Forms.Button bClearDup;
		/// <summary>
		/// While true, each row the destination grid gains is selected and scrolled into view.
		/// </summary>
		private bool bSelected = false;
		/// <summary>
		/// Up to three column pairs that must all match for a source row to count as a duplicate.
		/// </summary>
		private ArrayList fieldDups = new ArrayList();
		private System.Windows.Forms.Label lStatus;
		private CDbAgent m_dbAgent;
		/// <summary>
		/// Destination rows added by Transform and not yet saved; bOK saves them and
		/// bClearTransform deletes them.
		/// </summary>
		private ArrayList newRow = new ArrayList();

		public FormImportData(DataTable sourceTable,
			ref DataSet destDs,
			string destTableName,
			string[] dateFields,
			CDbAgent dbA	// Database Agent
			)
		{
			InitializeComponent();
			// The font scaling leaves these buttons shorter than their Thai text, and Mono then draws
			// no caption: let them grow to it.
			foreach (Button b in new[] { bTransform, bClearTransform, bDup }) b.AutoSize = true;
			// Both grids are bound to the tables themselves, so rows added to the destination
			// table show at once in dgSn and raise its RowsAdded event.
			this.dgShow.DataSource = sourceTable;
			this.dgSn.DataSource = destDs.Tables[destTableName];
			tableN = destTableName;
			sTable = sourceTable;
			dTable = destDs.Tables[destTableName];
			dateF = dateFields;
			m_dbAgent = dbA;

			// These handlers are wired here, after InitializeComponent; because
			// SelectedIndexChanged is attached before Load runs, the culture label is filled when
			// Load selects the first culture.
			this.Load += new System.EventHandler(this.FormImportData_Load);
			this.cbCulture.SelectedIndexChanged += new System.EventHandler(this.cbCulture_SelectedIndexChanged);
			this.dgSn.RowsAdded += new DataGridViewRowsAddedEventHandler(this.dgSn_RowsAdded);
			this.dgSn.RowsRemoved += new DataGridViewRowsRemovedEventHandler(this.dgSn_RowsRemoved);
		}

		private void dgSn_RowsRemoved(object sender, System.Windows.Forms.DataGridViewRowsRemovedEventArgs e)
		{
		}


		/// <summary>
		/// Fires for rows added to the destination grid, which Transform causes through the grid's
		/// binding to the destination table; while bSelected is false it does nothing.
		/// </summary>
		private void dgSn_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
		{
			if(this.bSelected)
			{
				this.dgSn.Rows[e.RowIndex].Selected = true;
				this.dgSn.FirstDisplayedScrollingRowIndex = e.RowIndex;
				this.dgSn.Refresh();
			}
		}

		private void cbCulture_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Shows the chosen culture's short date pattern so the user can compare it with the
			// source date text before transforming.
			System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo(this.cbCulture.SelectedItem.ToString());
			lCulture.Text = culture.DateTimeFormat.ShortDatePattern;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			this.bTransform = new System.Windows.Forms.Button();
			this.bMap = new System.Windows.Forms.Button();
			this.cbSource = new System.Windows.Forms.ComboBox();
			this.cbDest = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.tMapResult = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.bOK = new System.Windows.Forms.Button();
			this.bCancel = new System.Windows.Forms.Button();
			this.bClearMap = new System.Windows.Forms.Button();
			this.bClearTransform = new System.Windows.Forms.Button();
			this.bAutoMap = new System.Windows.Forms.Button();
			this.dgShow = new System.Windows.Forms.DataGridView();
			this.cbCulture = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.lCulture = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.tCSVcount = new System.Windows.Forms.TextBox();
			this.tRecCount = new System.Windows.Forms.TextBox();
			this.tTransCount = new System.Windows.Forms.TextBox();
			this.tTotalCount = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.dgSn = new System.Windows.Forms.DataGridView();
			this.bDup = new System.Windows.Forms.Button();
			this.tDupCheckList = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.bAddDup = new System.Windows.Forms.Button();
			this.bClearDup = new System.Windows.Forms.Button();
			this.lStatus = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.dgShow)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dgSn)).BeginInit();
			this.SuspendLayout();
			// 
			// bTransform
			// 
			this.bTransform.Location = new System.Drawing.Point(480, 369);
			this.bTransform.Name = "bTransform";
			this.bTransform.Size = new System.Drawing.Size(189, 33);
			this.bTransform.TabIndex = 2;
			this.bTransform.Text = "Transform โอนข้อมูล";
			this.bTransform.Click += new System.EventHandler(this.bTransform_Click);
			// 
			// bMap
			// 
			this.bMap.Location = new System.Drawing.Point(1171, 266);
			this.bMap.Name = "bMap";
			this.bMap.Size = new System.Drawing.Size(172, 34);
			this.bMap.TabIndex = 3;
			this.bMap.Text = "Add Map Fields list";
			this.bMap.Click += new System.EventHandler(this.bMap_Click);
			// 
			// cbSource
			// 
			this.cbSource.Location = new System.Drawing.Point(1171, 165);
			this.cbSource.Name = "cbSource";
			this.cbSource.Size = new System.Drawing.Size(358, 28);
			this.cbSource.TabIndex = 4;
			// 
			// cbDest
			// 
			this.cbDest.Location = new System.Drawing.Point(1171, 227);
			this.cbDest.Name = "cbDest";
			this.cbDest.Size = new System.Drawing.Size(358, 28);
			this.cbDest.TabIndex = 5;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(1171, 142);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(116, 33);
			this.label1.TabIndex = 6;
			this.label1.Text = "Source Field";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(1171, 203);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(192, 34);
			this.label2.TabIndex = 7;
			this.label2.Text = "Destination Field";
			// 
			// tMapResult
			// 
			this.tMapResult.AcceptsReturn = true;
			this.tMapResult.Location = new System.Drawing.Point(1165, 350);
			this.tMapResult.Multiline = true;
			this.tMapResult.Name = "tMapResult";
			this.tMapResult.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.tMapResult.Size = new System.Drawing.Size(384, 172);
			this.tMapResult.TabIndex = 8;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(1165, 312);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(192, 33);
			this.label3.TabIndex = 9;
			this.label3.Text = "Map fields list";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// bOK
			// 
			this.bOK.Location = new System.Drawing.Point(1165, 773);
			this.bOK.Name = "bOK";
			this.bOK.Size = new System.Drawing.Size(242, 34);
			this.bOK.TabIndex = 10;
			this.bOK.Text = "UpdateDataBaseAndExit";
			this.bOK.Click += new System.EventHandler(this.bOK_Click);
			// 
			// bCancel
			// 
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.Location = new System.Drawing.Point(1416, 773);
			this.bCancel.Name = "bCancel";
			this.bCancel.Size = new System.Drawing.Size(120, 34);
			this.bCancel.TabIndex = 11;
			this.bCancel.Text = "Cancel";
			// 
			// bClearMap
			// 
			this.bClearMap.Location = new System.Drawing.Point(1352, 266);
			this.bClearMap.Name = "bClearMap";
			this.bClearMap.Size = new System.Drawing.Size(177, 34);
			this.bClearMap.TabIndex = 12;
			this.bClearMap.Text = "Clear Map Fields list";
			this.bClearMap.Click += new System.EventHandler(this.bClearMap_Click);
			// 
			// bClearTransform
			// 
			this.bClearTransform.Location = new System.Drawing.Point(832, 369);
			this.bClearTransform.Name = "bClearTransform";
			this.bClearTransform.Size = new System.Drawing.Size(267, 33);
			this.bClearTransform.TabIndex = 13;
			this.bClearTransform.Text = "ลบรายการที่ Transform ไปแล้ว";
			this.bClearTransform.Click += new System.EventHandler(this.bClearTransform_Click);
			// 
			// bAutoMap
			// 
			this.bAutoMap.Location = new System.Drawing.Point(1352, 308);
			this.bAutoMap.Name = "bAutoMap";
			this.bAutoMap.Size = new System.Drawing.Size(177, 34);
			this.bAutoMap.TabIndex = 14;
			this.bAutoMap.Text = "AutoMap fields list";
			this.bAutoMap.Click += new System.EventHandler(this.bAutoMap_Click);
			// 
			// dgShow
			// 
            dataGridViewCellStyle1.NullValue = null;
            this.dgShow.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
			this.dgShow.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgShow.Location = new System.Drawing.Point(0, 0);
			this.dgShow.Name = "dgShow";
			this.dgShow.Size = new System.Drawing.Size(1155, 365);
			this.dgShow.TabIndex = 15;
			// 
			// cbCulture
			// 
			this.cbCulture.FormattingEnabled = true;
			this.cbCulture.Location = new System.Drawing.Point(1301, 39);
			this.cbCulture.Name = "cbCulture";
			this.cbCulture.Size = new System.Drawing.Size(228, 28);
			this.cbCulture.TabIndex = 16;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(1171, 37);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(116, 52);
			this.label4.TabIndex = 17;
			this.label4.Text = "Culture เลือกประเถทวันที่";
			// 
			// lCulture
			// 
			this.lCulture.Location = new System.Drawing.Point(1167, 89);
			this.lCulture.Name = "lCulture";
			this.lCulture.Size = new System.Drawing.Size(362, 31);
			this.lCulture.TabIndex = 18;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(19, 752);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(160, 35);
			this.label5.TabIndex = 19;
			this.label5.Text = "Total CSV records";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label6
			// 
			this.label6.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.label6.Location = new System.Drawing.Point(424, 752);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(167, 35);
			this.label6.TabIndex = 20;
			this.label6.Text = "Existing records";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(295, 787);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(296, 33);
			this.label7.TabIndex = 21;
			this.label7.Text = "Total success transform Records";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tCSVcount
			// 
			this.tCSVcount.Location = new System.Drawing.Point(189, 756);
			this.tCSVcount.Name = "tCSVcount";
			this.tCSVcount.ReadOnly = true;
			this.tCSVcount.Size = new System.Drawing.Size(99, 26);
			this.tCSVcount.TabIndex = 22;
			// 
			// tRecCount
			// 
			this.tRecCount.Location = new System.Drawing.Point(600, 756);
			this.tRecCount.Name = "tRecCount";
			this.tRecCount.ReadOnly = true;
			this.tRecCount.Size = new System.Drawing.Size(99, 26);
			this.tRecCount.TabIndex = 23;
			// 
			// tTransCount
			// 
			this.tTransCount.Location = new System.Drawing.Point(600, 789);
			this.tTransCount.Name = "tTransCount";
			this.tTransCount.ReadOnly = true;
			this.tTransCount.Size = new System.Drawing.Size(99, 26);
			this.tTransCount.TabIndex = 24;
			// 
			// tTotalCount
			// 
			this.tTotalCount.Location = new System.Drawing.Point(853, 757);
			this.tTotalCount.Name = "tTotalCount";
			this.tTotalCount.ReadOnly = true;
			this.tTotalCount.Size = new System.Drawing.Size(99, 26);
			this.tTotalCount.TabIndex = 26;
			// 
			// label8
			// 
			this.label8.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.label8.Location = new System.Drawing.Point(709, 754);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(134, 34);
			this.label8.TabIndex = 25;
			this.label8.Text = "Total records";
			this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// dgSn
			// 
			this.dgSn.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgSn.Location = new System.Drawing.Point(0, 407);
			this.dgSn.Name = "dgSn";
			this.dgSn.Size = new System.Drawing.Size(1155, 340);
			this.dgSn.TabIndex = 27;
			// 
			// bDup
			// 
			this.bDup.Location = new System.Drawing.Point(19, 369);
			this.bDup.Name = "bDup";
			this.bDup.Size = new System.Drawing.Size(189, 33);
			this.bDup.TabIndex = 28;
			this.bDup.Text = "ตรวจสอบข้อมูลซ้ำ";
			this.bDup.Click += new System.EventHandler(this.bDup_Click);
			// 
			// tDupCheckList
			// 
			this.tDupCheckList.AcceptsReturn = true;
			this.tDupCheckList.Location = new System.Drawing.Point(1165, 607);
			this.tDupCheckList.Multiline = true;
			this.tDupCheckList.Name = "tDupCheckList";
			this.tDupCheckList.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.tDupCheckList.Size = new System.Drawing.Size(384, 140);
			this.tDupCheckList.TabIndex = 29;
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(1167, 569);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(312, 33);
			this.label9.TabIndex = 30;
			this.label9.Text = "Data duplicated for field check list";
			this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// bAddDup
			// 
			this.bAddDup.Location = new System.Drawing.Point(1160, 531);
			this.bAddDup.Name = "bAddDup";
			this.bAddDup.Size = new System.Drawing.Size(241, 33);
			this.bAddDup.TabIndex = 31;
			this.bAddDup.Text = "AddSourceDupFieldsList";
			this.bAddDup.Click += new System.EventHandler(this.bAddDup_Click);
			// 
			// bClearDup
			// 
			this.bClearDup.Location = new System.Drawing.Point(1411, 531);
			this.bClearDup.Name = "bClearDup";
			this.bClearDup.Size = new System.Drawing.Size(138, 33);
			this.bClearDup.TabIndex = 32;
			this.bClearDup.Text = "ClearDupFields";
			this.bClearDup.Click += new System.EventHandler(this.bClearDup_Click);
			// 
			// lStatus
			// 
			this.lStatus.ForeColor = System.Drawing.Color.Red;
			this.lStatus.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lStatus.Location = new System.Drawing.Point(741, 790);
			this.lStatus.Name = "lStatus";
			this.lStatus.Size = new System.Drawing.Size(414, 35);
			this.lStatus.TabIndex = 33;
			this.lStatus.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// FormImportData
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 19);
			this.ClientSize = new System.Drawing.Size(1558, 845);
			this.Controls.Add(this.lStatus);
			this.Controls.Add(this.bClearDup);
			this.Controls.Add(this.bAddDup);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.tDupCheckList);
			this.Controls.Add(this.bDup);
			this.Controls.Add(this.dgSn);
			this.Controls.Add(this.tTotalCount);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.tTransCount);
			this.Controls.Add(this.tRecCount);
			this.Controls.Add(this.tCSVcount);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.lCulture);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.cbCulture);
			this.Controls.Add(this.dgShow);
			this.Controls.Add(this.bAutoMap);
			this.Controls.Add(this.bClearTransform);
			this.Controls.Add(this.bClearMap);
			this.Controls.Add(this.bCancel);
			this.Controls.Add(this.bOK);
			this.Controls.Add(this.tMapResult);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.cbDest);
			this.Controls.Add(this.cbSource);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.bMap);
			this.Controls.Add(this.bTransform);
			this.Name = "FormImportData";
			this.Text = "FormImportData";
			((System.ComponentModel.ISupportInitialize)(this.dgShow)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dgSn)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Transform Data
		/// </summary>
		private void bTransform_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;

			// Dates are read with the culture picked in cbCulture; Load selects the first entry,
			// so SelectedItem is set by now.
			System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo(this.cbCulture.SelectedItem.ToString());
			bSelected = true;

			try
			{
				int dateError = 0;
				string dateErrText="";
				// Each source row yields exactly one new destination row, whatever the map holds;
				// with an empty map the rows are added with no mapped values.
				foreach (DataRow sourceRow in sTable.Rows)
				{
					DataRow nRow = dTable.NewRow();
					
					foreach(mapField f in fieldTrans)
					{
						// convert string to Date Format
						bool isDate = false;
						// A destination column is treated as a date when its name equals any entry
						// in dateF.
						foreach(string d in dateF)
						{
							if(f.destField == d)
								isDate = true;
						}

						if(isDate)
						{

							// An empty or unreadable source value throws here, which ends the
							// whole run: rows already added stay staged and the row being built is
							// dropped.
							nRow[f.destField] = Convert.ToDateTime(sourceRow[f.sourceField].ToString(),culture);

							DateTime date = (DateTime)nRow[f.destField];
							// Years below 1891 are counted rather than rejected, so the row is
							// still added; with three such cells dateError is 3 and dateErrText
							// keeps only the last year seen.
							if(date.Year < 1891)
							{
								dateError ++;
								dateErrText = date.Year.ToString();

							}
						}
						else
						{
							nRow[f.destField] = sourceRow[f.sourceField];
						}
					}	// f

					// Adding to dTable shows the row in dgSn through RowsAdded; keeping it in
					// newRow lets it be deleted or saved later.
					dTable.Rows.Add(nRow);
					newRow.Add(nRow);
				}	// r

				if (dateError > 0)
				{
					MessageBox.Show("มีข้อมูลวันที่ จำนวนทั้งสิ้น="+dateError.ToString()+"คอลัมน์ ที่มีค่า ปี = " + dateErrText + " ซึ่งผิดปกติ\r\n ท่านกำหนด Culture ผิดครับ\r\nกรุณาเลือก Culture ใหม่ครับ ปีจะต้องเป็น พ.ศ. เท่านั้น");
				}
			}
			catch (Exception xe)
			{
				MessageBox.Show(xe.Message);
			}

			// tTransCount doubles as state: bDup and bOK test whether it is "0". It counts every row
			// staged so far, which bOK saves, not only this run's.
			this.tTransCount.Text = newRow.Count.ToString();
			// The total counts existing plus staged rows: 100 existing rows and 20 transformed
			// give 120.
			this.tTotalCount.Text = dTable.Rows.Count.ToString();
			bSelected = false;
			this.Cursor = Cursors.Default;
		}	// b

		/// <summary>
		/// Map Field
		/// </summary>
		private void bMap_Click(object sender, System.EventArgs e)
		{
			// Nothing is mapped until a source and a destination field are both chosen.
			if (this.cbSource.SelectedItem == null || this.cbDest.SelectedItem == null) return;
			// Pairs are appended as chosen; picking the same pair twice lists it twice and assigns
			// that column twice per row.
			mapField x = new mapField(this.cbSource.SelectedItem.ToString(), this.cbDest.SelectedItem.ToString());
			fieldTrans.Add(x);
			this.tMapResult.Text += x.sourceField + "->" + x.destField + "\r\n";
		}

		private void FormImportData_Load(object sender, System.EventArgs e)
		{
			// Offers every source and destination column name for mapping and duplicate checks.
			foreach(System.Data.DataColumn s in sTable.Columns)
			{
				cbSource.Items.Add(s.ColumnName);
			}
			foreach(System.Data.DataColumn d in dTable.Columns)
			{
				cbDest.Items.Add(d.ColumnName);
			}
			this.cbCulture.Items.Add("en-GB");
			this.cbCulture.Items.Add("en-US");
			this.cbCulture.Items.Add("th-TH");
			// Setting the index fires cbCulture_SelectedIndexChanged, which fills lCulture.
			cbCulture.SelectedIndex = 0;

			this.tCSVcount.Text = this.sTable.Rows.Count.ToString();
			this.tRecCount.Text = this.dTable.Rows.Count.ToString();
			// A "0" here is what bDup requires and what bOK refuses.
			this.tTransCount.Text = "0";
			this.tTotalCount.Text = this.dTable.Rows.Count.ToString();
		}

		private void bClearTransform_Click(object sender, System.EventArgs e)
		{
			// Asks first; answering No leaves the staged rows in place.
			if (MessageBox.Show("มีรายการจำนวน " + newRow.Count.ToString() + " ที่ต้องการลบออกไฟ", "WARNING", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
				return;

			foreach(DataRow r in this.newRow)
			{
				// Deleting a row that was added but not yet accepted removes it from dTable
				// entirely, so the total falls back: 120 after a transform of 20 returns to 100.
				r.Delete();
			}

			this.newRow.Clear();
			this.tTransCount.Text="0";
			this.tTotalCount.Text = this.dTable.Rows.Count.ToString();
		}

		private void bClearMap_Click(object sender, System.EventArgs e)
		{
			this.tMapResult.Text="";
			this.fieldTrans.Clear();
		}

		private void bAutoMap_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Pairs every source column with a destination column of exactly the same name,
				// case included; the pairs are appended to any existing map, so pressing twice
				// lists each pair twice.
				foreach(System.Data.DataColumn s in sTable.Columns)
				{
					foreach(System.Data.DataColumn d in this.dTable.Columns)
					{
						if (d.ColumnName == s.ColumnName)
						{
							mapField x = new mapField(s.ColumnName, d.ColumnName);
							fieldTrans.Add(x);
							this.tMapResult.Text += x.sourceField + "->" + x.destField + "\r\n";
						}
					}	// dest
				}	// source
			}
			catch(Exception ee)
			{
				MessageBox.Show(ee.Message);
			}
		}

		/// <summary>
		/// Duplicated Data
		/// </summary>
		private void bDup_Click(object sender, System.EventArgs e)
		{
			// The check compares source rows with destination rows, so it runs only before any
			// rows are staged; after bClearTransform resets the count it runs again.
			if (this.tTransCount.Text != "0")
			{
				MessageBox.Show("ท่านได้ทำการโอนข้อมูลแล้ว (Transform) ดังนั้นไม่มีประโยชน์ที่จะตรวจข้อมูลซ้ำ\r\nการตรวจข้อมูลซ้ำ ควรจะทำก่อนการโอนข้อมูล เพื่อตรวจสอบว่าข้อมูลที่จะโอน ซ้ำกับข้อมูลเดิมหรือไม่");
				return;
			}
			
			if (this.fieldDups.Count == 0)
			{
				MessageBox.Show("ท่านยังไม่กำหนดรายการฟิลด์ที่ต้องการตรวจสอบ");
				return;
			}

			this.Cursor = Cursors.WaitCursor;

			this.bSelected = true;
			// Selections are cleared first because the result count below is the number of
			// selected source rows.
			this.dgShow.ClearSelection();
			this.dgSn.ClearSelection();

			try
			{
				int nSel = 0;
				// Compares every source row with every destination row, so the work grows with the
				// product of both row counts; nSel and n follow table order to index the bound
				// grids.
				foreach (DataRow rs in this.sTable.Rows)
				{
					int n = 0;

					foreach (DataRow rd in dTable.Rows)
					{
						// All chosen pairs must be equal after trimming, and the source values
						// must be non-empty, so blank source cells never match; with one pair, a
						// source value " 123 " matches a destination value "123".
						switch (this.fieldDups.Count)
						{
							case (1):
								if (rs[((mapField)fieldDups[0]).sourceField].ToString().Trim() == rd[((mapField)fieldDups[0]).destField].ToString().Trim() && rs[((mapField)fieldDups[0]).sourceField].ToString().Trim() != "")
								{
									this.dgShow.Rows[nSel].Selected=true;
									this.dgShow.FirstDisplayedScrollingRowIndex = nSel;
									this.dgShow.Refresh();
									
									this.dgSn.Rows[n].Selected=true;
									this.dgSn.FirstDisplayedScrollingRowIndex = n;
									this.dgSn.Refresh();
								}

								break;
							case (2):
								if (rs[((mapField)fieldDups[0]).sourceField].ToString().Trim() == rd[((mapField)fieldDups[0]).destField].ToString().Trim() && 
									rs[((mapField)fieldDups[1]).sourceField].ToString().Trim() == rd[((mapField)fieldDups[1]).destField].ToString().Trim() &&
									rs[((mapField)fieldDups[0]).sourceField].ToString().Trim() != "" &&
									rs[((mapField)fieldDups[1]).sourceField].ToString().Trim() != ""
									)
								{
									this.dgShow.Rows[nSel].Selected=true;
									this.dgShow.FirstDisplayedScrollingRowIndex = nSel;
									this.dgShow.Refresh();
									
									this.dgSn.Rows[n].Selected=true;
									this.dgSn.FirstDisplayedScrollingRowIndex = n;
									this.dgSn.Refresh();								}

								break;
							case (3):
								if (rs[((mapField)fieldDups[0]).sourceField].ToString().Trim() == rd[((mapField)fieldDups[0]).destField].ToString().Trim() && 
									rs[((mapField)fieldDups[1]).sourceField].ToString().Trim() == rd[((mapField)fieldDups[1]).destField].ToString().Trim() &&
									rs[((mapField)fieldDups[2]).sourceField].ToString().Trim() == rd[((mapField)fieldDups[2]).destField].ToString().Trim() &&
									rs[((mapField)fieldDups[0]).sourceField].ToString().Trim() != "" &&
									rs[((mapField)fieldDups[1]).sourceField].ToString().Trim() != "" &&
									rs[((mapField)fieldDups[2]).sourceField].ToString().Trim() != ""
									)
								{
									this.dgShow.Rows[nSel].Selected=true;
									this.dgShow.FirstDisplayedScrollingRowIndex = nSel;
									this.dgShow.Refresh();
									
									this.dgSn.Rows[n].Selected=true;
									this.dgSn.FirstDisplayedScrollingRowIndex = n;
									this.dgSn.Refresh();
								}

								break;
						}

						n++;
					}	// for each


					nSel++;
				}	// for each

				// A source row matching several destination rows is selected once, so it counts
				// once here.
				if(this.dgShow.SelectedRows.Count > 0)
					MessageBox.Show("มีข้อมูลซ้ำจำนวนทั้งสิ้น ="+this.dgShow.SelectedRows.Count.ToString()+ " ตามแถบสีที่เลือกไว้");
				else
					MessageBox.Show("ไม่มีข้อมูลซ้ำกัน");

			}
			catch (Exception xe)
			{
				MessageBox.Show(xe.Message);
			}

			this.bSelected = false;
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Add Source Fields to Check Duplication more than 1 field.
		/// </summary>
		private void bAddDup_Click(object sender, System.EventArgs e)
		{
			mapField x;
			
			try
			{
				// If either combo box has no selection, SelectedItem is null and ToString throws,
				// which this catch turns into a message.
				x = new mapField(this.cbSource.SelectedItem.ToString(), this.cbDest.SelectedItem.ToString());
			}
			catch
			{
				MessageBox.Show("ท่านได้เลือกรายการทั้งใน Source Field และ Destination Field เพื่อตรวจสอบข้อมูลซ้ำ");
				return;
			}
			
			fieldDups.Add(x);

			// The first pair starts the list, and the second and third are joined with "and",
			// since all of them must match.
			if (fieldDups.Count == 1)
				this.tDupCheckList.Text += "CheckDupField" + x.sourceField + "->" + x.destField + "\r\n";
			else if (fieldDups.Count > 3)
			{
				// A fourth field is refused: the check compares one to three fields.
				fieldDups.RemoveAt(3);
				MessageBox.Show("เลือกตรวจสอบข้อมูลซ้ำได้สูงสุด 3 ฟิลด์");
			}
			else
				this.tDupCheckList.Text += " and CheckDupField" + x.sourceField + "->" + x.destField + "\r\n";
		}

		private void bClearDup_Click(object sender, System.EventArgs e)
		{
			this.tDupCheckList.Text = "";
			this.fieldDups.Clear();
		}

		/// <summary>
		/// Save the Database and Exit
		/// </summary>
		private void bOK_Click(object sender, System.EventArgs e)
		{
			// Refuses to save before a transform, or after bClearTransform has removed the staged
			// rows.
			if (this.tTransCount.Text == "0")
			{
				MessageBox.Show("ยังไม่มีรายการข้อมูลคนไข้ที่เพิ่มเข้ามาในระบบ เพื่อบันทึกลง SQL server");
				return;	// Exit
			}

			if (MessageBox.Show("ท่านแน่ใจว่าจะเพิ่มรายการข้อมูลคนไข้จำนวน: " + this.tTransCount.Text + " รายการ เพื่อเก็บลง SQL Server?", 
								"WARNING",
								MessageBoxButtons.YesNo) == DialogResult.No)
				return;

			int Count=0;
			string maxCount = this.newRow.Count.ToString();

			// BirthDate is written as text in en-GB form, whatever culture was used to read it.
			System.Globalization.CultureInfo gb = new System.Globalization.CultureInfo("en-GB");
			try
			{
				foreach(DataRow r in this.newRow)
				{

					// Only these fixed destination columns are saved, so they must exist in dTable
					// and BirthDate must hold a DateTime, or the cast throws; Count sums what
					// Add_NewPatient returns.
					Count += m_dbAgent.Add_NewPatient(r["firstName"].ToString(),
						r["LastName"].ToString(),
						r["Initial"].ToString(),
						r["Sex"].ToString(),
						((DateTime)r["BirthDate"]).ToString(gb),
						r["HN"].ToString(),
						r["IdCard"].ToString());

					// Refresh draws the progress label now, since the loop runs on the UI thread
					// without returning to the message loop.
					lStatus.Text = "สถานะการบันทึก:" + Count.ToString() + "/" + maxCount;
					lStatus.Refresh();
				}

				MessageBox.Show("ได้บันทึกรายการคนไข้จำนวน: " + Count.ToString() + " รายการ เสร็จเรียบร้อยแล้ว");
				lStatus.Text = "";
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
			catch(Exception ee)
			{
				MessageBox.Show(ee.Message);

				// A message mentioning IX_Patient gets an extra note saying that the first and
				// last name already exist in the database.
				if (ee.Message.Contains("IX_Patient"))
					MessageBox.Show("ไม่สามารถบันทึกได้ เนื่องจากมี FirstName และ LastName ซ้ำกับข้อมูลเดิมในไฟล์ฐานข้อมูล");
				
				// If some rows were saved before the failure, the form still closes with OK; with
				// none saved it stays open and the staged rows remain.
				if (Count > 0)
				{
					MessageBox.Show("แต่ระบบสามารถเพิ่มรายการคนไข้ได้สำเร็จ เป็นจำนวน: " + Count.ToString());
					lStatus.Text = "";
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
			}
		}
	}	// FormImportData
}	// Colposcopy
