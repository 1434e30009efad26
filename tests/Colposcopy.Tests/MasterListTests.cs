/*
 * Exercises the master-list tabs of FormEditRci against the shared database. One test seeds rows
 * through CDbAgent's Update methods, then edits, deletes and adds rows in the form's own DataSets,
 * runs each distinct save handler and reads every list back. Another test drives the Initial grid
 * with synthetic clicks and keys through protected DataGridView members. A third checks that a
 * Margin referenced by a visit survives a refused delete.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Colposcopy;
using DbAgent;
using Xunit;

// Master lists through FormEditRci.
[Collection("Db")]
public class MasterListTests
{
    readonly DbFixture db;
    CDbAgent A => db.Agent;
    public MasterListTests(DbFixture db) { this.db = db; }

    // DataSet field, its text column, the tab's save handler and the reload.
    static readonly (string ds, string column, string save, Func<CDbAgent, DataSet> get)[] Lists =
    {
        ("dsMargin", "Des", "bSave_Click", a => a.Get_Margin()),
        ("dsColour", "Des", "bSave_Click", a => a.Get_Colour()),
        ("dsVessels", "Des", "bSave_Click", a => a.Get_Vessels()),
        ("dsIodine", "Des", "bSave_Click", a => a.Get_Iodine()),
        ("dsTzoneType", "Des", "bSaveTzone_Click", a => a.Get_tZoneType()),
        ("dsAnatomy", "AnatomyName", "bSaveExam_Click", a => a.Get_Anatomy()),
        ("dsInitial", "Initial", "bSaveInitial_Click", a => a.Get_Initial()),
        ("dsInitialPatient", "Initial", "bSaveInitialPatient_Click", a => a.Get_InitialPatient()),
        ("dsSexPatient", "Sex", "bSaveSecPatient_Click", a => a.Get_SexPatient()),
        ("dsCytology", "CytologyItems", "bSaveDropDown_Click", a => a.Get_Cytology()),
        ("dsContraception", "ContraceptionItems", "bSaveDropDown_Click", a => a.Get_Contraception()),
        ("dsGynecologic", "GynecologicItems", "bSaveDropDown_Click", a => a.Get_Gynecologic()),
        ("dsHistology", "HistologyItems", "bSaveDropDown_Click", a => a.Get_Histology()),
        ("dsStatus", "StatusDes", "bOK_Click", a => a.Get_Status()),
    };

    [Fact]
    public void EveryTabSavesAddedChangedAndDeletedRows()
    {
        // The rows are seeded through CDbAgent rather than the form, so the form loads keep and
        // gone rows it did not make. Each Update must report both inserts.
        foreach (var l in Lists)
        {
            DataSet ds = l.get(A);
            foreach (string v in new[] { "keep", "gone" })
            {
                DataRow r = ds.Tables[0].NewRow();
                // The field-name suffix makes every value unique across all lists (for example
                // keepdsMargin), so each Select below matches exactly one row, even where lists
                // share a column name such as Des or Initial.
                r[l.column] = v + l.ds;
                ds.Tables[0].Rows.Add(r);
            }
            Assert.Equal(2, Update(l.ds, ds));
        }
        FormEditRci f = new FormEditRci(A, new Point(0, 0));
        f.Show();
        foreach (var l in Lists)
        {
            DataTable t = Ui.Field<DataSet>(f, l.ds).Tables[0];
            // Select takes a filter expression; none of these values holds a quote, so plain
            // single quoting is enough.
            t.Select(l.column + " = 'keep" + l.ds + "'")[0][l.column] = "changed" + l.ds;
            t.Select(l.column + " = 'gone" + l.ds + "'")[0].Delete();
            DataRow n = t.NewRow();
            n[l.column] = "added" + l.ds;
            t.Rows.Add(n);
        }
        // Several tabs share one handler: bSave_Click serves four lists and bSaveDropDown_Click
        // four more. Distinct runs each handler once, and each run saves every DataSet that
        // handler covers.
        foreach (string save in Lists.Select(l => l.save).Distinct())
            Ui.Answer(DialogResult.OK, () => Ui.Call(f, save));
        f.Close();
        foreach (var l in Lists)
        {
            // Reloads each list through CDbAgent. Finding changed and added values, and neither
            // gone nor keep, shows that the update, the delete and the insert all reached the
            // database.
            string[] items = l.get(A).Tables[0].Rows.Cast<DataRow>().Select(r => r[l.column].ToString()).ToArray();
            Assert.Contains("changed" + l.ds, items);
            Assert.Contains("added" + l.ds, items);
            Assert.DoesNotContain("gone" + l.ds, items);
            Assert.DoesNotContain("keep" + l.ds, items);
        }
    }

    // Typed as a user types: a click on the new row, the text, then Enter (which moves on to the new row), a click on another row,
    // or the Save button, after which the new row is clicked again and saved. Each entry is saved once, with no empty row.
    [Fact]
    public void InitialsTypedIntoTheNewRowAreSavedOnceWhetherLeftByEnterOrByAClick()
    {
        FormEditRci f = new FormEditRci(A, new Point(0, 0));
        f.Show();
        Ui.Field<TabControl>(f, "tabControl1").SelectedIndex = 4; // Initial & Sex
        DataGridView grid = Ui.Field<DataGridView>(f, "dgvInitial");
        // Sends a left-button press 5 pixels inside the Initial cell of the given row, after
        // focusing the grid as a real click would.
        Action<int> click = row =>
        {
            Rectangle cell = grid.GetCellDisplayRectangle(grid.Columns["Initial"].Index, row, false);
            grid.Focus();
            Raise(grid, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, cell.X + 5, cell.Y + 5, 0));
        };
        // Opens the current cell for editing and sets the editor's text without ending the edit,
        // so committing it is left to the next key or click.
        Action<string> type = text => { grid.BeginEdit(true); grid.EditingControl.Text = text; };
        // A key as the message loop hands it on: to PreProcessMessage (the form's command keys, then
        // the dialog keys), and what that leaves to the grid's KeyDown.
        Action<Keys> press = k =>
        {
            // While a cell is being edited the keystroke belongs to its editing control; otherwise
            // it goes to the grid itself.
            Control target = grid.IsCurrentCellInEditMode ? grid.EditingControl : grid;
            // 0x100 is the Win32 key-down message (WM_KEYDOWN), which carries the key code in
            // wParam.
            Message m = Message.Create(target.Handle, 0x100, (IntPtr)k, IntPtr.Zero);
            // PreProcessMessage returns true when the form or the control consumed the key, so
            // only a key it leaves reaches the grid's OnKeyDown.
            if (!target.PreProcessMessage(ref m)) Raise(grid, "OnKeyDown", new KeyEventArgs(k));
        };
        var shown = new System.Collections.Generic.List<string>();
        // Rows.Count - 1 is the grid's new row, so each text typed there starts a new entry.
        click(grid.Rows.Count - 1);
        type("Prof. Dr.");
        // Enter commits the edit and moves on to the new row, so the next text, Assoc. Prof., goes
        // into a further entry.
        Raise(grid, "ProcessDialogKey", Keys.Enter);
        type("Assoc. Prof.");
        Raise(grid, "ProcessDialogKey", Keys.Enter);
        // Here the entry is left by a click on row 0 instead of by Enter, and the next one is left
        // the same way.
        click(0);
        click(grid.Rows.Count - 1);
        type("Lect.");
        click(0);
        click(grid.Rows.Count - 1);
        type("Ajarn");
        // Focus moves to the Save button first, as a real click would take it from the grid before
        // the handler runs. The collected strings are checked at the end against the save
        // messages.
        Action save = () => { Ui.Field<Button>(f, "bSaveInitial").Focus(); shown.AddRange(Ui.Answer(DialogResult.OK, () => Ui.Call(f, "bSaveInitial_Click"))); };
        save();
        // Clicking the new row and saving with nothing typed must not store an empty Initial.
        click(grid.Rows.Count - 1);
        save();
        click(grid.Rows.Count - 1);
        type("Esc1");
        // Escape must cancel the edit of Esc1 while focus stays inside the grid, leaving nothing
        // for the next save to write.
        press(Keys.Escape);
        Assert.True(grid.ContainsFocus);
        save();
        click(grid.Rows.Count - 1);
        // Up from the new row must move to the row just above it, at index Count - 2.
        press(Keys.Up);
        Assert.Equal(grid.Rows.Count - 2, grid.CurrentCell.RowIndex);
        save();
        f.Close();
        // Of the four saves, the first writes the four typed initials. The other three, made after
        // the empty click, the cancelled Esc1 and the Up key, write no rows.
        Assert.Equal(new[] { "Initial Physician was update: 4 Rows" }.Concat(Enumerable.Repeat("Initial Physician was update: 0 Rows", 3)), shown);
        // Trim makes the check hold whether or not the column pads its values. Subset requires all
        // four typed initials to be among the saved ones.
        string[] saved = A.Get_Initial().Tables[0].Rows.Cast<DataRow>().Select(r => r["Initial"].ToString().Trim()).ToArray();
        Assert.Subset(new System.Collections.Generic.HashSet<string>(saved), new System.Collections.Generic.HashSet<string> { "Prof. Dr.", "Assoc. Prof.", "Lect.", "Ajarn" });
        Assert.DoesNotContain("", saved);
    }

    // A protected member of the grid, as a key or a click reaches it; then the posted work runs.
    static void Raise(DataGridView grid, string member, object e)
    {
        // The overload is chosen by the argument's runtime type, so each call must pass the exact
        // type the member declares: MouseEventArgs for OnMouseDown, KeyEventArgs for OnKeyDown and
        // Keys for ProcessDialogKey.
        typeof(DataGridView).GetMethod(member, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new[] { e.GetType() }, null)
            .Invoke(grid, new[] { e });
        // Without this call, the grid's posted work would run only at a later pump, and the next
        // click or key would see the grid's earlier state.
        Application.DoEvents();
    }

    int Update(string ds, DataSet data)
    {
        // Any name not listed here falls through to Update_status, which Lists reaches only
        // through dsStatus.
        switch (ds)
        {
            case "dsMargin": return A.Update_Margin(data);
            case "dsColour": return A.Update_Colour(data);
            case "dsVessels": return A.Update_Vessels(data);
            case "dsIodine": return A.Update_Iodine(data);
            case "dsTzoneType": return A.Update_tZoneType(data);
            case "dsAnatomy": return A.Update_Anatomy(data);
            case "dsInitial": return A.Update_Initial(data);
            case "dsInitialPatient": return A.Update_InitialPatient(data);
            case "dsSexPatient": return A.Update_SexPatient(data);
            case "dsCytology": return A.Update_Cytology(data);
            case "dsContraception": return A.Update_Contraception(data);
            case "dsGynecologic": return A.Update_Gynecologic(data);
            case "dsHistology": return A.Update_Histology(data);
            default: return A.Update_status(data);
        }
    }

    [Fact]
    public void DeletingAMarginAVisitUsesIsRefusedWithTheFormsMessage()
    {
        // Gives a new patient a visit whose ColpoAssessment points at the lowest Margin_id, so
        // that Margin row is referenced by a foreign key.
        int pid = Data.NewPatient(db, Data.NewPhysician(db, "rci"), "Mia", "Assessed");
        int margin = (int)Data.Query(db, "SELECT MIN(Margin_id) FROM Margin").Rows[0][0];
        Data.Query(db, "INSERT INTO ColpoAssessment (PatientLogDetail_ID, Margin_id) VALUES (@p0, @p1)", Data.NewVisit(db, pid, DateTime.Today), margin);
        FormEditRci f = new FormEditRci(A, new Point(0, 0));
        f.Show();
        // The row is deleted only in the form's DataSet; bSave_Click then attempts the delete on
        // the server.
        Ui.Field<DataSet>(f, "dsMargin").Tables[0].Select("Margin_id = " + margin)[0].Delete();
        var shown = Ui.Answer(DialogResult.OK, () => Ui.Call(f, "bSave_Click"));
        // The shown text must carry both the server's constraint name and the form's own message.
        // The row must then be selectable again in the form's table and still exist in the
        // database.
        Assert.Contains(shown, s => s.Contains("FK_ColpoAssessment_Margin") && s.Contains("Can not delete Margin!"));
        Assert.Single(Ui.Field<DataSet>(f, "dsMargin").Tables[0].Select("Margin_id = " + margin));
        f.Close();
        Assert.Single(A.Get_Margin().Tables[0].Select("Margin_id = " + margin));
    }
}
