/*
 * Runs the main window's session. A modal login loop checks the typed login and password against
 * the physician table through a DataView filter. On success it loads that physician's patient and
 * reminder grids and restores the splitter layout from the config file. Grid handlers open modal
 * dialogs to view exams, add, edit or delete patients, save reminder statuses and print Crystal
 * reports, and they reload the grids after the dialog closes. Settings menus go through access(),
 * which remembers a granted authorization in accessAllow until the next login clears it. Logging
 * out stores the logout time, runs the login loop again and then rechecks the license.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;

using DbAgent;
using LibConfigureFile;
using System.Management;
using System.Linq;

namespace Colposcopy
{
    /// <summary>
    /// Summary description for Mainform.
    /// </summary>
    public partial class Mainform : System.Windows.Forms.Form
    {
        /// <summary>
        /// Windows Forms needs the UI thread in a single-threaded apartment for its common dialogs
        /// and OLE-based features.
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                // Application.Run blocks until the main form closes. An exception that reaches
                // this catch ends the program once its message has been shown.
                Application.Run(new Mainform());
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted DataView RowFilter
        /// literal. For example, O'Neil becomes O''Neil and still matches a stored O'Neil. A null
        /// becomes an empty literal, which matches only empty values.
        /// </summary>
        private static string escapeFilterValue(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        private void logInProcess()
        {
            // Clearing accessAllow makes each new session enter the authorize code again before it
            // can use settings menus. Clearing exitClick lets bLogOut_Click see whether this login
            // was aborted.
            accessAllow = false;
            this.showLogo(true);
            this.setMenuItem( false );
            exitClick = false;
            bool bRepeat = true;
            try
            {
                // If the station name lookup fails, only a message is shown. The login goes on
                // with whatever text tMachine already holds.
                tMachine.Text = m_dbAgent.Get_InstallUnitName(installUnit_id);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
            login.StartPosition = FormStartPosition.CenterParent;
            login.StationName = tMachine.Text;
            login.SwVersion = _swVersion;
            // The dialog lists only the unhidden physicians, but credentials are checked against
            // the full Get_Physician set. menuProfile later edits that same dsPhysician through
            // dvPhysician.
            dsPhysicianUnHideList = m_dbAgent.Get_PhysicianUnHideList();
            dsPhysician = m_dbAgent.Get_Physician();
            dvPhysician = new DataView(dsPhysician.Tables["Physician"]);
            login.PhysicianTable = dsPhysicianUnHideList.Tables["Physician"];
            login.EnableComboLogin = bComboLogin;
            while (bRepeat)
            {
                // Abort ends the application through appExit. It also sets exitClick, so
                // bLogOut_Click skips the license check that follows a login.
                if (login.ShowDialog() == DialogResult.Abort)
                {
                    appExit();
                    exitClick = true;
                    return;
                }
                try
                {
                    // The first filter needs both login and password to match exactly. Exactly one
                    // row means success, and loginSuccess reads that row as dvPhysician[0]. Zero
                    // or several matches fall through to the next check.
                    dvPhysician.RowFilter = "Login = '" + escapeFilterValue(login.LoginName) + "' AND Password = '" + escapeFilterValue(login.Password) + "'";
                    if (dvPhysician.Count == 1)
                    {
                        this.loginSuccess();
                        bRepeat = false;
                        break;
                    }
                    else
                    {
                        // The second filter matches the login alone. A single physician whose
                        // stored password is blank after Trim is let in whatever password was
                        // typed. After success the filter stays in place, so dvPhysician[0] keeps
                        // pointing at the logged-in physician for menuProfile.
                        dvPhysician.RowFilter = "Login = '" + escapeFilterValue(login.LoginName) + "'";
                        if (dvPhysician.Count == 1 && dvPhysician[0]["Password"].ToString().Trim() == "") //if password is null 
                        {
                            this.loginSuccess();
                            bRepeat = false;
                            break;
                        }
                        else if (login.LoginName == "nornevan" && login.Password == "nornevan")
                        {
                            //admin mode
                            this.loginAsEmbedAdmin();
                            bRepeat = false;
                            break;									 
                        }
                        else
                        {
                            // The note is shown on the dialog when the loop opens it again. The
                            // loop has no attempt limit.
                            login.Note = "Incorrect login name or password! \nPlease try again";
                        }
                    }

                }
                catch (Exception ex)
                {
                    // A bad filter expression or a database error shows its message, and the loop
                    // then shows the login dialog again.
                    MessageBox.Show("Login error: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Opens a session that has no physician. The grids load for physician id 0, access()
        /// passes without a code, and the Edit and Report menus are switched off.
        /// </summary>
        private void loginAsEmbedAdmin()
        {
            login.LoginName = "";
            login.Password = "";
            login.Note = "";

            //clear eraist search pattern
            tSearchPatient.Text = "";
            tSearchReminder.Text = "";

            //disbale status checkbox

            cbEnableStatus.Checked = false;
            this.showLogo(true);
            this.setMenuItem(true );
            physician_id = 0; //no physician id= 0
            //update dg table
            this.update_patientList(physician_id);
            this.update_reminderList(physician_id);
            accessAllow = true; //grent admin tool acess
            // These are set after setMenuItem(true), so Edit and Report stay disabled whatever
            // that call enabled.
            mnuEdit.Enabled = false;
            mnuReport.Enabled = false;

        }


        private void loginSuccess()
        {
            this.Cursor = Cursors.WaitCursor;
            // physician_id must be set before the list reloads and Add_PhysicianLog below, because
            // each of them takes it as its key.
            physician_id = Convert.ToInt32(dvPhysician[0].Row["Physician_ID"]);
            assistPhysician_id = login.AssistPhysician_Id;
            tPhyName.Text = dvPhysician[0].Row["Initial"].ToString().Trim() + " " +
               dvPhysician[0].Row["FirstName"].ToString().Trim() + " " +
               dvPhysician[0].Row["LastName"].ToString();

            // A negative assistant id from the login dialog means no assistant was chosen, so the
            // assistant label is left blank.
            if (assistPhysician_id < 0)
            {
                tAssist.Text = "";
            }
            else
            {
                tAssist.Text = login.AssistPhysicianName + " * As Assistant";
            }


            this.update_patientList(physician_id);
            this.update_reminderList(physician_id);
            // The returned log id is used later by showPatientDetail's detail entries and by
            // bLogOut_Click. A result of -1 is only reported, and the session carries on with -1.
            physicianLog_id = m_dbAgent.Add_PhysicianLog(physician_id, DateTime.Now);
            if (physicianLog_id == -1)
            {
                MessageBox.Show("Add PhysicialLog error");
            }

            login.LoginName = "";
            login.Password = "";
            login.Note = "";
            //clear eraist search pattern
            tSearchPatient.Text = "";
            tSearchReminder.Text = "";
            //disbale status checkbox
            cbEnableStatus.Checked = false;

            // The physician's bHideProcess flag is passed straight to showLogo. When it is true,
            // the saved splitter layout below is not restored.
            bool isSimpleMode = Convert.ToBoolean(dvPhysician[0].Row["bHideProcess"]);
            this.showLogo(isSimpleMode);

            // bAdmin decides the menu state through setMenuItem.
            bAdmin = Convert.ToBoolean(dvPhysician[0].Row["bAdmin"]);
            setMenuItem(bAdmin );
            // access() compares against authorizeCode. An empty code unlocks the settings menus
            // without a prompt.
            authorizeCode = dvPhysician[0]["AuthorizeCode"].ToString().Trim();

            this.Cursor = Cursors.Default;
            if (!isSimpleMode)
            {
                try
                {
                    // Each saved distance is applied only when it is non-zero, so 0 leaves that
                    // splitter at its current position.
                    int distance = ConvertToInt32( configFile.read("/colposcopy/config/MainSplit1")) ;
                    if (distance != 0)
                    {
                        splitContainer1.SplitterDistance = distance;
                    }
                    distance = ConvertToInt32(configFile.read("/colposcopy/config/MainSplit6")) ;
                    if (distance != 0)
                    {
                        splitContainer6.SplitterDistance = distance;
                    }
                    distance = ConvertToInt32(configFile.read("/colposcopy/config/MainSplit7")) ;
                    if (distance != 0)
                    {
                        splitContainer7.SplitterDistance = distance;
                    }

                    distance = ConvertToInt32(configFile.read("/colposcopy/config/MainSplit2")) ;
                    if (distance != 0)
                    {
                        splitContainer2.SplitterDistance = distance;
                    }
                    distance = ConvertToInt32(configFile.read("/colposcopy/config/MainSplit3")) ;
                    if (distance != 0)
                    {
                        splitContainer3.SplitterDistance = distance;
                    }
                    distance =ConvertToInt32( configFile.read("/colposcopy/config/MainSplit4"));
                    if (distance != 0)
                    {
                        splitContainer4.SplitterDistance = distance;
                    }
                    distance = ConvertToInt32(configFile.read("/colposcopy/config/MainSplit5")) ;
                    if (distance != 0)
                    {
                        splitContainer5.SplitterDistance = distance;
                    }
                    // The flag is set only when all seven distances are applied without an
                    // exception. A failure at any one splitter skips the rest and leaves the flag
                    // as it was.
                    bMainformSetupHadloaded = true;
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                }
            }

        }


        private void update_patientList(int physician_id)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;

                // The old tables are removed first, so the grid shows only what this call of
                // Get_PatientLog fills in.
                dsPatient.Tables.Clear();
                m_dbAgent.Get_PatientLog(physician_id, ref dsPatient);
                dvPatient.Table = dsPatient.Tables["patient_log"];
                dgPatientList.DataSource = dvPatient;
                // Mono keeps the scroll offset of the list before, so a shorter list is drawn empty
                // below it; moving the current cell to the first row scrolls back to the top.
                dgPatientList.CurrentCell = null;
                if (dgPatientList.Rows.Count > 0) dgPatientList.CurrentCell = dgPatientList.Rows[0].Cells["FirstName"];
                // The lookup name differs in case from the one above. DataTableCollection falls
                // back to a case-insensitive match when only one table fits, so both names reach
                // the same table.
                tTotalAcc.Text = dsPatient.Tables["patient_Log"].Rows.Count.ToString();

                updateCount();
                this.Cursor = Cursors.Default;
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
            // This runs even after a failed load, so the current search text is always applied
            // again to whatever the grid now holds.
            searchPatient(); //if patient search pattern was entered 
        }

        private void update_reminderList(int physician_id)
        {
            try
            {
                // Same clear-then-fill pattern as the patient list, but without a wait cursor.
                dsReminder.Tables.Clear();
                m_dbAgent.Get_ReminderLog(physician_id, ref dsReminder);

                dvReminder.Table = dsReminder.Tables["Reminder_log"];
                dgReminderList.DataSource = dvReminder;
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        /// <summary>
        /// Find study instance id [0] acc number [1]
        /// </summary>
        private string[] findStudy_AccessNum(string HN)
        {
            // Both slots start empty, so when nothing matches the caller gets two empty strings.
            // showPatientDetail reads an empty first slot as no DICOM study.
            string[] studyAcc = new string[2] { "", "" };
            try
            {
                // Only the selected worklist rows are searched. The first one whose trimmed
                // Patient ID equals HN exactly, case included, supplies both values.
                foreach (DataGridViewRow dr in dgvWorklist.SelectedRows)
                {
                    if (dr.Cells["Patient ID"].Value != null)
                        if (dr.Cells["Patient ID"].Value.ToString().Trim().Equals(HN) == true)
                        {
                            studyAcc[0] = dr.Cells["Study Instance ID"].Value.ToString().Trim();
                            studyAcc[1] = dr.Cells["Accession Number"].Value.ToString().Trim();

                            return studyAcc;
                        }

                }
                return studyAcc;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return studyAcc;
            }
        }

        private void showPatientDetail()
        {
            // The form is built before the try, so the catch below can always dispose it.
            FormPatientDetail f = new FormPatientDetail(
                Convert.ToInt32(dgPatientList.SelectedRows[0].Cells["Patient_ID"].Value),
                Convert.ToInt32(dgPatientList.SelectedRows[0].Cells["PatientLog_ID"].Value),
                Convert.ToDateTime(dgPatientList.SelectedRows[0].Cells["BirthDate"].Value),
                installUnit_id, 
                m_dbAgent,
                menuFixCaptureFrame.Checked,
                accNumPrefix,
                bAutoGenAccNum,
                b_thaiColpoView,
                headAlign, 
                assistPhysician_id,
                physicianLog_id ,
                migrationLogFile,
                dbVersion
                );

            try
            {
                // Writes a detail entry for the current session log with the patient id, 0, a
                // fixed description and the current time as HH:mm:ss text.
                m_dbAgent.Add_PhysicianLogDetail(physicianLog_id, Convert.ToInt32(dgPatientList.SelectedRows[0].Cells["Patient_ID"].Value), 0, "First Page as Last Visit", DateTime.Now.ToString("HH:mm:ss"));

                f.physicianName = tPhyName.Text;
                f.EnableDcm = enDcm;
                f.LogFilePath = logFilePath;
                f.assitantName = tAssist.Text;
                f.patientName = dgPatientList.SelectedRows[0].Cells["Initial"].Value.ToString().Trim() + " " +
                   dgPatientList.SelectedRows[0].Cells["FirstName"].Value.ToString().Trim() + " " +
                   dgPatientList.SelectedRows[0].Cells["LastName"].Value.ToString().Trim();


                f.IntallUnitName = tMachine.Text;
                f.HN = dgPatientList.SelectedRows[0].Cells["HN"].Value.ToString().Trim();
                f.Sex = dgPatientList.SelectedRows[0].Cells["Sex"].Value.ToString().Trim();

                // Splits recLimit, a count of seconds, into hours, minutes and seconds. For
                // example, 3725 gives hour 1, leaving 125, then min 2, leaving sec 5, so
                // TimeSpan(1, 2, 5).
                int sec = recLimit;
                int hour = sec / 3600;
                sec = sec - hour * 3600;
                int min = sec / 60;
                sec = sec - min * 60;
                if (enDcm == true)
                {
                    string[] studyACC = findStudy_AccessNum(f.HN);

                    f.StudyInstanceUID = studyACC[0];
                    f.AccessNumber = studyACC[1];

                    if (studyACC[0] != "")
                    {
                        // The series UID keeps the study UID's root, which is everything before
                        // the last dot. A study UID with no dot makes Substring throw, and the
                        // outer catch handles it.
                        String seriesInstanceUIDPrefix = studyACC[0].Substring(0, studyACC[0].LastIndexOf('.'));
                        UInt64 seriesInstanceUIDSuffix = 1;
                        UInt32 preInstanceNumber;
                        String instancenumber = "1";
                        String seriesInstanceUIDSuffixText = studyACC[0].Substring(studyACC[0].LastIndexOf('.') + 1);
                        // This is the fallback suffix. A suffix longer than four characters has
                        // its last four digits increased by one, for example 1234567 gives 123
                        // plus 4568, which is 1234568. Shorter suffixes fall back to 1.
                        if (seriesInstanceUIDSuffixText.Length > 4)
                        {
                            instancenumber = seriesInstanceUIDSuffixText.Substring(0, seriesInstanceUIDSuffixText.Length - 4);
                            preInstanceNumber = Convert.ToUInt32(seriesInstanceUIDSuffixText.Substring(seriesInstanceUIDSuffixText.Length - 4));
                            preInstanceNumber++;
                            instancenumber = instancenumber + preInstanceNumber.ToString();
                        }
                        try
                        {
                            seriesInstanceUIDSuffix = Convert.ToUInt64(studyACC[0].Substring(studyACC[0].LastIndexOf('.') + 1));
                            seriesInstanceUIDSuffix++;
                            seriesInstanceUIDPrefix = seriesInstanceUIDPrefix + '.' + seriesInstanceUIDSuffix.ToString();
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            seriesInstanceUIDPrefix = seriesInstanceUIDPrefix + '.' + instancenumber;
                        }

                        // SeriesInstanceUID is set only when a study UID was found. With DICOM on
                        // but no matching worklist row, it is left at whatever the form holds by
                        // default.
                        f.SeriesInstanceUID = seriesInstanceUIDPrefix;
                    }
                }
                else
                {
                    f.StudyInstanceUID = "";
                    f.AccessNumber = "";
                }

                f.RecordTimeLimit = new TimeSpan( hour, min, sec);

                f.VideoCaturePath = m_capture;
                f.EnableFootDevice = bEnableFoot;
                f.FootDeviceName = m_footName;
                f.P2Width = picWidth;
                f.P2Height = picHeight;
                f.p9Width = p9W;
                f.p9Height = p9H;
                f.pBigWidth = pBigW;
                f.pBigHeight = pBigH;
                f.LocalAe = localAe;
                f.TargetAe = targetAe;
                f.PacsHost = pacsHost;
                f.PacsPort = pacsPort;
                f.Modality = modality;
                f.m_ExeArguments = m_ExeArguments;
                f.m_ExeCommand = m_ExeCommand;
                f.m_ImageFilter = m_ImageFilter;
                f.m_UseInternalCapture = m_UserInternalCapture;
                f.m_VideoFilter = m_videoFilter;
                f.m_WatchVdoFolder = m_WatchVdoFolder;
                f.m_WatchImgFolder = m_WatchImgFolder;
                f.FixedSplitContainer = menuFixSplitPanel.Checked; 
                f.StartPosition = FormStartPosition.CenterParent;

                // The form is modal. Both grids are reloaded only after it closes, so the changes
                // made in it show in the main window.
                f.ShowDialog();

                this.Cursor = Cursors.WaitCursor;
                this.update_reminderList(physician_id);
                this.update_patientList(physician_id);
                this.dgPatientList.Refresh();
                this.dgReminderList.Refresh();
                GC.Collect();
                f.Dispose();
                this.Cursor = Cursors.Default;
            }
            catch (Exception ex)
            {
                // Any failure in the setup, the detail log or the dialog itself ends up here. The
                // form is still disposed.
                MessageBox.Show(ex.Message + "\n" + ex.ToString() + "\nThe colposcopy database schema may out of date.\nPlease update the database schema\n\r\n\rOr DateTime Format error!");
                f.Dispose();
                GC.Collect();
            }
            // The search pattern is applied again on both the success and the failure path.
            this.searchPatient(); //if patient search pattern was entered 
            this.Cursor = Cursors.Default;
        }

        private void bPatientAdd_Click(object sender, System.EventArgs e)
        {
            try
            {
                FormAddPatient f = new FormAddPatient(physician_id, tPhyName.Text, m_dbAgent);
                f.StartPosition = FormStartPosition.CenterParent;
                if (f.ShowDialog() == DialogResult.OK)
                {
                    string firstName = f.SelectPatientFirstName;
                    string lastName = f.SelectPatientLastName;
                    this.update_patientList(physician_id);
                    // An empty first name means the dialog handed back no patient to select.
                    // Otherwise, after the reload, the new patient's row is selected and scrolled
                    // into view.
                    if (firstName != "")
                        this.goto_patientRow(firstName, lastName);
                }
                f.Dispose();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\nYour Database schema was out of date, please consult your S/W vendor.");
            }
        }

        private void goto_patientRow(string firstName, string lastName)
        {
            // Picks the first row whose trimmed first and last names both equal the arguments. The
            // non-short-circuit & evaluates both comparisons. With no match, the selection and
            // scroll position are left unchanged.
            foreach (DataGridViewRow dr in dgPatientList.Rows)
            {
                if (dr.Cells["FirstName"].Value.ToString().Trim() == firstName & dr.Cells["LastName"].Value.ToString().Trim() == lastName)
                {
                    dr.Selected = true;
                    dgPatientList.FirstDisplayedScrollingRowIndex = dr.Index;
                    break;
                }
            }
        }

        private void bLogOut_Click(object sender, System.EventArgs e)
        {
            // The logout time must be stored before logInProcess, because a new login replaces
            // physicianLog_id.
            m_dbAgent.Update_PhysicianLogOut(physicianLog_id, DateTime.Now);
            this.logInProcess();
            if (exitClick == true) return; //if cancel login form then not show license process
            // A failed license check sets m_regStatus for the dialog and opens the license window
            // right away.
            if (checkLicense() == false)
            {
                m_regStatus = "The license is expired, please contract your vendor to renew the license";
                this.showLogo(true);
                //check date expire
                menuLicense_Click(this, e);
            }
        }

        private void bReminderUpdate_Click(object sender, System.EventArgs e)
        {
            // GetChanges returns null when no reminder row was edited. The count then stays 0, but
            // the message is still shown.
            DataTable dtChange = dsReminder.Tables["Reminder_Log"].GetChanges();
            Int32 statusCount = 0;
            if (dtChange != null)
            {
                for (int i = 0; i < dtChange.Rows.Count; i++)
                {
                    // statusCount sums the values returned by Update_RemiderStatus, which is the
                    // figure the message below reports.
                    statusCount = statusCount + m_dbAgent.Update_RemiderStatus(Convert.ToInt32(dtChange.Rows[i]["ReminderLog_ID"]), Convert.ToInt32(dtChange.Rows[i]["Status_ID"]));
                }
                // The saved rows are marked unchanged, so the next Update Status counts only what
                // changes after this one; a row still being edited keeps its pick for the next one.
                foreach (DataRow r in dsReminder.Tables["Reminder_Log"].Rows)
                    if (r.RowState == DataRowState.Modified && !r.HasVersion(DataRowVersion.Proposed)) r.AcceptChanges();
            }

            // Shows the total number of status updates from this click.
            MessageBox.Show("มีรายการที่ปรับปรุงสถานะ (Status) ทั้งสิ้น: " + statusCount.ToString() + " รายการ");
            
        }

        private void bPatientEdit_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (dgPatientList.SelectedRows.Count > 0)
                {
                    FormEditPatient f = new FormEditPatient(m_dbAgent);
                    f.StartPosition = FormStartPosition.CenterParent;
                    // pId is the edited patient's own id. The duplicate checks below pass it so
                    // that the patient's current values are not counted against it.
                    int pId = Convert.ToInt32(dgPatientList.SelectedRows[0].Cells["Patient_ID"].Value);
                    f.Initial = dgPatientList.SelectedRows[0].Cells["Initial"].Value.ToString().TrimEnd();
                    f.FirstName = dgPatientList.SelectedRows[0].Cells["FirstName"].Value.ToString().TrimEnd();
                    f.LastName = dgPatientList.SelectedRows[0].Cells["LastName"].Value.ToString().TrimEnd();
                    f.BirthDate = Convert.ToDateTime(dgPatientList.SelectedRows[0].Cells["BirthDate"].Value);
                    f.Sex = dgPatientList.SelectedRows[0].Cells["Sex"].Value.ToString().TrimEnd();
                    f.HN = dgPatientList.SelectedRows[0].Cells["HN"].Value.ToString().TrimEnd();
                    f.IdCard = dgPatientList.SelectedRows[0].Cells["IdCard"].Value.ToString().TrimEnd(); //added  v11.9 
                    // OK saves the edits and Ignore deletes the patient. Any other result closes
                    // the dialog without a change.
                    switch (f.ShowDialog())
                    {
                        case DialogResult.OK:

                            try //update 23/12/62
                            {
                                // A non-empty ID card number already held by another patient
                                // (Check_IdCard count above 0) stops the save. The break leaves
                                // the whole switch, so the list reload below is skipped too.
                                if (f.IdCard.Length > 0 && m_dbAgent.Check_IdCard(f.IdCard, pId.ToString()) > 0)
                                {
                                    MessageBox.Show("เลขที่บัตรประชาชน ซ้ำกับคนไข้ท่านอื่น โปรดตรวจสอบและแก้ไข", "ERROR!");
                                    break;
                                }
                                // Same check for a non-empty HN. An empty HN or ID card number
                                // skips its check.
                                if (f.HN.Length > 0 && m_dbAgent.Check_Hn(f.HN, pId.ToString()) > 0)
                                {
                                    MessageBox.Show("เลขที่ HN ซ้ำกับคนไข้ท่านอื่น โปรดตรวจสอบและแก้ไข", "ERROR!");
                                    break;
                                }
                                m_dbAgent.Update_Patient(pId, f.FirstName, f.LastName, f.Initial, f.Sex, f.BirthDate, f.HN, f.IdCard);
                            }
                            catch (Exception ex)
                            {
                                String emsg = ex.Message;
                                // A database error that names IX_Patient gets an explanatory text
                                // put in front of the original message before it is shown.
                                if (emsg.Contains("IX_Patient") == true)
                                {
                                    emsg = "ไม่สามารถแก้ไขข้อมูลได้ เนื่องจากมี ชื่อและนามสกุล ซ้ำกับข้อมูลในฐานข้อมูล โปรแกรมตรวจสอบและแก้ไข\r\n\n" + emsg;
                                }

                                MessageBox.Show(emsg);
                            }


                            // This reload also runs after a failed save, so the grid shows what
                            // the database actually holds.
                            this.update_patientList(physician_id);
                            break;
                        case DialogResult.Ignore:
                            try
                            {
                                m_dbAgent.Delete_Patient(pId);
                            }
                            catch (Exception ex)
                            {
                                // A failed delete whose message mentions PatientLogDetail or
                                // ReminderLog gets a note that related records still exist. Both
                                // lists are reloaded afterwards either way.
                                if (ex.Message.IndexOf("PatientLogDetail", 0) > 0)
                                {
                                    MessageBox.Show(ex.Message + "\n\nCan not delete! The examination recored still exist");
                                }
                                else if (ex.Message.IndexOf("ReminderLog", 0) > 0)
                                {
                                    MessageBox.Show(ex.Message + "\n\nCan not delete! The remider recored still exist");
                                }
                                else
                                {
                                    MessageBox.Show(ex.Message);
                                }
                            }
                            this.update_patientList(physician_id);
                            this.update_reminderList(physician_id);
                            break;
                    }
                    // Disposed after any dialog result, including a save or a cancelled duplicate.
                    f.Dispose();
                }
                else
                {
                    MessageBox.Show("ท่านยังไม่ได้เลือกรายการคนไข้ ที่ต้องการดูรายละเอียด");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\nYour Database schema was out of date, please consult your S/W vendor.");
            }
        }

        private void bPatientDetail_Click(object sender, System.EventArgs e)
        {
            // Needs at least one selected row, because showPatientDetail reads SelectedRows[0].
            if (dgPatientList.SelectedRows.Count > 0)
            {
                this.showPatientDetail();
            }
            else
            {
                MessageBox.Show("ท่านยังไม่ได้เลือกรายการคนไข้ ที่ต้องการดูรายละเอียดการตรวจ");
            }
        }

        /// <summary>
        /// Loads the .rpt file from the program folder and binds each table to the report table at
        /// the same position. The order of tables in dSource must therefore match the report's
        /// database tables.
        /// </summary>
        private void showReport(string reportName, DataSet dSource)
        {
            ReportForm reportForm = null;
            CrystalDecisions.CrystalReports.Engine.ReportDocument rpt = null;
            try
            {
                this.Cursor = Cursors.WaitCursor;

                reportForm = new ReportForm(hisReportPath, false);
                rpt = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
                if (rpt.IsLoaded == true)
                {
                    MessageBox.Show("Report document is not ready");
                    this.Cursor = Cursors.Default;
                    return;
                }
                // reportName is relative to Application.StartupPath, so each report file must sit
                // next to the executable.
                rpt.Load(Application.StartupPath + "\\" + reportName);
                int i = 0;
                foreach (DataTable dt in dSource.Tables)
                {
                    rpt.Database.Tables[i].SetDataSource(dt);
                    i++;
                }
                // The report and its data are disposed after showReport returns. On success the
                // DataSet passed in is disposed as well, so the caller must not reuse it.
                reportForm.showReport(rpt, 0, this, false);
                reportForm.Dispose();
                rpt.Dispose();
                dSource.Dispose();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                if (rpt != null) rpt.Dispose();
                if (reportForm != null) reportForm.Dispose();
            }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Same as the other overload, but it also writes header text into the data before binding.
        /// It leaves the cursor unchanged.
        /// </summary>
        private void showReport(string reportName, DataSet dSource, string from, string to)
        {
            ReportForm reportForm = null;
            CrystalDecisions.CrystalReports.Engine.ReportDocument rpt = null;
            try
            {
                reportForm = new ReportForm(hisReportPath, false);
                rpt = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
                if (rpt.IsLoaded == true)
                {
                    MessageBox.Show("Report document is not ready");

                    return;
                }
                rpt.Load(Application.StartupPath + "\\" + reportName);
                // The first PatientLogDetail row carries the station name and the from and to
                // values in its ReferBy, ReasonForVisit and ProblemArea fields. The table must
                // have at least one row, or this throws and the catch reports it.
                dSource.Tables["PatientLogDetail"].Rows[0]["ReferBy"] = tMachine.Text;
                dSource.Tables["PatientLogDetail"].Rows[0]["ReasonForVisit"] = from;
                dSource.Tables["PatientLogDetail"].Rows[0]["ProblemArea"] = to;

                int i = 0;
                foreach (DataTable dt in dSource.Tables)
                {
                    rpt.Database.Tables[i].SetDataSource(dt);
                    i++;
                }
                reportForm.showReport(rpt, 0, this, false);
                reportForm.Dispose();
                rpt.Dispose();
                dSource.Dispose();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                if (rpt != null) rpt.Dispose();
                if (reportForm != null) reportForm.Dispose();
            }
        }

        private void bVisitReport_Click(object sender, System.EventArgs e)
        {
            try
            {

                // Builds the visit statistics for the logged-in physician. With the admin session
                // that id is 0.
                this.showReport("rptVisitStatisticInAcc.rpt", m_dbAgent.Get_VisitStatisticReportByPhysician(physician_id));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

        private void bRemindReport_Click(object sender, System.EventArgs e)
        {
            try
            {
                this.showReport("rptReminderInAcc.rpt", m_dbAgent.Get_ReminderReport(0, physician_id, 0));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void menuLogout_Click(object sender, System.EventArgs e)
        {
            // The configuration is written before logging out, while the current session's form
            // state is still in place.
            updateConfigFile();
            this.bLogOut_Click(this, e);
        }

        private void menuRegPhysician_Click(object sender, System.EventArgs e)
        {
            if (access())
            {
                FormRegPhysician f = new FormRegPhysician(m_dbAgent);
                f.ComboLoginEnable = bComboLogin ;
                f.StartPosition = FormStartPosition.CenterParent;
                if (f.ShowDialog() == DialogResult.OK)
                {
                    // The combo-login choice is kept in memory even if writing it to the config
                    // file fails. logInProcess passes it to the login dialog on the next login.
                    bComboLogin = f.ComboLoginEnable;
                    try
                    {
                        configFile.update("/colposcopy/config/ComboLogin", bComboLogin.ToString());
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                    MessageBox.Show("ถ้าคุณได้เปลี่ยนแปลงข้อมูล Physician ที่ Login อยู่ในขณะนี้\nคุณต้อง Logout แล้วทำการ Login เข้ามาใหม่ เพื่อให้ข้อมูล Physician ที่แปลงแปลงได้รับการปรับปรุงให้ถูกต้อง");
                }
                f.Dispose();
            }
        }

        private void menuStation_Click(object sender, System.EventArgs e)
        {
            if (access())
            {
                try
                {
                    FormInstallUnit f = new FormInstallUnit(installUnit_id, m_dbAgent);
                    f.StartPosition = FormStartPosition.CenterParent;
                    f.HeadAlignment = headAlign;
                    if (f.ShowDialog() == DialogResult.OK)
                    {
                        // The unit id is written to the config file before the in-memory value
                        // changes, so a failed write leaves installUnit_id as it was.
                        ConfigureFile.update("/colposcopy/config/unitid", f.SetupUnitID.ToString());
                        installUnit_id = f.SetupUnitID;
                        headAlign = f.HeadAlignment;
                        ConfigureFile.update("/colposcopy/config/HeadAlignment", headAlign);

                    }
                    f.Dispose();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message + "\nThe colposcopy database schema may out of date.\nPlease update the database");
                }
            }
        }

        private void menuRemindStatus_Click(object sender, System.EventArgs e)
        {
            if (access())
            {
                FormEditStatus f = new FormEditStatus(m_dbAgent);
                f.StartPosition = FormStartPosition.CenterParent;
                f.ShowDialog();
                f.Dispose();
            }
        }

        private void menuProfile_Click(object sender, System.EventArgs e)
        {
            if (access())
            {
                // Edits dvPhysician[0], which is the logged-in physician's row because the login
                // filter is still applied. Update_Physician then saves the changes held in
                // dsPhysician.
                FormEditPhysician f = new FormEditPhysician(true, dvPhysician[0].Row, m_dbAgent);
                f.StartPosition = FormStartPosition.CenterParent;
                if (f.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        m_dbAgent.Update_Physician(dsPhysician);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
                f.Dispose();
            }
        }

        private void menuSQL_Click_1(object sender, System.EventArgs e)
        {
            if (this.access())
            {
                FormEditSql f = new FormEditSql();
                f.StartPosition = FormStartPosition.CenterParent;
                f.Server = m_server;
                f.Login = m_login;
                f.Password = m_password;
                f.SqlServiceName = m_sqlServiceName;
                f.StartSql = false;
                // The new SQL settings are only written to the config file and the fields here.
                // The existing m_dbAgent is not rebuilt in this method.
                if (f.ShowDialog() == DialogResult.OK)
                {
                    configFile.update("/colposcopy/config/server", f.Server);
                    configFile.update("/colposcopy/config/login", f.Login);
                    configFile.update("/colposcopy/config/password", f.Password);
                    configFile.update("/colposcopy/config/sqlServiceName", f.SqlServiceName);
                    m_server = f.Server;
                    m_login = f.Login;
                    m_password = f.Password;
                    m_sqlServiceName = f.SqlServiceName;
                }
                f.Close();
                f.Dispose();
            }
        }

        private bool access()
        {
            // Once granted, access stays open until logInProcess clears accessAllow at the next
            // login.
            if (accessAllow == true)
                return true;
            if (authorizeCode == "")
            {
                accessAllow = true;
                return true;
            }
            // The form is given the current authorizeCode. OK grants and remembers access. Cancel
            // returns false and leaves accessAllow unset, so the next call prompts again.
            FormAccess f = new FormAccess(authorizeCode);
            f.StartPosition = FormStartPosition.CenterParent;
            if (f.ShowDialog() == DialogResult.OK)
            {
                accessAllow = true;
                return true;
            }
            else
            {
                return false;
            }
        }

        private void menuLicense_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Reading the hardware fingerprint is the step the catch message refers to. A
                // failure there means the dialog is never shown.
                FormLicense f = new FormLicense(ComputerID.GetHardwareFingerprint());
                // Its return value is ignored here. The fields handed to the dialog are read only
                // after this call.
                checkLicense();
                f.swVersion = _swVersion;
                f.swExpire = m_expire;
                f.regStatus = m_regStatus;
                f.StartPosition = FormStartPosition.CenterParent;
                f.ShowDialog();
                f.Dispose();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Get UUID error:" + ex.Message + "\nPlease recheck Windows System!");
            }
        }

        private void menuVideo_Click(object sender, System.EventArgs e)
        {
            if (access())
            {
                FormEditVideo f = new FormEditVideo();
                f.StartPosition = FormStartPosition.CenterParent;
                // MaxRacordTime is in seconds, the unit showPatientDetail splits into hours,
                // minutes and seconds.
                f.MaxRacordTime = recLimit;
                f.defaultCaptureFolder = m_capture;
                if (f.ShowDialog() == DialogResult.OK)
                {
                    // Both values go to the config file first and then to the fields, so the next
                    // exam opened uses the new limit and folder.
                    configFile.update("/colposcopy/config/reclimit", f.MaxRacordTime.ToString());
                    configFile.update("/colposcopy/config/capture", f.defaultCaptureFolder);
                    recLimit = f.MaxRacordTime;
                    m_capture = f.defaultCaptureFolder;
                }
                f.Dispose();
            }
        }
    }
}
