/*
 * Lets the user pick which columns of two database views to export, set visit-date and age filters
 * and a sort order, and then preview the matching rows. On Load, the column list of each view is
 * read from INFORMATION_SCHEMA into a grid that has a leading checkbox column. On Preview,
 * getDbColumn turns the ticked rows and the criteria into one SELECT per view, sharing a single
 * WHERE and ORDER BY clause. convertTinyIntToString then rewrites byte-typed columns of the
 * patient log result as text, and both result sets go to a modal preview form. The form's size is
 * read from the configuration file on Load and written back on Exit or close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DbAgent;
using System.Data.SqlClient;
using DrawTools;
using System.Globalization;

namespace Colposcopy
{
    public class FormExportDb : Form
    {
        /// <summary>
        /// Runs every query on this form; it is supplied by the caller and must be set before Load
        /// runs.
        /// </summary>
        private CDbAgent m_dbAgent;

        /// <summary>
        /// Column metadata (COLUMN_NAME, DATA_TYPE, Length) of the patient log view, bound to
        /// dgFieldLogDetail; each row stands for one column of the view.
        /// </summary>
        private DataSet dsPatientLogDetail;
        private DataSet dsColpoAss;
        /// <summary>
        /// Query results handed to the preview; each is set to null when nothing in its grid is
        /// ticked.
        /// </summary>
        private DataSet dsExLogDetail;
        private DataSet dsExColpoAss;//export colpoAssessment
        /// <summary>
        /// Copy of the patient log result with its byte columns retyped as strings; it replaces the
        /// original table only when a column was decoded.
        /// </summary>
        private DataTable dtExLogDetailDecode;
        private IContainer components;
        private DataGridView dgFieldLogDetail;
        private SplitContainer splitContainer1;
        private SplitContainer splitContainer2;
        private DataGridView dgFieldColpoAss;
        private Button bExit;
        private Button bPreview;
        private SaveFileDialog saveFileDialog1;
        private Button bAllAssess;
        private Button bAllPatientLog;
        private CheckBox cbStart;
        private DateTimePicker dtStart;
        private Label label1;
        private CheckBox cbEnd;
        private DateTimePicker dtEnd;
        private CheckBox cbOrderByPname;
        private CheckBox cbOrderVisit;
        private NumericUpDown nAgeTo;
        private NumericUpDown nAgeFrom;
        private CheckBox cbAgeTo;
        private CheckBox cbAgeFrom;
        private DateTimePicker dtBirthYearTo;
        private DateTimePicker dtBirthYearFrom;
        private Label label3;
        private Label label2;
        private Label label4;

        public FormExportDb(CDbAgent dbA)
        {
            InitializeComponent();
            // The font scaling leaves these buttons about 20 px high, and Mono draws no caption on a
            // button shorter than its text: let them grow to it.
            foreach (Button b in new[] { bPreview, bExit, bAllAssess, bAllPatientLog }) b.AutoSize = true;
            m_dbAgent = dbA;
            // The checkbox column is inserted before Load binds the data, so the bound columns
            // land at indexes 1 (COLUMN_NAME) and 2 (DATA_TYPE); getDbColumn reads cells 1 and 2
            // on that basis.
            DataGridViewCheckBoxColumn logDetailCheckColumn = new DataGridViewCheckBoxColumn();
            logDetailCheckColumn.HeaderText = "[/]";
            dgFieldLogDetail.Columns.Insert(0, logDetailCheckColumn);
            //---
            DataGridViewCheckBoxColumn colpoAssCheckColumn = new DataGridViewCheckBoxColumn();
            colpoAssCheckColumn.HeaderText = "[/]";
            dgFieldColpoAss.Columns.Insert(0, colpoAssCheckColumn);
            // Handlers are attached only after InitializeComponent, so the designer's starting
            // values (nAgeTo = 120) tick no filter checkbox.
            dgFieldLogDetail.CellValueChanged += dgFieldLogDetail_CellValueChanged;
            dgFieldLogDetail.CellMouseUp += dgFieldLogDetail_CellMouseUp;

            // Changing any criterion value ticks its checkbox, so editing a value is enough to
            // turn that filter on.
            nAgeFrom.ValueChanged += NAgeFrom_ValueChanged;
            nAgeTo.ValueChanged += NAgeTo_ValueChanged;
            dtStart.ValueChanged += DtStart_ValueChanged;
            dtEnd.ValueChanged += DtEnd_ValueChanged;
            nAgeFrom.Enter += NAgeFrom_Enter;
            nAgeTo.Enter += NAgeTo_Enter;
            this.Closed += FormExportDb_Closed;
            this.Load += FormExportDb_Load;
        }

        /// <summary>
        /// Selects the whole number on entry, so typing replaces the value instead of adding digits
        /// to it.
        /// </summary>
        private void NAgeTo_Enter(object sender, EventArgs e)
        { nAgeTo.Select(0, nAgeTo.Value.ToString().Length); }

        private void NAgeFrom_Enter(object sender, EventArgs e)
        { nAgeFrom.Select(0, nAgeFrom.Value.ToString().Length); }

        private void DtEnd_ValueChanged(object sender, EventArgs e)
        {
            cbEnd.Checked = true;
        }

        private void DtStart_ValueChanged(object sender, EventArgs e)
        {
            cbStart.Checked = true;
        }

        /// <summary>
        /// Derives a birth year from the age. For example, with the current year Y and an age of
        /// 60, dtBirthYearFrom becomes January 1 of Y-60. When Age from is ticked and the two ages
        /// are equal or reversed, only the message is shown. The value and the ticked checkbox stay
        /// as they are, so the query still uses both bounds.
        /// </summary>
        private void NAgeTo_ValueChanged(object sender, EventArgs e)
        {
            cbAgeTo.Checked = true;
            if (!cbAgeFrom.Checked || nAgeTo.Value > nAgeFrom.Value)
            {
                int year = System.DateTime.Now.Year - (int)nAgeTo.Value;
                dtBirthYearFrom.Value = new System.DateTime(year, 1, 1);
            }
            else
            {
                MessageBox.Show("Age to ต้องมีตัวเลขอายุมากกว่า Age From");
            }
        }

        /// <summary>
        /// Mirrors NAgeTo_ValueChanged: a lower age bound gives the later birth year, which goes
        /// into dtBirthYearTo.
        /// </summary>
        private void NAgeFrom_ValueChanged(object sender, EventArgs e)
        {
            cbAgeFrom.Checked = true;
            if (!cbAgeTo.Checked || nAgeFrom.Value < nAgeTo.Value)
            {
                int year = System.DateTime.Now.Year - (int)nAgeFrom.Value;
                dtBirthYearTo.Value = new System.DateTime(year,1,1);
            }
            else
            {
                MessageBox.Show("Age from ต้องมีตัวเลขอายุน้อยกว่า Age to");
            }
           
        }

        /// <summary>
        /// A checkbox cell commits its value only when it loses focus. Ending the edit on mouse-up
        /// makes CellValueChanged fire at once for rows 0 to 4.
        /// </summary>
        private void dgFieldLogDetail_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex == 0 && e.RowIndex != -1 && e.RowIndex < 5)//save time
            {
                dgFieldLogDetail.EndEdit();
            }
        }

        private void dgFieldLogDetail_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 0 && e.RowIndex != -1 && e.RowIndex < 5)
            {
                // Copies the tick to the same row index of the assessment grid, so that grid needs
                // at least as many rows as the index used.
                dgFieldColpoAss.Rows[e.RowIndex].Cells[0].Value = dgFieldLogDetail.Rows[e.RowIndex].Cells[0].Value;
            }
        }

        private void FormExportDb_Closed(object sender, EventArgs e)
        {
            // Reuses the Exit handler, so the size is saved however the form closes.
            bExit_Click(sender, e);
        }

        private void FormExportDb_Load(object sender, EventArgs e)
        {
            ///Read and set form size
            int height = Mainform.ConvertToInt32(Mainform.ConfigureFile.read("/colposcopy/config/dbFormHeight"));
            // A read result of 0 keeps the designer size.
            if (height != 0)
            {
                Height = height;
            }

            int width = Mainform.ConvertToInt32(Mainform.ConfigureFile.read("/colposcopy/config/dbFormWidth"));
            if (width != 0)
            {
                Width = width;
            }
            //---
            dsPatientLogDetail = m_dbAgent.QueryString("select COLUMN_NAME,DATA_TYPE,CHARACTER_MAXIMUM_LENGTH as Length from INFORMATION_SCHEMA.COLUMNS where TABLE_NAME='View_ExcelPatientLogDetail'");
            dgFieldLogDetail.DataSource = dsPatientLogDetail.Tables[0];
            dsColpoAss = m_dbAgent.QueryString("select COLUMN_NAME,DATA_TYPE,CHARACTER_MAXIMUM_LENGTH as Length from INFORMATION_SCHEMA.COLUMNS where TABLE_NAME='View_ExcelColpoAssessment'");
            dgFieldColpoAss.DataSource = dsColpoAss.Tables[0];
            //---
            for (int i = 0; i < dgFieldLogDetail.Columns.Count; i++)
            {
                if (i > 0)
                    dgFieldLogDetail.Columns[i].ReadOnly = true;
            }
            for (int i = 0; i < dgFieldColpoAss.Columns.Count; i++)
            {
                if (i > 0)
                    dgFieldColpoAss.Columns[i].ReadOnly = true;
            }
            // Ticks the first six fields by default; each view must have at least six columns, or
            // Rows[i] throws.
            for (int i = 0; i < 6; i++)
            {
                dgFieldLogDetail.Rows[i].Cells[0].Value = true;
                dgFieldColpoAss.Rows[i].Cells[0].Value = true;
            }
            // Without sorting, row positions stay as loaded, which the row-index mirroring in
            // dgFieldLogDetail_CellValueChanged depends on.
            dgFieldLogDetail.SetColumnSortMode(DataGridViewColumnSortMode.NotSortable);
            dgFieldColpoAss.SetColumnSortMode(DataGridViewColumnSortMode.NotSortable);
        }

        /// <summary>
        /// Builds the shared filter and order clauses and a select list per grid, then queries each
        /// view that has ticked fields. It returns true when at least one query ran, which is the
        /// only case in which bPreview_Click opens the preview. Both views get the same WHERE and
        /// ORDER BY, so each must have VisitDateTime, birthDate and FirstName whenever the matching
        /// criterion is used.
        /// </summary>
        private bool getDbColumn()
        {
            string strSelectFields = "";
            string strSelectColpoAssFields = "";//for table colpoAssessment
            string strWhere = "";
            string strOrder = "";

            if (cbStart.Checked)
            {
                // Formatting with en-US keeps the year Gregorian even when the current culture
                // uses another calendar.
                strWhere = "  VisitDateTime >= '" + dtStart.Value.ToString("yyyy-MM-dd",
                     new CultureInfo("en-US")) + "'";
            }
            // The end bound is the next day, so visits at any time of the end day count.
            if (cbEnd.Checked)
            {
                if (strWhere != "")
                {
                    strWhere = strWhere + " and VisitDateTime <'" + dtEnd.Value.AddDays(1).ToString("yyyy-MM-dd",
                     new CultureInfo("en-US")) + "'";
                }
                else
                {
                    strWhere = " VisitDateTime <'" + dtEnd.Value.AddDays(1).ToString("yyyy-MM-dd",
                     new CultureInfo("en-US")) + "'";
                }
            }
            if (cbAgeFrom.Checked)
            {
                if (strWhere != "")
                {
                    // Age is the visit year minus the birth year, so birthdays are ignored: a
                    // visit in January by someone born in December of 30 years earlier counts as
                    // age 30. N0 gives digits only, since the control's maximum of 120 never needs
                    // a group separator.
                    strWhere = strWhere + " and YEAR(VisitDateTime)-YEAR(birthDate)>= " + nAgeFrom.Value.ToString("N0");
                }
                else
                {
                    strWhere = strWhere + " YEAR(VisitDateTime)-YEAR(birthDate)>= " + nAgeFrom.Value.ToString("N0");
                }
            }
            if (cbAgeTo.Checked)
            {
                if (strWhere != "")
                {
                    strWhere = strWhere + " and YEAR(VisitDateTime)-YEAR(birthDate)<= " + nAgeTo.Value.ToString("N0");
                }
                else
                {
                    strWhere = strWhere +" YEAR(VisitDateTime)-YEAR(birthDate)<= " + nAgeTo.Value.ToString("N0");
                }
            }
            if (strWhere != "")
                strWhere = " where " + strWhere;

            // Both boxes ticked give FirstName then VisitDateTime; neither ticked leaves the
            // result unordered.
            if (cbOrderByPname.Checked & cbOrderVisit.Checked)
            {
                strOrder = " order by FirstName,VisitDateTime";
            }
            else if (cbOrderByPname.Checked & (!cbOrderVisit.Checked))
            {
                strOrder = " order by FirstName";
            }
            else if ((!cbOrderByPname.Checked) & cbOrderVisit.Checked)
            {
                strOrder = " order by VisitDateTime";
            }
            ///create the browser table select
            foreach (DataGridViewRow row in dgFieldLogDetail.Rows)
            {
                try
                {
                    // A checkbox cell that was never set holds null, and unboxing it throws. The
                    // empty catch therefore skips such rows as unticked.
                    if ((bool)row.Cells[0].Value == true)
                    {
                        string fieldname = row.Cells[1].Value.ToString().Trim();
                        if (row.Cells[2].Value.ToString().Trim() == "char")
                        {
                            // Fixed-length char values come back padded, so they are trimmed and
                            // aliased back to the column name to keep the header.
                            strSelectFields = strSelectFields + "TRIM(" + fieldname + ") as " + fieldname + " ,";
                        }
                        else
                        {
                            strSelectFields = strSelectFields + fieldname + " ,";
                        }
                    }
                }
                catch
                {
                }
            }
            //select for table ColpoAssessment
            foreach (DataGridViewRow row in dgFieldColpoAss.Rows)
            {
                try
                {
                    if ((bool)row.Cells[0].Value == true)
                    {
                        string fieldname = row.Cells[1].Value.ToString().Trim();
                        if (row.Cells[2].Value.ToString().Trim() == "char")
                        {
                            strSelectColpoAssFields = strSelectColpoAssFields + "TRIM(" + fieldname + ") as " + fieldname + " ,";
                        }
                        else
                        {
                            strSelectColpoAssFields = strSelectColpoAssFields + fieldname + " ,";
                        }
                    }
                }
                catch
                {
                }
            }
            //----

            if (strSelectFields == "" & strSelectColpoAssFields == "")
            {
                MessageBox.Show("You have to select [/] some field in DB for exporting to excel");
                return false;
            }

            bool ret = false;
            try
            {
                if (strSelectFields != "")
                {
                    // The Substring drops only the final comma. For example, "A ,TRIM(B) as B ,"
                    // becomes "A ,TRIM(B) as B " before " from" is added.
                    dsExLogDetail = m_dbAgent.QueryString("select " + strSelectFields.Substring(0, strSelectFields.Length - 1)
                                    + " from  View_ExcelPatientLogDetail" + strWhere + strOrder);
                    dsExLogDetail.Tables[0].TableName = "PatientLogDetail";
                    // Must run right after the log query, because it reads
                    // dsExLogDetail.Tables[0].
                    convertTinyIntToString();
                    ret = true;
                }
                else
                {
                    dsExLogDetail = null;
                }
                // If this query throws after the log query succeeded, ret stays true and the
                // preview gets the log data with a null assessment set.
                if (strSelectColpoAssFields != "")
                {
                    dsExColpoAss = m_dbAgent.QueryString("select " + strSelectColpoAssFields.Substring(0, strSelectColpoAssFields.Length - 1)
                                    + " from View_ExcelColpoAssessment" + strWhere + strOrder);
                    dsExColpoAss.Tables[0].TableName = "ColpoAssesment";
                    ret = true;
                }
                else
                {
                    dsExColpoAss = null;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                // No assessment data set of an earlier preview goes on to this one.
                dsExColpoAss = null;
            }

            return ret;
        }

        /// <summary>
        /// check column type of SQL-DB for decoding {important}
        /// </summary>
        private void convertTinyIntToString()
        {
            // Clones the schema only, because a column's DataType can be changed only while its
            // table holds no rows. Byte columns other than BiopsyTakenPcs become strings in the
            // clone. ImportRow then copies the values as text, and each one is replaced by the
            // text that ConvertChoiceToString.ChoiceString returns for it.
            bool decode = false;
            dtExLogDetailDecode = dsExLogDetail.Tables[0].Clone();
            dtExLogDetailDecode.TableName = "LogDetailDecode";
            try
            {
                foreach (DataColumn dc in dtExLogDetailDecode.Columns)
                {
                    if (dc.DataType == typeof(Byte) & dc.ColumnName != "BiopsyTakenPcs")
                    {
                        dc.DataType = typeof(string);
                    }
                }
                foreach (DataRow dr in dsExLogDetail.Tables[0].Rows)//copy data but rued <TinyInt>
                {
                    dtExLogDetailDecode.ImportRow(dr);
                }
                // iRow works because ImportRow appends rows in the same order, so row n of the
                // source matches row n of the copy.
                int iRow = 0;
                foreach (DataRow dr in dsExLogDetail.Tables[0].Rows)
                {
                    foreach (DataColumn dc in dsExLogDetail.Tables[0].Columns)
                    {
                        if (dc.DataType == typeof(Byte) & dc.ColumnName != "BiopsyTakenPcs")
                        {
                            dtExLogDetailDecode.Rows[iRow][dc.ColumnName] = ConvertChoiceToString.ChoiceString(dr[dc.ColumnName].ToString());
                            decode = true;
                        }
                    }
                    iRow++;
                }
                // With no byte column to decode, the dataset keeps its original table named
                // PatientLogDetail. Otherwise that table is swapped for the one named
                // LogDetailDecode.
                if (decode)
                {
                    DataTable dt = dsExLogDetail.Tables[0];
                    if (dsExLogDetail.Tables.CanRemove(dt))
                    {
                        dsExLogDetail.Tables.Remove(dt);
                    }
                    dsExLogDetail.Tables.Add(dtExLogDetailDecode);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void bAllPatientLog_Click(object sender, EventArgs e)
        {
            bAllPatientLog.Enabled = false;
            // The button text is the toggle state, so these strings must match the designer text
            // exactly.
            if (bAllPatientLog.Text == "Select All PLD fields")
            {
                bAllPatientLog.Text = "Un-Select All PLD fields";
                foreach (DataGridViewRow row in dgFieldLogDetail.Rows)
                {
                    row.Cells[0].Value = true;
                }
            }
            else
            {
                bAllPatientLog.Text = "Select All PLD fields";
                foreach (DataGridViewRow row in dgFieldLogDetail.Rows)
                {
                    row.Cells[0].Value = false;
                }
            }
            bAllPatientLog.Enabled = true;
        }

        private void bAllAssess_Click(object sender, EventArgs e)
        {
            bAllAssess.Enabled = false;
            if (bAllAssess.Text == "Select All CA fields")
            {
                bAllAssess.Text = "Un-Select All CA fields";
                foreach (DataGridViewRow row in dgFieldColpoAss.Rows)
                {
                    row.Cells[0].Value = true;
                }
            }
            else
            {
                bAllAssess.Text = "Select All CA fields";
                foreach (DataGridViewRow row in dgFieldColpoAss.Rows)
                {
                    row.Cells[0].Value = false;
                }
            }
            bAllAssess.Enabled = true;
        }

        private void bPreview_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            if (getDbColumn())//generate to the selecting
            {
                Cursor = Cursors.Default;
                // Either dataset may be null here, when its grid had no ticked fields or its query
                // failed.
                FormPreviewDb frmPreview = new FormPreviewDb(dsExLogDetail, dsExColpoAss)
                {
                    Location = this.Location
                };
                frmPreview.ShowDialog();
            }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Only saves the size. Closing comes from the button's DialogResult of Abort, which closes
        /// the form only when it was shown with ShowDialog.
        /// </summary>
        private void bExit_Click(object sender, EventArgs e)
        {
            ///Write size of form to conf.
            Mainform.ConfigureFile.update("/colposcopy/config/dbFormHeight", this.Height.ToString());
            Mainform.ConfigureFile.update("/colposcopy/config/dbFormWidth", this.Width.ToString());
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.dgFieldLogDetail = new System.Windows.Forms.DataGridView();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.label4 = new System.Windows.Forms.Label();
            this.dtBirthYearTo = new System.Windows.Forms.DateTimePicker();
            this.dtBirthYearFrom = new System.Windows.Forms.DateTimePicker();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.nAgeTo = new System.Windows.Forms.NumericUpDown();
            this.nAgeFrom = new System.Windows.Forms.NumericUpDown();
            this.cbAgeTo = new System.Windows.Forms.CheckBox();
            this.cbAgeFrom = new System.Windows.Forms.CheckBox();
            this.cbOrderVisit = new System.Windows.Forms.CheckBox();
            this.cbOrderByPname = new System.Windows.Forms.CheckBox();
            this.cbEnd = new System.Windows.Forms.CheckBox();
            this.dtEnd = new System.Windows.Forms.DateTimePicker();
            this.cbStart = new System.Windows.Forms.CheckBox();
            this.dtStart = new System.Windows.Forms.DateTimePicker();
            this.label1 = new System.Windows.Forms.Label();
            this.bAllAssess = new System.Windows.Forms.Button();
            this.bAllPatientLog = new System.Windows.Forms.Button();
            this.bPreview = new System.Windows.Forms.Button();
            this.bExit = new System.Windows.Forms.Button();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.dgFieldColpoAss = new System.Windows.Forms.DataGridView();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.dgFieldLogDetail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nAgeTo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nAgeFrom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgFieldColpoAss)).BeginInit();
            this.SuspendLayout();
            // 
            // dgFieldLogDetail
            // 
            this.dgFieldLogDetail.AllowUserToAddRows = false;
            this.dgFieldLogDetail.AllowUserToDeleteRows = false;
            this.dgFieldLogDetail.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgFieldLogDetail.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgFieldLogDetail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgFieldLogDetail.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgFieldLogDetail.Location = new System.Drawing.Point(0, 0);
            this.dgFieldLogDetail.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.dgFieldLogDetail.Name = "dgFieldLogDetail";
            this.dgFieldLogDetail.RowHeadersWidth = 51;
            this.dgFieldLogDetail.RowTemplate.Height = 24;
            this.dgFieldLogDetail.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgFieldLogDetail.Size = new System.Drawing.Size(404, 462);
            this.dgFieldLogDetail.TabIndex = 0;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.label4);
            this.splitContainer1.Panel1.Controls.Add(this.dtBirthYearTo);
            this.splitContainer1.Panel1.Controls.Add(this.dtBirthYearFrom);
            this.splitContainer1.Panel1.Controls.Add(this.label3);
            this.splitContainer1.Panel1.Controls.Add(this.label2);
            this.splitContainer1.Panel1.Controls.Add(this.nAgeTo);
            this.splitContainer1.Panel1.Controls.Add(this.nAgeFrom);
            this.splitContainer1.Panel1.Controls.Add(this.cbAgeTo);
            this.splitContainer1.Panel1.Controls.Add(this.cbAgeFrom);
            this.splitContainer1.Panel1.Controls.Add(this.cbOrderVisit);
            this.splitContainer1.Panel1.Controls.Add(this.cbOrderByPname);
            this.splitContainer1.Panel1.Controls.Add(this.cbEnd);
            this.splitContainer1.Panel1.Controls.Add(this.dtEnd);
            this.splitContainer1.Panel1.Controls.Add(this.cbStart);
            this.splitContainer1.Panel1.Controls.Add(this.dtStart);
            this.splitContainer1.Panel1.Controls.Add(this.label1);
            this.splitContainer1.Panel1.Controls.Add(this.bAllAssess);
            this.splitContainer1.Panel1.Controls.Add(this.bAllPatientLog);
            this.splitContainer1.Panel1.Controls.Add(this.bPreview);
            this.splitContainer1.Panel1.Controls.Add(this.bExit);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Size = new System.Drawing.Size(963, 658);
            this.splitContainer1.SplitterDistance = 192;
            this.splitContainer1.TabIndex = 1;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(200, 96);
            this.label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(100, 17);
            this.label4.TabIndex = 20;
            this.label4.Text = "As of visit date";
            // 
            // dtBirthYearTo
            // 
            this.dtBirthYearTo.CustomFormat = "yyyy";
            this.dtBirthYearTo.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtBirthYearTo.Location = new System.Drawing.Point(565, 113);
            this.dtBirthYearTo.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.dtBirthYearTo.Name = "dtBirthYearTo";
            this.dtBirthYearTo.ShowUpDown = true;
            this.dtBirthYearTo.Size = new System.Drawing.Size(103, 22);
            this.dtBirthYearTo.TabIndex = 19;
            this.dtBirthYearTo.Visible = false;
            // 
            // dtBirthYearFrom
            // 
            this.dtBirthYearFrom.CustomFormat = "yyyy";
            this.dtBirthYearFrom.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtBirthYearFrom.Location = new System.Drawing.Point(565, 87);
            this.dtBirthYearFrom.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.dtBirthYearFrom.Name = "dtBirthYearFrom";
            this.dtBirthYearFrom.ShowUpDown = true;
            this.dtBirthYearFrom.Size = new System.Drawing.Size(103, 22);
            this.dtBirthYearFrom.TabIndex = 18;
            this.dtBirthYearFrom.Visible = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(441, 113);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(102, 17);
            this.label3.TabIndex = 17;
            this.label3.Text = "Year of birth to";
            this.label3.Visible = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(441, 87);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(118, 17);
            this.label2.TabIndex = 16;
            this.label2.Text = "Year of birth from";
            this.label2.Visible = false;
            // 
            // nAgeTo
            // 
            this.nAgeTo.Location = new System.Drawing.Point(136, 114);
            this.nAgeTo.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.nAgeTo.Maximum = new decimal(new int[] {
            120,
            0,
            0,
            0});
            this.nAgeTo.Name = "nAgeTo";
            this.nAgeTo.Size = new System.Drawing.Size(57, 22);
            this.nAgeTo.TabIndex = 4;
            this.nAgeTo.Value = new decimal(new int[] {
            120,
            0,
            0,
            0});
            // 
            // nAgeFrom
            // 
            this.nAgeFrom.Location = new System.Drawing.Point(136, 86);
            this.nAgeFrom.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.nAgeFrom.Maximum = new decimal(new int[] {
            120,
            0,
            0,
            0});
            this.nAgeFrom.Name = "nAgeFrom";
            this.nAgeFrom.Size = new System.Drawing.Size(57, 22);
            this.nAgeFrom.TabIndex = 3;
            // 
            // cbAgeTo
            // 
            this.cbAgeTo.AutoSize = true;
            this.cbAgeTo.Location = new System.Drawing.Point(44, 114);
            this.cbAgeTo.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cbAgeTo.Name = "cbAgeTo";
            this.cbAgeTo.Size = new System.Drawing.Size(71, 21);
            this.cbAgeTo.TabIndex = 13;
            this.cbAgeTo.Text = "Age to";
            this.cbAgeTo.UseVisualStyleBackColor = true;
            // 
            // cbAgeFrom
            // 
            this.cbAgeFrom.AutoSize = true;
            this.cbAgeFrom.Location = new System.Drawing.Point(44, 87);
            this.cbAgeFrom.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cbAgeFrom.Name = "cbAgeFrom";
            this.cbAgeFrom.Size = new System.Drawing.Size(87, 21);
            this.cbAgeFrom.TabIndex = 12;
            this.cbAgeFrom.Text = "Age from";
            this.cbAgeFrom.UseVisualStyleBackColor = true;
            // 
            // cbOrderVisit
            // 
            this.cbOrderVisit.AutoSize = true;
            this.cbOrderVisit.Checked = true;
            this.cbOrderVisit.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbOrderVisit.Location = new System.Drawing.Point(469, 47);
            this.cbOrderVisit.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cbOrderVisit.Name = "cbOrderVisit";
            this.cbOrderVisit.Size = new System.Drawing.Size(146, 21);
            this.cbOrderVisit.TabIndex = 11;
            this.cbOrderVisit.Text = "Order by visit date";
            this.cbOrderVisit.UseVisualStyleBackColor = true;
            // 
            // cbOrderByPname
            // 
            this.cbOrderByPname.AutoSize = true;
            this.cbOrderByPname.Checked = true;
            this.cbOrderByPname.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbOrderByPname.Location = new System.Drawing.Point(469, 17);
            this.cbOrderByPname.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cbOrderByPname.Name = "cbOrderByPname";
            this.cbOrderByPname.Size = new System.Drawing.Size(152, 21);
            this.cbOrderByPname.TabIndex = 10;
            this.cbOrderByPname.Text = "Order by first name";
            this.cbOrderByPname.UseVisualStyleBackColor = true;
            // 
            // cbEnd
            // 
            this.cbEnd.AutoSize = true;
            this.cbEnd.Location = new System.Drawing.Point(44, 60);
            this.cbEnd.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cbEnd.Name = "cbEnd";
            this.cbEnd.Size = new System.Drawing.Size(106, 21);
            this.cbEnd.TabIndex = 9;
            this.cbEnd.Text = "Visit Date to";
            this.cbEnd.UseVisualStyleBackColor = true;
            // 
            // dtEnd
            // 
            this.dtEnd.Location = new System.Drawing.Point(201, 62);
            this.dtEnd.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.dtEnd.Name = "dtEnd";
            this.dtEnd.Size = new System.Drawing.Size(200, 22);
            this.dtEnd.TabIndex = 2;
            // 
            // cbStart
            // 
            this.cbStart.AutoSize = true;
            this.cbStart.Location = new System.Drawing.Point(44, 33);
            this.cbStart.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cbStart.Name = "cbStart";
            this.cbStart.Size = new System.Drawing.Size(122, 21);
            this.cbStart.TabIndex = 7;
            this.cbStart.Text = "Visit Date from";
            this.cbStart.UseVisualStyleBackColor = true;
            // 
            // dtStart
            // 
            this.dtStart.Location = new System.Drawing.Point(201, 33);
            this.dtStart.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.dtStart.Name = "dtStart";
            this.dtStart.Size = new System.Drawing.Size(200, 22);
            this.dtStart.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(141, 17);
            this.label1.TabIndex = 5;
            this.label1.Text = "Setup Query Criteria ";
            // 
            // bAllAssess
            // 
            this.bAllAssess.Location = new System.Drawing.Point(497, 155);
            this.bAllAssess.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.bAllAssess.Name = "bAllAssess";
            this.bAllAssess.Size = new System.Drawing.Size(195, 23);
            this.bAllAssess.TabIndex = 7;
            this.bAllAssess.Text = "Select All CA fields";
            this.bAllAssess.UseVisualStyleBackColor = true;
            this.bAllAssess.Click += new System.EventHandler(this.bAllAssess_Click);
            // 
            // bAllPatientLog
            // 
            this.bAllPatientLog.Location = new System.Drawing.Point(15, 155);
            this.bAllPatientLog.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.bAllPatientLog.Name = "bAllPatientLog";
            this.bAllPatientLog.Size = new System.Drawing.Size(195, 23);
            this.bAllPatientLog.TabIndex = 6;
            this.bAllPatientLog.Text = "Select All PLD fields";
            this.bAllPatientLog.UseVisualStyleBackColor = true;
            this.bAllPatientLog.Click += new System.EventHandler(this.bAllPatientLog_Click);
            // 
            // bPreview
            // 
            this.bPreview.Location = new System.Drawing.Point(718, 35);
            this.bPreview.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.bPreview.Name = "bPreview";
            this.bPreview.Size = new System.Drawing.Size(141, 23);
            this.bPreview.TabIndex = 5;
            this.bPreview.Text = "Preview Data";
            this.bPreview.UseVisualStyleBackColor = true;
            this.bPreview.Click += new System.EventHandler(this.bPreview_Click);
            // 
            // bExit
            // 
            this.bExit.DialogResult = System.Windows.Forms.DialogResult.Abort;
            this.bExit.Location = new System.Drawing.Point(748, 74);
            this.bExit.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.bExit.Name = "bExit";
            this.bExit.Size = new System.Drawing.Size(75, 23);
            this.bExit.TabIndex = 20;
            this.bExit.Text = "Exit";
            this.bExit.UseVisualStyleBackColor = true;
            this.bExit.Click += new System.EventHandler(this.bExit_Click);
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.dgFieldLogDetail);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.dgFieldColpoAss);
            this.splitContainer2.Size = new System.Drawing.Size(963, 462);
            this.splitContainer2.SplitterDistance = 404;
            this.splitContainer2.TabIndex = 1;
            // 
            // dgFieldColpoAss
            // 
            this.dgFieldColpoAss.AllowUserToAddRows = false;
            this.dgFieldColpoAss.AllowUserToDeleteRows = false;
            this.dgFieldColpoAss.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgFieldColpoAss.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgFieldColpoAss.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgFieldColpoAss.Location = new System.Drawing.Point(0, 0);
            this.dgFieldColpoAss.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.dgFieldColpoAss.Name = "dgFieldColpoAss";
            this.dgFieldColpoAss.RowHeadersWidth = 51;
            this.dgFieldColpoAss.RowTemplate.Height = 24;
            this.dgFieldColpoAss.Size = new System.Drawing.Size(555, 462);
            this.dgFieldColpoAss.TabIndex = 0;
            // 
            // FormExportDb
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(963, 658);
            this.Controls.Add(this.splitContainer1);
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "FormExportDb";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "FormExportDb";
            ((System.ComponentModel.ISupportInitialize)(this.dgFieldLogDetail)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nAgeTo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nAgeFrom)).EndInit();
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgFieldColpoAss)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
