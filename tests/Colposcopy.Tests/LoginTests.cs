/*
 * Drives Mainform's private login loop against the shared test database. m_dbAgent and login are
 * set by reflection, and a Dialogs timer fills in each showing of FormLogin. The tests check which
 * physician the loop settles on and which Note each showing carried.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Colposcopy;
using Xunit;

[Collection("Db")]
public class LoginTests
{
    private readonly DbFixture db;

    public LoginTests(DbFixture db)
    {
        this.db = db;
    }

    private int physician(string login, string password)
    {
        // Makes a new physician row and then sets its password directly, so a test controls the
        // stored value, a blank one included.
        int id = Data.NewPhysician(db, login);
        Data.Query(db, "UPDATE Physician SET Password = @p0 WHERE Physician_ID = @p1", password, id);
        return id;
    }

    /// <summary>
    /// Runs Mainform's login loop, answering each showing of FormLogin with the next login and
    /// password and noting the Note it showed; returns the Mainform.
    /// </summary>
    private Mainform logIn(List<string> notes, params string[] loginPassword)
    {
        var form = new Mainform();
        typeof(Mainform).GetField("m_dbAgent", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, db.Agent);
        typeof(Mainform).GetField("login", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, new FormLogin());
        int next = 0;
        using (Dialogs.Answer(f =>
        {
            var login = f as FormLogin;
            // Forms other than FormLogin, and showings after the last pair is used, get None,
            // which leaves them open.
            if (login == null || next == loginPassword.Length) return DialogResult.None;
            // The Note is recorded before the fields change, so notes[i] is the Note shown with
            // the i-th pair.
            notes.Add(login.Note);
            login.LoginName = loginPassword[next++];
            login.Password = loginPassword[next++];
            return DialogResult.OK;
        }))
            Dialogs.Call(form, "logInProcess");
        return form;
    }

    [Fact]
    public void WrongPasswordKeepsTheDialogWithItsNote()
    {
        int id = physician("anna", "secret");
        var notes = new List<string>();
        Mainform form = logIn(notes, "anna", "wrong", "anna", "secret");
        Assert.Equal(id, Ui.Field<int>(form, "physician_id"));
        // The first showing carries an empty Note and the second the failure text, which confirms
        // the dialog came back after the wrong password.
        Assert.Equal(new[] { "", "Incorrect login name or password! \nPlease try again" }, notes);
    }

    [Fact]
    public void BlankStoredPasswordTakesAnyPassword()
    {
        int id = physician("bert", "");
        Assert.Equal(id, Ui.Field<int>(logIn(new List<string>(), "bert", "anything"), "physician_id"));
    }
}
