/*
 * Tests the patient, physician, reminder, station and login-log calls of CDbAgent, and the forms
 * that use them, against the database that DbFixture shares across the "Db" collection. Each test
 * makes its own physicians and patients under distinct names through the Data helpers, so tests
 * can share one database and pick out only their own rows. Form tests construct a real form, set
 * its private controls through Ui.Field, run private handlers through Ui.Call or reflection, and
 * answer the message boxes those handlers raise with Ui.Answer, whose result holds the texts
 * shown. Results are read back through the agent or by SQL through Data.Query.
 * Mainform.ConfigureFile is a static setting, and several tests replace it before they construct a
 * form.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Colposcopy;
using DbAgent;
using LibConfigureFile;
using Xunit;

// Patients, physicians, reminders and the station through CDbAgent against the stand-in.
[Collection("Db")]
public class PatientDataTests
{
    /// <summary>
    /// Set once by xUnit from the collection fixture, so every test in the class works on the same
    /// database.
    /// </summary>
    readonly DbFixture db;
    /// <summary>
    /// Most tests go through this agent; the attach test builds its own agents against other
    /// databases.
    /// </summary>
    CDbAgent A => db.Agent;
    public PatientDataTests(DbFixture db) { this.db = db; }

    [Fact]
    public void AttachedDatabaseOpens()
    {
        // The fixture's database file is copied, so the attach works on a separate .mdf and leaves
        // the fixture's file alone.
        string mdf = Path.Combine(db.folder, "Attached_data.mdf");
        File.Copy(Path.Combine(db.folder, "Colposcopy.db"), mdf);
        // The attach runs through master under the name "Attached", with its log file beside the
        // copy.
        new CDbAgent(db.Server, "sa", "sa", "master").AttachedDB("Attached", mdf, Path.Combine(db.folder, "Attached_Log.LDF"));
        // A new agent connected straight to the attached database reads unit 1's name, which shows
        // that the copied data can be reached.
        Assert.Equal("Colposcopy 1", new CDbAgent(db.Server, "sa", "sa", "Attached").Get_InstallUnitName(1));
        // A second attach under the same name with an empty log path is expected to raise
        // SqlException.
        Assert.Throws<SqlException>(() => new CDbAgent(db.Server, "sa", "sa", "master").AttachedDB("Attached", mdf, ""));
    }

    [Fact]
    public void NewPatientGoesIntoTheAccountList()
    {
        int phy = Data.NewPhysician(db, "new1");
        // On success Add_NewPatientInAccount returns the text "OK". On a refused insert it returns
        // text naming the index instead of throwing, as the next test shows.
        Assert.Equal("OK", A.Add_NewPatientInAccount(phy, "Ann", "Newone", "Mrs.", "Female", new DateTime(1980, 1, 2), "HN-N1", "ID-N1"));
        DataSet ds = new DataSet();
        // Get_PatientLog fills the passed DataSet with a "patient_log" table that lists the
        // physician's patients.
        A.Get_PatientLog(phy, ref ds);
        // Single fails if the add created no link or more than one for this physician.
        DataRow r = ds.Tables["patient_log"].Rows.Cast<DataRow>().Single();
        Assert.Equal("Newone", r["LastName"]);
        Assert.Equal(new DateTime(1980, 1, 2), r["BirthDate"]);
        Assert.Equal("ID-N1", r["IdCard"]);
        // A patient with no visits yet counts 0. Convert.ToInt32 keeps the check independent of
        // the column's integer type.
        Assert.Equal(0, Convert.ToInt32(r["NumVisit"]));
    }

    [Fact]
    public void DuplicateNameIsRefusedAndLinksNothing()
    {
        // Two physicians, so the second add is refused by the patient key and not by the link.
        int phy1 = Data.NewPhysician(db, "dup1"), phy2 = Data.NewPhysician(db, "dup2");
        A.Add_NewPatientInAccount(phy1, "Bea", "Twice", "Ms.", "Female", new DateTime(1970, 5, 6), "", "");
        // The second add has the same name but a different birth date and physician, and it still
        // collides on IX_Patient, so the birth date takes no part in that key.
        Assert.Contains("IX_Patient", A.Add_NewPatientInAccount(phy2, "Bea", "Twice", "Ms.", "Female", new DateTime(1971, 5, 6), "", ""));
        DataSet ds = new DataSet();
        A.Get_PatientLog(phy2, ref ds);
        // The refused insert must leave no link row for the second physician either.
        Assert.Empty(ds.Tables["patient_log"].Rows);
    }

    [Fact]
    public void OtherPhysiciansPatientIsLinkedOnceThroughTheAddForm()
    {
        // The patient belongs to phy1 only; phy2 then reaches it through FormAddPatient.
        int phy1 = Data.NewPhysician(db, "link1"), phy2 = Data.NewPhysician(db, "link2");
        int pid = Data.NewPatient(db, phy1, "Cat", "Linked");
        // The form reads its settings from Mainform.ConfigureFile, so that file must be set before
        // the constructor runs.
        Mainform.ConfigureFile = new ClassConfigureFile(Path.Combine(Path.GetTempPath(), "link-test.conf"));
        FormAddPatient f = new FormAddPatient(phy2, "Dr link2", A);
        f.Show();
        // The grid can list patients of other tests, so the row is picked by its Patient_ID cell
        // and not by its position.
        foreach (DataGridViewRow row in Ui.Field<DataGridView>(f, "dgPatient").Rows)
            row.Selected = (int)row.Cells["Patient_ID"].Value == pid;
        // fillEntry is not public, so it runs by reflection. It has to run before bOK_Click so
        // that the form acts on the selected patient.
        typeof(FormAddPatient).GetMethod("fillEntry", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(f, null);
        // Yes answers the confirmation that bOK_Click shows before it links the patient.
        Ui.Answer(DialogResult.Yes, () => Ui.Call(f, "bOK_Click"));
        Assert.Equal(DialogResult.OK, f.DialogResult);
        // Linking the same pair again returns 0, which shows that the form already made the link
        // and that no second one is added.
        Assert.Equal(0, A.Add_PatientInAccount(phy2, pid));
        DataSet ds = new DataSet();
        A.Get_RegisterPatient(ref ds);
        // AllPatientLog holds one row for each physician link, so this patient has two rows here.
        var rows = ds.Tables["AllPatientLog"].Select("Patient_ID = " + pid);
        // The ids are sorted so that the check does not depend on row order.
        Assert.Equal(new[] { phy1, phy2 }, rows.Select(r => (int)r["Physician_id"]).OrderBy(i => i));
        Assert.Equal(pid, (int)rows[0][0]);
    }

    // A new patient typed into the add form after Clear: no placeholder lost, the HN of the patient
    // shown before Clear still counts as taken, a typed initial that only starts like "Ms." stays
    // as typed, and the window opens again at the size it was closed with.
    [Fact]
    public void NewPatientTypedAfterClearIsCheckedAndSavedAsTyped()
    {
        // This patient fills the form before Clear. Its HN "HN-T1" is reused later to test that it
        // still counts as taken.
        int phy = Data.NewPhysician(db, "typed");
        A.Add_NewPatientInAccount(phy, "Old", "Shown", "Miss", "Female", new DateTime(1970, 1, 1), "HN-T1", "");
        int shown = Data.PatientId(db, "Old", "Shown");
        // A new file name on each run, so the size read on reopening can only be the one this test
        // stores.
        string conf = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".conf");
        File.WriteAllText(conf, "<colposcopy><config><AddPatSize>0,0</AddPatSize></config></colposcopy>"); // as createXmlConfFile writes it
        Mainform.ConfigureFile = new ClassConfigureFile(conf);
        FormAddPatient f = new FormAddPatient(phy, "Dr typed", A);
        f.Show();
        // Before any choice, the initial combo shows its placeholder text and not an item.
        Assert.Equal("โปรดเลือก", Ui.Field<ComboBox>(f, "comboInitial").Text);
        foreach (DataGridViewRow row in Ui.Field<DataGridView>(f, "dgPatient").Rows)
            row.Selected = (int)row.Cells["Patient_ID"].Value == shown;
        // Selecting the row and filling the entry makes "Old Shown" the shown patient, and the
        // Clear that follows empties the fields.
        typeof(FormAddPatient).GetMethod("fillEntry", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(f, null);
        Ui.Call(f, "bClear_Click");
        Ui.Field<TextBox>(f, "tFirstName").Text = "New";
        Ui.Field<TextBox>(f, "tLastName").Text = "Typed";
        Ui.Field<ComboBox>(f, "comboInitial").Text = "Ms";
        Ui.Field<TextBox>(f, "tHN").Text = "HN-T1";
        // The only message raised mentions HN because "HN-T1" already belongs to the patient shown
        // before Clear. OK dismisses it and the form stays open.
        Assert.Contains(Ui.Answer(DialogResult.OK, () => Ui.Call(f, "bOK_Click")), t => t.Contains("HN"));
        // The refused save wrote nothing under the typed last name.
        Assert.Empty(Data.Query(db, "SELECT Patient_ID FROM Patient WHERE LastName = 'Typed'").Rows);
        Ui.Field<TextBox>(f, "tHN").Text = "HN-T2";
        // The size is set before the save that closes the form, so closing stores 1000×700.
        f.Size = new System.Drawing.Size(1000, 700);
        Ui.Answer(DialogResult.OK, () => Ui.Call(f, "bOK_Click")); // saved: the form closes
        // The stored initial is "Ms" exactly, not widened to the list item "Ms." that it starts
        // like.
        Assert.Equal("Ms", Data.Query(db, "SELECT Initial FROM Patient WHERE LastName = 'Typed'").Rows[0][0].ToString().Trim());
        // A second form built on the same configuration has to open at the stored size.
        f = new FormAddPatient(phy, "Dr typed", A);
        f.Show();
        Assert.Equal(new System.Drawing.Size(1000, 700), f.Size);
        f.Close();
    }

    // ImportFromCSV with the file picked in Mono's file dialog (a path with '/'), mapped and saved in FormImportData.
    [Fact]
    public void CsvFileIsImportedFromAPlainPath()
    {
        // A unique file name keeps runs from reading each other's CSV.
        string csv = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".csv");
        // The header names match the Patient columns so that AutoMap can pair them. The birth date
        // is written day first.
        File.WriteAllText(csv, "FirstName,LastName,Initial,Sex,BirthDate,HN,IdCard\r\nสมศรี,Imported,Ms.,Female,15/01/1980,HN-CSV,ID-CSV\r\n",
            System.Text.Encoding.GetEncoding(874)); // a Thai name, saved by a Thai Windows in its code page
        Mainform.ConfigureFile = new ClassConfigureFile(Path.Combine(Path.GetTempPath(), "csv-test.conf"));
        // The physician is created inline, since the test checks only the Patient table.
        FormAddPatient f = new FormAddPatient(Data.NewPhysician(db, "csv"), "Dr csv", A);
        f.Show();
        // The preset FileName is the path the file dialog shows and opens.
        Ui.Field<OpenFileDialog>(f, "openFileDialog1").FileName = csv; // the dialog opens at the file
        bool mapped = false;
        // Answer's delegate is called for each dialog shown while bImport_Click runs, and the
        // using block limits it to that call.
        using (Dialogs.Answer(d =>
        {
            // The file dialog is recognised by its type name, as the test has no reference to its
            // type.
            if (d.GetType().Name == "DialogForm")
                d.Controls.OfType<Button>().Single(b => b.Text == "Open").PerformClick();
            else if (d is FormImportData && !mapped)
            {
                // The flag keeps the map-transform-save steps from running a second time if the
                // import form is reported again.
                mapped = true;
                // AutoMap pairs the columns, Transform converts the rows, and OK saves them. Each
                // step uses the result of the one before, so the order matters.
                foreach (string handler in new[] { "bAutoMap_Click", "bTransform_Click", "bOK_Click" })
                    Ui.Call(d, handler);
            }
            // Message boxes raised on the way are answered Yes so that the import goes on.
            return Dialogs.IsMessageBox(d) ? DialogResult.Yes : DialogResult.None;
        }))
            Ui.Call(f, "bImport_Click");
        f.Close();
        Assert.True(mapped);
        // The Thai first name is passed as a parameter and must match exactly. That shows the code
        // page 874 bytes were read back as the same characters.
        Assert.Single(Data.Query(db, "SELECT Patient_ID FROM Patient WHERE FirstName = @p0 AND HN = 'HN-CSV'", "สมศรี").Rows);
    }

    [Fact]
    public void DuplicateHnAndIdCardCountOnlyOtherPatients()
    {
        int phy = Data.NewPhysician(db, "chk");
        A.Add_NewPatientInAccount(phy, "Dee", "Checked", "Ms.", "Female", new DateTime(1990, 1, 1), "HN-C1", "ID-C1");
        int pid = Data.PatientId(db, "Dee", "Checked");
        // The second argument is a patient id to leave out. "0" leaves out no one, so the patient
        // itself counts and the result is 1.
        Assert.Equal(1, A.Check_Hn("HN-C1", "0"));
        // Passing the patient's own id leaves out that patient, so its HN counts as free (0). This
        // is the check an edit of that patient needs.
        Assert.Equal(0, A.Check_Hn("HN-C1", pid.ToString()));
        Assert.Equal(1, A.Check_IdCard("ID-C1", "0"));
        Assert.Equal(0, A.Check_IdCard("ID-C1", pid.ToString()));
    }

    [Fact]
    public void PatientIsUpdatedAndATakenNameIsRefused()
    {
        int phy = Data.NewPhysician(db, "upd");
        int pid = Data.NewPatient(db, phy, "Eve", "Before");
        // A second patient whose name the update will try to take.
        Data.NewPatient(db, phy, "Fay", "Taken");
        // The update replaces the name, initial, sex, birth date, HN and ID card of the given
        // patient id.
        A.Update_Patient(pid, "Eve", "After", "Mrs.", "Female", new DateTime(1985, 3, 4), "HN-U1", "ID-U1");
        DataSet ds = new DataSet();
        A.Get_PatientLog(phy, ref ds);
        DataRow r = ds.Tables["patient_log"].Select("Patient_ID = " + pid).Single();
        Assert.Equal("After", r["LastName"]);
        Assert.Equal("HN-U1", r["HN"]);
        // Unlike Add_NewPatientInAccount, a key clash in Update_Patient comes back as a
        // SqlException whose message names IX_Patient.
        Assert.Contains("IX_Patient", Assert.ThrowsAny<SqlException>(() =>
            A.Update_Patient(pid, "Fay", "Taken", "", "", DateTime.Today, "", "")).Message);
    }

    [Fact]
    public void DeleteIsRefusedWhileAVisitOrReminderExists()
    {
        int phy = Data.NewPhysician(db, "del");
        // One patient has a visit, one has a reminder and one has neither, so each refusal can be
        // told apart by the table named in its message.
        int visited = Data.NewPatient(db, phy, "Gia", "Visited"), reminded = Data.NewPatient(db, phy, "Hal", "Reminded");
        int free = Data.NewPatient(db, phy, "Ivy", "Free");
        Data.NewVisit(db, visited, new DateTime(2024, 1, 10));
        Data.NewReminder(db, reminded, phy);
        // The message names PatientLogDetail, the visit table that still refers to the patient.
        Assert.Contains("PatientLogDetail", Assert.ThrowsAny<SqlException>(() => A.Delete_Patient(visited)).Message);
        Assert.Contains("ReminderLog", Assert.ThrowsAny<SqlException>(() => A.Delete_Patient(reminded)).Message);
        // The return is the count of deleted rows, 1 for the patient with no visit or reminder.
        Assert.Equal(1, A.Delete_Patient(free));
        DataSet ds = new DataSet();
        A.Get_PatientLog(phy, ref ds);
        // Only the deleted patient leaves the physician's list. The two refused ones stay.
        Assert.Equal(new[] { visited, reminded }, ds.Tables["patient_log"].Rows.Cast<DataRow>().Select(r => (int)r["Patient_ID"]).OrderBy(i => i));
    }

    [Fact]
    public void ReminderStatusIsUpdated()
    {
        int phy = Data.NewPhysician(db, "rem");
        int rid = Data.NewReminder(db, Data.NewPatient(db, phy, "Jo", "Reminder"), phy);
        DataSet ds = new DataSet();
        A.Get_ReminderLog(phy, ref ds);
        // A new reminder starts at status 1.
        Assert.Equal(1, Convert.ToInt32(ds.Tables["Reminder_log"].Rows[0]["Status_id"]));
        // The two columns have to share a DataType, or a relation or lookup between the reminder
        // table and the Status table in the DataSet would not match them.
        Assert.Equal(ds.Tables["Status"].Columns["Status_id"].DataType, ds.Tables["Reminder_log"].Columns["Status_id"].DataType);
        // Returns the count of updated rows. The DataSet is rebuilt before the next read, so the
        // value shown comes from the database.
        Assert.Equal(1, A.Update_RemiderStatus(rid, 3));
        ds = new DataSet();
        A.Get_ReminderLog(phy, ref ds);
        Assert.Equal(3, Convert.ToInt32(ds.Tables["Reminder_log"].Rows[0]["Status_id"]));
    }

    [Fact]
    public void StationIsSavedThroughItsFormAndReadBack()
    {
        // Opens the station form for unit 1.
        FormInstallUnit f = new FormInstallUnit(1, A);
        f.Show();
        // The organisation name is typed once, and the checks below expect it on both the edited
        // row and the added row.
        Ui.Field<TextBox>(f, "tOrganizeName").Text = "City Hospital";
        DataTable t = Ui.Field<DataSet>(f, "dsInstall").Tables["InstallUnit"];
        t.Rows[0]["UnitName"] = "Room 7";
        // Logo bytes are set straight into the bound table to test a binary round trip.
        t.Rows[0]["Logo"] = new byte[] { 1, 2, 3 };
        DataRow added = t.NewRow();
        added["UnitName"] = "Room 8";
        t.Rows.Add(added);
        // Saving writes the edited row and the new "Room 8" row back through the agent.
        Ui.Call(f, "bOK_Click");
        f.Close();
        DataTable back = A.Get_InstallUnit().Tables["InstallUnit"];
        Assert.Equal("Room 7", A.Get_InstallUnitName(1));
        Assert.Equal("City Hospital", back.Rows[0]["OrganizeName"]);
        Assert.Equal(new byte[] { 1, 2, 3 }, (byte[])back.Rows[0]["Logo"]);
        // The added row got the organisation name typed in the text box, though that field was
        // never set on it.
        Assert.Equal("City Hospital", back.Select("UnitName = 'Room 8'").Single()["OrganizeName"]);
    }

    [Fact]
    public void PhysicianLogOutIsRecorded()
    {
        int phy = Data.NewPhysician(db, "log");
        DateTime login = new DateTime(2024, 2, 3, 8, 0, 0);
        // Add_PhysicianLog returns the new log row's id, and the logout update takes that id.
        int logId = A.Add_PhysicianLog(phy, login);
        A.Update_PhysicianLogOut(logId, login.AddHours(2));
        DataRow r = Data.Query(db, "SELECT LoginDateTime, LogoutDateTime FROM PhysicianLog WHERE PhysicianLog_ID = @p0", logId).Rows[0];
        Assert.Equal(login, Convert.ToDateTime(r["LoginDateTime"]));
        // Logout is login plus two hours, 10:00 on the same day, stored without losing the time.
        Assert.Equal(login.AddHours(2), Convert.ToDateTime(r["LogoutDateTime"]));
    }

    [Fact]
    public void PhysicianProfileIsSavedAndHiddenOnesLeaveTheLoginList()
    {
        int phy = Data.NewPhysician(db, "prof");
        DataSet ds = A.Get_Physician();
        DataRow r = ds.Tables["Physician"].Select("Physician_ID = " + phy)[0];
        // false opens another physician's profile. The form edits the passed DataRow r, which
        // lives in ds.
        FormEditPhysician f = new FormEditPhysician(false, r, A);
        f.Show();
        Ui.Field<TextBox>(f, "tEmail").Text = "doc@example.org";
        Ui.Field<CheckBox>(f, "cbHideList").Checked = true;
        // bOK_Click changes only the row in memory. Update_Physician(ds) writes it to the
        // database.
        Ui.Call(f, "bOK_Click");
        f.Close();
        A.Update_Physician(ds);
        Assert.Equal("doc@example.org", A.Get_Physician().Tables["Physician"].Select("Physician_ID = " + phy)[0]["Email"]);
        // A physician marked hidden is left out of the list returned by Get_PhysicianUnHideList.
        Assert.Empty(A.Get_PhysicianUnHideList().Tables["Physician"].Select("Physician_ID = " + phy));

        // The own profile shows the stored password; leaving it unchanged asks for no retype.
        r["Password"] = "pw";
        // true opens the physician's own profile, with the password set on the row just before.
        f = new FormEditPhysician(true, r, A);
        f.Show();
        // Leaving the password box with the value unchanged has to keep OK enabled.
        Ui.Call(f, "tPassword_LostFocus");
        Assert.True(Ui.Field<Button>(f, "bOK").Enabled);
        f.Close();
    }

    [Fact]
    public void TwoCsvRowsAreImported()
    {
        DataTable csv = new DataTable();
        foreach (string c in new[] { "FirstName", "LastName", "Initial", "Sex", "BirthDate", "HN", "IdCard" })
            csv.Columns.Add(c, typeof(string));
        csv.Rows.Add("Kim", "Csvone", "Ms.", "Female", "31/12/1980", "HN-I1", "");
        csv.Rows.Add("Lea", "Csvtwo", "Mrs.", "Female", "01/02/1975", "HN-I2", "");
        DataSet ds = new DataSet();
        A.Get_RegisterPatient(ref ds);
        // The array names the destination columns to convert as dates.
        FormImportData f = new FormImportData(csv, ref ds, "Patient", new[] { "BirthDate" }, A);
        f.Show();
        Ui.Call(f, "bMap_Click"); // no field chosen yet: nothing mapped
        Ui.Call(f, "bAutoMap_Click");
        // The first transform, under the culture the combo starts with, reads "31/12/1980" as 31
        // December and stages both rows.
        Ui.Call(f, "bTransform_Click");
        // A second run under en-US fails on its first date; the two rows staged before are still saved.
        Ui.Field<ComboBox>(f, "cbCulture").SelectedItem = "en-US";
        // Under en-US the first date gives month 31 and fails. OK dismisses the error.
        Ui.Answer(DialogResult.OK, () => Ui.Call(f, "bTransform_Click"));
        // The confirmation answered Yes reports ": 2 ", the two rows staged by the first
        // transform.
        Assert.Contains(Ui.Answer(DialogResult.Yes, () => Ui.Call(f, "bOK_Click")), t => t.Contains(": 2 "));
        ds = new DataSet();
        A.Get_RegisterPatient(ref ds);
        // The day-first reading is what reached the database.
        Assert.Equal(new DateTime(1980, 12, 31), ds.Tables["Patient"].Select("LastName = 'Csvone'").Single()["BirthDate"]);
        Assert.Single(ds.Tables["Patient"].Select("LastName = 'Csvtwo'"));
    }

    // The duplicate check takes three fields at most; a fourth is refused, not left to match nothing.
    [Fact]
    public void DuplicateCheckFindsARowThatMatchesOnThreeFields()
    {
        // The existing patient has initial "Ms.", while the CSV row has "Miss".
        A.Add_NewPatientInAccount(Data.NewPhysician(db, "dupchk"), "Mia", "Present", "Ms.", "Female", new DateTime(1980, 1, 1), "HN-D1", "");
        DataTable csv = new DataTable();
        foreach (string c in new[] { "FirstName", "LastName", "HN", "Initial" })
            csv.Columns.Add(c, typeof(string));
        csv.Rows.Add("Mia", "Present", "HN-D1", "Miss");
        DataSet ds = new DataSet();
        A.Get_RegisterPatient(ref ds);
        FormImportData f = new FormImportData(csv, ref ds, "Patient", new[] { "BirthDate" }, A);
        f.Show();
        foreach (string c in csv.Columns.Cast<DataColumn>().Select(c => c.ColumnName))
        {
            // Each CSV column is mapped to the Patient column of the same name and offered as a
            // duplicate-check field.
            Ui.Field<ComboBox>(f, "cbSource").SelectedItem = c;
            Ui.Field<ComboBox>(f, "cbDest").SelectedItem = c;
            // OK dismisses the message shown when the fourth field is refused.
            Ui.Answer(DialogResult.OK, () => Ui.Call(f, "bAddDup_Click"));
        }
        // Only the first three fields (FirstName, LastName and HN) were taken.
        Assert.Equal(3, Ui.Field<TextBox>(f, "tDupCheckList").Lines.Count(l => l != ""));
        // The CSV row matches the patient on those three fields, so the check reports one match
        // ("=1") even though the initials differ.
        Assert.Contains(Ui.Answer(DialogResult.OK, () => Ui.Call(f, "bDup_Click")), t => t.Contains("=1"));
        f.Close();
    }

    [Fact]
    public void EditPatientDeletesOnlyAfterConfirmation()
    {
        // The properties are set before Show, and the check after Show confirms that showing the
        // form kept the initial.
        FormEditPatient f = new FormEditPatient(A) { Initial = "Miss", Sex = "Female", FirstName = "Pat" };
        f.Show();
        Assert.Equal("Miss", f.Initial);
        // Declining the confirmation leaves DialogResult at None, so the form stays open and
        // nothing is deleted.
        Ui.Answer(DialogResult.No, () => Ui.Call(f, "bDelete_Click"));
        Assert.Equal(DialogResult.None, f.DialogResult);
        // The confirmation text names the patient, and after Yes the form closes with Ignore.
        Assert.Contains(Ui.Answer(DialogResult.Yes, () => Ui.Call(f, "bDelete_Click")), t => t.Contains("Pat"));
        Assert.Equal(DialogResult.Ignore, f.DialogResult);
        f.Close();
    }
}
