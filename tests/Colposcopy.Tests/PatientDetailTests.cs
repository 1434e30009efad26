/*
 * Drives FormPatientDetail end to end: each test makes a physician and patient, opens the window
 * through Open, acts through private handlers, and checks what reached the database, watched
 * folders, a DICOM store, or another window that reads the same data. Open makes sure a
 * configuration is loaded, creates the patient, passes a patient log id taken from Get_PatientLog,
 * and runs an optional setup delegate on the window before Show. Tests with background work (foot
 * switch, folder watching, recording) poll with Thread.Sleep and Application.DoEvents, so work
 * posted to the UI thread gets handled. The DICOM test starts an external storage process through
 * WorklistServer and reads its files with dcmdump.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Colposcopy;
using LibConfigureFile;
using MediaPlayer;
using Xunit;

// FormPatientDetail: visits, reminders, clip references and the exam part through the window.
[Collection("Db")]
public class PatientDetailTests
{
    /// <summary>
    /// Not readonly: the imageType theory row swaps in a database of its own for the rest of that
    /// test.
    /// </summary>
    DbFixture db;
    public PatientDetailTests(DbFixture db) { this.db = db; }

    FormPatientDetail Open(int phy, string last, out int patientId, Action<FormPatientDetail> setup = null, bool viewOnly = false,
        string dbVersion = "varBinType", int physicianLogId = 0, string headAlign = "Left")
    {
        // The window reads the shared configuration, so defaults are written once if no test has
        // set it yet.
        if (Mainform.ConfigureFile == null) Conf();
        patientId = Data.NewPatient(db, phy, "Pat", last);
        DataSet ds = new DataSet();
        db.Agent.Get_PatientLog(phy, ref ds);
        // Rows[0] is the physician's first patient log row. For a new physician with one patient,
        // that row belongs to the patient just made.
        var f = new FormPatientDetail(patientId, Convert.ToInt32(ds.Tables["patient_log"].Rows[0]["PatientLog_ID"]), new DateTime(1980, 1, 1),
            1, db.Agent, false, "CP", true, viewOnly, headAlign, -1, physicianLogId, Path.Combine(Path.GetTempPath(), "migrationLog.txt"), dbVersion);
        // Setup runs before Show, so properties such as the foot device or the watched folders are
        // in place when the window starts.
        if (setup != null) setup(f);
        f.Show();
        return f;
    }

    static void SaveVisit(FormPatientDetail f, DateTime when, int cytology)
    {
        // Maps field names to the visit editor controls, so a test can set a visit field by its
        // column name.
        var editors = Ui.Field<Dictionary<string, Control>>(f, "editors");
        // Starts a new visit, so the save adds a row instead of changing the selected one.
        Ui.Call(f, "bNewVisit_Click");
        ((DateTimePicker)editors["VisitDateTime"]).Value = when;
        ((ComboBox)editors["Cytology_id"]).SelectedIndex = cytology;
        // No message box during the save means it passed validation and succeeded.
        Assert.Empty(Ui.Answer(DialogResult.OK, () => Ui.Call(f, "bSaveVisit_Click")));
    }

    [Fact]
    public void VisitsShowInPatientListAndVisitReport()
    {
        int phy = Data.NewPhysician(db, "pd1"), pid;
        using (var f = Open(phy, "Visits", out pid))
        {
            // The cytology combo indices 3 and 4 come back from the view as "LSIL" and "HSIL"
            // below.
            SaveVisit(f, new DateTime(2024, 5, 6, 9, 30, 0), 3);
            SaveVisit(f, new DateTime(2024, 7, 8, 10, 0, 0), 4);
        }
        DataRow r = db.Agent.Get_VisitStatisticReportByPhysician(phy).Tables[0].Rows.Cast<DataRow>().Single();
        Assert.Equal(2, Convert.ToInt32(r["NumVisit"]));
        // LastVisit is the later of the two visits, 8 July at 10:00.
        Assert.Equal(new DateTime(2024, 7, 8, 10, 0, 0), r["LastVisit"]);
        DataSet ds = new DataSet();
        db.Agent.Get_PatientLog(phy, ref ds);
        Assert.Equal(2, Convert.ToInt32(ds.Tables["patient_log"].Rows[0]["NumVisit"]));
        // Ordering by visit time puts the 6 May visit (index 3) first.
        Assert.Equal(new[] { "LSIL", "HSIL" }, Data.Query(db, "SELECT Cytology FROM View_ExcelPatientLogDetail WHERE LastName = 'Visits' ORDER BY VisitDateTime")
            .Rows.Cast<DataRow>().Select(x => x[0].ToString()));
    }

    [Fact]
    public void SelectedVisitIsUpdatedNotAdded()
    {
        int phy = Data.NewPhysician(db, "pd2"), pid;
        using (var f = Open(phy, "Update", out pid))
        {
            // After the save the new visit stays selected, so the next save changes it.
            SaveVisit(f, new DateTime(2024, 5, 6, 9, 30, 0), 0);
            ((TextBox)Ui.Field<Dictionary<string, Control>>(f, "editors")["ReferBy"]).Text = "Dr Who";
            Assert.Empty(Ui.Answer(DialogResult.OK, () => Ui.Call(f, "bSaveVisit_Click")));
        }
        DataTable t = Data.Query(db, "SELECT ReferBy FROM PatientLogDetail WHERE Patient_ID = @p0", pid);
        // Single shows that the second save updated the visit instead of adding one.
        Assert.Equal("Dr Who", t.Rows.Cast<DataRow>().Single()[0]);
    }

    [Fact]
    public void ReminderShowsInPhysicianReminderList()
    {
        int phy = Data.NewPhysician(db, "pd3"), pid;
        using (var f = Open(phy, "Remind", out pid))
        {
            Ui.Field<TextBox>(f, "tNote").Text = "Repeat colposcopy";
            Ui.Field<DateTimePicker>(f, "dtDue").Value = new DateTime(2025, 1, 2);
            Assert.Empty(Ui.Answer(DialogResult.OK, () => Ui.Call(f, "bAddReminder_Click")));
        }
        DataSet ds = new DataSet();
        db.Agent.Get_ReminderLog(phy, ref ds);
        DataRow r = ds.Tables["Reminder_log"].Rows.Cast<DataRow>().Single();
        Assert.Equal("Repeat colposcopy", r["Note"]);
        Assert.Equal(new DateTime(2025, 1, 2), ((DateTime)r["DueDateTime"]).Date);
        // The reminder gets a status even though the test sets none.
        Assert.NotEqual(DBNull.Value, r["Status_id"]);
    }

    [Fact]
    public void ClipReferencedFromBrowserIsListedWithVisitDate()
    {
        int phy = Data.NewPhysician(db, "pd4"), pid;
        string folder = Path.Combine(Path.GetTempPath(), "clips" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        using (var f = Open(phy, "Clip", out pid))
        {
            // Two clips for this patient, named ClipLog<id>_<date>, dated 1 and 2 May.
            foreach (string n in new[] { "1", "2" }) File.WriteAllText(Path.Combine(folder, "ClipLog" + pid + "_2024-05-0" + n + "-09-30-00.avi"), "");
            SaveVisit(f, new DateTime(2024, 5, 6, 9, 30, 0), 0);
            // The handler runs directly with the args that the clip browser raises, and it
            // references the 1 May clip to the visit just saved.
            Assert.Empty(Ui.Answer(DialogResult.OK, () => f.GetType().GetMethod("clipBrowser_OnAddRefListEvent", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(f, new object[] { null, new FormClipBrowser.AddRefListEventArgs(new[] { "ClipLog" + pid + "_2024-05-01-09-30-00.avi" }) })));
            Assert.Single(Ui.Field<ListBox>(f, "lbClip").Items);
        }
        using (var player = new FormMediaPlay())
        using (var browser = new FormClipBrowser(pid.ToString(), "Pat Clip", player, db.Agent, folder, ".avi"))
        {
            // Show raises no message when it loads the patient's clips from the folder.
            Assert.Empty(Ui.Answer(DialogResult.OK, browser.Show));
            // Sorting by name puts the 1 May clip first.
            var items = Ui.Field<ListView>(browser, "listViewClip").Items.Cast<ListViewItem>().OrderBy(i => i.Text).ToList();
            // The referenced clip shows its visit's date and time, formatted as DateTime.ToString
            // formats it in the current culture.
            Assert.Equal(new DateTime(2024, 5, 6, 9, 30, 0).ToString(), items[0].SubItems[2].Text);
            Assert.Equal("No Reference", items[1].SubItems[2].Text);
        }
        Directory.Delete(folder, true);
    }

    [Fact]
    public void LogInHistoryListsThePatientsOpened()
    {
        int phy = Data.NewPhysician(db, "pd5"), pid = Data.NewPatient(db, phy, "Pat", "History");
        int log = db.Agent.Add_PhysicianLog(phy, DateTime.Now);
        // One log detail row that opens this patient, with its action time stored as text.
        db.Agent.Add_PhysicianLogDetail(log, pid, 0, "First Page as Last Visit", "10:11:12");
        using (var f = new Colposcopy.RSIP.ClassMigration.FormPhysicianLogHistory(db.Agent, new System.Drawing.Point(0, 0)))
        {
            f.Show();
            var logs = Ui.Field<DataGridView>(f, "dgvLog");
            // Making a cell of the log's row current loads that log's details into the second
            // grid.
            logs.CurrentCell = logs.Rows.Cast<DataGridViewRow>().Single(r => Convert.ToInt32(r.Cells["PhysicianLog_ID"].Value) == log).Cells[0];
            DataGridViewRow d = Ui.Field<DataGridView>(f, "dgvDetail").Rows.Cast<DataGridViewRow>().Single();
            Assert.Equal("History", d.Cells["LastName"].Value);
            Assert.Equal("10:11:12", d.Cells["ActionTime"].Value);
        }
    }

    // The settings Mainform writes on a first start, as FormPatientDetail reads them.
    static string Conf()
    {
        string path = Path.Combine(Path.GetTempPath(), "detail" + Guid.NewGuid().ToString("N") + ".conf");
        // The Mainform is disposed as soon as it has written its default settings.
        using (var main = new Mainform()) Dialogs.Call(main, "createXmlConfFile", path);
        Mainform.ConfigureFile = new ClassConfigureFile(path);
        return path;
    }

    // Opened from Mainform's button: the stored size, splits and place are taken, the Fix Split Panel menu fixes the splitters,
    // and a changed size and split are stored when the window closes.
    [Fact]
    public void WindowOpensFromMainformWithStoredLayoutAndStoresItOnClose()
    {
        int phy = Data.NewPhysician(db, "layout"), pid = Data.NewPatient(db, phy, "Pat", "Layout");
        using (var main = new Mainform())
        {
            string path = Conf();
            // The stored layout: 1000×700, splitters at 300 and 350, and the top-left corner at
            // 40,30.
            foreach (var kv in new[] { new[] { "DetailWidth", "1000" }, new[] { "DetailHeight", "700" }, new[] { "DetailSplit1", "300" },
                new[] { "DetailSplit2", "350" }, new[] { "FormPatientDatailLocation", "40,30" } })
                Mainform.ConfigureFile.update("/colposcopy/config/" + kv[0], kv[1]);
            // The agent is put into Mainform's private field, since no login has run.
            WorklistTests.Set(main, "m_dbAgent", db.Agent);
            Dialogs.Call(main, "update_patientList", phy);
            var list = Ui.Field<DataGridView>(main, "dgPatientList");
            // Mainform is not shown, so the grid gets a BindingContext here to create its rows.
            list.BindingContext = new BindingContext();
            list.Rows[0].Selected = true;
            // Checked means the window should open with both splitters fixed.
            Ui.Field<ToolStripMenuItem>(main, "menuFixSplitPanel").Checked = true;
            object[] shown = null;
            // Runs while the detail window is shown: it records the layout, changes the height and
            // second splitter, and closes with Cancel.
            using (Dialogs.Answer(f =>
            {
                if (!(f is FormPatientDetail)) return Dialogs.IsMessageBox(f) ? DialogResult.OK : DialogResult.None;
                var split1 = Ui.Field<SplitContainer>(f, "splitContainer1");
                var split2 = Ui.Field<SplitContainer>(f, "splitContainer2");
                shown = new object[] { f.Width, f.Height, split1.SplitterDistance, split2.SplitterDistance, f.Location.X, f.Location.Y,
                    split1.IsSplitterFixed && split2.IsSplitterFixed };
                f.Height = 750;
                split2.SplitterDistance = 400;
                return DialogResult.Cancel;
            }))
                Ui.Call(main, "bPatientDetail_Click");
            // The window opened at the stored size, splitters and place, with both splitters
            // fixed.
            Assert.Equal(new object[] { 1000, 700, 300, 350, 40, 30, true }, shown);
            var stored = new ClassConfigureFile(path);
            // Only the changed values differ on close: the height is now 750 and the second
            // splitter 400, while the width, first splitter and place are stored unchanged.
            Assert.Equal(new[] { "1000", "750", "300", "400", "40,30" }, new[] { "DetailWidth", "DetailHeight", "DetailSplit1", "DetailSplit2", "FormPatientDatailLocation" }
                .Select(k => stored.read("/colposcopy/config/" + k)));
        }
    }

    /// <summary>
    /// Decodes a stored picture so its pixels can be checked.
    /// </summary>
    static System.Drawing.Bitmap Picture(DataRow r) => new System.Drawing.Bitmap(new MemoryStream((byte[])r["Picture"]));

    /// <summary>
    /// Pictures hang off visits, so they are found through PatientLogDetail by patient id.
    /// </summary>
    static DataTable Pictures(DbFixture db, int pid) =>
        Data.Query(db, "SELECT i.* FROM ImageList i JOIN PatientLogDetail d ON d.PatientLogDetail_ID = i.PatientLogDetail_ID WHERE d.Patient_ID = @p0", pid);

    [Theory]
    [InlineData("varBinType")]
    [InlineData("imageType")]
    public void CapturedFrameIsStampedAndLandsInImageListAndLogInHistory(string dbVersion)
    {
        Conf();
        // The imageType row runs on a database of its own whose picture columns are image.
        using (var imageDb = dbVersion == "imageType" ? new ImageDbFixture() : null)
        {
            // For the imageType row, every following call uses the second database.
            db = imageDb ?? db;
            // The log id is passed to the window, so its actions are written as details of this
            // log.
            int phy = Data.NewPhysician(db, "cap" + dbVersion), pid, log = db.Agent.Add_PhysicianLog(phy, DateTime.Now);
            using (var f = Open(phy, "Cap" + dbVersion, out pid, physicianLogId: log, dbVersion: dbVersion))
                Assert.Empty(Ui.Answer(DialogResult.OK, () => Ui.Call(f, "bCapture_Click")));
            var pic = Picture(Pictures(db, pid).Rows.Cast<DataRow>().Single());
            // The test picture's first bar is white; the stamp (DateColor Red at DateLeft/DateTop 0) draws red on it.
            Assert.Contains(Enumerable.Range(0, 60 * 60).Select(i => pic.GetPixel(i % 60, i / 60)), c => c.R > 180 && c.G < 90 && c.B < 90);
            // Capturing with no visit yet saved a visit first, so the log shows "Save Visit"
            // before "Capture Picture".
            Assert.Equal(new[] { "Save Visit", "Capture Picture" }, Data.Query(db, "SELECT ActionDes FROM PhysicianLogDetail WHERE PhysicianLog_ID = @p0 ORDER BY PhysicianLogDetail_ID", log)
                .Rows.Cast<DataRow>().Select(r => r[0]));
        }
    }

    [Fact]
    public void FootSwitchPressCapturesAndViewOnlyTurnsTheControlsOff()
    {
        Conf();
        string foot = Path.GetTempFileName();
        int phy = Data.NewPhysician(db, "foot"), pid;
        using (var f = Open(phy, "Foot", out pid, d => { d.EnableFootDevice = true; d.FootDeviceName = foot; }))
        {
            // Gives the window time to start watching the device file before the press.
            Thread.Sleep(300);
            // Appending to the device file is the press.
            File.AppendAllText(foot, "x");
            // Polls for up to 50 × 100 ms, handling UI work each time, until a picture row
            // appears.
            for (int i = 0; i < 50 && Pictures(db, pid).Rows.Count == 0; i++) { Thread.Sleep(100); Application.DoEvents(); }
        }
        Assert.Single(Pictures(db, pid).Rows);
        // A device name that cannot be opened is reported when the window opens.
        Assert.Contains("/no/such/folder", Ui.Answer(DialogResult.OK, () =>
            Open(phy, "NoFoot", out pid, d => { d.EnableFootDevice = true; d.FootDeviceName = "/no/such/folder/foot"; }).Dispose()).Single());
        // View-only wins over EnableDcm: the send button is off as well as capture and record.
        using (var f = Open(phy, "View", out pid, d => d.EnableDcm = true, viewOnly: true))
            Assert.All(new[] { "bCapture", "bRecord", "bSendPacs" }, b => Assert.False(Ui.Field<Button>(f, b).Enabled));
    }

    [Fact]
    public void FilesDroppedInWatchedFoldersBecomePictureAndClip()
    {
        Conf();
        string img = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "img" + Guid.NewGuid().ToString("N"))).FullName;
        string vdo = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "vdo" + Guid.NewGuid().ToString("N"))).FullName;
        string capture = Path.Combine(Path.GetTempPath(), "cap" + Guid.NewGuid().ToString("N"));
        int phy = Data.NewPhysician(db, "ext"), pid;
        // With m_UseInternalCapture set to 2, the window takes pictures and clips from the watched
        // folders and not from its own capture.
        using (var f = Open(phy, "External", out pid, d => { d.m_UseInternalCapture = 2; d.m_WatchImgFolder = img; d.m_WatchVdoFolder = vdo;
            d.m_ImageFilter = ".bmp,.jpg"; d.m_VideoFilter = ".*"; d.VideoCaturePath = capture; }))
        {
            new System.Drawing.Bitmap(32, 24).Save(Path.Combine(img, "a.jpg"), System.Drawing.Imaging.ImageFormat.Jpeg);
            File.WriteAllText(Path.Combine(vdo, "b.mp4"), "clip");
            // Waits until the picture is stored and the clip has been moved into the capture path.
            for (int i = 0; i < 50 && (Pictures(db, pid).Rows.Count == 0 || !Directory.Exists(capture)); i++) { Thread.Sleep(100); Application.DoEvents(); }
            // A file that still cannot be taken after the wait is reported.
            File.WriteAllText(Path.Combine(img, "c.jpg"), "not a picture");
            // A file that is not a picture gets 40 × 100 ms to be taken before a single message
            // naming it appears.
            Assert.Contains("c.jpg", Ui.Answer(DialogResult.OK, () => { for (int i = 0; i < 40; i++) { Thread.Sleep(100); Application.DoEvents(); } }).Single());
        }
        // The stored picture is the 32-pixel-wide jpg.
        Assert.Equal(32, Picture(Pictures(db, pid).Rows.Cast<DataRow>().Single()).Width);
        // The clip is renamed by patient id and six date-time parts, e.g.
        // ClipLog12_2024-05-06-09-30-00.mp4, keeping its extension.
        Assert.Matches("^ClipLog" + pid + @"_\d{4}(-\d\d){5}\.mp4$", Path.GetFileName(Directory.GetFiles(capture).Single()));
    }

    [Fact]
    public void RecordingStopsAtTheLimitAndListsInClipBrowser()
    {
        Conf();
        string capture = Path.Combine(Path.GetTempPath(), "rec" + Guid.NewGuid().ToString("N"));
        int phy = Data.NewPhysician(db, "rec"), pid;
        using (var f = Open(phy, "Record", out pid, d => { d.VideoCaturePath = capture; d.RecordTimeLimit = TimeSpan.FromSeconds(1); }))
        {
            Ui.Call(f, "bRecord_Click");
            // Waits about 3 s, well past the 1 s limit.
            for (int i = 0; i < 30; i++) { Thread.Sleep(100); Application.DoEvents(); }
            // The button text is back to "Record", so recording stopped on its own.
            Assert.Equal("Record", Ui.Field<Button>(f, "bRecord").Text);
        }
        string clip = Directory.GetFiles(capture).Single();
        using (var player = new FormMediaPlay())
        using (var browser = new FormClipBrowser(pid.ToString(), "Pat", player, db.Agent, capture, ".*"))
        {
            browser.Show();
            // The ".*" filter lets the browser list the recorded clip whatever its extension.
            Assert.Equal(Path.GetFileName(clip), Ui.Field<ListView>(browser, "listViewClip").Items.Cast<ListViewItem>().Single().Text);
        }
    }

    [Fact]
    public void SendReachesPacsWithWorklistUidsAndIsLogged()
    {
        Conf();
        string store = Path.Combine(Path.GetTempPath(), "pacs" + Guid.NewGuid().ToString("N")), log = Path.GetTempFileName();
        int port = WorklistServer.FreePort(), phy = Data.NewPhysician(db, "pacs"), pid;
        // A storage server on a free port writes what it receives into store.
        Process pacs = WorklistServer.Start("pacs", port, store);
        using (var f = Open(phy, "Pacs", out pid, d => { d.EnableDcm = true; d.LogFilePath = log; d.LocalAe = "MyAeTitle"; d.TargetAe = "TargetAe";
            d.PacsHost = "127.0.0.1"; d.PacsPort = port.ToString(); d.Modality = "US"; d.HN = "HN77"; d.patientName = "นาง มาลี";
            d.StudyInstanceUID = "1.2.3.4.5"; d.SeriesInstanceUID = "1.2.3.4.6"; d.AccessNumber = "ACC77"; }))
        {
            Ui.Call(f, "bCapture_Click");
            // Two captures, so one send must store two files.
            Ui.Call(f, "bCapture_Click");
            Ui.Call(f, "bSendPacs_Click");
            // A new free port has no server on it, so the second send fails.
            f.PacsPort = WorklistServer.FreePort().ToString();
            Assert.StartsWith("Error : RESULT_ERROR", Ui.Answer(DialogResult.OK, () => Ui.Call(f, "bSendPacs_Click")).Single());
        }
        // The server is stopped before its store folder is read.
        Process.Start("kill", pacs.Id.ToString()).WaitForExit();
        string[] stored = Directory.GetFiles(store);
        Assert.Equal(2, stored.Length);
        string dump = Process.Start(new ProcessStartInfo("dcmdump", stored[0]) { UseShellExecute = false, RedirectStandardOutput = true }).StandardOutput.ReadToEnd();
        Assert.Contains("[1.2.3.4.5]", dump);
        Assert.Contains("[ACC77]", dump);
        // The dataset declares ISO_IR 192, the DICOM name for UTF-8, which is why the Thai name
        // survives in the next check.
        Assert.Contains("(0008,0005) CS [ISO_IR 192]", dump);
        Assert.Contains("[นาง มาลี]", dump);
        // The log gets one line per send: the first with the HN and "Succeeded", the second with
        // the refused connection.
        string[] lines = File.ReadAllLines(log);
        Assert.Contains("[HN77]", lines[0]);
        Assert.EndsWith("Succeeded", lines[0]);
        Assert.Contains("Connection refused", lines[1]);
    }

    [Fact]
    public void ExamReportBindsHeaderAlignmentAndPictures()
    {
        Conf();
        int phy = Data.NewPhysician(db, "exam"), pid;
        DataRow header = null, exam = null;
        // Opens the window with the report header aligned right.
        using (var f = Open(phy, "Exam", out pid, headAlign: "Right"))
        {
            Ui.Call(f, "bCapture_Click");
            // Control.OnClick is protected, so reflection clicks the first picture thumbnail.
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Ui.Field<FlowLayoutPanel>(f, "panelPictures").Controls[0], new object[] { EventArgs.Empty });
            // Puts the clicked picture into slot 1 of the exam.
            Ui.Call(f, "bPic1_Click");
            Assert.Empty(Ui.Answer(DialogResult.OK, () => Ui.Call(f, "bSaveVisit_Click")));
            // Grabs the first row of the report's header and exam grids when the ReportForm opens
            // from bReport_Click.
            ReportTests.WhenShown<ReportForm>(r =>
            {
                DataGridView[] g = ReportTests.Grids(r);
                header = ((DataTable)g[0].DataSource).Rows[0];
                exam = ((DataTable)g[1].DataSource).Rows[0];
            }, () => Ui.Call(f, "bReport_Click"));
        }
        Assert.Equal("Right", header["HeadAlignment"]);
        // Slot 1 holds the captured picture's bytes, and slot 2 stays empty.
        Assert.Equal(Pictures(db, pid).Rows[0]["Picture"], exam["Pic1"]);
        Assert.Equal(DBNull.Value, exam["Pic2"]);
    }
}
