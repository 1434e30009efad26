/*
 * Tests the modality worklist query end to end. WorklistServer starts a worklist server from a
 * shell script on a free loopback port and writes a conf file, and Use points
 * Mainform.ConfigureFile at it; the tests rely on this for where MeHand connects. WorklistTests
 * builds queries with MeHand.CreateWorkListObject, checks the returned elements and the date and
 * modality filters, and drives Mainform's worklist pane through private fields and handlers.
 * ClickRow seeds the pane's rq table with one row and fires the cell click, and
 * WorklistAddPatientTests reuses it with the database agent to read the FormAddPatient that opens.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Colposcopy;
using LibConfigureFile;
using MyCommon;
using rzdcxLib;
using Xunit;

// dcmtk's wlmscpfs serving stubs/worklist on a free loopback port, and a conf file naming it.
public class WorklistServer : IDisposable
{
    /// <summary>
    /// The port is chosen before the server starts, and FreePort releases it so the server can bind
    /// it.
    /// </summary>
    public readonly int Port = FreePort();
    private readonly Process server;
    /// <summary>
    /// GetTempFileName creates the file, and Dispose deletes it.
    /// </summary>
    private readonly string conf = Path.GetTempFileName();

    public WorklistServer()
    {
        server = Start("worklist", Port, "");
    }

    // Runs stubs/<folder>/start.sh <port> <arguments> and waits until the port takes connections.
    public static Process Start(string folder, int port, string arguments)
    {
        // The path is relative to the test binaries, five folders up to the stubs folder.
        string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/" + folder + "/start.sh");
        Process process = Process.Start(new ProcessStartInfo("sh", script + " " + port + " " + arguments) { UseShellExecute = false });
        // Tries to connect up to 50 times, sleeping 100 ms after each failure, about 5 seconds in
        // all. If the port never answers, the process is still returned.
        for (int i = 0; i < 50; i++, Thread.Sleep(100))
            try { new TcpClient("127.0.0.1", port).Close(); break; } catch (SocketException) { }
        return process;
    }

    // Points the worklist settings at 127.0.0.1:port.
    public void Use(int port)
    {
        File.WriteAllText(conf, "<colposcopy><config><MwlLocalAe>DSRSVC</MwlLocalAe><MwlTargetAe>TargetAe</MwlTargetAe>" +
                                "<MwlHost>127.0.0.1</MwlHost><MwlPort>" + port + "</MwlPort></config></colposcopy>");
        Mainform.ConfigureFile = new ClassConfigureFile(conf);
    }

    public static int FreePort()
    {
        // Port 0 lets the system pick a free port, which is read back before the listener stops.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    public void Dispose()
    {
        // The kill command sends the server its default signal, and WaitForExit waits for the kill
        // command, not the server.
        Process.Start("kill", server.Id.ToString()).WaitForExit();
        File.Delete(conf);
    }
}

public class WorklistTests : IClassFixture<WorklistServer>
{
    /// <summary>
    /// Jan5 is used as the exact date and the from date, and Jan6 as the to date.
    /// </summary>
    private static readonly DateTime Jan5 = new DateTime(2026, 1, 5), Jan6 = new DateTime(2026, 1, 6);
    private readonly WorklistServer server;

    public WorklistTests(WorklistServer server)
    {
        this.server = server;
        // xUnit builds a new instance for each test, so the conf is reset to the live port even
        // after a test points it elsewhere.
        server.Use(server.Port);
    }

    // The query as the pane's boxes set it: station AE box empty, modality "US" unless Any Modality.
    private static DCXOBJ[] Query(bool exact, bool from, bool to, bool anyModality)
    {
        // The state starts as STATE_ERROR, so the success assertion shows the call itself set it.
        var state = DCXOBJ.DCXMSGSTATE.STATE_ERROR;
        // The arguments are: station AE "", the exact flag and date, the from flag and date, the
        // to flag and date, the any-modality flag, and modality "US".
        DCXASSOC assoc = MeHand.requestAssoc(MeHand.CreateWorkListObject("", exact, Jan5, from, Jan5, to, Jan6, anyModality, "US"),
                                             ref state, out DCXASSOC.DCXRESULT result, out string message);
        Assert.Equal(DCXASSOC.DCXRESULT.RESULT_OK, result);
        Assert.Equal(DCXOBJ.DCXMSGSTATE.STATE_SUCCESS, state);
        return (DCXOBJ[])assoc.getQueryResponses();
    }

    [Fact]
    public void QueryReturnsTheElementsThePaneReads()
    {
        // An exact Jan 5 query for "US" is expected to return a single patient.
        DCXOBJ patient = Assert.Single(Query(true, false, false, false));
        // DICOM tags written as group shifted 16 bits left plus element, read in the same order as
        // the expected values.
        int[] tags = { 0x100010, 0x100020, 0x100030, 0x100040, 0x321032, 0x80050, 0x321060, 0x80090, 0x400007, 0x80060, 0x400001, 0x400002, 0x20000D };
        Assert.Equal(new[] { "MRS^SOMSRI^JAIDEE", "HN0001", "19800115", "F", "DR^SUDA", "ACC1001", "Colposcopy", "REFDOC^ANNA",
                             "Colposcopy exam", "US", "COLPO1", "20260105", "1.2.826.0.1.3680043.8.498.1" },
                     tags.Select(t => patient.getElementByTag(t).Value));
    }

    [Theory]
    [InlineData(false, true, true, false, "HN0001 HN0002")]  // from Jan 5 to Jan 6, US
    [InlineData(false, false, true, false, "HN0001 HN0002")] // up to Jan 6, US
    [InlineData(true, false, false, true, "HN0001 HN0003")]  // Jan 5, any modality
    [InlineData(false, false, false, false, "HN0001 HN0002")] // any date, US
    public void QueryFiltersByDateAndModality(bool exact, bool from, bool to, bool anyModality, string patientIds)
    {
        // Sorting the Patient IDs makes the check independent of the order the server replies in.
        Assert.Equal(patientIds, string.Join(" ", Query(exact, from, to, anyModality).Select(r => r.getElementByTag(0x100020).Value).OrderBy(v => v)));
    }

    [Fact]
    public void UnreachableServerGivesErrorWithMessage()
    {
        // A port just freed with nothing listening, so the connection is refused.
        server.Use(WorklistServer.FreePort());
        var state = DCXOBJ.DCXMSGSTATE.STATE_ERROR;
        MeHand.requestAssoc(MeHand.CreateWorkListObject("", false, Jan5, false, Jan5, false, Jan6, true, ""), ref state, out DCXASSOC.DCXRESULT result, out string message);
        Assert.Equal(DCXASSOC.DCXRESULT.RESULT_ERROR, result);
        Assert.Contains("Connection refused", message);
    }

    // The Query button on the UI thread: its await comes back there and the responses reach the grid.
    [Fact]
    public void QueryButtonFillsTheWorklistGrid()
    {
        // The WinForms context makes the handler's await resume on this thread, where the loop
        // below pumps messages.
        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        using (var form = new Mainform())
        {
            server.Use(server.Port); // the Mainform constructor reads the program's own conf file
            Dialogs.Call(form, "initializeMwlPane");
            Ui.Field<CheckBox>(form, "cbAnyModality").Checked = true;
            Ui.Call(form, "QueryBtn_Click");
            // Waits up to 200 × 50 ms, 10 seconds, for QueryBtn to become enabled again, which
            // marks the query as finished.
            for (int i = 0; i < 200 && !Ui.Field<Button>(form, "QueryBtn").Enabled; i++, Thread.Sleep(50))
                Application.DoEvents();
            var grid = Ui.Field<DataGridView>(form, "dgvWorklist");
            grid.BindingContext = new BindingContext(); // the shown form's, which makes the rows
            // Any modality with the pane's default dates is expected to return all three worklist
            // patients.
            Assert.Equal("3", Ui.Field<TextBox>(form, "tTotalMwl").Text);
            Assert.Equal(new[] { "HN0001", "HN0002", "HN0003" },
                         grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => r.Cells["Patient ID"].Value.ToString()).OrderBy(v => v));
        }
    }

    // A Mainform with one worklist row, clicked as in dgvWorklist_CellClick with the "I^N^S" format.
    internal static Mainform ClickRow(string name)
    {
        var form = new Mainform();
        Set(form, "mwlNameSeperator", "^");
        // With "^" as the separator, "I^N^S" assigns the name's three parts in order to the
        // initial, first name and surname.
        Set(form, "mwlNameFormat", "I^N^S");
        Dialogs.Call(form, "initializeMwlPane");
        Ui.Field<CheckBox>(form, "cbSearchPatList").Checked = true; // as after the first search
        // The pane's worklist table; a row added here reaches dgvWorklist once the grid has a
        // BindingContext.
        DataTable rq = Ui.Field<DataTable>(form, "rq");
        DataRow row = rq.NewRow();
        row["Patient Name"] = name;
        row["Patient ID"] = "HN0002";
        row["Patient BirthDate"] = "19920630";
        rq.Rows.Add(row);
        var grid = Ui.Field<DataGridView>(form, "dgvWorklist");
        grid.BindingContext = new BindingContext();
        // The click handler is expected to read the selected row, so row 0 is selected first.
        grid.Rows[0].Selected = true;
        Dialogs.Call(form, "dgvWorklist_CellClick", grid, new DataGridViewCellEventArgs(0, 0));
        return form;
    }

    [Fact]
    public void ClickedRowNameSplitsByFormat()
    {
        using (Mainform form = ClickRow("นาง^มาลี^สุขสันต์"))
        {
            Assert.Equal(new[] { "นาง", "มาลี", "สุขสันต์", "HN0002", "19920630" },
                         new[] { "pInitial", "pName", "pSurName", "pHn", "pBd" }.Select(f => Ui.Field<string>(form, f)));
            // The search box receives the name part, the N of the format.
            Assert.Equal("มาลี", Ui.Field<TextBox>(form, "tSearchPatient").Text);
        }
    }

    internal static void Set(Mainform form, string name, object value) =>
        typeof(Mainform).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, value);
}

[Collection("Db")]
public class WorklistAddPatientTests
{
    private readonly DbFixture db;

    public WorklistAddPatientTests(DbFixture db) { this.db = db; }

    [Fact]
    public void AddNewPatientFromMwlOpensFormAddPatientFilledFromClickedRow()
    {
        using (Mainform form = WorklistTests.ClickRow("MS^MALEE^SUKSAN"))
        {
            WorklistTests.Set(form, "m_dbAgent", db.Agent);
            WorklistTests.Set(form, "physician_id", Data.NewPhysician(db, "mwl"));
            // With "yyyyMMdd" and "en-US", the row's "19920630" is expected to become June 30,
            // 1992.
            WorklistTests.Set(form, "mwlDateFormat", "yyyyMMdd");
            WorklistTests.Set(form, "mwlCulture", "en-US");
            string[] shown = null;
            using (Dialogs.Answer(f =>
            {
                // Message boxes are answered OK; any other window that is not FormAddPatient gets
                // DialogResult.None.
                if (!(f is FormAddPatient)) return Dialogs.IsMessageBox(f) ? DialogResult.OK : DialogResult.None;
                shown = new[] { Ui.Field<ComboBox>(f, "comboInitial").Text, Ui.Field<TextBox>(f, "tFirstName").Text, Ui.Field<TextBox>(f, "tLastName").Text,
                                Ui.Field<TextBox>(f, "tHN").Text, Ui.Field<DateTimePicker>(f, "dBirthDate").Value.ToString("yyyy-MM-dd") };
                // The fields have already been read when Cancel is returned for FormAddPatient.
                return DialogResult.Cancel;
            }))
                Ui.Call(form, "bNewPatientFromMwl_Click");
            // The initial "MS" is expected to show as the combo's "Ms." entry, and the birth date
            // as 1992-06-30.
            Assert.Equal(new[] { "Ms.", "MALEE", "SUKSAN", "HN0002", "1992-06-30" }, shown);
        }
    }
}
