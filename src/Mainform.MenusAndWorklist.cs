/*
 * Runs the main window's menu commands and the modality worklist pane. Setup items open a dialog.
 * When the user accepts it, the handler copies the dialog's values into the form's fields and
 * writes them to the config file under /colposcopy/config paths. The worklist path runs in this
 * order. initializeMwlPane builds the shared rq table once. QueryBtn_Click fills a schema copy of
 * rq on a background thread and loads it into rq back on the UI thread. dgvWorklist_CellClick
 * splits the selected row into pInitial, pName, pSurName, pHn and pBd. bNewPatientFromMwl_Click
 * reads those fields, so a row must be clicked first. The database maintenance items pass their
 * work to m_dbAgent after confirmation and state checks.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using System.Management;
using System.ServiceProcess;
using System.Data.SqlClient;
using System.Data;
using LibConfigureFile;
using MyCommon;
using DbAgent;
using rzdcxLib;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Globalization;

namespace Colposcopy
{
    public partial class Mainform : Form
    {
        #region Rollback using DbType Image (Old Type)
        /// <summary>
        /// Switches picture storage back to the image-type columns. It goes ahead only when all
        /// three conditions hold: the system is on varbinary now, the old image columns still
        /// exist, and no PicBin varbinary columns remain. Any other combination stops with a
        /// message and changes nothing.
        /// </summary>
        private void rollbackUsingPictureFromImageOldTypeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("ระบบจะย้อนกลับไปใช้ Picture_Old (image)\nและ rename column กลับเป็นแบบเดิม\n\nต้องการดำเนินการหรือไม่?",
                "Rollback", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No) return;

            // These three states are read once before any check, so every guard below tests the
            // same snapshot of the schema.
            bool bUsingVarBinary = m_dbAgent.IsUsingVarBinary,
                hasPicBinCols = m_dbAgent.HasVarBinColumns(),
                hasOldImageCols = m_dbAgent.HasOldImageColumns();

            try
            {
                if (!bUsingVarBinary)
                {
                    MessageBox.Show("ตอนนี้ระบบใช้ Image อยู่แล้ว ไม่ต้อง Rollback using picture from Image(Old Type)");
                    return;
                }
                if (!hasOldImageCols)
                {
                    MessageBox.Show("ไม่พบ Column Picture_Old แบบ Image(Old Type) ท่านอาจจะลบไปแล้วเพื่อประหยัดพื้นที่ Database หลังจาก UsingImageFromVarBinary\nดำเนินการ RollbackUsingPictureFromImage ไม่ได้แล้ว");
                    return;
                }
                if (hasPicBinCols)
                {
                    MessageBox.Show("ยังพบ Column PicBin แบบ VarBinary(New Type) อยู่ การ Migration ระบบน่าจะผิดปกติ กรูณาติต่อฝ่าย Service Contoso\nดำเนินการ RollbackUsingPictureFromImage ไม่ได้");
                    return;
                }

                // The column rename comes first. dbVersion is then recomputed so that code run
                // later sees the rolled-back schema, not the varbinary one.
                m_dbAgent.RenameColumnsToImage();
                dbVersion = CheckDbVersion();

                // The migration log gets an entry only after the rename and version check succeed.
                // An exception skips straight to the catch, so nothing is logged.
                ClassLogManager.Write(migrationLogFile,
                    "=== Rollback Using DbTYpe Image (Old) ===");

                MessageBox.Show("ระบบได้ rollback กลับไปใช้ Picture (Image) แล้ว",
                    "Completed", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Error: {ex.Message}");
            }
        }
        #endregion

        /// <summary>
        /// Opens a modal comparison form that works through the same m_dbAgent connection.
        /// </summary>
        private void samplingViewOriginalVSCopyImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var frm = new FormSamplingCompare(m_dbAgent) { StartPosition = FormStartPosition.CenterParent };
            frm.ShowDialog();
        }

        private void alterCharToVarcharInSQLTableToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Runs the full char-to-nvarchar migration at once on click, with no confirmation
            // prompt. Whatever text the agent returns is shown in a rich-text window.
            var result = m_dbAgent.FullCharToNvarcharMigration();
            FormShowRichText.Show("Result", result);
        }


        private void upgradeSQLManuallyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            #region Check PassWord
            // Gates the manual upgrade behind a password dialog. The entered text must equal a
            // fixed string. Otherwise the dialog is disposed and the handler returns.
            FormGetPw form = new FormGetPw(Location) ;
            form.StartPosition = FormStartPosition.CenterParent ;
            form.ShowDialog();
            if( form.pw != "<upgrade-password>" )
            {
                MessageBox.Show("PW ไม่ถูกต้องกรุณาติดต่อบริษัทฯ เพื่อขอความช่วยเหลือในกรณีนี้\n\nเพราะโดยปกติจะไม่อนุญาติให้ผู้ใช้งานทำการ Upgrade DATABASE ได้เองเพราะโปรแกรม จะทำการ Upgrade ให้โดยอัตโนมัติ ในครั้งแรกที่ใช้โปรแกรม") ;
                form.Dispose() ;
                return ;
            }
            form.Dispose() ;
            #endregion
            // A second Yes/No confirmation is needed after the password. Only Yes runs
            // updateAllVersionTo1104.
            DialogResult result = MessageBox.Show("คุณแน่ไจว่าจะทำการ Update ฐานข้อมูลให้เป็น Version 11.0.4 หรือไม่\n\nควรได้รับคำแนะนำจากฝ่ายบริการหลังการขายของทางบริษัทฯ ก่อนดำเนินการ", "WARNING", MessageBoxButtons.YesNo);
            if( result == DialogResult.Yes ) 
                updateAllVersionTo1104();
        }

        /// <summary>
        /// Because e.Cancel is set every time, this handler never lets the window close. Closing is
        /// always turned into the logout action.
        /// </summary>
        private void Mainform_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Don't close Form!, but Log Out instead.
            e.Cancel = true;
            this.bLogOut_Click(sender, e);

        }

        /// <summary>
        /// Edits the foot switch setting. It runs only when access() returns true.
        /// </summary>
        private void menuFoot_Click(object sender, EventArgs e)
        {
            // Edit foot stramp 
            if (access())
            {
                FormEditFootStramp form = new FormEditFootStramp();
                form.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                form.EnableFootDevice = bEnableFoot;
                form.FootDeviceName = m_footName;
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // The in-memory fields change before the config writes. If a write throws, the
                    // running session keeps the new values but the file may still hold the old
                    // ones.
                    bEnableFoot = form.EnableFootDevice;
                    m_footName = form.FootDeviceName;
                    try
                    {
                        configFile.update("/colposcopy/config/enablefoot", bEnableFoot.ToString());
                        configFile.update("/colposcopy/config/footname", m_footName);
                    }
                    catch (Exception error)
                    {
                        MessageBox.Show(error.Message);
                    }
                }
                // The dialog is disposed whether the user accepted or cancelled.
                form.Dispose();
            }
        }



        /// <summary>
        /// Shows the DICOM log file in a modal viewer.
        /// </summary>
        private void mnuViewDcmLog_Click(object sender, EventArgs e)
        {
            if (!File.Exists(logFilePath))
            {
                MessageBox.Show("Log file not found.");
                return;
            }


            using (FormDisplayLog form = new FormDisplayLog(Location))
            {
                try
                {
                    FileInfo fileInfo = new FileInfo(logFilePath);
                    // The threshold is 5 * 1024 * 1024 = 5,242,880 bytes. A larger file asks
                    // before loading. Answering No returns inside the using block, which still
                    // disposes the form.
                    if (fileInfo.Length > 5 * 1024 * 1024)
                    {
                        if (MessageBox.Show("Log file is large. Load anyway?", "Warning",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                            return;
                    }

                    // ReadToEnd loads the whole file into memory as one string. If reading fails,
                    // the message is shown and the viewer still opens with whatever LogText holds.
                    using (StreamReader reader = new StreamReader(logFilePath))
                        form.LogText = reader.ReadToEnd();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
                form.StartPosition = FormStartPosition.CenterParent;
                form.ShowDialog();
            }

        }

        /// <summary>
        /// Builds the colposcopy statistics report. The dialog's default range runs from the
        /// earliest to the latest visit date in the database.
        /// </summary>
        private void mColpoStatRpt_Click(object sender, EventArgs e)
        {
            DateTime dFrom, dTo;
            try
            {
                // If either date can't be converted, the report is skipped and the error is shown.
                dFrom = Convert.ToDateTime(m_dbAgent.Get_minDateVisit());
                dTo = Convert.ToDateTime(m_dbAgent.Get_maxDateVisit());
            }
            catch (Exception error)
            {
                MessageBox.Show(error.Message);
                return;
            }
            FormStatReport form = new FormStatReport(dFrom, dTo);

            form.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            if (form.ShowDialog() == DialogResult.OK)
            {
                if (form.selectAllVisit)
                {
                    // For all visits, the report captions are month/year strings taken from the
                    // database range, such as "3/Y" to "11/Y".
                    showReport("rptColpoStat.rpt", m_dbAgent.Get_PatientLogDetail(), dFrom.Month.ToString() + "/" + dFrom.Year.ToString(), dTo.Month.ToString() + "/" + dTo.Year.ToString());

                }
                else if (form.selectRange)
                {
                    // startDate and endDate are split on '/' and read as month at index 0 and year
                    // at index 1.
                    string[] fromDate = form.startDate.Split(new char[] { '/' }),
                             toDate = form.endDate.Split(new char[] { '/' });
                    string chosenEndDate = form.endDate;
                    try
                    {
                        // The end month moves forward by one before the query. For example, 5/Y
                        // becomes 6/Y, and 12/Y rolls over to 1/(Y+1). A month or year that isn't
                        // a number throws, shows a message, and no report is made.
                        int toMonth = Convert.ToInt32(toDate[0]);
                        if (toMonth < 12)
                        {
                            toMonth++;
                            toDate[0] = toMonth.ToString();
                        }
                        else
                        {
                            toDate[0] = "1";
                            int toYear = Convert.ToInt32(toDate[1]);
                            toYear++;
                            toDate[1] = toYear.ToString();
                        }
                    }
                    catch (Exception error)
                    {
                        MessageBox.Show(error.Message);
                        return;
                    }
                    // The query gets the shifted end month, but the caption shows chosenEndDate,
                    // which is the month the user picked.
                    showReport("rptColpoStat.rpt", m_dbAgent.Get_PatientLogDetail(fromDate[0], fromDate[1], toDate[0], toDate[1]), fromDate[0] + "/" + fromDate[1], chosenEndDate);
                }

            }
            form.Dispose();
        }

        /// <summary>
        /// Menu alias for the visit report button.
        /// </summary>
        private void mnPatVisitRpt_Click(object sender, EventArgs e)
        {
            this.bVisitReport_Click(sender, e);
        }

        /// <summary>
        /// Menu alias for the remind report button.
        /// </summary>
        private void mnRemindRpt_Click(object sender, EventArgs e)
        {
            this.bRemindReport_Click(sender, e);
        }

        /// <summary>
        /// Chooses the capture source. The config value may be the legacy "TRUE"/"FALSE" or a
        /// number.
        /// </summary>
        private void menuVideoDevice_Click(object sender, EventArgs e)
        {
            try
            {
                FormSetupVideoDevice form = new FormSetupVideoDevice();
                form.StartPosition = FormStartPosition.CenterParent;

                string useInternal = configFile.read("/colposcopy/config/UseInternalCapture");
                // "TRUE" maps to capture ID 0 and "FALSE" to 1. Any other value must already be
                // numeric. A non-numeric value throws in Convert.ToInt32 and is reported by the
                // catch before the dialog opens.
                if (useInternal == "TRUE")
                {
                    useInternal = "0";
                }
                else if (useInternal == "FALSE")
                {
                    useInternal = "1";
                }
                form.mUseCaptureID = Convert.ToInt32(useInternal);
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // The ID is saved back as a number, so after the first save the TRUE/FALSE
                    // mapping above is no longer hit.
                    configFile.update("/colposcopy/config/UseInternalCapture", form.mUseCaptureID.ToString());
                    m_UserInternalCapture = form.mUseCaptureID;
                }
                form.Close();
                form.Dispose();
            }
            catch (Exception error)
            {
                MessageBox.Show(error.Message);
            }
        }

        private void updateCount()
        {
            // Shows how many rows the patient grid holds, which the visible-row text box displays.
            this.tVisibleRow.Text = this.dgPatientList.RowCount.ToString();
        }

        /// <summary>
        /// PACS setup. It uses the same FormDicomSetup as the worklist setup, with the worklist
        /// fields turned off.
        /// </summary>
        private void menuPacs_Click(object sender, EventArgs e)
        {
            if (access())
            {
                FormDicomSetup form = new FormDicomSetup(localAe, targetAe, pacsHost, pacsPort, modality, accNumPrefix);
                form.EnableWmlSetup = false;
                form.AutoGenAccNum = bAutoGenAccNum;
                form.StartPosition = FormStartPosition.CenterParent;

                if (form.ShowDialog() == DialogResult.OK)
                {
                    // The config file is written before the in-memory fields are replaced.
                    // accNumPrefix and bAutoGenAccNum are shared with the worklist setup dialog.
                    configFile.update("/colposcopy/config/localAe", form.LocalAe);
                    configFile.update("/colposcopy/config/targetAe", form.TargetAe);
                    configFile.update("/colposcopy/config/pacsHost", form.Host);
                    configFile.update("/colposcopy/config/pacsPort", form.Port);
                    configFile.update("/colposcopy/config/modality", form.Modality);
                    configFile.update("/colposcopy/config/AccNumPrefix", form.AccNumPrefix);
                    configFile.update("/colposcopy/config/AutoGenAccNum", form.AutoGenAccNum.ToString());

                    localAe = form.LocalAe;
                    targetAe = form.TargetAe;
                    pacsHost = form.Host;
                    pacsPort = form.Port;
                    modality = form.Modality;
                    accNumPrefix = form.AccNumPrefix;
                    bAutoGenAccNum = form.AutoGenAccNum;

                    // Refreshes the PACS summary text so it matches the values just saved.
                    tPac.Text = "Setup for PACS:\r\nLocalAE: " + localAe + "\r\nTargetAE: " +
                                targetAe + "\r\nHost: " + pacsHost + "\r\nPort: " +
                                pacsPort + "\r\nModality: " + modality + "\r\nAccNumPrefix: " + accNumPrefix + "\r\nAutoGenAccNum: " + bAutoGenAccNum.ToString();

                }
                form.Close();
                form.Dispose();
            }
        }

        /// <summary>
        /// Toggles the checkmark, saves the new state, then applies it to every split container.
        /// </summary>
        private void menuFixSplitPanel_Click(object sender, EventArgs e)
        {
            menuFixSplitPanel.Checked = !menuFixSplitPanel.Checked;
            ConfigureFile.update("/colposcopy/config/FixSplitPanel", menuFixSplitPanel.Checked.ToString());
            fixSplit(menuFixSplitPanel.Checked);

        }

        /// <summary>
        /// Also sets the menu checkmark, so it can apply a stored value without going through the
        /// click handler. It locks or unlocks all seven splitters together.
        /// </summary>
        private void fixSplit(bool f)
        {
            menuFixSplitPanel.Checked = f;
            splitContainer1.IsSplitterFixed = f;
            splitContainer2.IsSplitterFixed = f;
            splitContainer3.IsSplitterFixed = f;
            splitContainer4.IsSplitterFixed = f;
            splitContainer5.IsSplitterFixed = f;
            splitContainer6.IsSplitterFixed = f;
            splitContainer7.IsSplitterFixed = f;
        }

        /// <summary>
        /// Opens the database export form modally, passing it m_dbAgent.
        /// </summary>
        private void mnExcel_Click(object sender, EventArgs e)
        {
            var frm = new FormExportDb(m_dbAgent) { StartPosition = System.Windows.Forms.FormStartPosition.CenterParent };
            frm.ShowDialog();
        }

        /// <summary>
        /// Only flips and saves the flag. No capture code is touched here.
        /// </summary>
        private void menuFixCaptureFrame_Click(object sender, EventArgs e)
        {
            menuFixCaptureFrame.Checked = !menuFixCaptureFrame.Checked;
            configFile.update("/colposcopy/config/FixCaptureFrame", menuFixCaptureFrame.Checked.ToString());
        }

        /// <summary>
        /// Hides or shows the worklist pane by collapsing Panel1 of splitContainer6. The pane state
        /// is not saved.
        /// </summary>
        private void mnuHideMwl_Click(object sender, EventArgs e)
        {
            if (mnuHideMwl.Checked)
            {
                mnuHideMwl.Checked = false;
                splitContainer6.Panel1Collapsed = false;
            }
            else
            {
                mnuHideMwl.Checked = true;
                splitContainer6.Panel1Collapsed = true;
            }
        }

        /// <summary>
        /// Worklist server setup. The dialog starts from the current MWL fields plus the shared
        /// accession-number settings.
        /// </summary>
        private void menuMwl_Click(object sender, EventArgs e)
        {
            if (access())
            {
                FormDicomSetup form = new FormDicomSetup(MwlLocalAe, MwlTargetAe, MwlHost, MwlPort, MwlModality, accNumPrefix);
                form.EnableWmlSetup = true;
                form.MwlDateFormat = mwlDateFormat;
                form.MwlNameSeperator = mwlNameSeperator;
                form.MwlNameFormat = mwlNameFormat;
                form.MwlCultureInfo = mwlCulture;
                form.AutoGenAccNum = bAutoGenAccNum;
                form.StartPosition = FormStartPosition.CenterParent;

                try
                {
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        // Fields are assigned before the config writes. The catch covers both, so
                        // a failed write leaves memory updated and the file only partly written.
                        MwlLocalAe = form.LocalAe;
                        MwlTargetAe = form.TargetAe;
                        MwlHost = form.Host;
                        MwlPort = form.Port;
                        MwlModality = form.Modality;
                        mwlDateFormat = form.MwlDateFormat;
                        mwlNameSeperator = form.MwlNameSeperator;
                        mwlNameFormat = form.MwlNameFormat;
                        mwlCulture = form.MwlCultureInfo;
                        bAutoGenAccNum = form.AutoGenAccNum;
                        configFile.update("/colposcopy/config/MwlLocalAe", MwlLocalAe);
                        configFile.update("/colposcopy/config/MwlTargetAe", MwlTargetAe);
                        configFile.update("/colposcopy/config/MwlHost", MwlHost);
                        configFile.update("/colposcopy/config/MwlPort", MwlPort);
                        configFile.update("/colposcopy/config/MwlModality", MwlModality);
                        configFile.update("/colposcopy/config/MwlDateFormat", mwlDateFormat);
                        configFile.update("/colposcopy/config/MwlNameSeperator", mwlNameSeperator);
                        configFile.update("/colposcopy/config/MwlCulture", mwlCulture);
                        configFile.update("/colposcopy/config/MwlNameFormat", mwlNameFormat);

                        // The summary text is rebuilt only when the user accepts the dialog.
                        tMWL.Text = "Setup for MWL:\r\nLocalAE: " + MwlLocalAe + "\r\nTargetAE: " +
                                    MwlTargetAe + "\r\nHost: " + MwlHost + "\r\nPort: " +
                                    MwlPort + "\r\nModality: " + MwlModality + "\r\nDateFormat: " + mwlDateFormat + "\r\nCulture Info: " + mwlCulture + "\r\nNameSeperator: " + mwlNameSeperator + "\r\nNameFormat: " + mwlNameFormat;

                    }
                }
                catch (Exception error)
                {
                    MessageBox.Show(error.Message);
                }
                form.Close();
                form.Dispose();
            }
        }

        /// <summary>
        /// Prepares the worklist grid and the PACS/MWL summary texts. It can be called more than
        /// once.
        /// </summary>
        private void initializeMwlPane()
        {
            try
            {
                // The null check makes the columns and event hooks get added only once. Without
                // it, a second call would attach every handler again and fire each one twice.
                if (rq == null)
                {
                    // Initialize the worklist table.
                    this.rq = new System.Data.DataTable("RQ");
                    // The column order must match the order of values passed to Rows.Add in
                    // QueryBtn_Click, because rows are added by position. The names "Patient
                    // Name", "Patient ID" and "Patient BirthDate" are also read by name in
                    // dgvWorklist_CellClick.
                    this.rq.Columns.Add(new System.Data.DataColumn("Patient Name", typeof(System.String)));
                    this.rq.Columns.Add(new System.Data.DataColumn("Requested Procedure Description", typeof(System.String)));
                    this.rq.Columns.Add(new System.Data.DataColumn("Requesting Physicians Name", typeof(System.String)));
                    this.rq.Columns.Add(new System.Data.DataColumn("Referring Physicians Name", typeof(System.String)));
                    this.rq.Columns.Add(new System.Data.DataColumn("Patient ID", typeof(System.String)));
                    this.rq.Columns.Add(new System.Data.DataColumn("Accession Number", typeof(System.String)));
                    this.rq.Columns.Add(new System.Data.DataColumn("Scheduled Procedure Step Description", typeof(System.String)));
                    this.rq.Columns.Add(new System.Data.DataColumn("Modality", typeof(System.String)));
                    this.rq.Columns.Add(new System.Data.DataColumn("Scheduled Station AE Title", typeof(System.String)));
                    this.rq.Columns.Add(new System.Data.DataColumn("ProcedureStartDate", typeof(System.String)));
                    this.rq.Columns.Add(new System.Data.DataColumn("Study Instance ID", typeof(System.String)));
                    this.rq.Columns.Add(new System.Data.DataColumn("Patient BirthDate", typeof(System.String)));
                    this.rq.Columns.Add(new System.Data.DataColumn("Patient Sex", typeof(System.String)));

                    dgvWorklist.DataSource = this.rq;

                    // add in the UI events for the checkboxes
                    this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
                    this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
                    this.checkBox3.CheckedChanged += new System.EventHandler(this.checkBox3_CheckedChanged);
                    dgvWorklist.CellClick += new DataGridViewCellEventHandler(dgvWorklist_CellClick);
                }

                // The summary texts are set on every call, even when the table already existed.
                tPac.Text = "Setup for PACS:\r\nLocalAE: " + localAe + "\r\nTargetAE: " +
                            targetAe + "\r\nHost: " + pacsHost + "\r\nPort: " +
                            pacsPort + "\r\nModality: " + modality;

                tMWL.Text = "Setup for MWL:\r\nLocalAE: " + MwlLocalAe + "\r\nTargetAE: " +
                            MwlTargetAe + "\r\nHost: " + MwlHost + "\r\nPort: " +
                            MwlPort + "\r\nModality: " + MwlModality + "\r\nDateFormat: " + mwlDateFormat + "\r\nCulture Info: " + mwlCulture + "\r\nNameSeperator: " + mwlNameSeperator + "\r\nNameFormat: " + mwlNameFormat + "\r\nAutoGenAccNum: " + bAutoGenAccNum.ToString();
            }
            catch (Exception error)
            {
                MessageBox.Show("Initial MwlPane error: " + error.Message);
            }
        }

        // Cross-thread update for QueryBtn
        private delegate void SafeCallDelegateQueryBtn(bool b);
        /// <summary>
        /// Called from both the UI thread and the await continuation. Invoke marshals the call onto
        /// the control's thread, and the method then re-enters itself on the else branch. The wait
        /// picture shows exactly while the button is disabled.
        /// </summary>
        private void QueryBtnEnable(bool b)
        {
            if (this.QueryBtn.InvokeRequired)
            {
                SafeCallDelegateQueryBtn d = new SafeCallDelegateQueryBtn(QueryBtnEnable);
                this.QueryBtn.Invoke(d, new object[] { b });
            }
            else
            {
                this.QueryBtn.Enabled = b;
                this.PicWait.Visible = !b;
            }
        }

        // Cross-thread refresh for dgvWorklist and tTotalMwl
        private delegate void SafeCallDgvWorkListRefresh();
        /// <summary>
        /// Same marshaling pattern as QueryBtnEnable. ResumeLayout here pairs with the
        /// SuspendLayout done at the start of QueryBtn_Click.
        /// </summary>
        private void RefreshDgvWorkList()
        {
            if (this.dgvWorklist.InvokeRequired)
            {
                SafeCallDgvWorkListRefresh d = new SafeCallDgvWorkListRefresh(RefreshDgvWorkList);
                this.dgvWorklist.Invoke(d);
            }
            else
            {
                // Rebinding rq brings back the binding that QueryBtn_Click cleared before the
                // query, and the total shows the new row count.
                this.dgvWorklist.ResumeLayout(true);
                this.dgvWorklist.DataSource = rq;
                tTotalMwl.Text = rq.Rows.Count.ToString();
            }
        }

        /// <summary>
        /// Queries the worklist server. The grid is unbound and the button disabled while the query
        /// runs, and both are restored in the finally block.
        /// </summary>
        private async void QueryBtn_Click(object sender, EventArgs e)
        {
            dgvWorklist.SuspendLayout();
            dgvWorklist.DataSource = null;

            QueryBtnEnable(false);

            string errorMsg = "";
            bool noWorklistFound = false;

            // All control values are read here on the UI thread, because the background lambda
            // must not touch controls.
            string stationName = StationNameEdit.Text;
            bool exactDate = checkBox3.Checked;
            bool fromChecked = checkBox2.Checked;
            bool toChecked = checkBox1.Checked;
            DateTime exactDt = dateExact.Value;
            DateTime fromDt = dateStartDate.Value;
            DateTime toDt = dateEndDate.Value;
            bool anyModality = cbAnyModality.Checked;
            string queryModality = MwlModality;
            // Clone copies only the schema. The background thread fills this separate table, and
            // rq itself is changed only on the UI thread after the await.
            var resultTable = rq.Clone();

            try
            {
                // *** Network query on background thread — UI stays responsive ***
                await Task.Run(() =>
                {
                    // The query object is built from the captured filters: exact date, from/to
                    // dates, station name, and either any modality or the configured MwlModality.
                    DCXOBJ dcxWorkList = MeHand.CreateWorkListObject(stationName, exactDate, exactDt, fromChecked, fromDt, toChecked, toDt, anyModality, queryModality);

                    // The state starts as error and requestAssoc updates it by ref. If the
                    // association succeeds but the state is never set to success, it counts as "no
                    // worklist found".
                    var state = DCXOBJ.DCXMSGSTATE.STATE_ERROR;
                    DCXASSOC.DCXRESULT result;
                    string assocErrMsg = "";
                    var dcxAssoc = MeHand.requestAssoc(dcxWorkList, ref state, out result, out assocErrMsg);

                    if (result == DCXASSOC.DCXRESULT.RESULT_OK)
                    {
                        switch (state)
                        {
                            // Pending, error and any unknown state all count as no worklist found.
                            // A success with zero responses leaves the table empty and shows no
                            // message.
                            case DCXOBJ.DCXMSGSTATE.STATE_PENDING:
                            case DCXOBJ.DCXMSGSTATE.STATE_ERROR:
                            default:
                                noWorklistFound = true;
                                break;
                            case DCXOBJ.DCXMSGSTATE.STATE_SUCCESS:
                                {
                                    var responses = (rzdcxLib.DCXOBJ[])dcxAssoc.getQueryResponses();

                                    foreach (var objWorklist in responses)
                                    {
                                        // Each tag packs the DICOM group in the upper 16 bits and
                                        // the element in the lower 16. For example, 0x100010 is
                                        // group 0x0010, element 0x0010. A missing element comes
                                        // back as "N/A".
                                        string patientName = getElementByTagID(objWorklist, 0x100010),
                                               patientId = getElementByTagID(objWorklist, 0x100020),
                                               birthDate = getElementByTagID(objWorklist, 0x100030),
                                               patientSexVal = getElementByTagID(objWorklist, 0x100040),
                                               requestPhyName = getElementByTagID(objWorklist, 0x321032),
                                               accessionNumber = getElementByTagID(objWorklist, 0x80050),
                                               requestedProcDesc = getElementByTagID(objWorklist, 0x321060),
                                               referringPhyName = getElementByTagID(objWorklist, 0x80090),
                                               procDesc = getElementByTagID(objWorklist, 0x400007),
                                               modality = getElementByTagID(objWorklist, 0x80060),
                                               stationAE = getElementByTagID(objWorklist, 0x400001),
                                               procDate = getElementByTagID(objWorklist, 0x400002),
                                               studyInstanceID = getElementByTagID(objWorklist, 0x20000D);

                                        // Values go in by position, in the column order set up in
                                        // initializeMwlPane.
                                        resultTable.Rows.Add(patientName,
                                                             requestedProcDesc,
                                                             requestPhyName,
                                                             referringPhyName,
                                                             patientId,
                                                             accessionNumber,
                                                             procDesc,
                                                             modality,
                                                             stationAE,
                                                             procDate,
                                                             studyInstanceID,
                                                             birthDate,
                                                             patientSexVal);

                                        // Each response object is released as soon as its values
                                        // are copied into the row.
                                        ReleaseComObject(objWorklist);
                                    }
                                    break;
                                }
                        }
                    }
                    else
                    {
                        // Only error, abort and reject fill errorMsg. Any other failed result
                        // leaves both flags unset, so the grid just ends up empty with no message.
                        switch (result)
                        {
                            case DCXASSOC.DCXRESULT.RESULT_ERROR:
                            case DCXASSOC.DCXRESULT.RESULT_ABORT:
                            case DCXASSOC.DCXRESULT.RESULT_REJECT:
                                errorMsg = $"Error : {result}\n{assocErrMsg}";
                                break;
                        }
                    }

                    MeHand.ReleaseComObject(dcxWorkList);
                    MeHand.ReleaseComObject(dcxAssoc);
                });
                // *** End background thread — back on UI thread ***

                rq.Clear();
                foreach (DataRow row in resultTable.Rows)
                    rq.ImportRow(row);

                // The grid is refreshed before any message box, so after an error it shows the
                // emptied table.
                RefreshDgvWorkList();

                // MessageBox must run on main thread
                if (!string.IsNullOrEmpty(errorMsg))
                {
                    // The return still passes through finally, so the button is re-enabled on the
                    // error path too.
                    MessageBox.Show(this, errorMsg, "Query WorkList Fail!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                if (noWorklistFound)
                {
                    MessageBox.Show(this, "No Worklist was found!", "Worklist", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            finally
            {
                QueryBtnEnable(true);
                dgvWorklist.ResumeLayout(true);
            }
        }

        /// <summary>
        /// Never throws. A missing element, a null value or any exception all give "N/A". That
        /// means worklist cells are never empty for missing tags. A birth date of "N/A", for
        /// example, later fails ParseExact in bNewPatientFromMwl_Click.
        /// </summary>
        private string getElementByTagID(rzdcxLib.DCXOBJ obj, int tagId)
        {
            try
            {
                var elm = obj.getElementByTag(tagId);
                if (elm != null && elm.Value != null)
                    return elm.Value.ToString();
                return "N/A";
            }
            catch
            {
                return "N/A";
            }
        }
        /// <summary>
        /// The IsComObject check lets this accept plain objects as well as COM objects, and it
        /// ignores null.
        /// </summary>
        private void ReleaseComObject(Object o)
        {
            // Mono's ReleaseComObject throws for an object that is not a COM object, as the
            // rzdcxLib replacement's are.
            if (o != null && Marshal.IsComObject(o))
                Marshal.ReleaseComObject(o);
        }

        /// <summary>
        /// checkBox1 is the "to" date filter. Turning it on clears the exact-date box, and that
        /// box's own handler then disables the exact-date picker.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox1.Checked)
            {
                checkBox3.Checked = false;
                dateEndDate.Enabled = true;
            }
            else
                dateEndDate.Enabled = false;
        }

        /// <summary>
        /// checkBox2 is the "from" date filter. Like checkBox1, it excludes the exact-date option.
        /// </summary>
        private void checkBox2_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox2.Checked)
            {
                checkBox3.Checked = false;
                dateStartDate.Enabled = true;
            }
            else
                dateStartDate.Enabled = false;
        }

        /// <summary>
        /// checkBox3 selects one exact date. Clearing the two range boxes fires their handlers,
        /// which disable both range pickers, so exact date and range are never both checked.
        /// </summary>
        private void checkBox3_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox3.Checked)
            {
                dateExact.Enabled = true;
                checkBox1.Checked = false;
                checkBox2.Checked = false;
            }
            else
                dateExact.Enabled = false;
        }

        /// <summary>
        /// Public response callback. It only releases the object it receives and keeps no data from
        /// it.
        /// </summary>
        public void OnQueryResponseRecievedAction(rzdcxLib.DCXOBJ obj)
        {
            ReleaseComObject(obj);
        }

        /// <summary>
        /// Fills the patient search boxes from the selected worklist row and stores its values for
        /// bNewPatientFromMwl_Click. If no row is selected, SelectedRows[0] throws and the catch
        /// shows the message.
        /// </summary>
        private void dgvWorklist_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                string patientName = dgvWorklist.SelectedRows[0].Cells["Patient Name"].Value.ToString();
                if (patientName.Length == 0)
                    return;

                // An empty separator falls back to "^". This changes the field for the rest of the
                // session but not the config file. Only the first character of the separator is
                // used.
                if (mwlNameSeperator.Length == 0)
                    mwlNameSeperator = "^";

                string[] formatPart = mwlNameFormat.Split(new char[] { mwlNameSeperator[0] });
                int totalPart = formatPart.Length;
                // The three name fields are reset first, so a name that doesn't fit the format
                // leaves them blank instead of holding the previous row's values.
                pInitial = "";
                pName = "";
                pSurName = "";

                if (formatPart.Length != 0)
                {
                    string[] realName = patientName.Split(new char[] { mwlNameSeperator[0] });
                    // A name is split only when it has the same number of parts as the format.
                    // With format "S^N", the name "AAA^BBB" gives pSurName "AAA" and pName "BBB".
                    // "AAA^BBB^CCC" has three parts, so all three fields stay blank.
                    if (realName.Length == totalPart)
                    {
                        int matchedTokens = 0;
                        for (int i = 0; i < totalPart; i++)
                        {
                            switch (formatPart[i])
                            {
                                case "I": matchedTokens += 1; pInitial = realName[i]; break;
                                case "N": matchedTokens += 1; pName = realName[i]; break;
                                case "S": matchedTokens += 1; pSurName = realName[i]; break;
                                default: break;
                            }
                        }
                        // If the counts match but the format holds no I, N or S token, the whole
                        // name goes into pName.
                        if (matchedTokens < 1) pName = patientName;
                    }
                }
                else pName = patientName;

                tSearchPatient.Text = pName;
                tSearchSurName.Text = pSurName;
                // The patient ID becomes pHn and the search box HN. pBd keeps the raw worklist
                // birth-date string for later parsing.
                pHn = dgvWorklist.SelectedRows[0].Cells["Patient ID"].Value.ToString();
                tSearchHn.Text = pHn;
                pBd = dgvWorklist.SelectedRows[0].Cells["Patient BirthDate"].Value.ToString();
            }
            catch (Exception error)
            {
                MessageBox.Show(error.Message);
            }
        }

        /// <summary>
        /// Opens the add-patient dialog pre-filled from the last clicked worklist row. If no row
        /// has been clicked, pBd and the name fields hold whatever they last held.
        /// </summary>
        private void bNewPatientFromMwl_Click(object sender, EventArgs e)
        {
            try
            {
                // The birth date is parsed with exactly mwlDateFormat under the mwlCulture culture
                // name. A mismatched string, "N/A" or an unknown culture name all throw and reach
                // the catch, which points the user to the MWL date, culture and separator
                // settings.
                FormAddPatient form = new FormAddPatient(physician_id, this.tPhyName.Text, m_dbAgent) { StartPosition = System.Windows.Forms.FormStartPosition.CenterParent, DefaultInitial = pInitial, NewPatientFirstName = pName, NewPatientLastName = pSurName, NewPatientHN = pHn, NewPatientBirthDate = System.DateTime.ParseExact(pBd, mwlDateFormat, new System.Globalization.CultureInfo(mwlCulture)) };

                // The patient list is reloaded for the current physician only when a patient was
                // actually added.
                if (form.ShowDialog() == DialogResult.OK)
                    this.update_patientList(physician_id);
                form.Dispose();
            }
            catch (Exception error)
            {
                MessageBox.Show(error.Message + "\nPlease check menu setup Modality worklist server for MWL DateTime formate, MWL CultureInfo and Patient Name Seperator");
            }
        }
    }
}
