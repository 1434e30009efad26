using System;
using System.Collections.Concurrent;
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
    /// Mainform's start-up on a colposcopy.conf written by createXmlConfFile (server set to the
    /// stand-in): the only message box before login is the SQL service's, which Mono cannot
    /// query; a physician logs in, the patient and reminder lists fill, and the licence refusal
    /// ends the program.
    /// </summary>
    [Fact]
    public void NewConfFileStartsToLoginListsAndLicenceRefusal()
    {
        int physician = Data.NewPhysician(db, "startup");
        Data.NewReminder(db, Data.NewPatient(db, physician, "Start", "Up"), physician);
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".conf");
        var beforeLogin = new ConcurrentQueue<string>();
        bool created = false, loggedIn = false;
        int patients = -1, reminders = -1;
        Mainform form = null;
        var thread = new Thread(() =>
        {
            form = new Mainform();
            Mainform.ConfigureFile = new ClassConfigureFile(path);
            created = (bool)Dialogs.Call(form, "createXmlConfFile", path);
            Mainform.ConfigureFile.update("/colposcopy/config/server", db.Server);
            using (Dialogs.Answer(f =>
            {
                var login = f as FormLogin;
                if (login != null)
                {
                    loggedIn = true;
                    login.LoginName = "startup";
                    return DialogResult.OK;
                }
                if (f is FormLicense)
                {
                    patients = Ui.Field<DataGridView>(form, "dgPatientList").Rows.Count;
                    reminders = Ui.Field<DataGridView>(form, "dgReminderList").Rows.Count;
                    return DialogResult.OK;
                }
                if (f is FormEditSql) return DialogResult.OK;
                if (!Dialogs.IsMessageBox(f)) return DialogResult.None;
                if (!loggedIn) beforeLogin.Enqueue(Dialogs.Text(f));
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
        Assert.True(created);
        Assert.Contains("not implemented", Assert.Single(beforeLogin));
        Assert.Equal(1, patients);
        Assert.Equal(1, reminders);
        Assert.True(form.IsDisposed);
    }
}
