using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Colposcopy;
using LibConfigureFile;
using Xunit;

[Collection("Db")]
public class StartupTests
{
    private readonly DbFixture db;

    public StartupTests(DbFixture db)
    {
        this.db = db;
    }

    /// <summary>
    /// Runs Mainform's start-up on a colposcopy.conf written by createXmlConfFile (server set to the
    /// stand-in), logging in as login; atLicence runs on the program's thread when the licence window
    /// opens, the lists filled by then. Returns the texts of the message boxes, those before login first.
    /// </summary>
    private (bool created, List<string> beforeLogin, List<string> afterLogin, Mainform form) start(string login, Action<Mainform> atLicence)
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".conf");
        var beforeLogin = new List<string>();
        var afterLogin = new List<string>();
        bool created = false, loggedIn = false;
        Mainform form = null;
        var thread = new Thread(() =>
        {
            form = new Mainform();
            Mainform.ConfigureFile = new ClassConfigureFile(path);
            created = (bool)Dialogs.Call(form, "createXmlConfFile", path);
            Mainform.ConfigureFile.update("/colposcopy/config/server", db.Server);
            using (Dialogs.Answer(f =>
            {
                var dialog = f as FormLogin;
                if (dialog != null)
                {
                    loggedIn = true;
                    dialog.LoginName = login;
                    return DialogResult.OK;
                }
                if (f is FormLicense)
                {
                    Action<Mainform> once = atLicence;
                    atLicence = null;
                    once?.Invoke(form);
                    return DialogResult.OK;
                }
                if (f is FormEditSql) return DialogResult.OK;
                if (!Dialogs.IsMessageBox(f)) return DialogResult.None;
                (loggedIn ? afterLogin : beforeLogin).Add(Dialogs.Text(f));
                return DialogResult.OK;
            }))
                form.Show();
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        Assert.True(thread.Join(TimeSpan.FromMinutes(2)));
        // Mono posts the program's Application.Exit to the thread that first used Windows Forms,
        // where it would end the next test's dialog at once: take it off that queue.
        Application.DoEvents();
        return (created, beforeLogin, afterLogin, form);
    }

    /// <summary>
    /// Start-up on a new colposcopy.conf: the only message box before login is the SQL service's,
    /// which Mono cannot query; a physician logs in, the patient and reminder lists fill, and the
    /// licence refusal ends the program.
    /// </summary>
    [Fact]
    public void NewConfFileStartsToLoginListsAndLicenceRefusal()
    {
        int physician = Data.NewPhysician(db, "startup");
        Data.NewReminder(db, Data.NewPatient(db, physician, "Start", "Up"), physician);
        int patients = -1, reminders = -1;
        var run = start("startup", form =>
        {
            patients = Ui.Field<DataGridView>(form, "dgPatientList").Rows.Count;
            reminders = Ui.Field<DataGridView>(form, "dgReminderList").Rows.Count;
        });
        Assert.True(run.created);
        Assert.Contains("not implemented", Assert.Single(run.beforeLogin));
        Assert.Equal(1, patients);
        Assert.Equal(1, reminders);
        Assert.True(run.form.IsDisposed);
    }

    /// <summary>
    /// The reminder list's Status cell shows the status by name; "Done" picked there for one reminder
    /// reaches ReminderLog through Update Status once the user goes on to the next reminder.
    /// </summary>
    [Fact]
    public void StatusPickedInReminderGridIsSavedByUpdateStatus()
    {
        int physician = Data.NewPhysician(db, "remind");
        int reminder = Data.NewReminder(db, Data.NewPatient(db, physician, "Rem", "Inder"), physician);
        Data.NewReminder(db, Data.NewPatient(db, physician, "Next", "Inder"), physician);
        object shown = null;
        var run = start("remind", form =>
        {
            var grid = Ui.Field<DataGridView>(form, "dgReminderList");
            int status = grid.Columns.OfType<DataGridViewComboBoxColumn>().Single().Index;
            DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().Single(r => r.Cells["FirstName"].Value.ToString().Trim() == "Rem");
            grid.CurrentCell = row.Cells[status];
            shown = grid.CurrentCell.FormattedValue;
            var combo = (ComboBox)grid.EditingControl;
            combo.SelectedIndex = combo.FindStringExact("Done");
            grid.CurrentCell = grid.Rows[1 - row.Index].Cells[status];
            Ui.Call(form, "bReminderUpdate_Click");
        });
        Assert.Equal("Waiting", shown);
        Assert.Contains(run.afterLogin, t => t.EndsWith(": 1 รายการ  "));
        Assert.Equal(3, Convert.ToInt32(Data.Query(db, "SELECT Status_ID FROM ReminderLog WHERE ReminderLog_ID = @p0", reminder).Rows[0][0]));
    }
}
