using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Colposcopy;
using MediaPlayer;
using Xunit;

// FormPatientDetail: visits, reminders and clip references through the window.
[Collection("Db")]
public class PatientDetailTests
{
    readonly DbFixture db;
    public PatientDetailTests(DbFixture db) { this.db = db; }

    FormPatientDetail Open(int phy, string last, out int patientId)
    {
        patientId = Data.NewPatient(db, phy, "Pat", last);
        DataSet ds = new DataSet();
        db.Agent.Get_PatientLog(phy, ref ds);
        var f = new FormPatientDetail(patientId, Convert.ToInt32(ds.Tables["patient_log"].Rows[0]["PatientLog_ID"]), new DateTime(1980, 1, 1),
            1, db.Agent, false, "CP", true, false, "Left", -1, 0, "", "varBinType");
        f.Show();
        return f;
    }

    static void SaveVisit(FormPatientDetail f, DateTime when, int cytology)
    {
        var editors = Ui.Field<Dictionary<string, Control>>(f, "editors");
        Ui.Call(f, "bNewVisit_Click");
        ((DateTimePicker)editors["VisitDateTime"]).Value = when;
        ((ComboBox)editors["Cytology_id"]).SelectedIndex = cytology;
        Assert.Empty(Ui.Answer(DialogResult.OK, () => Ui.Call(f, "bSaveVisit_Click")));
    }

    [Fact]
    public void VisitsShowInPatientListAndVisitReport()
    {
        int phy = Data.NewPhysician(db, "pd1"), pid;
        using (var f = Open(phy, "Visits", out pid))
        {
            SaveVisit(f, new DateTime(2024, 5, 6, 9, 30, 0), 3);
            SaveVisit(f, new DateTime(2024, 7, 8, 10, 0, 0), 4);
        }
        DataRow r = db.Agent.Get_VisitStatisticReportByPhysician(phy).Tables[0].Rows.Cast<DataRow>().Single();
        Assert.Equal(2, Convert.ToInt32(r["NumVisit"]));
        Assert.Equal(new DateTime(2024, 7, 8, 10, 0, 0), r["LastVisit"]);
        DataSet ds = new DataSet();
        db.Agent.Get_PatientLog(phy, ref ds);
        Assert.Equal(2, Convert.ToInt32(ds.Tables["patient_log"].Rows[0]["NumVisit"]));
        Assert.Equal(new[] { "LSIL", "HSIL" }, Data.Query(db, "SELECT Cytology FROM View_ExcelPatientLogDetail WHERE LastName = 'Visits' ORDER BY VisitDateTime")
            .Rows.Cast<DataRow>().Select(x => x[0].ToString()));
    }

    [Fact]
    public void SelectedVisitIsUpdatedNotAdded()
    {
        int phy = Data.NewPhysician(db, "pd2"), pid;
        using (var f = Open(phy, "Update", out pid))
        {
            SaveVisit(f, new DateTime(2024, 5, 6, 9, 30, 0), 0);
            ((TextBox)Ui.Field<Dictionary<string, Control>>(f, "editors")["ReferBy"]).Text = "Dr Who";
            Assert.Empty(Ui.Answer(DialogResult.OK, () => Ui.Call(f, "bSaveVisit_Click")));
        }
        DataTable t = Data.Query(db, "SELECT ReferBy FROM PatientLogDetail WHERE Patient_ID = @p0", pid);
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
            foreach (string n in new[] { "1", "2" }) File.WriteAllText(Path.Combine(folder, "ClipLog" + pid + "_2024-05-0" + n + "-09-30-00.avi"), "");
            SaveVisit(f, new DateTime(2024, 5, 6, 9, 30, 0), 0);
            Assert.Empty(Ui.Answer(DialogResult.OK, () => f.GetType().GetMethod("clipBrowser_OnAddRefListEvent", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(f, new object[] { null, new FormClipBrowser.AddRefListEventArgs(new[] { "ClipLog" + pid + "_2024-05-01-09-30-00.avi" }) })));
            Assert.Single(Ui.Field<ListBox>(f, "lbClip").Items);
        }
        using (var player = new FormMediaPlay())
        using (var browser = new FormClipBrowser(pid.ToString(), "Pat Clip", player, db.Agent, folder, ".avi"))
        {
            Assert.Empty(Ui.Answer(DialogResult.OK, browser.Show));
            var items = Ui.Field<ListView>(browser, "listViewClip").Items.Cast<ListViewItem>().OrderBy(i => i.Text).ToList();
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
        db.Agent.Add_PhysicianLogDetail(log, pid, 0, "First Page as Last Visit", "10:11:12");
        using (var f = new Colposcopy.RSIP.ClassMigration.FormPhysicianLogHistory(db.Agent, new System.Drawing.Point(0, 0)))
        {
            f.Show();
            var logs = Ui.Field<DataGridView>(f, "dgvLog");
            logs.CurrentCell = logs.Rows.Cast<DataGridViewRow>().Single(r => Convert.ToInt32(r.Cells["PhysicianLog_ID"].Value) == log).Cells[0];
            DataGridViewRow d = Ui.Field<DataGridView>(f, "dgvDetail").Rows.Cast<DataGridViewRow>().Single();
            Assert.Equal("History", d.Cells["LastName"].Value);
            Assert.Equal("10:11:12", d.Cells["ActionTime"].Value);
        }
    }
}
