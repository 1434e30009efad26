/*
 * Tests CDbAgent's schema-upgrade steps and the Mainform menus that drive them. MigrationTests
 * shares one fresh database across its tests and changes its schema in each, so the tests that add
 * image columns switch it back to VarBinary at the end. ManualUpgradeTests builds an old database
 * for every test, runs updateDbSchema with every prompt answered No, then runs an upgrade menu
 * while Dialogs answers Yes and records the FormShowRichText text. Pump keeps the message loop
 * running while a test waits on a condition.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Colposcopy;
using Colposcopy.RSIP.ClassMigration;
using DbAgent;
using Xunit;

// The steps change the schema, so this class has a database of its own.
public class MigrationTests : IClassFixture<DbFixture>
{
    private readonly CDbAgent db;
    private readonly string server;

    public MigrationTests(DbFixture fixture)
    {
        db = fixture.Agent;
        server = fixture.Server;
    }

    // Puts the pictures back into image columns, as a database from before the VarBinary switch
    // has them, with one picture in each.
    private void UseImageColumns()
    {
        // Switches to image columns with ImageDbFixture's statements and clears ImageList and
        // ColpoAssessment before the visits and patients they point to. It then writes one
        // patient, one visit and pictures of 5, 2 and 2 bytes, so each copy count is 1.
        db.QueryString(ImageDbFixture.ImageColumns +
            " DELETE FROM ImageList; DELETE FROM ColpoAssessment; DELETE FROM PatientLogDetail; DELETE FROM Patient;" +
            " INSERT INTO Patient (FirstName, LastName) VALUES ('Image', 'Owner');" +
            " INSERT INTO PatientLogDetail (Patient_ID) SELECT Patient_ID FROM Patient;" +
            " INSERT INTO ImageList (PatientLogDetail_ID, Picture) SELECT PatientLogDetail_ID, 0x0102030405 FROM PatientLogDetail;" +
            " INSERT INTO ColpoAssessment (PatientLogDetail_ID, Pic1, Pic2) SELECT PatientLogDetail_ID, 0x0A0B, 0x0C0D FROM PatientLogDetail");
    }

    [Fact]
    public void StartUpRestoresAMissingTZoneTypeTableWithItsThreeRows()
    {
        // Dropping the table makes Get_tZoneType throw, which is the state updateDbSchema must
        // repair.
        db.QueryString("DROP TABLE tZoneType");
        Assert.ThrowsAny<Exception>(() => db.Get_tZoneType());
        var mainform = new Mainform();
        typeof(Mainform).GetField("m_dbAgent", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(mainform, db);

        // The second collected text carries the numbered step log, and exactly two texts are
        // expected.
        List<string> texts = Ui.Answer(DialogResult.OK, () => Dialogs.Call(mainform, "updateDbSchema"));

        Assert.Contains("1: Table tZoneType created", texts[1]);
        Assert.Contains("7: procedure Get_tZoneType created", texts[1]);
        // Each restored row's Des begins with its number, so its first two characters read 1:, 2:
        // and 3:, in that order.
        Assert.Equal(new[] { "1:", "2:", "3:" }, db.Get_tZoneType().Tables["TzoneType"].Rows.Cast<DataRow>().Select(r => r["Des"].ToString().Substring(0, 2)));
        Assert.Equal(2, texts.Count);
    }

    [Fact]
    public void ColumnStepAddsTheMissingColumnItsCheckLooksFor()
    {
        // Dropping bHideList makes CheckVersion1006schema false; the alter step must return its
        // fixed text and bring the check back to true.
        db.QueryString("ALTER TABLE Physician DROP COLUMN bHideList");
        Assert.False(db.CheckVersion1006schema());

        Assert.Equal("Column bHideList added to Physician", db.Alter_TablePhysicianAddBhideList());
        Assert.True(db.CheckVersion1006schema());
    }

    [Fact]
    public void StepOnACurrentDatabaseReturnsTheServersErrorText()
    {
        // On a database that is already current these steps fail, and the test expects the
        // server's error, which names the column or table, to come back as text rather than as an
        // exception.
        Assert.Contains("PartnerSmoker", db.Add_PartnerSmokerCollumnToPatientLogDetail());
        Assert.Contains("tZoneType", db.Create_tZoneTypeTable());
        Assert.True(db.CheckVersion720schema());
    }

    [Fact]
    public void ImageMigrationRunsInMenuOrder()
    {
        // The steps run in the menu's order: add the VarBinary columns, copy, recheck, rename,
        // then delete the old columns.
        UseImageColumns();
        Assert.False(db.IsUsingVarBinary);

        db.Add_VarBinIntoImage();
        Assert.True(db.HasVarBinColumns());
        Assert.Equal("Copied to VarBinary: 1 ImageList pictures, 1 Pic1, 1 Pic2", db.Copy_ImageIntoVariableBinary());
        // After the copy, the recheck returns a single row of three zeros.
        Assert.Equal(new object[] { 0, 0, 0 }, db.Recheck_ImageVsVarBinForImagelistAndColoAsses().Rows[0].ItemArray);

        // The rename runs forward, back and forward again, checking IsUsingVarBinary and both
        // column checks each time, so each direction must leave a consistent schema.
        db.RenameColumnsToVarBin();
        Assert.True(db.IsUsingVarBinary && db.HasOldImageColumns() && !db.HasVarBinColumns());
        db.RenameColumnsToImage();
        Assert.True(!db.IsUsingVarBinary && !db.HasOldImageColumns() && db.HasVarBinColumns());
        db.RenameColumnsToVarBin();

        // Checking for the substring rror catches both Error and error in the result text.
        Assert.DoesNotContain("rror", db.DeleteOldImageColumns());
        Assert.True(db.IsUsingVarBinary && !db.HasOldImageColumns());
        // The ImageList picture's bytes, 0x0102030405, are still there in the Picture column after
        // the columns are swapped.
        Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, db.QueryString("SELECT Picture FROM ImageList").Tables[0].Rows[0][0]);
    }

    // Cancel in the copy's progress window stops only the watching: Mainform stays locked while the
    // copy, held here behind another connection's open write, goes on, and opens once it has ended.
    [Fact]
    public void CancelledCopyKeepsMainformLockedUntilTheCopyEnds()
    {
        UseImageColumns();
        db.Add_VarBinIntoImage();
        var mainform = new Mainform();
        typeof(Mainform).GetField("m_dbAgent", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(mainform, db);
        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext()); // the program's UI thread has it
        // A second connection with the fixture's sa login holds an open transaction that has
        // written ImageList.PicBin, so the menu's copy waits on those rows until Rollback.
        using (var conn = new SqlConnection(new SqlConnectionStringBuilder { DataSource = server, InitialCatalog = "Colposcopy", UserID = "sa", Password = "sa" }.ConnectionString))
        {
            conn.Open();
            SqlTransaction hold = conn.BeginTransaction();
            new SqlCommand("UPDATE ImageList SET PicBin = NULL", conn, hold).ExecuteNonQuery();
            Ui.Answer(DialogResult.OK, () =>
            {
                Ui.Call(mainform, "copyImageToVariableBinaryToolStripMenuItem_Click");
                // Cancels in the progress window, then pumps for three seconds so the UI handles
                // the cancel while the copy is still held.
                Ui.Call(Application.OpenForms.OfType<FormCopyImageProgress>().Single(), "bCancel_Click");
                Pump(() => false, 3);
            });
            Assert.False(mainform.Enabled);
            // Releasing the write lets the copy end; Pump then waits up to 15 seconds for Mainform
            // to be enabled again.
            hold.Rollback();
            Pump(() => mainform.Enabled, 15);
        }
        Assert.True(mainform.Enabled);
        // The recheck's zeros show the copy ran to its end despite the cancel. The rename and
        // delete then return the shared database to VarBinary columns.
        Assert.Equal(new object[] { 0, 0, 0 }, db.Recheck_ImageVsVarBinForImagelistAndColoAsses().Rows[0].ItemArray);
        db.RenameColumnsToVarBin();
        db.DeleteOldImageColumns();
    }

    private static void Pump(Func<bool> done, int seconds)
    {
        // Pumps messages every 20 ms until done returns true or the time runs out. The callers
        // assert afterwards, so a timeout shows up as a failed assertion.
        for (DateTime end = DateTime.Now.AddSeconds(seconds); !done() && DateTime.Now < end; Thread.Sleep(20))
            Application.DoEvents();
    }

    [Fact]
    public void SamplingWindowShowsTheOriginalBesideItsCopy()
    {
        UseImageColumns();
        db.Add_VarBinIntoImage();
        db.Copy_ImageIntoVariableBinary();
        using (var form = new FormSamplingCompare(db))
        {
            form.Show();
            var list = form.Controls.OfType<ListBox>().Single();
            // There are three entries, as many as the pictures UseImageColumns wrote; the first
            // compares the 5-byte picture with its 5-byte copy.
            Assert.Equal(3, list.Items.Count);
            Assert.EndsWith("5 / 5 bytes, same", list.Items[0].ToString());
        }
        // The rename and delete put the shared database back on VarBinary columns for the other
        // tests.
        db.RenameColumnsToVarBin();
        db.DeleteOldImageColumns();
    }

    [Fact]
    public void TuningItemsLogTheServersRefusal()
    {
        // Four tuning steps write to one log file, and exactly four refusal lines are expected in
        // it, as many as the steps run.
        string log = Path.GetTempFileName();
        new TempDbTuner(log, db).Tune();
        new SqlServerConfigurator(db, log).AutoSetup();
        new MasterDbTuner(log, db).Tune();
        new MsdbTuner(log, db).Tune();
        string[] lines = File.ReadAllLines(log);
        Assert.Equal(4, lines.Count(l => l.Contains("refused by the server")));
        File.Delete(log);
    }
}

// The upgrade menus on a database from before 7.0, after the start-up's tZoneType step with every version upgrade declined.
// Each test upgrades a database of its own.
public class ManualUpgradeTests : IDisposable
{
    /// <summary>
    /// Field initializers run for every test instance, so each test gets its own old database,
    /// removed again in Dispose.
    /// </summary>
    private readonly OldDbFixture fixture = new OldDbFixture();
    private readonly CDbAgent db;
    private readonly Mainform mainform = new Mainform();

    public ManualUpgradeTests()
    {
        db = fixture.Agent;
        typeof(Mainform).GetField("m_dbAgent", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(mainform, db);
        // Answering No declines each version upgrade, so the menus start from the old schema.
        Ui.Answer(DialogResult.No, () => Dialogs.Call(mainform, "updateDbSchema"));
    }

    // Runs the menu's work, answering Yes and closing the result windows; returns the migration's result text.
    private string Run(Action action)
    {
        string result = null;
        // The assignment stores the rich text before the null test, so only a null text leaves
        // that window open; message boxes get Yes. When several result windows appear, Run returns
        // the last text recorded.
        using (Dialogs.Answer(f => f is FormShowRichText ? (result = Ui.Field<RichTextBox>(f, "rtText").Text) == null ? DialogResult.None : DialogResult.OK
            : Dialogs.IsMessageBox(f) ? DialogResult.Yes : DialogResult.None))
            action();
        return result;
    }

    public void Dispose() { fixture.Dispose(); }

    [Fact]
    public void ManualUpgradeEndsAtTheCurrentSchemaWithTheRowsKept()
    {
        // updateAllVersionTo1104 runs every upgrade in turn; afterwards every version check must
        // hold.
        Run(() => Dialogs.Call(mainform, "updateAllVersionTo1104"));

        Assert.True(db.CheckVersion7schema() && db.CheckVersion720schema() && db.CheckVersion9014schema() && db.CheckVersion1006schema() &&
            db.CheckVersion101schema() && db.CheckVersion1104schema());
        DataTable visits = db.Get_PatientVisit(1).Tables["Visit"];
        // Saving a visit with PartnerSmoker set shows that the upgraded PatientLogDetail accepts
        // the new column through Save_PatientVisit.
        DataRow visit = visits.NewRow();
        visit["Patient_ID"] = 1; visit["PatientLog_ID"] = 1; visit["VisitDateTime"] = new DateTime(2024, 1, 2); visit["PartnerSmoker"] = 1;
        visits.Rows.Add(visit);
        db.Save_PatientVisit(visit);
        Assert.Equal(new object[] { "Srisuk", "Female", "HN-OLD-1", "Clinic A", "Dr." }, db.QueryString("SELECT p.LastName, p.Sex, p.HN, d.ReferBy, " +
            "(SELECT Initial FROM Physician WHERE Physician_ID = 1) FROM Patient p INNER JOIN PatientLogDetail d ON d.Patient_ID = p.Patient_ID WHERE d.PatientLogDetail_ID = 1").Tables[0].Rows[0].ItemArray);
        // There are three PatientLogDetail rows, the visit just saved among them.
        Assert.Equal(3, db.Get_PatientLogDetail().Tables[0].Rows.Count);
    }

    [Fact]
    public void CharToNvarcharMenuConvertsIndexedAndViewColumnsOnce()
    {
        string result = Run(() => Ui.Call(mainform, "alterCharToVarcharInSQLTableToolStripMenuItem_Click"));

        // Each result line names the column, its old type and its new nvarchar length. LastName
        // sits in index IX_Patient and Sex is read through ViewPatientLog, and both must still
        // work afterwards.
        Assert.Contains("Patient.LastName varchar -> nvarchar(100): Patient.LastName changed to nvarchar(100)", result);
        Assert.Contains("Patient.Sex char -> nvarchar(10): Patient.Sex changed to nvarchar(10)", result);
        // LastName stays NOT NULL, and IX_Patient still exists exactly once after the conversion.
        Assert.Equal(new object[] { "NO", 1 }, db.QueryString("SELECT IS_NULLABLE, (SELECT COUNT(*) FROM sys.indexes WHERE name = 'IX_Patient') " +
            "FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'Patient' AND COLUMN_NAME = 'LastName'").Tables[0].Rows[0].ItemArray);
        Assert.Equal("Female", db.QueryString("SELECT Sex FROM ViewPatientLog WHERE LastName = 'Srisuk'").Tables[0].Rows[0][0]);
        // A second run finds nothing left to convert and returns only the no-op text.
        Assert.Equal("Every text column is nvarchar already: nothing to migrate.", Run(() => Ui.Call(mainform, "alterCharToVarcharInSQLTableToolStripMenuItem_Click")).Trim());
    }
}
