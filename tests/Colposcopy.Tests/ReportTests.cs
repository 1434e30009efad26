/*
 * Exercises the report and export paths against the database shared by the "Db" collection. Each
 * test seeds its own physicians, patients and visits through Data, opens the form under test, and
 * reads the grids it shows through WhenShown, which polls Application.OpenForms on a WinForms
 * timer while the action runs. The statistic report is reached through Mainform's private
 * showReport by reflection. The export preview is driven through FormExportDb's controls found by
 * name. The workbook test writes a small DataSet with ClassExportExcel and reads the file back as
 * SpreadsheetML XML.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Colposcopy;
using LibConfigureFile;
using Xunit;

// Reports and the database export.
[Collection("Db")]
public class ReportTests
{
    /// <summary>
    /// The database is shared across the collection, so the tests pick out their own rows by the
    /// last names they created instead of counting every row.
    /// </summary>
    readonly DbFixture db;
    public ReportTests(DbFixture db) { this.db = db; }

    // Runs action; when a form of type T opens, look reads it and the form is closed.
    internal static void WhenShown<T>(Action<T> look, Action action) where T : Form
    {
        // A WinForms timer ticks through this thread's message loop, so it only fires while action
        // pumps messages, for example inside a modal ShowDialog.
        Timer timer = new Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            T f = Application.OpenForms.OfType<T>().FirstOrDefault();
            // The form has not opened yet, so polling continues on the next 50 ms tick.
            if (f == null) return;
            // Stopping before look keeps a later tick from finding the same form again while it is
            // being read and closed.
            timer.Stop();
            look(f);
            // Closing the form ends its modal loop, which lets action return.
            f.Close();
        };
        timer.Start();
        // The finally disposes the timer even if action throws. If the form never opens, look
        // never runs and whatever it would have set stays null.
        try { action(); }
        finally { timer.Dispose(); }
    }

    internal static DataGridView[] Grids(Control c)
    {
        // Searches depth first in Controls order. A DataGridView is taken as a leaf, so controls
        // inside a grid are not searched.
        return c.Controls.Cast<Control>().SelectMany(x => x is DataGridView ? new[] { (DataGridView)x } : Grids(x)).ToArray();
    }

    [Fact]
    public void StatisticReportShowsOnlyTheChosenMonths()
    {
        // The visits straddle December 2023: Nov 30, the first and last day of December (the last
        // at 18:00), and Jan 1 2024. This tests both edges of the month.
        int phy = Data.NewPhysician(db, "stat1"), pat = Data.NewPatient(db, phy, "Stat", "Months");
        Data.NewVisit(db, pat, new DateTime(2023, 11, 30, 16, 0, 0));
        Data.NewVisit(db, pat, new DateTime(2023, 12, 1, 9, 0, 0));
        Data.NewVisit(db, pat, new DateTime(2023, 12, 31, 18, 0, 0));
        Data.NewVisit(db, pat, new DateTime(2024, 1, 1, 8, 0, 0));
        Mainform main = new Mainform();
        // Picks the private overload by its four-parameter signature: report file name, DataSet,
        // and two period strings.
        MethodInfo showReport = typeof(Mainform).GetMethod("showReport", BindingFlags.Instance | BindingFlags.NonPublic, null,
            new[] { typeof(string), typeof(DataSet), typeof(string), typeof(string) }, null);
        object[] shown = null;
        string heading = null;
        // "12/2023" to "12/2023": Mainform's statistic report menu passes the month after the end month as the bound.
        WhenShown<ReportForm>(f =>
        {
            DataGridView g = Grids(f).Single();
            // Keeps only this test's patient, whose last name is "Months", and collects the visit
            // times of those rows.
            shown = g.Rows.Cast<DataGridViewRow>().Where(r => Equals(r.Cells["LastName"].Value, "Months")).Select(r => r.Cells["VisitDateTime"].Value).ToArray();
            // The assertion below expects showReport to put the two period strings into these
            // columns of the first row.
            heading = g.Rows[0].Cells["ReasonForVisit"].Value + "-" + g.Rows[0].Cells["ProblemArea"].Value;
        }, () => showReport.Invoke(main, new object[] { "rptColpoStat.rpt", db.Agent.Get_PatientLogDetail("12", "2023", "1", "2024"), "12/2023", "12/2023" }));
        main.Dispose();
        // Only the two December visits remain. Jan 1 is dropped even though the query bound is
        // 1/2024, so that bound acts as exclusive.
        Assert.Equal(new object[] { new DateTime(2023, 12, 1, 9, 0, 0), new DateTime(2023, 12, 31, 18, 0, 0) }, shown.OrderBy(d => d));
        Assert.Equal("12/2023-12/2023", heading);
    }

    [Fact]
    public void ExportPreviewShowsTickedFieldsInRangeDecoded()
    {
        int phy = Data.NewPhysician(db, "export1");
        // The older patient keeps NewPatient's 1980 birth date and the younger is moved to 1995.
        // With the age floor of 40 set below, only the older patient passes.
        int older = Data.NewPatient(db, phy, "Exp", "Older"), younger = Data.NewPatient(db, phy, "Exp", "Younger");
        Data.Query(db, "UPDATE Patient SET BirthDate = @p0 WHERE Patient_ID = @p1", new DateTime(1995, 1, 1), younger);
        // Of the older patient's visits, Mar 10 and Mar 31 at 14:00 fall in the Mar 1 to Mar 31
        // range and May 10 does not. The younger patient's Mar 11 visit is in range but fails on
        // age.
        int inRange = Data.NewVisit(db, older, new DateTime(2021, 3, 10));
        Data.NewVisit(db, older, new DateTime(2021, 5, 10));
        Data.NewVisit(db, younger, new DateTime(2021, 3, 11));
        Data.NewVisit(db, older, new DateTime(2021, 3, 31, 14, 0, 0)); // later on the end day
        // Flags are set only on the Mar 10 visit, so the preview's decoding of 1 and 0 to "Yes"
        // and "No" shows in the checked row.
        Data.Query(db, "UPDATE PatientLogDetail SET PartnerSmoker = 1, Menopause = 0, BiopsyTakenPcs = 2 WHERE PatientLogDetail_ID = @p0", inRange);
        // ConfigureFile is static on Mainform, so it is set to a temporary file before the form is
        // built.
        Mainform.ConfigureFile = new ClassConfigureFile(Path.Combine(Path.GetTempPath(), "export-test.conf"));

        FormExportDb form = new FormExportDb(db.Agent);
        form.Show();
        DataGridView fields = (DataGridView)form.Controls.Find("dgFieldLogDetail", true)[0];
        // Ticks column 0 for exactly the five wanted field names in column 1, compared after
        // trimming, and unticks every other row.
        foreach (DataGridViewRow r in fields.Rows)
            r.Cells[0].Value = new[] { "LastName", "VisitDateTime", "PartnerSmoker", "Menopause", "BiopsyTakenPcs" }.Contains(r.Cells[1].Value.ToString().Trim());
        ((Button)form.Controls.Find("bAllAssess", true)[0]).PerformClick();
        ((Button)form.Controls.Find("bAllAssess", true)[0]).PerformClick();
        ((DateTimePicker)form.Controls.Find("dtStart", true)[0]).Value = new DateTime(2021, 3, 1);
        ((DateTimePicker)form.Controls.Find("dtEnd", true)[0]).Value = new DateTime(2021, 3, 31);
        ((NumericUpDown)form.Controls.Find("nAgeFrom", true)[0]).Value = 40;

        DataGridView shown = null;
        // The preview may hold more than one grid, so the one with a DataSource is taken.
        WhenShown<FormPreviewDb>(f => shown = Grids(f).Single(g => g.DataSource != null),
            () => ((Button)form.Controls.Find("bPreview", true)[0]).PerformClick());
        form.Close();
        // The columns appear in the order of the ticked fields.
        Assert.Equal(new[] { "LastName", "VisitDateTime", "PartnerSmoker", "Menopause", "BiopsyTakenPcs" }, shown.Columns.Cast<DataGridViewColumn>().Select(c => c.Name));
        DataGridViewRow[] rows = shown.Rows.Cast<DataGridViewRow>().Where(r => new object[] { "Older", "Younger" }.Contains(r.Cells["LastName"].Value))
            .OrderBy(r => (DateTime)r.Cells["VisitDateTime"].Value).ToArray();
        // Both in-range visits of the older patient appear, including the one later on the end
        // day.
        Assert.Equal(new object[] { new DateTime(2021, 3, 10), new DateTime(2021, 3, 31, 14, 0, 0) }, rows.Select(r => r.Cells["VisitDateTime"].Value));
        DataGridViewRow row = rows[0];
        // PartnerSmoker 1 and Menopause 0 come out as "Yes" and "No", while BiopsyTakenPcs stays a
        // number, 2 as a byte.
        Assert.Equal(new object[] { "Older", new DateTime(2021, 3, 10), "Yes", "No", (byte)2 }, row.Cells.Cast<DataGridViewCell>().Select(c => c.Value));
    }

    [Fact]
    public void WorkbookHoldsEachTableWithDatesAsDates()
    {
        // Two tables: Patient with a typed DateTime column and two rows, and AllPatientLog with
        // one column and no rows.
        DataSet ds = new DataSet();
        DataTable t = ds.Tables.Add("Patient");
        t.Columns.Add("FirstName", typeof(string));
        t.Columns.Add("BirthDate", typeof(DateTime));
        t.Rows.Add("Ann", new DateTime(1980, 5, 17));
        // A null birth date tests how the export handles an empty DateTime cell.
        t.Rows.Add("Bea", DBNull.Value);
        ds.Tables.Add("AllPatientLog").Columns.Add("HN");
        string file = Path.Combine(Path.GetTempPath(), "export-test.xls");
        ClassExportExcel.ExportToExcelWithFormatDate(ds, file);

        XmlDocument doc = new XmlDocument();
        doc.Load(file);
        XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
        // The SpreadsheetML namespace, so XPath can reach Worksheet, Table, Row, Cell and Data.
        ns.AddNamespace("ss", "urn:schemas-microsoft-com:office:spreadsheet");
        Assert.Equal(new[] { "Patient", "AllPatientLog" }, doc.SelectNodes("//ss:Worksheet/@ss:Name", ns).Cast<XmlNode>().Select(n => n.Value));
        // Row 0 is the header row, and rows 1 and 2 hold Ann and Bea.
        XmlNodeList rows = doc.SelectNodes("//ss:Worksheet[1]/ss:Table/ss:Row", ns);
        Assert.Equal("FirstName|BirthDate", string.Join("|", rows[0].ChildNodes.Cast<XmlNode>().Select(c => c.InnerText)));
        XmlNode date = rows[1].SelectSingleNode("ss:Cell[2]/ss:Data", ns);
        Assert.Equal("DateTime", date.Attributes["ss:Type"].Value);
        // Unspecified mode compares the stored text without any time-zone shift.
        Assert.Equal(new DateTime(1980, 5, 17), XmlConvert.ToDateTime(date.InnerText, XmlDateTimeSerializationMode.Unspecified));
        // Bea's row still has two cells, so a DBNull date produces a cell rather than being
        // skipped.
        Assert.Equal(2, rows[2].ChildNodes.Count);
    }
}
