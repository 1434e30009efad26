/*
 * Holds the Mainform handlers that upgrade the colposcopy database schema, run SQL Server tuning
 * helpers, filter the patient and reminder grids, back up configuration files and move stored
 * images from the old image columns to varbinary(max) columns. Schema upgrades and image steps go
 * through m_dbAgent, and the text each step returns is shown to the user. The image migration runs
 * in stages: add the varbinary columns, copy images on a background task while polling a recheck
 * query, recheck completion, rename columns to start using them, then drop the old columns and
 * alter the stored procedures. The handlers read IsUsingVarBinary, HasVarBinColumns and
 * HasOldImageColumns to refuse a stage taken out of turn. Search handlers keep the four patient
 * terms in searchData and rebuild the DataView RowFilter from all of them on every text change,
 * escaping wildcards with EscapeLikeValue. Migration results are written to migrationLogFile, the
 * file the log viewer opens and whose path the tuners are given.
 */
#define RSIP_10
using System;
using System.Drawing;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Management;
using System.IO;
using System.Diagnostics;
using System.ServiceProcess;

using Colposcopy.RSIP.ClassMigration;

namespace Colposcopy
{
    public partial class Mainform : System.Windows.Forms.Form
    {
        #region Global Method
        /// <summary>
        /// Asks for confirmation, then runs the 34 version-7 steps and shows their returned texts
        /// in one dialog, each after its number. C# evaluates the concatenation left to right, so
        /// the steps run in the numbered order, and the dialog opens only after the last one
        /// returns. Nothing here catches exceptions, so a throwing step leaves the later steps
        /// unrun and shows no dialog.
        /// </summary>
        void updateToVersion7()
        {
            if (MessageBox.Show("ThaiColpo will update database to version 7", "WARINING", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                MessageBox.Show("\n\r" +
                    "1: " + m_dbAgent.Add_new12CollumnToPatientLogDetail() + "\n\r" +
                    "2: " + m_dbAgent.Add_tableCytology() + "\n\r" +
                    "3: " + m_dbAgent.Add_tableContraception() + "\n\r" +
                    "4: " + m_dbAgent.Add_tableGynecologic() + "\n\r" +
                    "5: " + m_dbAgent.Add_tableHistrology() + "\n\r" +
                    "6: " + m_dbAgent.Add_StoreGet_Cytology() + "\n\r" +
                    "7: " + m_dbAgent.Add_StoreGet_Contraception() + "\n\r" +
                    "8: " + m_dbAgent.Add_StoreGet_Gynecologic() + "\n\r" +
                    "9: " + m_dbAgent.Add_StoreGet_Histology() + "\n\r" +
                    "10: " + m_dbAgent.Add_StoreUpdate_Cytology() + "\n\r" +
                    "11: " + m_dbAgent.Add_StoreUpdate_Contraception() + "\n\r" +
                    "12: " + m_dbAgent.Add_StoreUpdate_Genecologic() + "\n\r" +
                    "13: " + m_dbAgent.Add_StoreUpdate_Histology() + "\n\r" +
                    "14: " + m_dbAgent.Add_StoreDelete_Cytology() + "\n\r" +
                    "15: " + m_dbAgent.Add_StoreDelete_Contraception() + "\n\r" +
                    "16: " + m_dbAgent.Add_StoreDelete_Gynecologic() + "\n\r" +
                    "17: " + m_dbAgent.Add_StoreDelete_Histology() + "\n\r" +
                    "18: " + m_dbAgent.Add_StoreAdd_Contraception() + "\n\r" +
                    "19: " + m_dbAgent.Add_StoreAdd_Cytology() + "\n\r" +
                    "20: " + m_dbAgent.Add_StoreAdd_Gynecologic() + "\n\r" +
                    "21: " + m_dbAgent.Add_StoreAdd_Histology() + "\n\r" +
                    "22: " + m_dbAgent.Add_Default_Cytology() + "\n\r" +
                    "23: " + m_dbAgent.Add_Default_Contraception() + "\n\r" +
                    "24: " + m_dbAgent.Add_Default_Gynecologic() + "\n\r" +
                    "25: " + m_dbAgent.Add_Default_Histology() + "\n\r" +
                    "26: " + m_dbAgent.RevisedV7_Add_PatientLogDetail() + "\n\r" +
                    "27: " + m_dbAgent.RevisedV7_UpdatePatientLogDetail() + "\n\r" +
                    "28: " + m_dbAgent.Refresh_AlterView_PatientLogDetail() + "\n\r" +
                    "29: " + m_dbAgent.Add_new2CollumnToColpoAssessment() + "\n\r" +
                    "30: " + m_dbAgent.RevisedV7_Add_ColpoAssessment() + "\n\r" +
                    "31: " + m_dbAgent.RevisedV7_Update_ColpoAssessment() + "\n\r" +
                    "32: " + m_dbAgent.Add_View_ExcelColpoAssessment() + "\n\r" +
                    "33: " + m_dbAgent.Add_View_ExcelPatientLogDetail() + "\n\r" +
                    "34: " + m_dbAgent.Update_NewRemove2FieldFromPatientLogDetail()
                    );
            }
        }
        /// <summary>
        /// Same pattern for 7.2.0: the partner-smoker column step runs first, then the revised
        /// PatientLogDetail add and update procedure steps, and the view refresh runs last.
        /// </summary>
        void updateToVer720()
        {
            if (MessageBox.Show("ThaiColpo will update database to version 7.2.0 adding PartnerSmoker risk", "WARINING", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                MessageBox.Show("\n\r" +
                    "1: " + m_dbAgent.Add_PartnerSmokerCollumnToPatientLogDetail() + "\n\r" +
                    "2: " + m_dbAgent.RevisedV720_Add_PatientLogDetail() + "\n\r" +
                    "3: " + m_dbAgent.RevisedV720_UpdatePatientLogDetail() + "\n\r" +
                    "4: " + m_dbAgent.Refresh_AlterView_PatientLogDetail()
                    );
            }
        }
        /// <summary>
        /// Runs the four 9.0.4 steps in order: the field addition first, then the revised
        /// PatientLogDetail add and update procedure steps, then the view refresh.
        /// </summary>
        void updateTo904()
        {
            if (MessageBox.Show("ThaiColpo will update database to version 9.0.4 adding UnknowMenDate,Menopause,CesareanSection", "WARINING", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                MessageBox.Show("\n\r" +
                    "1: " + m_dbAgent.Add_V9014FieldToPatientLogDetail() + "\n\r" +
                    "2: " + m_dbAgent.RevisedV9014_Add_PatientLogDetail() + "\n\r" +
                    "3: " + m_dbAgent.RevisedV9014_UpdatePatientLogDetail() + "\n\r" +
                    "4: " + m_dbAgent.Refresh_AlterView_PatientLogDetail()
                    );
            }
        }
        /// <summary>
        /// Physician-table upgrade to 10.0.6: the column step followed by the two procedure steps,
        /// shown as three numbered results.
        /// </summary>
        void updateTo1006()
        {
            if (MessageBox.Show("ThaiColpo will update Table Physician to version 10.0.6 adding bHideList", "WARINING", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                MessageBox.Show("\n\r" +
                    "1: " + m_dbAgent.Alter_TablePhysicianAddBhideList() + "\n\r" +
                    "2: " + m_dbAgent.Alter_Add_Physician1006() + "\n\r" +
                    "3: " + m_dbAgent.Alter_Update_Physician1006()
                    );
            }
        }
        /// <summary>
        /// The 10.1.0 upgrade. The first step's result is printed under a heading rather than a
        /// number. The last two procedure results share item 5, joined by a line break and
        /// indentation, so the dialog numbers only items 2 to 5.
        /// </summary>
        void updateTo1010()
        {
            if (MessageBox.Show("ThaiColpo will update database to version 10.1.0\n1: adding Initial table\n2: revise Initial Size to 30 in Physician and fix incorrect abbreviation initial\n3: adding colunm PhysicianAssistID into PatientLogDetial\n4: refresh View_PatientLogDetail\n5: update PatientLogDetail StoreProcedure", "WARINING", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                MessageBox.Show("\n\r" +
                    "Revised Initial Table for Physician:\n\r" +
                    m_dbAgent.RevisedV101_CreatInitialTable() + "\n\r" +
                    "2: " + m_dbAgent.RevisedV101_AlterInitialSize() + "\n\r" +
                    "3: " + m_dbAgent.Add_PhysicianAssistID_PatientLogDetail() + "\n\r" +
                    "4: " + m_dbAgent.Refresh_AlterView_PatientLogDetail() + "\n\r" +
                    "5: " + m_dbAgent.RevisedV1010_Add_PatientLogDetail() + "\n\r   " +
                    m_dbAgent.RevisedV1010_UpdatePatientLogDetail()
                    );
            }
        }
        /// <summary>
        /// Cumulative upgrade that repeats the earlier version steps, adds the 11.0.4 table
        /// creations and then runs FullCharToNvarcharMigration. The work is split across two
        /// dialogs. MessageBox.Show is modal, so steps 26 to 44 start only after the user closes
        /// the first dialog, and the migration starts only after the second dialog is closed.
        /// </summary>
        void updateAllVersionTo1104()
        {
            if (MessageBox.Show("ThaiColpo will update database from all old version start from Version older than 7.0.0 to the version 12.0.0", "WARINING", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                MessageBox.Show("\n\r" +
                    "1: " + m_dbAgent.Add_new12CollumnToPatientLogDetail() + "\n\r" +
                    "2: " + m_dbAgent.Add_tableCytology() + "\n\r" +
                    "3: " + m_dbAgent.Add_tableContraception() + "\n\r" +
                    "4: " + m_dbAgent.Add_tableGynecologic() + "\n\r" +
                    "5: " + m_dbAgent.Add_tableHistrology() + "\n\r" +
                    "6: " + m_dbAgent.Add_StoreGet_Cytology() + "\n\r" +
                    "7: " + m_dbAgent.Add_StoreGet_Contraception() + "\n\r" +
                    "8: " + m_dbAgent.Add_StoreGet_Gynecologic() + "\n\r" +
                    "9: " + m_dbAgent.Add_StoreGet_Histology() + "\n\r" +
                    "10: " + m_dbAgent.Add_StoreUpdate_Cytology() + "\n\r" +
                    "11: " + m_dbAgent.Add_StoreUpdate_Contraception() + "\n\r" +
                    "12: " + m_dbAgent.Add_StoreUpdate_Genecologic() + "\n\r" +
                    "13: " + m_dbAgent.Add_StoreUpdate_Histology() + "\n\r" +
                    "14: " + m_dbAgent.Add_StoreDelete_Cytology() + "\n\r" +
                    "15: " + m_dbAgent.Add_StoreDelete_Contraception() + "\n\r" +
                    "16: " + m_dbAgent.Add_StoreDelete_Gynecologic() + "\n\r" +
                    "17: " + m_dbAgent.Add_StoreDelete_Histology() + "\n\r" +
                    "18: " + m_dbAgent.Add_StoreAdd_Contraception() + "\n\r" +
                    "19: " + m_dbAgent.Add_StoreAdd_Cytology() + "\n\r" +
                    "20: " + m_dbAgent.Add_StoreAdd_Gynecologic() + "\n\r" +
                    "21: " + m_dbAgent.Add_StoreAdd_Histology() + "\n\r" +
                    "22: " + m_dbAgent.Add_Default_Cytology() + "\n\r" +
                    "23: " + m_dbAgent.Add_Default_Contraception() + "\n\r" +
                    "24: " + m_dbAgent.Add_Default_Gynecologic() + "\n\r" +
                    "25: " + m_dbAgent.Add_Default_Histology()
                    );
                // This second batch continues the numbering at 26 and covers the colpo assessment,
                // Excel view, physician and initial-table steps, ending with the 11.0.4 table
                // creations.
                MessageBox.Show("\n\r" +
                    "26: " + m_dbAgent.Add_new2CollumnToColpoAssessment() + "\n\r" +
                    "27: " + m_dbAgent.RevisedV7_Add_ColpoAssessment() + "\n\r" +
                    "28: " + m_dbAgent.RevisedV7_Update_ColpoAssessment() + "\n\r" +
                    "29: " + m_dbAgent.Add_View_ExcelColpoAssessment() + "\n\r" +
                    "30: " + m_dbAgent.Add_View_ExcelPatientLogDetail() + "\n\r" +
                    "31: " + m_dbAgent.Update_NewRemove2FieldFromPatientLogDetail() + "\n\r" +
                    "32: " + m_dbAgent.Add_V9014FieldToPatientLogDetail() + "\n\r" +
                    "33: " + m_dbAgent.Alter_TablePhysicianAddBhideList() + "\n\r" +
                    "34: " + m_dbAgent.Alter_Add_Physician1006() + "\n\r" +
                    "35: " + m_dbAgent.Alter_Update_Physician1006() + "\n\r" +
                    "36: " + m_dbAgent.RevisedV101_CreatInitialTable() + "\n\r" +
                    "37: " + m_dbAgent.RevisedV101_AlterInitialSize() + "\n\r" +
                    "38: " + m_dbAgent.Add_PhysicianAssistID_PatientLogDetail() + "\n\r" +
                    "39: " + m_dbAgent.Refresh_AlterView_PatientLogDetail() + "\n\r" +
                    "40: " + m_dbAgent.RevisedV1010_Add_PatientLogDetail() + "\n\r" +
                    "41: " + m_dbAgent.RevisedV1010_UpdatePatientLogDetail() + "\n\r" +
                    "42: " + m_dbAgent.RevisedV1104_CreatInitialPatientTable() + "\n\r" +
                    "43: " + m_dbAgent.RevisedV1104_CreatSexPatientTable() + "\n\r" +
                    "44: " + m_dbAgent.RevisedV1104_CreatePhysicianLogAndLogDetailTable()
                    );

                string result = m_dbAgent.FullCharToNvarcharMigration();
                FormShowRichText.Show("Result", result);
            }
        }
        /// <summary>
        /// Parses "True" or "False" in any letter case, ignoring surrounding white space. A null
        /// string gives false through Convert. Any other text, such as "yes" or "1", throws
        /// FormatException, which is turned into false.
        /// </summary>
        public static bool ConvertToBoolean(string v)
        {
            try { return Convert.ToBoolean(v); }
            catch { return false; }
        }

        /// <summary>
        /// Returns 0 for any text that is not a whole number in Int32 range. For example, "12abc"
        /// fails with FormatException and "3000000000" fails with OverflowException, and both are
        /// caught; null also gives 0.
        /// </summary>
        public static int ConvertToInt32(string v)
        {
            try { return Convert.ToInt32(v); }
            catch { return 0; }
        }

        /// <summary>
        /// Reads a "width,height" pair in the format ConvertSizeToString writes, so "640,480" gives
        /// Size(640, 480). Each of these yields Size(0, 0): a missing second part ("640") indexes
        /// past the array, a non-number fails int.Parse, and a null string fails Split. Parts after
        /// the second are ignored, and int.Parse accepts spaces around each number.
        /// </summary>
        public static System.Drawing.Size ConvertToDrawingSize(string v)
        {
            try
            {
                string[] vSize = v.Split(new char[] { ',' });
                return new System.Drawing.Size(int.Parse(vSize[0]), int.Parse(vSize[1]));
            }
            catch { return new System.Drawing.Size(0, 0); }
        }

        /// <summary>
        /// Same parsing for "x,y" locations written by ConvertPointToString, so "100,-20" gives
        /// Point(100, -20). Any failure yields Point(0, 0), which cannot be told apart from a
        /// stored origin.
        /// </summary>
        public static System.Drawing.Point ConvertToDrawingPoint(string v)
        {
            try
            {
                string[] vLocation = v.Split(new char[] { ',' });
                return new System.Drawing.Point(int.Parse(vLocation[0]), int.Parse(vLocation[1]));
            }
            catch { return new System.Drawing.Point(0, 0); }
        }

        /// <summary>
        /// Writes "X,Y" with no spaces so ConvertToDrawingPoint can read it back.
        /// </summary>
        public static string ConvertPointToString(System.Drawing.Point v)
        {
            try
            { return v.X.ToString() + "," + v.Y.ToString(); }
            catch { return "0,0"; }
        }

        /// <summary>
        /// Writes "Width,Height", the format ConvertToDrawingSize expects.
        /// </summary>
        public static string ConvertSizeToString(System.Drawing.Size v)
        {
            try
            { return v.Width.ToString() + "," + v.Height.ToString(); }
            catch { return "0,0"; }
        }

        /// <summary>
        /// Escapes text for a quoted LIKE literal in a DataView RowFilter. The wildcards * and %
        /// and the brackets themselves are each wrapped in brackets so they match literally, and a
        /// single quote is doubled so it cannot end the literal. For example, "O'Br*" becomes
        /// "O''Br[*]", and the caller's trailing * then makes it a prefix match. Null or empty
        /// input is returned unchanged.
        /// </summary>
        static string EscapeLikeValue(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (c == '*' || c == '%' || c == '[' || c == ']')
                    sb.Append('[').Append(c).Append(']');
                else if (c == '\'')
                    sb.Append("''");
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }
        #endregion
        #region MainMenu
        /// <summary>
        /// Opens FormEditRci modally only when access() returns true, passing m_dbAgent and the
        /// main form's location. Any exception from building or showing the editor is reported as a
        /// likely outdated schema.
        /// </summary>
        private void menuRci_Click(object sender, System.EventArgs e)
        {
            if (access())
            {
                try
                {
                    FormEditRci editRciForm = new FormEditRci(m_dbAgent, this.Location)
                    {
                        StartPosition = FormStartPosition.CenterParent
                    };
                    editRciForm.ShowDialog();
                    editRciForm.Dispose();
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message + "\nThe colposcopy database schema may out of date.\nPlease update the database.");
                }
            }
        }
        #endregion

        /// <summary>
        /// Each search box writes its text into a fixed slot of searchData (0 here, 3 surname, 1
        /// HN, 2 ID) and then rebuilds the whole filter, so the four terms always combine.
        /// </summary>
        private void tSearchPatient_TextChanged(object sender, System.EventArgs e)
        {
            searchData[0] = tSearchPatient.Text;
            searchPatient();
        }

        private void tSearchSurName_TextChanged(object sender, System.EventArgs e)
        {
            searchData[3] = tSearchSurName.Text;
            searchPatient();
        }

        private void tSearchHn_TextChanged(object sender, System.EventArgs e)
        {
            searchData[1] = tSearchHn.Text;
            searchPatient();
        }

        private void tSearchId_TextChanged(object sender, System.EventArgs e)
        {
            searchData[2] = tSearchId.Text;
            searchPatient();
        }

        /// <summary>
        /// An unchecked box is forced back on. A checked box clears all four search boxes, and each
        /// change of box text raises TextChanged, so the filter is rebuilt once per box until no
        /// terms remain.
        /// </summary>
        void CbSearchPatList_CheckedChanged(object sender, EventArgs e)
        {
            if (!cbSearchPatList.Checked)
            {
                cbSearchPatList.Checked = true;
            }
            else
            {
                tSearchPatient.Text = "";
                tSearchSurName.Text = "";
                tSearchId.Text = "";
                tSearchHn.Text = "";
            }
        }

        /// <summary>
        /// Builds the RowFilter by joining one "field LIKE 'term*'" clause per non-empty slot with
        /// AND, taking the field name from searchFields at the same index. For example, with "Som"
        /// in slot 0 and "12" in slot 1, the filter is the slot-0 field LIKE 'Som*' AND the slot-1
        /// field LIKE '12*'. All slots empty gives an empty filter, which shows every row.
        /// </summary>
        void searchPatient()
        {
            string searchString = "";
            cbSearchPatList.Checked = true;
            try
            {
                for (int i = 0; i < 4; i++)
                {
                    // This inner catch skips a slot whose entry throws, such as a null string,
                    // without losing the other terms.
                    try
                    {
                        if (searchData[i].Length > 0)
                        {
                            if (searchString == "")
                                searchString = (searchFields[i] +
                                        " LIKE '" + EscapeLikeValue(searchData[i]) + "*'");
                            else
                                searchString = (searchString + " AND " +
                                    searchFields[i] +
                                        " LIKE '" + EscapeLikeValue(searchData[i]) + "*'");
                        }
                    }
                    catch { }
                }

                // A field name the view does not contain makes the filter throw; the outer catch
                // reports it as a possible schema mismatch.
                dvPatient.RowFilter = searchString;
                dgPatientList.Refresh();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message + "\nThe colposcopy database schema may out of date.\nPlease update the database.");
            }

            // After filtering, the count is refreshed and tVisibleRow is read back.
            // bNewPatientFromMwl is enabled only when no row matches and enDcm is set, and any
            // match disables it. With zero rows and enDcm false, the button keeps its previous
            // state.
            updateCount();
            if (tVisibleRow.Text == "0")
            {
                if (enDcm)
                    bNewPatientFromMwl.Enabled = true;
            }
            else
                bNewPatientFromMwl.Enabled = false;
        }

        /// <summary>
        /// Typing here filters reminders by first-name prefix only. Any status condition set
        /// through cbSearchStatus is replaced until the status selection changes again.
        /// </summary>
        private void tSearchReminder_TextChanged(object sender, System.EventArgs e)
        {
            dvReminder.RowFilter = "FirstName LIKE '" + EscapeLikeValue(tSearchReminder.Text) + "*'";
            dgReminderList.Refresh();
        }

        /// <summary>
        /// Applies a status match plus the name prefix, but only while cbEnableStatus is checked.
        /// Single quotes in the status value are doubled. A null SelectedValue throws
        /// NullReferenceException before the assignment, and the empty catch leaves the filter as
        /// it was.
        /// </summary>
        private void cbSearchStatus_SelectedValueChanged(object sender, System.EventArgs e)
        {
            if (!cbEnableStatus.Checked)
                return;
            try
            {
                dvReminder.RowFilter = "Status_id = '" + cbSearchStatus.SelectedValue.ToString().Replace("'", "''") + "' AND FirstName LIKE '" + EscapeLikeValue(tSearchReminder.Text) + "*'";
                dgReminderList.Refresh();
            }
            catch { }
        }

        /// <summary>
        /// Checking the box only enables the combo box and leaves the filter alone until a status
        /// is chosen. Unchecking disables the combo box and drops the status clause, keeping the
        /// name prefix.
        /// </summary>
        private void cbEnableStatus_CheckedChanged(object sender, System.EventArgs e)
        {
            if (cbEnableStatus.Checked)
            {
                cbSearchStatus.Enabled = true;
            }
            else
            {
                cbSearchStatus.Enabled = false;
                dvReminder.RowFilter = "FirstName LIKE '" + EscapeLikeValue(tSearchReminder.Text) + "*'";
                dgReminderList.Refresh();
            }
        }

        /// <summary>
        /// Runs updateConfigFile first, then backs up three configuration files to
        /// "&lt;path&gt;.bak". Each backup is tried whether or not the previous one failed, and all
        /// outcomes are gathered into one message.
        /// </summary>
        private void menuSaveConfigFile_Click(object sender, EventArgs e)
        {
            updateConfigFile();
            string message = "";
            if (!ConfigureFile.BackupConfigFile(ConfigureFile.XmlFileNamePath + ".bak"))
            {
                message += ConfigureFile.XmlFileNamePath + ".bak Error:" + ConfigureFile.errorMessage;
            }
            else
            {
                message += "Backup " + ConfigureFile.XmlFileNamePath + ".bak Succeeded!";
            }
            // MyViewClass.conf and MyAxViewClass.conf are opened from the application's startup
            // folder; the same variable cf is reused for the second file.
            LibConfigureFile.ClassConfigureFile cf = new LibConfigureFile.ClassConfigureFile(
                System.Windows.Forms.Application.StartupPath + "\\MyViewClass.conf");

            if (!cf.BackupConfigFile(cf.XmlFileNamePath + ".bak"))
            {
                message += "\n\n" + cf.XmlFileNamePath + ".bak Error:" + cf.errorMessage;
            }
            else
            {
                message += "\n\nBackup " + cf.XmlFileNamePath + ".bak Succeeded!";
            }

            cf = new LibConfigureFile.ClassConfigureFile(
                System.Windows.Forms.Application.StartupPath + "\\MyAxViewClass.conf");

            if (!cf.BackupConfigFile(cf.XmlFileNamePath + ".bak"))
            {
                message += "\n\n" + cf.XmlFileNamePath + ".bak Error:" + cf.errorMessage;
            }
            else
            {
                message += "\n\nBackup " + cf.XmlFileNamePath + ".bak Succeeded!";
            }

            MessageBox.Show(message);
        }
        #region MyTool
        private void physicianLogInHistoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FormPhysicianLogHistory logHistoryForm = new FormPhysicianLogHistory(m_dbAgent, this.Location)
            {
                StartPosition =
                 FormStartPosition.CenterParent
            };
            logHistoryForm.ShowDialog();
        }

        /// <summary>
        /// updateConfigFile finishes before bLogOut_Click starts.
        /// </summary>
        private void logoutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            updateConfigFile();
            bLogOut_Click(this, e);
        }
        #endregion
        /// <summary>
        /// Shows migrationLogFile in FormDisplayLog. A missing file stops with a message. A read
        /// error is reported, but the viewer still opens with LogText left unset. The using block
        /// disposes the form after ShowDialog returns.
        /// </summary>
        private void imagePerformaceLogToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!File.Exists(migrationLogFile))
            {
                MessageBox.Show("Log file not found.");
                return;
            }

            using (FormDisplayLog logForm = new FormDisplayLog(this.Location))
            {
                try
                {
                    logForm.LogText = File.ReadAllText(migrationLogFile);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }

                logForm.StartPosition = FormStartPosition.CenterParent;
                logForm.ShowDialog();
            }
        }

        /// <summary>
        /// This tuner, like the configurator and the other two tuners below, runs synchronously on
        /// the UI thread, so the form does not respond until it returns. The finish message only
        /// points the user to the log, whose path each helper receives.
        /// </summary>
        private void tempDdTunerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TempDbTuner tdb = new TempDbTuner(migrationLogFile, this.m_dbAgent);
            tdb.Tune();

            MessageBox.Show("TempDbAutoTune had finished.\n\nplease recheck the result at menu ViewLogFile->imagePerformanceLog\n\nIf there are new TempDb file added,Please do not forget to Restart SQL Server Service via menu Administrator->Setup SQL Server, so as to take TempDb file created take effected.");
        }

        /// <summary>
        /// SqlServerConfigurator takes m_dbAgent first and the log path second, the reverse of the
        /// tuners' constructor order.
        /// </summary>
        private void sqlServerConfiguratorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SqlServerConfigurator ssc = new SqlServerConfigurator(m_dbAgent, migrationLogFile);
            ssc.AutoSetup();

            MessageBox.Show("MaxDropCostThresholdModelAutoTune had finished.\n\nplease recheck the result at menu ViewLogFile->imagePerformanceLog.");
        }

        private void masterDbAutoTuneToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MasterDbTuner mtuner = new MasterDbTuner(migrationLogFile, this.m_dbAgent);
            mtuner.Tune();
            MessageBox.Show("MasterDbAutoTunne had finished.\n\nplease recheck the result at menu ViewLogFile->imagePerformanceLog.");
        }

        private void msDbAutoTuneToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MsdbTuner msdb = new MsdbTuner(migrationLogFile, this.m_dbAgent);
            msdb.Tune();
            MessageBox.Show("MsDbAutoTune had finished.\n\nplease recheck the result at menu ViewLogFile->imagePerformanceLog.");
        }

        /// <summary>
        /// First image-migration step. It refuses when IsUsingVarBinary is already true or when the
        /// varbinary columns already exist, so the columns cannot be added twice. Otherwise
        /// Add_VarBinIntoImage runs, and its returned text is shown and logged.
        /// </summary>
        private void addVariableBinaryMaxToImageTableToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.m_dbAgent.IsUsingVarBinary)
            {
                MessageBox.Show("ระบบเก็บรูปภาพในตอนนี้เป็นแบบ VarBinary(MAX) อยู่แล้ว");
                return;
            }

            // ตรวจสอบก่อนว่ามี varbinary column แล้วหรือยัง
            if (this.m_dbAgent.HasVarBinColumns())
            {
                MessageBox.Show("ตรวจพบคอลัมน์ PicBin/Pic1Bin/Pic2Bin อยู่แล้ว\nไม่จำเป็นต้องเพิ่ม VarBinary ซ้ำ",
                    "Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            string result = this.m_dbAgent.Add_VarBinIntoImage();

            MessageBox.Show(result);
            ClassLogManager.Write(migrationLogFile, result);
        }
        /// <summary>
        /// Second image-migration step: copies old image data into the varbinary columns on a
        /// thread-pool task while the UI polls progress. It needs the columns from the first step
        /// and refuses if varbinary is already in use or the renamed old columns exist. Being async
        /// void, the handler returns to the message loop at each await, so the progress form stays
        /// responsive while the main form is disabled.
        /// </summary>
        private async void copyImageToVariableBinaryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Start copying image to VarBinary?", "Confirm", MessageBoxButtons.YesNo) == DialogResult.No)
                return;

            bool isUsing = m_dbAgent.IsUsingVarBinary;
            bool hasVarBin = m_dbAgent.HasVarBinColumns();
            bool hasOld = m_dbAgent.HasOldImageColumns();

            if (isUsing)
            {
                MessageBox.Show("ระบบตอนนี้ได้ใช้ VarBinary แล้ว ไม่สามารถ CopyImageToVarBinary ซ้ำได้");
                return;
            }

            if (!hasVarBin)
            {
                MessageBox.Show("ไม่พบ Column PicBin\nท่านยังไม่ได้ addVarBinaryMaxToImageTable");
                return;
            }

            if (hasOld)
            {
                MessageBox.Show("พบ Column Picture_Old\nเกิดความผิดปกติในระบบ กรูณาติดต่อ Service SW เพื่อแก้ปัญหา");
                return;
            }

            // Disabling the menu item before the copy starts stops a second click from launching
            // another copy.
            copyImageToVariableBinaryToolStripMenuItem.Enabled = false;

            var progressForm = new FormCopyImageProgress();
            progressForm.TopLevel = true;
            progressForm.Show(this);

            this.Enabled = false; // 🔒 ล็อค Mainform
            progressForm.Refresh();

            Task<string> copyTask = null;
            try
            {
                // The count of missing images before the copy starts becomes the progress total,
                // summed from the three columns of the first row. An empty result makes Rows[0]
                // throw, which the catch reports.
                DataTable beforeCheck = m_dbAgent.Recheck_ImageVsVarBinForImagelistAndColoAsses();
                int totalStart =
                    Convert.ToInt32(beforeCheck.Rows[0][0]) +
                    Convert.ToInt32(beforeCheck.Rows[0][1]) +
                    Convert.ToInt32(beforeCheck.Rows[0][2]);

                // When nothing is missing at the start, the total is kept at 1 so UpdateStatus
                // never receives zero as the total.
                if (totalStart == 0) totalStart = 1;

                // lastMissing starts at int.MaxValue so the first reading never counts as
                // unchanged.
                int lastMissing = int.MaxValue;
                int stableCount = 0;

                // 🔁 รัน migration ใน background
                copyTask = Task.Run(() => m_dbAgent.Copy_ImageIntoVariableBinary());

                // 🔄 ตรวจ progress ระหว่างรอ
                while (!copyTask.IsCompleted)
                {
                    if (progressForm.IsCancelled)
                    {
                        progressForm.Close();

                        MessageBox.Show("ยกเลิกการคัดลอกแล้ว",
                                        "Cancelled", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        // This return, like the ones below, still runs the finally block, which
                        // closes the progress form and, once the copy has ended, re-enables the
                        // menu item and Mainform.
                        return;
                    }

                    // Each pass runs the same recheck query as the Recheck menu item, so progress
                    // follows the missing counts in the database, not the task's own state.
                    DataTable progress = m_dbAgent.Recheck_ImageVsVarBinForImagelistAndColoAsses();
                    int missingImgList = Convert.ToInt32(progress.Rows[0][0]);
                    int missingPic1 = Convert.ToInt32(progress.Rows[0][1]);
                    int missingPic2 = Convert.ToInt32(progress.Rows[0][2]);
                    int totalMissing = missingImgList + missingPic1 + missingPic2;

                    progressForm.UpdateStatus(missingImgList, missingPic1, missingPic2, totalStart);

                    // Zero missing ends the loop even if the task is still running; the await that
                    // follows then waits for the task and takes its text.
                    if (totalMissing == 0)
                        break;

                    // Stall detection: ten consecutive passes with an unchanged total, about ten
                    // seconds at one query per second, end the watch with a warning. For example,
                    // readings of 500 and then 480 leave stableCount at 0, and ten further
                    // readings of 480 raise it to 10.
                    if (totalMissing == lastMissing)
                        stableCount++;
                    else
                        stableCount = 0;

                    lastMissing = totalMissing;

                    if (stableCount >= 10)
                    {
                        progressForm.Close();

                        MessageBox.Show("พบรูปภาพบางส่วนที่ไม่สามารถคัดลอกได้\nกรุณากดปุ่ม Recheck เพื่อตรวจสอบรายการที่ขาดหาย",
                                        "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    // Task.Delay yields to the message loop for a second between queries instead
                    // of blocking the UI thread.
                    await Task.Delay(1000);
                }

                // ✅ job เสร็จแล้ว
                string result = await copyTask;

                // Reached once the task has ended. The await above rethrows any exception from
                // Copy_ImageIntoVariableBinary, and the catch below reports it.
                MessageBox.Show("คัดลอกรูปภาพเสร็จสมบูรณ์แล้ว", "Completed", MessageBoxButtons.OK, MessageBoxIcon.Information);

                MessageBox.Show(result + "\n\nคัดลอกรูปภาพเสร็จสมบูรณ์แล้ว แนะนำให้ไป Click Recheck Completion of copy image อีกครั้งหนึ่ง ว่ามีรูปภาพไหนยังไม่ถูก Copy หรือไม่");
                ClassLogManager.Write(migrationLogFile, result);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error: " + ex.Message);
                return;
            }
            finally
            {
                progressForm.Close();
                // Cancel and a stall only stop the watching: the copy goes on, and no other copy
                // or database action may start before it ends.
                if (copyTask != null) await copyTask;
                copyImageToVariableBinaryToolStripMenuItem.Enabled = true;
                this.Enabled = true;
            }
        }

        /// <summary>
        /// Third image-migration step, a read-only check allowed only before varbinary is in use
        /// and after the columns exist. The first row's three columns are read as missing counts
        /// for ImageList pictures, Pic1 and Pic2. All zero gives the go-ahead text; otherwise the
        /// counts are listed with advice to copy again. The message is also logged.
        /// </summary>
        private void recheckCompletionOfCopyImageProcessToolStripMenuItem_Click(object sender, EventArgs e)
        {

            bool isUsing = m_dbAgent.IsUsingVarBinary;
            bool hasVarBin = m_dbAgent.HasVarBinColumns();

            if (isUsing)
            {
                MessageBox.Show("ระบบตอนนี้ได้ใช้ VarBinary แล้ว ไม่สามารถ recheckCompletionOfCopyImageProcessได้");
                return;
            }

            if (!hasVarBin)
            {
                MessageBox.Show("ไม่พบ Column PicBin\nท่านยังไม่ได้ addVarBinaryMaxToImageTable");
                return;
            }


            // ✅ 1. เรียก SP recheck
            DataTable result = m_dbAgent.Recheck_ImageVsVarBinForImagelistAndColoAsses();

            // An empty result is reported here instead of indexing Rows[0], which would throw.
            if (result.Rows.Count == 0)
            {
                MessageBox.Show("Error: No data returned from recheck query.");
                return;
            }

            int missingImageList = Convert.ToInt32(result.Rows[0][0]);
            int missingPic1 = Convert.ToInt32(result.Rows[0][1]);
            int missingPic2 = Convert.ToInt32(result.Rows[0][2]);

            // ✅ 2. สร้างข้อความแจ้งสถานะ
            string message;

            if (missingImageList == 0 && missingPic1 == 0 && missingPic2 == 0)
            {
                message =
                    "All images have been successfully copied to VarBinary. No missing images." + Environment.NewLine + Environment.NewLine +
                    "Please click 'Start Using Image from VarBinary' and test accordingly." + Environment.NewLine + Environment.NewLine +
                    "If you confirm that image access is faster and all images display correctly, you may delete the old Image columns to free SQL database size.";
            }
            else
            {
                message =
                    "Some images were not copied to VarBinary:" + Environment.NewLine + Environment.NewLine +
                    $"Missing ImageList Picture: {missingImageList} rows" + Environment.NewLine +
                    $"Missing Pic1: {missingPic1} rows" + Environment.NewLine +
                    $"Missing Pic2: {missingPic2} rows" + Environment.NewLine + Environment.NewLine +
                    "Please run 'Copy Image To VarBinary' again and recheck completion.";
            }


            MessageBox.Show(message);
            ClassLogManager.Write(migrationLogFile, message);
        }

        /// <summary>
        /// Fourth image-migration step: after confirmation, calls RenameColumnsToVarBin. It refuses
        /// if varbinary is already in use, if the varbinary columns are missing, or if the renamed
        /// old columns already exist. After the rename, dbVersion is recomputed with
        /// CheckDbVersion.
        /// </summary>
        private void startUsingImageFromVariableBinaryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(
                    "ระบบจะเริ่มใช้รูปภาพจากคอลัมน์ Picture (varbinary)\nและจะทำการ rename column ให้อัตโนมัติ\n\nต้องการดำเนินการต่อหรือไม่?",
                    "Confirm",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question) == DialogResult.No)
                return;

            bool isUsing = m_dbAgent.IsUsingVarBinary;
            bool hasVarBin = m_dbAgent.HasVarBinColumns();
            bool hasOld = m_dbAgent.HasOldImageColumns();

            // An exception from the rename or the version check is reported here, and the log line
            // and success message are then skipped.
            try
            {
                if (isUsing)
                {
                    MessageBox.Show("ระบบเริ่มใช้ VarBinary อยู่แล้ว ไม่ต้องดำเนินการ StartUsingImageFromVarBinary ซ้ำ");
                    return;
                }

                if (!hasVarBin)
                {
                    MessageBox.Show("ไม่พบคอลัมน์ PicBin / Pic1Bin / Pic2Bin\nกรุณาตรวจสอบว่าการคัดลอกข้อมูลเสร็จสมบูรณ์แล้ว",
                                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (hasOld)
                {
                    MessageBox.Show("มี Picture_Old อยู่แล้ว");
                    return;
                }

                // rename columns หลังผ่านการตรวจสอบแล้ว
                m_dbAgent.RenameColumnsToVarBin();

                dbVersion = CheckDbVersion();

                ClassLogManager.Write(migrationLogFile, "=== Start Using DbTYpe Varbinary (New) ===");

                MessageBox.Show("ระบบได้เริ่มใช้ Picture (varbinary(max)) แล้ว", "Completed",
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            catch (Exception ex)
            {
                MessageBox.Show("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Last image-migration step, allowed only once IsUsingVarBinary is true and the user
        /// confirms. It deletes the old image columns, leaving no way back to them, then alters the
        /// add and update procedures for images and colpo assessments to use varbinary. Both
        /// results are shown and written to the log wrapped in "===" markers.
        /// </summary>
        private void dropImageColumnToolStripMenuItem_Click(object sender, EventArgs e)
        {

            if (!m_dbAgent.IsUsingVarBinary)
            {
                MessageBox.Show("ท่านยังไม่ได้สั่ง Start Using Picture from VarBinary เลย, ระบบไม่อนูญาติให้ DeleteImageColumn");
                return;
            }

            if (MessageBox.Show("ระบบจะลบ Column Picture_Old ออกไปจาก Colposcopy Database และท่านจะไม่สามารถ Rollback กลับไปใช้ image ได้อีก\nดังนั้น ท่านควรมั่นใจก่อนว่าท่านได้ดำเนินการตรวจสอบสิ่งเหล่านี้แล้ว\nRecheck Completion Of Copy Image Process\nและหลังจากได้ Start Using Picture from VarBinary แล้วท่านได้รองเปิดรูปดูว่ารูปอยู่ในสภาพถูกต้องเรียบร้อยตามปกติ\n\nต้องการดำเนินการต่อหรือไม่?", "Confirm"
                , MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                return;

            string result = this.m_dbAgent.DeleteOldImageColumns();
            MessageBox.Show(result, "Delete Old Columns succeeded", MessageBoxButtons.OK, MessageBoxIcon.Information);

            // The four procedure alterations run in this order, with their texts joined by line
            // breaks. They run after the column deletion whatever text that deletion returned.
            string ResultStoredProcedure = this.m_dbAgent.Alter_Add_ImageUseVarBin() + "\n";
            ResultStoredProcedure += this.m_dbAgent.Alter_Update_ImageUseVarBin() + "\n";
            ResultStoredProcedure += this.m_dbAgent.Alter_Add_ColpoAssessmentUseVarBin() + "\n";
            ResultStoredProcedure += this.m_dbAgent.Alter_Update_ColpoAssessmentUseVarBin();

            MessageBox.Show(ResultStoredProcedure, "แก้ไข Store Procedure ให้ใช้ VarBinary succeeded", MessageBoxButtons.OK, MessageBoxIcon.Information);

            ClassLogManager.Write(migrationLogFile, "==="+result+"===");
            ClassLogManager.Write(migrationLogFile, "==="+ResultStoredProcedure+"===");
            
        }
    }
}
