/*
 * Shared helpers for the tests. Data runs each Query on its own SQL Server connection to the
 * fixture's server and the Colposcopy catalog, and each New method inserts a row and then reads
 * its id back with a second query. Ui reaches private fields and handlers by reflection and
 * answers message boxes from a polling timer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DbAgent;

// Rows the tests need, made through CDbAgent where it has a member for them, else with plain SQL.
static class Data
{
    public static DataTable Query(DbFixture db, string sql, params object[] values)
    {
        // A new connection per call; SqlDataAdapter.Fill opens and closes it itself.
        using (SqlConnection conn = new SqlConnection(new SqlConnectionStringBuilder { DataSource = db.Server, InitialCatalog = "Colposcopy", UserID = "sa", Password = "sa" }.ConnectionString))
        using (SqlCommand cmd = new SqlCommand(sql, conn))
        {
            // Values bind in order as @p0, @p1 and so on. AddWithValue takes the SQL type from
            // each value, for example a DateTime.
            for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
            DataTable t = new DataTable();
            // Fill also runs INSERT and UPDATE statements, which return an empty table.
            new SqlDataAdapter(cmd).Fill(t);
            return t;
        }
    }

    public static int NewPhysician(DbFixture db, string login)
    {
        // Loads the Physician table through the agent so NewRow gets its columns, and
        // Update_Physician then writes the added row.
        DataSet ds = db.Agent.Get_Physician();
        DataRow r = ds.Tables["Physician"].NewRow();
        r["Login"] = login; r["FirstName"] = "Dr " + login; r["LastName"] = login; r["Password"] = "";
        r["bAdmin"] = false; r["bHideProcess"] = false; r["bHideList"] = false;
        ds.Tables["Physician"].Rows.Add(r);
        db.Agent.Update_Physician(ds);
        // The id is looked up by Login, so each test uses its own login name.
        return (int)Query(db, "SELECT Physician_ID FROM Physician WHERE Login = @p0", login).Rows[0][0];
    }

    public static int PatientId(DbFixture db, string first, string last)
    {
        return (int)Query(db, "SELECT Patient_ID FROM Patient WHERE FirstName = @p0 AND LastName = @p1", first, last).Rows[0][0];
    }

    public static int NewPatient(DbFixture db, int physicianId, string first, string last)
    {
        // Every patient gets title "Ms.", "Female" and a 1980-01-01 birth date. The export test's
        // age filter relies on that birth date.
        db.Agent.Add_NewPatientInAccount(physicianId, first, last, "Ms.", "Female", new DateTime(1980, 1, 1), "", "");
        return PatientId(db, first, last);
    }

    public static int NewVisit(DbFixture db, int patientId, DateTime visit)
    {
        Query(db, "INSERT INTO PatientLogDetail (Patient_ID, VisitDateTime, ReferBy) VALUES (@p0, @p1, 'x')", patientId, visit);
        // MAX of the ids for this patient gives the row just inserted, provided ids grow and no
        // other visit for the patient is added in between.
        return (int)Query(db, "SELECT MAX(PatientLogDetail_ID) FROM PatientLogDetail WHERE Patient_ID = @p0", patientId).Rows[0][0];
    }

    public static int NewReminder(DbFixture db, int patientId, int physicianId)
    {
        // The note and due times both use @p2, 2024-06-01, and the status starts as 1.
        Query(db, "INSERT INTO ReminderLog (Patient_ID, Physician_ID, Note, NoteDateTime, DueDateTime, Status_ID) VALUES (@p0, @p1, 'Pap smear', @p2, @p2, 1)",
            patientId, physicianId, new DateTime(2024, 6, 1));
        return (int)Query(db, "SELECT MAX(ReminderLog_ID) FROM ReminderLog WHERE Patient_ID = @p0", patientId).Rows[0][0];
    }
}

// Drives forms without blocking: private handlers and fields by name, message boxes answered from a timer.
static class Ui
{
    /// <summary>
    /// Matches instance members whether public or not.
    /// </summary>
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

    /// <summary>
    /// GetField returns null for a wrong name, so GetValue then throws a NullReferenceException.
    /// </summary>
    public static T Field<T>(object form, string name) { return (T)form.GetType().GetField(name, Any).GetValue(form); }

    /// <summary>
    /// Handlers run with a null sender and EventArgs.Empty.
    /// </summary>
    public static void Call(object form, string handler) { form.GetType().GetMethod(handler, Any).Invoke(form, new object[] { null, EventArgs.Empty }); }

    // Runs the action; every message box it opens is answered with `answer`. Returns the boxes' texts.
    public static List<string> Answer(DialogResult answer, Action action)
    {
        List<string> texts = new List<string>();
        Timer timer = new Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            // Boxes are found by the type name "MessageBoxForm". ToList copies the list first
            // because setting DialogResult closes the box and changes OpenForms.
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
            {
                texts.Add(MessageText(f));
                f.DialogResult = answer;
            }
        };
        // The timer keeps running for the whole action, so every box opened meanwhile gets the
        // same answer.
        timer.Start();
        try { action(); }
        finally { timer.Dispose(); }
        return texts;
    }

    static string MessageText(Form box)
    {
        FieldInfo text = box.GetType().GetField("msgbox_text", Any);
        // Reads the box's private msgbox_text when that field exists, and otherwise falls back to
        // the window caption.
        return text == null ? box.Text : (string)text.GetValue(box);
    }
}
