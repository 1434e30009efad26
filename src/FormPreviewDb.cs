/*
 * Previews up to two result sets, one in each half of a horizontal split, and passes them together
 * to ClassExportExcel.ExportToExcelWithFormatDate for a file the user picks. Only the first table
 * of each DataSet is shown or exported. A null set leaves its grid empty and is left out of the
 * export.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace Colposcopy
{
    /// <summary>
    /// Shows the export result sets (either may be null) and saves them to an Excel workbook.
    /// </summary>
    public class FormPreviewDb : Form
    {
        private DataSet dsLogDetail;
        private DataSet dsColpoAss;
        private SplitContainer splitContainer1;
        private DataGridView dgLogDetail;
        private DataGridView dgColpoAss;
        private Panel panel1;
        private Button bExport;
        private Button bExit;
        private SaveFileDialog saveFileDialog1;

        public FormPreviewDb(DataSet patientLogDetail, DataSet colpoAssessment)
        {
            InitializeComponent();
            dsLogDetail = patientLogDetail;
            dsColpoAss = colpoAssessment;
            if (dsLogDetail != null)
                dgLogDetail.DataSource = dsLogDetail.Tables[0];
            if (dsColpoAss != null)
                dgColpoAss.DataSource = dsColpoAss.Tables[0];
        }

        private void bExport_Click(object sender, EventArgs e)
        {
            saveFileDialog1.Filter = "Excel files (*.xls)|*.xls";
            // Nothing is written when the dialog is cancelled; otherwise the chosen path becomes
            // the target file.
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                Cursor = Cursors.WaitCursor;
                try
                {
                    // A table belongs to one DataSet, so the workbook is written from copies.
                    DataSet ds = new DataSet();
                    // Tables go in log-detail then assessment order; with both sets null the new
                    // DataSet has no tables.
                    if (dsLogDetail != null)
                        ds.Tables.Add(dsLogDetail.Tables[0].Copy());
                    if (dsColpoAss != null)
                        ds.Tables.Add(dsColpoAss.Tables[0].Copy());
                    ClassExportExcel.ExportToExcelWithFormatDate(ds, saveFileDialog1.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
                Cursor = Cursors.Default;
            }
        }

        private void InitializeComponent()
        {
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.dgLogDetail = new System.Windows.Forms.DataGridView();
            this.dgColpoAss = new System.Windows.Forms.DataGridView();
            this.panel1 = new System.Windows.Forms.Panel();
            this.bExport = new System.Windows.Forms.Button();
            this.bExit = new System.Windows.Forms.Button();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgLogDetail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgColpoAss)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.dgLogDetail);
            this.splitContainer1.Panel2.Controls.Add(this.dgColpoAss);
            this.splitContainer1.Size = new System.Drawing.Size(963, 618);
            this.splitContainer1.SplitterDistance = 309;
            this.splitContainer1.TabIndex = 0;
            // 
            // dgLogDetail
            // 
            this.dgLogDetail.AllowUserToAddRows = false;
            this.dgLogDetail.AllowUserToDeleteRows = false;
            this.dgLogDetail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgLogDetail.Name = "dgLogDetail";
            this.dgLogDetail.ReadOnly = true;
            this.dgLogDetail.TabIndex = 0;
            // 
            // dgColpoAss
            // 
            this.dgColpoAss.AllowUserToAddRows = false;
            this.dgColpoAss.AllowUserToDeleteRows = false;
            this.dgColpoAss.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgColpoAss.Name = "dgColpoAss";
            this.dgColpoAss.ReadOnly = true;
            this.dgColpoAss.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.bExport);
            this.panel1.Controls.Add(this.bExit);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 618);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(963, 40);
            this.panel1.TabIndex = 1;
            // 
            // bExport
            // 
            this.bExport.Location = new System.Drawing.Point(12, 6);
            this.bExport.Name = "bExport";
            this.bExport.Size = new System.Drawing.Size(160, 28);
            this.bExport.TabIndex = 0;
            this.bExport.Text = "Export to Excel";
            this.bExport.Click += new System.EventHandler(this.bExport_Click);
            // 
            // bExit
            // 
            this.bExit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bExit.Location = new System.Drawing.Point(180, 6);
            this.bExit.Name = "bExit";
            this.bExit.Size = new System.Drawing.Size(100, 28);
            this.bExit.TabIndex = 1;
            this.bExit.Text = "Exit";
            // 
            // FormPreviewDb
            // 
            this.CancelButton = this.bExit;
            this.ClientSize = new System.Drawing.Size(963, 658);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panel1);
            this.Name = "FormPreviewDb";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Preview Data";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgLogDetail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgColpoAss)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
