/*
 * Shows the lookup lists of the master file in grids spread over six tabs, and writes each list
 * back through `m_dbAgent` when its save button is pressed. Each list arrives as a `DataSet` from
 * a `Get_` call in `Load` and goes back through the matching `Update_` call, whose row count is
 * shown to the user. `EditMasterFileNumber` must be set before the form loads: a value from 1 to 4
 * shows a single drop-down list, and `Load` then removes every tab but the first. The three
 * `DataGridView` grids get handlers that reach Mono's private row-adding state by reflection. On
 * .NET that field is not found, so these handlers do nothing.
 */
using System;
using System.Drawing;
using System.Data;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Windows.Forms;
using DbAgent;

namespace Colposcopy
{
	/// <summary>
	/// Editing form for the lookup tables. Each grid is bound straight to a `DataSet` table, so
	/// edits stay in memory until that table's save button sends it to the agent.
	/// </summary>
	public class FormEditRci : System.Windows.Forms.Form
	{
		private System.Windows.Forms.DataGrid dgMargin;
		private System.Windows.Forms.DataGrid dgVessels;
		private System.Windows.Forms.DataGrid dgIodine;
		private System.Windows.Forms.Button bSaveRci;
		private System.Windows.Forms.Button bExit1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Data agent passed in by the caller. Every read and write of the lookup tables goes
		/// through it.
		/// </summary>
		private CDbAgent m_dbAgent;
		private DataSet dsAnatomy;
		private DataSet dsMargin;
		private DataSet dsColour;
		private DataSet dsVessels;
		private DataSet dsIodine;
		private DataSet dsTzoneType;
		/// <summary>
		/// The four drop-down list sets are always loaded in `Load`. The other sets stay null when
		/// `bDisableTab` is true, because only the drop-down tab is left then.
		/// </summary>
		private DataSet dsCytology,dsContraception,dsGynecologic,dsHistology;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.Panel panel2;
		private DataSet dsInitial, dsStatus, dsInitialPatient, dsSexPatient;
		private System.Windows.Forms.DataGrid dgColour;
		private System.Windows.Forms.DataGrid dgTzoneType;
		private System.Windows.Forms.TabPage tabPage3;
		private System.Windows.Forms.DataGrid dgAnatomy;
		private System.Windows.Forms.Button bSaveTzone;
		private System.Windows.Forms.Button bExit2;
		private System.Windows.Forms.Button bSaveExam;
		private System.Windows.Forms.Button bExit3;
		private System.Windows.Forms.TabPage tabPage4;
		private System.Windows.Forms.DataGrid dgGynecologic;
		private System.Windows.Forms.DataGrid dgContraception;
		private System.Windows.Forms.DataGrid dgCytology;
		private System.Windows.Forms.DataGrid dgHistology;
		private System.Windows.Forms.Button bSaveDropDown;
		private System.Windows.Forms.Button bExit4;
		private System.Windows.Forms.TabPage tabPage2;
		/// <summary>
		/// Set only through `EditMasterFileNumber`. The values 1 to 4 pick one drop-down list to
		/// show and save. Any other value, including the field's default of 0, shows and saves all
		/// four.
		/// </summary>
		private int masterFileNumber;

		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.TabPage tabPage5;
		private System.Windows.Forms.Button bExitInitial;
		private System.Windows.Forms.Button bSaveInitial;
        private System.Windows.Forms.DataGridView dgvInitial;
        private TabPage tabPage6;
        private Button bCancel;
        private Button bOK;
        private DataGrid dgStatus;
        private Button bSaveInitialPatient;
        private DataGridView dgvInitialPatient;
        private Label label2;
        private Label label1;
        private Button bSaveSecPatient;
        private DataGridView dgvSexPatient;
        private Label label3;
        /// <summary>
        /// True while the form is limited to one drop-down list. `Load` reads it to decide whether
        /// to load the other tables or remove their tabs.
        /// </summary>
        private bool bDisableTab;
        /// <summary>
        /// Screen position given to the constructor. It is applied in `Load`, not in the
        /// constructor.
        /// </summary>
        private Point mainLocation;

		public int EditMasterFileNumber
		{
			set 
			{ 
				// Example: setting 3 shows only `dgGynecologic`, docks it over the whole upper
				// panel and resizes the form to 512 by 680. A later `Load` then removes tabs 1 to
				// 5.
				masterFileNumber = value; 
				// Set before the switch so that cases 1 to 4 keep it true; only the default case
				// clears it.
				bDisableTab = true;
				switch(value)
				{
					case 1:
						dgCytology.Visible = true;
						dgContraception.Visible = false;
						dgGynecologic.Visible = false;
						dgHistology.Visible = false;
						// `newSize` is a field initializer, so it already holds 512 by 680 when
						// this setter runs after construction.
						this.Size = newSize;
						// Docking to Fill stretches the one visible grid over the split
						// container's upper panel, whatever its designer location and size.
						dgCytology.Dock = DockStyle.Fill;
						break;
					case 2:
						dgCytology.Visible = false;
						dgContraception.Visible = true;
						dgGynecologic.Visible = false;
						dgHistology.Visible = false;
						this.Size = newSize;
						dgContraception.Dock = DockStyle.Fill;
						break;
					case 3:
						dgCytology.Visible = false;
						dgContraception.Visible = false;
						dgGynecologic.Visible = true;
						dgHistology.Visible = false;
						this.Size = newSize;
						dgGynecologic.Dock = DockStyle.Fill;
						break;
					case 4:
						dgCytology.Visible = false;
						dgContraception.Visible = false;
						dgGynecologic.Visible = false;
						dgHistology.Visible = true;
						this.Size = newSize;
						dgHistology.Dock = DockStyle.Fill;
						break;
					default:
						dgCytology.Visible = true;
						dgContraception.Visible = true;
						dgGynecologic.Visible = true;
						dgHistology.Visible = true;
						// With no single list chosen, all four grids stay at their designer
						// positions and every tab is kept.
						bDisableTab = false;
						break;				
				}
			
			}
		}
        /// <summary>
        /// Form size used when only one drop-down list is shown.
        /// </summary>
        Size newSize = new Size(512, 680);
		public FormEditRci(DbAgent.CDbAgent dbA, Point mLocation)
		{
			// The grids are created in `InitializeComponent`, so the handlers below can only be
			// attached after it.
			InitializeComponent();

            mainLocation = mLocation;

			m_dbAgent = dbA;
			// Data is loaded in `Load` rather than here, so a value given to
			// `EditMasterFileNumber` after construction is already in place when the tables are
			// read.
			this.Load += new EventHandler(FormEditRci_Load);
			// Only the three `DataGridView` grids get the Mono row handling; the older `DataGrid`
			// controls are left as they are.
			foreach (DataGridView grid in new[] { dgvInitial, dgvInitialPatient, dgvSexPatient })
			{
				grid.CellEndEdit += new DataGridViewCellEventHandler(dgvAddedRow_CellEndEdit);
				grid.RowEnter += new DataGridViewCellEventHandler(dgvAddedRow_RowEnter);
				// `MouseDown` goes to the same handler as `Leave`; that handler tells the two
				// apart by whether its arguments are `MouseEventArgs`.
				grid.MouseDown += new MouseEventHandler(dgvAddedRow_Leave);
				grid.Leave += new EventHandler(dgvAddedRow_Leave);
			}
		}

		/// <summary>
		/// Mono adds the data row when the new row is entered and marks the grid as adding a row
		/// (new_row_editing); its own end of that row, and its cancel of a row left untouched, enter
		/// the new row again and leave an empty row that the next move or save commits. So the typed
		/// row is committed here and the grid's new row (editing_row) made again below it. Enter then
		/// moves on to the new row, as on .NET. A click goes where it points.
		/// </summary>
		private void dgvAddedRow_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			// Nothing more is done when no row was being added. Nothing more is done either when a
			// mouse button is down, because then the edit was ended by a click and the click
			// decides where the current cell goes.
			DataGridView grid = (DataGridView)sender;
			if (!endAddedRow(grid, false) || Control.MouseButtons != MouseButtons.None) return;
			// Deferred until the grid has finished its own end of edit. If the cell is then still
			// on the edited row, it moves to the same column of the new row, as Enter does on
			// .NET.
			grid.BeginInvoke((Action)(() =>
			{
				if (grid.ContainsFocus && grid.CurrentCell != null && grid.CurrentCell.RowIndex == e.RowIndex)
					grid.CurrentCell = grid.Rows[grid.NewRowIndex].Cells[e.ColumnIndex];
			}));
		}

		/// <summary>
		/// When the new row is entered while the binding position is already on the last row (a row
		/// just committed or cancelled, or a click or Down from the last row), Mono's move to the row it
		/// adds finds its current cell still on the new row, takes that row as left untouched and adds
		/// a second one, committing the first empty. The current cell goes to the first row first.
		/// </summary>
		private void dgvAddedRow_RowEnter(object sender, DataGridViewCellEventArgs e)
		{
			DataGridView grid = (DataGridView)sender;
			// Runs only under Mono and when no row is already being added. It also needs the new
			// row being entered to be past row 0, and the current cell still to sit on that new
			// row. Row 0 is the only row it can safely jump to without running into the same case.
			if (addingRow != null && !(bool)addingRow.GetValue(grid) && e.RowIndex > 0 && e.RowIndex == grid.NewRowIndex && grid.CurrentCell.RowIndex == e.RowIndex)
				grid.CurrentCell = grid.Rows[0].Cells[e.ColumnIndex];
		}

		/// <summary>
		/// A row Mono added when the new row was entered, and left with nothing typed, is cancelled
		/// before the grid is left or clicked. A click also gives the grid the keyboard focus: Mono
		/// leaves it with no window when the click ends an edit in another grid.
		/// </summary>
		private void dgvAddedRow_Leave(object sender, EventArgs e)
		{
			DataGridView grid = (DataGridView)sender;
			// Skipped while a cell is being edited, so that leaving or clicking does not throw
			// away text still being typed.
			if (!grid.IsCurrentCellInEditMode) endAddedRow(grid, true);
			// The focus is asked for only on a click, and only when the grid or its editing box
			// does not hold it already.
			if (e is MouseEventArgs && !grid.ContainsFocus) grid.Focus();
		}

		/// <summary>
		/// Under Mono, Escape while typing in a row it is adding, and Up or Page Up on that row, go through
		/// its own cancel, which runs again inside itself or enters the new row again and commits an empty
		/// row; and the editing box that Escape closes takes the keyboard focus with it. So Escape cancels
		/// with the grid no longer marked as adding a row and gives the grid the focus back; Up and Page Up
		/// first cancel the row as a click does, which leaves the current cell on the last row, where Up
		/// stops.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// While a cell is being edited, the key goes to the editing box rather than the grid.
			// The box's parent is therefore checked as well, to find the grid.
			Control target = Control.FromHandle(msg.HWnd);
			DataGridView grid = (target as DataGridView) ?? (target == null ? null : target.Parent as DataGridView);
			if (grid != null && addingRow != null)
			{
				if (keyData == Keys.Escape && grid.IsCurrentCellInEditMode)
				{
					// The mark is cleared before `CancelEdit`, so the grid does not take its own
					// row-adding cancel path for this cancel.
					addingRow.SetValue(grid, false);
					grid.CancelEdit();
					grid.Focus();
					return true;
				}
				// Up is swallowed only when a row was actually cancelled, because the current cell
				// is then already on the last row. Page Up goes on to the grid after the cancel,
				// and so does Up when nothing was being added.
				if ((keyData == Keys.Up || keyData == Keys.PageUp) && !grid.IsCurrentCellInEditMode && endAddedRow(grid, true) && keyData == Keys.Up) return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		// Mono's mark of a grid adding a row; null on .NET, whose grid has no such field.
		private static readonly System.Reflection.FieldInfo addingRow = typeof(DataGridView).GetField("new_row_editing", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

		// Commits or cancels the row Mono is adding and makes the grid's new row again; false when no
		// row is being added (always on .NET).
		private static bool endAddedRow(DataGridView grid, bool cancel)
		{
			System.Reflection.BindingFlags mono = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
			// Returns false without touching the grid when the field is absent or the grid is not
			// adding a row.
			if (addingRow == null || !(bool)addingRow.GetValue(grid)) return false;
			// The mark is cleared first, so the commit or cancel below does not enter the grid's
			// own row-adding handling.
			addingRow.SetValue(grid, false);
			// This is the currency manager of the bound `DataTable`; ending or cancelling its
			// current edit commits or drops the added data row.
			BindingManagerBase list = grid.BindingContext[grid.DataSource];
			if (cancel) list.CancelCurrentEdit(); else list.EndCurrentEdit();
			// A committed row is listed twice; the second one becomes the new row.
			if (grid.Rows.Count > list.Count) typeof(DataGridView).GetField("editing_row", mono).SetValue(grid, grid.Rows[grid.Rows.Count - 1]);
			else typeof(DataGridView).GetMethod("PrepareEditingRow", mono).Invoke(grid, new object[] { false, false });
			// True tells callers that a row was committed or cancelled, so they can consume the
			// key or move the current cell.
			return true;
		}

		/// <summary>
		/// Removes pages from the highest index down, so each index still points at the page meant.
		/// Removing index 1 first would shift the others down, and `RemoveAt(5)` would then fail.
		/// Index 0, the drop-down list tab, is the one kept.
		/// </summary>
		private void disableTab()
		{
			tabControl1.TabPages.RemoveAt(5);
			tabControl1.TabPages.RemoveAt(4);
			tabControl1.TabPages.RemoveAt(3);
			tabControl1.TabPages.RemoveAt(2);
			tabControl1.TabPages.RemoveAt(1);
		}

        /// <summary>
        /// Same save steps as the other `DataGridView` tabs. `EndEdit` commits the cell being
        /// typed, `Validate` runs pending validation, and `EndCurrentEdit` commits the current row
        /// to the table. Only then does the agent see the change. Any failure is shown as its
        /// message, and the edits stay in the grid.
        /// </summary>
        private void bSaveSecPatient_Click(object sender, EventArgs e)
        {
            try
            {
                this.dgvSexPatient.EndEdit();
                this.Validate();
                this.dgvSexPatient.BindingContext[this.dsSexPatient.Tables[0]].EndCurrentEdit();
                MessageBox.Show("Sex of Patient was update: " + m_dbAgent.Update_SexPatient(dsSexPatient).ToString() + " Rows");
                
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

		private void bExit3_Click(object sender, System.EventArgs e)
		{
		
		}

        /// <summary>
        /// This button's `DialogResult` is OK, so when the form is shown with `ShowDialog` it
        /// closes once this handler has run, whether or not the save succeeded.
        /// </summary>
        private void bOK_Click(object sender, EventArgs e)
        {
            try
            {
                this.Validate();
                // `dgStatus` is bound to the `DataSet` with a `DataMember`. The binding context
                // here is taken for the table itself, as in the other `DataGrid` saves.
                this.dgStatus.BindingContext[this.dsStatus.Tables[0]].EndCurrentEdit();
                MessageBox.Show("Update Reminder Status: " + m_dbAgent.Update_status(dsStatus).ToString() + " Rows");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void bSaveInitialPatient_Click(object sender, EventArgs e)
        {
            try
            {
                this.dgvInitialPatient.EndEdit();
                this.Validate();
                this.dgvInitialPatient.BindingContext[this.dsInitialPatient.Tables[0]].EndCurrentEdit();
                MessageBox.Show("Initial Patient was update: " + m_dbAgent.Update_InitialPatient(dsInitialPatient).ToString() + " Rows");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void bSaveInitial_Click(object sender, EventArgs e)
        {
            try
            {
                this.dgvInitial.EndEdit();
                this.Validate();
                this.dgvInitial.BindingContext[this.dsInitial.Tables[0]].EndCurrentEdit();
                MessageBox.Show("Initial Physician was update: " + m_dbAgent.Update_Initial(dsInitial).ToString() + " Rows");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

		private void FormEditRci_Load(object sender, System.EventArgs e)
		{
            // The position passed to the constructor is applied once the form is about to be
            // shown.
            this.Location = mainLocation;
			try
			{
				// The drop-down tables are read in both modes, since their tab is never removed.
				dsCytology = m_dbAgent.Get_Cytology(  );
				dsGynecologic = m_dbAgent.Get_Gynecologic(  );
				dsContraception = m_dbAgent.Get_Contraception(  );
				dsHistology = m_dbAgent.Get_Histology(  );      
    			
				dgCytology.DataSource = dsCytology;
				// `DataMember` names a table inside the returned `DataSet`, so the agent's table
				// must carry this name for the grid to show it.
				dgCytology.DataMember="Cytology";
    			
				dgContraception.DataSource = dsContraception;
				dgContraception.DataMember="Contraception";
    			
				dgGynecologic.DataSource = dsGynecologic;
				dgGynecologic.DataMember="Gynecologic";
    			
				dgHistology.DataSource = dsHistology;
				dgHistology.DataMember="Histology";
    			
				//setup tab Drop down list setup
    			
				//dgCytology
				DataGridTableStyle cTable = new DataGridTableStyle();
				// An empty table style mapped to the bound table. The next lines look up its
				// column styles by column name, so those columns must exist in the table the agent
				// returns, or the lookup gives null and the whole load stops in the catch.
				cTable.MappingName = "Cytology";
				dgCytology.TableStyles.Add(cTable);
				dgCytology.TableStyles["Cytology"].GridColumnStyles["Cytology_id"].ReadOnly=true;
				// Width 0 hides the key column, and read-only stops edits to it if it is reached;
				// the key stays in the table for the update.
				dgCytology.TableStyles["Cytology"].GridColumnStyles["Cytology_id"].Width = 0;
				dgCytology.TableStyles["Cytology"].GridColumnStyles["CytologyItems"].Width = 400;
    			
    			
				//dgContraception
				DataGridTableStyle conTable = new DataGridTableStyle();
				conTable.MappingName = "Contraception";
				dgContraception.TableStyles.Add(conTable);
				dgContraception.TableStyles["Contraception"].GridColumnStyles["Contraception_Id"].ReadOnly=true;
				dgContraception.TableStyles["Contraception"].GridColumnStyles["Contraception_Id"].Width = 0;
				dgContraception.TableStyles["Contraception"].GridColumnStyles["ContraceptionItems"].Width = 400;
    			
				//dgGynecologic
				DataGridTableStyle gynTable = new DataGridTableStyle();
				gynTable.MappingName = "Gynecologic";
				dgGynecologic.TableStyles.Add(gynTable);
				dgGynecologic.TableStyles["Gynecologic"].GridColumnStyles["Gynecologic_Id"].ReadOnly=true;
				dgGynecologic.TableStyles["Gynecologic"].GridColumnStyles["Gynecologic_Id"].Width = 0;
				dgGynecologic.TableStyles["Gynecologic"].GridColumnStyles["GynecologicItems"].Width = 400;
    			
				//dgHistology
				DataGridTableStyle hTable = new DataGridTableStyle();
				hTable.MappingName = "Histology";
				dgHistology.TableStyles.Add(hTable);
				dgHistology.TableStyles["Histology"].GridColumnStyles["Histology_Id"].ReadOnly=true;
				dgHistology.TableStyles["Histology"].GridColumnStyles["Histology_Id"].Width = 0;	
				dgHistology.TableStyles["Histology"].GridColumnStyles["HistologyItems"].Width = 400;
				

				// The remaining tables are loaded and bound only when all lists are being edited;
				// otherwise their tabs are removed.
				if(!bDisableTab)
				{
					dsMargin = m_dbAgent.Get_Margin(  );
					dsColour = m_dbAgent.Get_Colour(  );
					dsVessels = m_dbAgent.Get_Vessels(  );
					dsIodine = m_dbAgent.Get_Iodine(  );
					dsAnatomy = m_dbAgent.Get_Anatomy(  );
					dsTzoneType = m_dbAgent.Get_tZoneType(  );
                    dsInitial = m_dbAgent.Get_Initial();
                    // The first table is renamed and the `DataGridView` is bound to the
                    // `DataTable` itself. The save handler's binding context lookup uses that same
                    // table object.
                    dsInitial.Tables[0].TableName = "Initial";
                    this.dgvInitial.DataSource = dsInitial.Tables[0];

                    dsInitialPatient = m_dbAgent.Get_InitialPatient();
                    dsInitialPatient.Tables[0].TableName = "InitialPatient";
                    this.dgvInitialPatient.DataSource = dsInitialPatient.Tables[0];

                    dsSexPatient = m_dbAgent.Get_SexPatient();
                    dsSexPatient.Tables[0].TableName = "SexPatient";
                    this.dgvSexPatient.DataSource = dsSexPatient.Tables[0];

                    // Mono remakes a bound grid's generated columns when its handle is created,
                    // i.e. when the tab is first shown, dropping the layout set here: create it now.
                    foreach (DataGridView grid in new[] { dgvInitial, dgvInitialPatient, dgvSexPatient })
                    {
                        // Reading `Handle` is enough to create it; the value itself is not used.
                        IntPtr handle = grid.Handle;
                    }
                    // Hides the key column by name. If the agent returns no column with that name,
                    // the loop ends and nothing is hidden.
                    foreach (DataGridViewColumn col in this.dgvInitial.Columns)
                    {
                        if (col.Name == "InitialID")
                        {
                            col.Visible = false;
                            break;
                        }
                    }
                    foreach (DataGridViewColumn col in this.dgvInitialPatient.Columns)
                    {
                        if (col.Name == "InitialID")
                        {
                            col.Visible = false;
                            break;
                        }
                    }
                    foreach (DataGridViewColumn col in this.dgvSexPatient.Columns)
                    {
                        if (col.Name == "SexId")
                        {
                            col.Visible = false;
                            break;
                        }
                    }

					// `DataSource` is set before `DataMember` for these six grids, the reverse of
					// the drop-down grids above. Each member names a table that the agent's
					// `DataSet` must contain.
					dgMargin.DataSource = dsMargin;
					dgColour.DataSource = dsColour;
					dgVessels.DataSource = dsVessels;
					dgIodine.DataSource = dsIodine;
					dgAnatomy.DataSource = dsAnatomy;
					dgTzoneType.DataSource = dsTzoneType;
					dgMargin.DataMember="Margin";
					dgColour.DataMember="Colour";
					dgVessels.DataMember="Vessels";
					dgIodine.DataMember="Iodine";
					dgAnatomy.DataMember="Anatomy";
					dgTzoneType.DataMember="TzoneType";
    			
					DataGridTableStyle marginTable = new DataGridTableStyle();
					marginTable.MappingName = "Margin";
					dgMargin.TableStyles.Add(marginTable);
					dgMargin.TableStyles["Margin"].GridColumnStyles["Margin_id"].ReadOnly=true;
					dgMargin.TableStyles["Margin"].GridColumnStyles["Margin_id"].Width = 0;
					// The description column is widened to 800 so most of its text shows in the
					// 991-wide grid.
					dgMargin.TableStyles["Margin"].GridColumnStyles["Des"].Width = 800;

					DataGridTableStyle colourTable = new DataGridTableStyle();
					dgColour.TableStyles.Add(colourTable);
					colourTable.MappingName = "Colour";
					dgColour.TableStyles["Colour"].GridColumnStyles["Colour_id"].ReadOnly=true;
					dgColour.TableStyles["Colour"].GridColumnStyles["Colour_id"].Width = 0;
					dgColour.TableStyles["Colour"].GridColumnStyles["Des"].Width = 800;
    			
					DataGridTableStyle vesselsTable = new DataGridTableStyle();
					dgVessels.TableStyles.Add(vesselsTable);
					vesselsTable.MappingName = "Vessels";
					dgVessels.TableStyles["Vessels"].GridColumnStyles["Vessels_id"].ReadOnly=true;
					dgVessels.TableStyles["Vessels"].GridColumnStyles["Vessels_id"].Width = 0;
					dgVessels.TableStyles["Vessels"].GridColumnStyles["Des"].Width = 800;
    			
					DataGridTableStyle iodineTable = new DataGridTableStyle();
					iodineTable.MappingName = "Iodine";
					dgIodine.TableStyles.Add(iodineTable);
					dgIodine.TableStyles["Iodine"].GridColumnStyles["Iodine_id"].ReadOnly=true;
					dgIodine.TableStyles["Iodine"].GridColumnStyles["Iodine_id"].Width = 0;
					dgIodine.TableStyles["Iodine"].GridColumnStyles["Des"].Width = 800;

					DataGridTableStyle tzoneTable = new DataGridTableStyle();
					tzoneTable.MappingName = "tZoneType";
					dgTzoneType.TableStyles.Add(tzoneTable);
					dgTzoneType.TableStyles["tZoneType"].GridColumnStyles["tZoneType_id"].ReadOnly=true;
					dgTzoneType.TableStyles["tZoneType"].GridColumnStyles["tZoneType_id"].Width = 0;
					dgTzoneType.TableStyles["tZoneType"].GridColumnStyles["Des"].Width = 900;

					DataGridTableStyle anatomyTable = new DataGridTableStyle();
					anatomyTable.MappingName = "Anatomy";
					dgAnatomy.TableStyles.Add(anatomyTable);
					dgAnatomy.TableStyles["Anatomy"].GridColumnStyles["Anatomy_id"].ReadOnly=true;
					dgAnatomy.TableStyles["Anatomy"].GridColumnStyles["Anatomy_id"].Width = 0;
					// The anatomy grid is only 512 wide, so its name column gets 200.
					dgAnatomy.TableStyles["Anatomy"].GridColumnStyles["AnatomyName"].Width = 200;


                    // The reminder status grid lives on the last tab and is set up only in the
                    // full mode. Only its key column is made read-only, and its widths are left as
                    // the grid makes them.
                    dsStatus = m_dbAgent.Get_Status(  );
                    dgStatus.DataSource = dsStatus;
                    dgStatus.DataMember="Status";
    			
                    DataGridTableStyle statusTable = new DataGridTableStyle();
                    statusTable.MappingName = "Status";
                    dgStatus.TableStyles.Add(statusTable);
                    dgStatus.TableStyles["Status"].GridColumnStyles["Status_id"].ReadOnly=true;
				}
                else
                {
                    // Single-list mode: every tab but the drop-down list tab is removed, so the
                    // other save buttons cannot be reached.
                    disableTab();
                }
			}
			catch (Exception ex)
			{
				// Any failure ends the rest of the setup. Grids bound before the failure stay
				// bound, and later ones stay empty.
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed components are disposed here; the data agent is owned by the caller and
			// left alone.
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.dgMargin = new System.Windows.Forms.DataGrid();
            this.dgVessels = new System.Windows.Forms.DataGrid();
            this.dgIodine = new System.Windows.Forms.DataGrid();
            this.bSaveRci = new System.Windows.Forms.Button();
            this.bExit1 = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.dgCytology = new System.Windows.Forms.DataGrid();
            this.dgHistology = new System.Windows.Forms.DataGrid();
            this.dgContraception = new System.Windows.Forms.DataGrid();
            this.dgGynecologic = new System.Windows.Forms.DataGrid();
            this.bSaveDropDown = new System.Windows.Forms.Button();
            this.bExit4 = new System.Windows.Forms.Button();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.panel2 = new System.Windows.Forms.Panel();
            this.dgColour = new System.Windows.Forms.DataGrid();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.bSaveTzone = new System.Windows.Forms.Button();
            this.bExit2 = new System.Windows.Forms.Button();
            this.dgTzoneType = new System.Windows.Forms.DataGrid();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.bSaveExam = new System.Windows.Forms.Button();
            this.bExit3 = new System.Windows.Forms.Button();
            this.dgAnatomy = new System.Windows.Forms.DataGrid();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.bSaveSecPatient = new System.Windows.Forms.Button();
            this.dgvSexPatient = new System.Windows.Forms.DataGridView();
            this.label3 = new System.Windows.Forms.Label();
            this.bSaveInitialPatient = new System.Windows.Forms.Button();
            this.dgvInitialPatient = new System.Windows.Forms.DataGridView();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.bExitInitial = new System.Windows.Forms.Button();
            this.bSaveInitial = new System.Windows.Forms.Button();
            this.dgvInitial = new System.Windows.Forms.DataGridView();
            this.tabPage6 = new System.Windows.Forms.TabPage();
            this.bCancel = new System.Windows.Forms.Button();
            this.bOK = new System.Windows.Forms.Button();
            this.dgStatus = new System.Windows.Forms.DataGrid();
            ((System.ComponentModel.ISupportInitialize)(this.dgMargin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgVessels)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgIodine)).BeginInit();
            this.panel1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgCytology)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgHistology)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgContraception)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgGynecologic)).BeginInit();
            this.tabPage1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgColour)).BeginInit();
            this.tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgTzoneType)).BeginInit();
            this.tabPage3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgAnatomy)).BeginInit();
            this.tabPage5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSexPatient)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvInitialPatient)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvInitial)).BeginInit();
            this.tabPage6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgStatus)).BeginInit();
            this.SuspendLayout();
            // 
            // dgMargin
            // 
            this.dgMargin.CaptionText = "Setup Margin";
            this.dgMargin.DataMember = "";
            this.dgMargin.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgMargin.Location = new System.Drawing.Point(0, 0);
            this.dgMargin.Name = "dgMargin";
            this.dgMargin.Size = new System.Drawing.Size(991, 139);
            this.dgMargin.TabIndex = 0;
            // 
            // dgVessels
            // 
            this.dgVessels.CaptionText = "Setup Vessels";
            this.dgVessels.DataMember = "";
            this.dgVessels.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgVessels.Location = new System.Drawing.Point(0, 271);
            this.dgVessels.Name = "dgVessels";
            this.dgVessels.Size = new System.Drawing.Size(991, 138);
            this.dgVessels.TabIndex = 2;
            // 
            // dgIodine
            // 
            this.dgIodine.CaptionText = "Setup Iodine";
            this.dgIodine.DataMember = "";
            this.dgIodine.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgIodine.Location = new System.Drawing.Point(0, 405);
            this.dgIodine.Name = "dgIodine";
            this.dgIodine.Size = new System.Drawing.Size(991, 138);
            this.dgIodine.TabIndex = 3;
            // 
            // bSaveRci
            // 
            this.bSaveRci.Location = new System.Drawing.Point(24, 558);
            this.bSaveRci.Name = "bSaveRci";
            this.bSaveRci.Size = new System.Drawing.Size(147, 26);
            this.bSaveRci.TabIndex = 4;
            this.bSaveRci.Text = "Save RCI score";
            this.bSaveRci.Click += new System.EventHandler(this.bSave_Click);
            // 
            // bExit1
            // 
            this.bExit1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bExit1.Location = new System.Drawing.Point(191, 558);
            this.bExit1.Name = "bExit1";
            this.bExit1.Size = new System.Drawing.Size(90, 26);
            this.bExit1.TabIndex = 5;
            this.bExit1.Text = "Exit";
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.Controls.Add(this.tabControl1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1006, 633);
            this.panel1.TabIndex = 8;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage4);
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Controls.Add(this.tabPage5);
            this.tabControl1.Controls.Add(this.tabPage6);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(1006, 633);
            this.tabControl1.TabIndex = 8;
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.splitContainer1);
            this.tabPage4.Location = new System.Drawing.Point(4, 25);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Size = new System.Drawing.Size(998, 604);
            this.tabPage4.TabIndex = 3;
            this.tabPage4.Text = "Drop down list setup";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.dgCytology);
            this.splitContainer1.Panel1.Controls.Add(this.dgHistology);
            this.splitContainer1.Panel1.Controls.Add(this.dgContraception);
            this.splitContainer1.Panel1.Controls.Add(this.dgGynecologic);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.bSaveDropDown);
            this.splitContainer1.Panel2.Controls.Add(this.bExit4);
            this.splitContainer1.Size = new System.Drawing.Size(998, 604);
            this.splitContainer1.SplitterDistance = 546;
            this.splitContainer1.TabIndex = 12;
            // 
            // dgCytology
            // 
            this.dgCytology.CaptionText = "Cytology drop down list";
            this.dgCytology.DataMember = "";
            this.dgCytology.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgCytology.Location = new System.Drawing.Point(3, 3);
            this.dgCytology.Name = "dgCytology";
            this.dgCytology.Size = new System.Drawing.Size(499, 268);
            this.dgCytology.TabIndex = 1;
            // 
            // dgHistology
            // 
            this.dgHistology.CaptionText = "Histology drop down list";
            this.dgHistology.DataMember = "";
            this.dgHistology.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgHistology.Location = new System.Drawing.Point(503, 272);
            this.dgHistology.Name = "dgHistology";
            this.dgHistology.Size = new System.Drawing.Size(499, 268);
            this.dgHistology.TabIndex = 4;
            // 
            // dgContraception
            // 
            this.dgContraception.CaptionText = "Contraception drop down list";
            this.dgContraception.DataMember = "";
            this.dgContraception.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgContraception.Location = new System.Drawing.Point(502, 3);
            this.dgContraception.Name = "dgContraception";
            this.dgContraception.Size = new System.Drawing.Size(499, 268);
            this.dgContraception.TabIndex = 2;
            // 
            // dgGynecologic
            // 
            this.dgGynecologic.CaptionText = "Previous Gynecologic Operation drop down list";
            this.dgGynecologic.DataMember = "";
            this.dgGynecologic.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgGynecologic.Location = new System.Drawing.Point(4, 272);
            this.dgGynecologic.Name = "dgGynecologic";
            this.dgGynecologic.Size = new System.Drawing.Size(499, 268);
            this.dgGynecologic.TabIndex = 3;
            // 
            // bSaveDropDown
            // 
            this.bSaveDropDown.Location = new System.Drawing.Point(31, 15);
            this.bSaveDropDown.Name = "bSaveDropDown";
            this.bSaveDropDown.Size = new System.Drawing.Size(201, 26);
            this.bSaveDropDown.TabIndex = 10;
            this.bSaveDropDown.Text = "Save Drop down list setup";
            this.bSaveDropDown.Click += new System.EventHandler(this.bSaveDropDown_Click);
            // 
            // bExit4
            // 
            this.bExit4.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bExit4.Location = new System.Drawing.Point(265, 15);
            this.bExit4.Name = "bExit4";
            this.bExit4.Size = new System.Drawing.Size(90, 26);
            this.bExit4.TabIndex = 11;
            this.bExit4.Text = "Exit";
            this.bExit4.Click += new System.EventHandler(this.bExit4_Click);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.panel2);
            this.tabPage1.Location = new System.Drawing.Point(4, 25);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(998, 604);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "RCI Score";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            this.panel2.AutoScroll = true;
            this.panel2.Controls.Add(this.bSaveRci);
            this.panel2.Controls.Add(this.dgColour);
            this.panel2.Controls.Add(this.dgMargin);
            this.panel2.Controls.Add(this.dgIodine);
            this.panel2.Controls.Add(this.bExit1);
            this.panel2.Controls.Add(this.dgVessels);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(3, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(992, 598);
            this.panel2.TabIndex = 8;
            // 
            // dgColour
            // 
            this.dgColour.CaptionText = "Setup Colour";
            this.dgColour.DataMember = "";
            this.dgColour.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgColour.Location = new System.Drawing.Point(0, 135);
            this.dgColour.Name = "dgColour";
            this.dgColour.Size = new System.Drawing.Size(991, 139);
            this.dgColour.TabIndex = 1;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.bSaveTzone);
            this.tabPage2.Controls.Add(this.bExit2);
            this.tabPage2.Controls.Add(this.dgTzoneType);
            this.tabPage2.Location = new System.Drawing.Point(4, 25);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(998, 604);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "T-Zone Type";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // bSaveTzone
            // 
            this.bSaveTzone.Location = new System.Drawing.Point(8, 387);
            this.bSaveTzone.Name = "bSaveTzone";
            this.bSaveTzone.Size = new System.Drawing.Size(166, 26);
            this.bSaveTzone.TabIndex = 9;
            this.bSaveTzone.Text = "Save T-Zone Type";
            this.bSaveTzone.Click += new System.EventHandler(this.bSaveTzone_Click);
            // 
            // bExit2
            // 
            this.bExit2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bExit2.Location = new System.Drawing.Point(219, 387);
            this.bExit2.Name = "bExit2";
            this.bExit2.Size = new System.Drawing.Size(90, 26);
            this.bExit2.TabIndex = 10;
            this.bExit2.Text = "Exit";
            // 
            // dgTzoneType
            // 
            this.dgTzoneType.CaptionText = "Setup T-Zone Type";
            this.dgTzoneType.DataMember = "";
            this.dgTzoneType.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgTzoneType.Location = new System.Drawing.Point(0, 3);
            this.dgTzoneType.Name = "dgTzoneType";
            this.dgTzoneType.Size = new System.Drawing.Size(1000, 366);
            this.dgTzoneType.TabIndex = 8;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.bSaveExam);
            this.tabPage3.Controls.Add(this.bExit3);
            this.tabPage3.Controls.Add(this.dgAnatomy);
            this.tabPage3.Location = new System.Drawing.Point(4, 25);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(998, 604);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "ExaminationView";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // bSaveExam
            // 
            this.bSaveExam.Location = new System.Drawing.Point(8, 343);
            this.bSaveExam.Name = "bSaveExam";
            this.bSaveExam.Size = new System.Drawing.Size(201, 26);
            this.bSaveExam.TabIndex = 8;
            this.bSaveExam.Text = "Save Examination View";
            this.bSaveExam.Click += new System.EventHandler(this.bSaveExam_Click);
            // 
            // bExit3
            // 
            this.bExit3.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bExit3.Location = new System.Drawing.Point(242, 343);
            this.bExit3.Name = "bExit3";
            this.bExit3.Size = new System.Drawing.Size(90, 26);
            this.bExit3.TabIndex = 9;
            this.bExit3.Text = "Exit";
            this.bExit3.Click += new System.EventHandler(this.bExit3_Click);
            // 
            // dgAnatomy
            // 
            this.dgAnatomy.CaptionText = "Setup Examination View";
            this.dgAnatomy.DataMember = "";
            this.dgAnatomy.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgAnatomy.Location = new System.Drawing.Point(3, 3);
            this.dgAnatomy.Name = "dgAnatomy";
            this.dgAnatomy.Size = new System.Drawing.Size(512, 304);
            this.dgAnatomy.TabIndex = 7;
            // 
            // tabPage5
            // 
            this.tabPage5.Controls.Add(this.bSaveSecPatient);
            this.tabPage5.Controls.Add(this.dgvSexPatient);
            this.tabPage5.Controls.Add(this.label3);
            this.tabPage5.Controls.Add(this.bSaveInitialPatient);
            this.tabPage5.Controls.Add(this.dgvInitialPatient);
            this.tabPage5.Controls.Add(this.label2);
            this.tabPage5.Controls.Add(this.label1);
            this.tabPage5.Controls.Add(this.bExitInitial);
            this.tabPage5.Controls.Add(this.bSaveInitial);
            this.tabPage5.Controls.Add(this.dgvInitial);
            this.tabPage5.Location = new System.Drawing.Point(4, 25);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Size = new System.Drawing.Size(998, 604);
            this.tabPage5.TabIndex = 4;
            this.tabPage5.Text = "Initial && Sex";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // bSaveSecPatient
            // 
            this.bSaveSecPatient.Location = new System.Drawing.Point(650, 333);
            this.bSaveSecPatient.Name = "bSaveSecPatient";
            this.bSaveSecPatient.Size = new System.Drawing.Size(157, 33);
            this.bSaveSecPatient.TabIndex = 9;
            this.bSaveSecPatient.Text = "Save Sex of Patient";
            this.bSaveSecPatient.UseVisualStyleBackColor = true;
            this.bSaveSecPatient.Click += new System.EventHandler(this.bSaveSecPatient_Click);
            // 
            // dgvSexPatient
            // 
            this.dgvSexPatient.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvSexPatient.Location = new System.Drawing.Point(618, 40);
            this.dgvSexPatient.Name = "dgvSexPatient";
            this.dgvSexPatient.RowHeadersWidth = 51;
            this.dgvSexPatient.RowTemplate.Height = 24;
            this.dgvSexPatient.Size = new System.Drawing.Size(240, 270);
            this.dgvSexPatient.TabIndex = 8;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(615, 16);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(141, 17);
            this.label3.TabIndex = 7;
            this.label3.Text = "Setup Sex for Patient";
            // 
            // bSaveInitialPatient
            // 
            this.bSaveInitialPatient.Location = new System.Drawing.Point(350, 333);
            this.bSaveInitialPatient.Name = "bSaveInitialPatient";
            this.bSaveInitialPatient.Size = new System.Drawing.Size(157, 33);
            this.bSaveInitialPatient.TabIndex = 6;
            this.bSaveInitialPatient.Text = "Save Initial Patient";
            this.bSaveInitialPatient.UseVisualStyleBackColor = true;
            this.bSaveInitialPatient.Click += new System.EventHandler(this.bSaveInitialPatient_Click);
            // 
            // dgvInitialPatient
            // 
            this.dgvInitialPatient.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvInitialPatient.Location = new System.Drawing.Point(318, 40);
            this.dgvInitialPatient.Name = "dgvInitialPatient";
            this.dgvInitialPatient.RowHeadersWidth = 51;
            this.dgvInitialPatient.RowTemplate.Height = 24;
            this.dgvInitialPatient.Size = new System.Drawing.Size(240, 270);
            this.dgvInitialPatient.TabIndex = 5;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(315, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(150, 17);
            this.label2.TabIndex = 4;
            this.label2.Text = "Setup Initial for Patient";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(24, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(166, 17);
            this.label1.TabIndex = 3;
            this.label1.Text = "Setup Initial for Physician";
            // 
            // bExitInitial
            // 
            this.bExitInitial.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bExitInitial.Location = new System.Drawing.Point(408, 414);
            this.bExitInitial.Name = "bExitInitial";
            this.bExitInitial.Size = new System.Drawing.Size(75, 33);
            this.bExitInitial.TabIndex = 2;
            this.bExitInitial.Text = "Exit";
            this.bExitInitial.UseVisualStyleBackColor = true;
            // 
            // bSaveInitial
            // 
            this.bSaveInitial.Location = new System.Drawing.Point(57, 333);
            this.bSaveInitial.Name = "bSaveInitial";
            this.bSaveInitial.Size = new System.Drawing.Size(163, 33);
            this.bSaveInitial.TabIndex = 1;
            this.bSaveInitial.Text = "Save Initial Physician";
            this.bSaveInitial.UseVisualStyleBackColor = true;
            this.bSaveInitial.Click += new System.EventHandler(this.bSaveInitial_Click);
            // 
            // dgvInitial
            // 
            this.dgvInitial.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvInitial.Location = new System.Drawing.Point(21, 40);
            this.dgvInitial.Name = "dgvInitial";
            this.dgvInitial.RowHeadersWidth = 51;
            this.dgvInitial.RowTemplate.Height = 24;
            this.dgvInitial.Size = new System.Drawing.Size(244, 270);
            this.dgvInitial.TabIndex = 0;
            // 
            // tabPage6
            // 
            this.tabPage6.Controls.Add(this.bCancel);
            this.tabPage6.Controls.Add(this.bOK);
            this.tabPage6.Controls.Add(this.dgStatus);
            this.tabPage6.Location = new System.Drawing.Point(4, 25);
            this.tabPage6.Name = "tabPage6";
            this.tabPage6.Size = new System.Drawing.Size(998, 604);
            this.tabPage6.TabIndex = 5;
            this.tabPage6.Text = "Reminder Status";
            this.tabPage6.UseVisualStyleBackColor = true;
            // 
            // bCancel
            // 
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bCancel.Location = new System.Drawing.Point(209, 234);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(90, 27);
            this.bCancel.TabIndex = 5;
            this.bCancel.Text = "Exit";
            // 
            // bOK
            // 
            this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bOK.Location = new System.Drawing.Point(75, 234);
            this.bOK.Name = "bOK";
            this.bOK.Size = new System.Drawing.Size(90, 27);
            this.bOK.TabIndex = 4;
            this.bOK.Text = "Save";
            this.bOK.Click += new System.EventHandler(this.bOK_Click);
            // 
            // dgStatus
            // 
            this.dgStatus.DataMember = "";
            this.dgStatus.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgStatus.Location = new System.Drawing.Point(8, 3);
            this.dgStatus.Name = "dgStatus";
            this.dgStatus.Size = new System.Drawing.Size(374, 213);
            this.dgStatus.TabIndex = 3;
            // 
            // FormEditRci
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(1006, 633);
            this.Controls.Add(this.panel1);
            this.Name = "FormEditRci";
            this.Text = "Add/Edit Master File";
            ((System.ComponentModel.ISupportInitialize)(this.dgMargin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgVessels)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgIodine)).EndInit();
            this.panel1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage4.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgCytology)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgHistology)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgContraception)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgGynecologic)).EndInit();
            this.tabPage1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgColour)).EndInit();
            this.tabPage2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgTzoneType)).EndInit();
            this.tabPage3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgAnatomy)).EndInit();
            this.tabPage5.ResumeLayout(false);
            this.tabPage5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSexPatient)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvInitialPatient)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvInitial)).EndInit();
            this.tabPage6.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgStatus)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Saves the four RCI score tables. The `Update_` calls are made inside one string, left to
		/// right, so a failure in Vessels leaves Margin and Colour already written and Iodine not
		/// tried. The catch then looks for a foreign key name in the message; `IndexOf` greater
		/// than 0 means the name must occur after the first character.
		/// </summary>
		private void bSave_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.Validate();
				// Each grid's current row is committed before the update, or a row still being
				// edited would not be sent.
				dgMargin.BindingContext[dsMargin.Tables[0]].EndCurrentEdit(  );
				dgColour.BindingContext[dsColour.Tables[0]].EndCurrentEdit(  );
				dgVessels.BindingContext[dsVessels.Tables[0]].EndCurrentEdit(  );
				dgIodine.BindingContext[dsIodine.Tables[0]].EndCurrentEdit(  );
    			
				MessageBox.Show("RCI Score was updated:\nMargin: "+m_dbAgent.Update_Margin(dsMargin)+" Rows" +
					"\nColour: "+m_dbAgent.Update_Colour(dsColour)+" Rows" +
					"\nVessels: "+m_dbAgent.Update_Vessels(dsVessels)+" Rows" +
					"\nIodine: "+m_dbAgent.Update_Iodine(dsIodine)+" Rows\n");
			}
			catch (Exception ex)
			{
				if (ex.Message.IndexOf("FK_ColpoAssessment_Margin",0)>0) 
				{
					MessageBox.Show(ex.Message + "\n\nCan not delete Margin! There are some Colposcopy Examination recored still use this Margin score"  );
					// The table that failed is read again and rebound, which drops all its unsaved
					// edits, including the delete that failed. The other tables keep their
					// in-memory changes.
					dsMargin = m_dbAgent.Get_Margin(  );
					dgMargin.DataSource = dsMargin;
					dgMargin.Refresh(  );
				}
				else if (ex.Message.IndexOf("FK_ColpoAssessment_Colour",0)>0) 
				{			
					MessageBox.Show(ex.Message + "\n\nCan not delete Colour! There are some Colposcopy Examination recored still use this Colour score"  );
					dsColour = m_dbAgent.Get_Colour(  );
					dgColour.DataSource = dsColour;
					dgColour.Refresh(  );
				}
				else if (ex.Message.IndexOf("FK_ColpoAssessment_Iodine",0)>0) 
				{			
					MessageBox.Show(ex.Message + "\n\nCan not delete Iodine! There are some Colposcopy Examination recored still use this Iodine score"  );
					dsIodine = m_dbAgent.Get_Iodine(  );
					dgIodine.DataSource = dsIodine;
					dgIodine.Refresh(  );
				}
				else if (ex.Message.IndexOf("FK_ColpoAssessment_Vessels",0)>0) 
				{			
					MessageBox.Show(ex.Message + "\n\nCan not delete Vessels! There are some Colposcopy Examination recored still use this Vessels score"  );
					dsVessels = m_dbAgent.Get_Vessels(  );
					dgVessels.DataSource = dsVessels;
					dgVessels.Refresh(  );
				}
				else if (ex.Message.IndexOf("FK_ColpoAssessment_Anatomy",0)>0) 
				{			
					// The Anatomy constraint is also checked here, and the Anatomy table is
					// reloaded, although this button does not send it.
					MessageBox.Show(ex.Message + "\n\nCan not delete! There are some Colposcopy Examination recored still use this Anatomy examination"  );
					dsAnatomy = m_dbAgent.Get_Anatomy(  );
					dgAnatomy.DataSource = dsAnatomy;
					dgAnatomy.Refresh(  );				
				}
				else
				{
					MessageBox.Show(ex.Message);
				}
			}
		}

		private void bSaveTzone_Click(object sender, System.EventArgs e)
		{
			try
			{
				//set trim fro ntext get the space of transaction
				foreach (DataRow row in dsTzoneType.Tables[0].Rows)
				{
					// A deleted row's values cannot be read; it needs no trim.
					if (row.RowState == DataRowState.Deleted) continue;
					// Each string value of every live row is trimmed, e.g. "Type A   " becomes
					// "Type A". A row whose value really changes is marked modified and is sent by
					// the update below.
					foreach(DataColumn col in dsTzoneType.Tables[0].Columns)
					{
						if (col.DataType == typeof(System.String))
						{
							// `DBNull` is skipped because `ToString` would turn it into an empty
							// string, storing "" where the database had no value.
							if(row[col] != System.DBNull.Value)
							{
								row[col] = row[col].ToString().Trim();
							}
						}
					}
					
				}
				//end set trim
				this.Validate();
				// The current row is committed after the trim loop, so text typed into the row
				// still being edited is saved as typed, untrimmed.
				dgTzoneType.BindingContext[dsTzoneType.Tables[0]].EndCurrentEdit(  );
				MessageBox.Show("T-Zone Type was updated: "+m_dbAgent.Update_tZoneType(dsTzoneType)+" Rows");
			}
			catch (Exception ex)
			{
				if (ex.Message.IndexOf("FK_ColpoAssessment_TzoneType",0)>0) 
				{			
					MessageBox.Show(ex.Message + "\n\nCan not delete tZoneType! There are some Colposcopy Examination recored still use this tZoneType choice"  );
					dsTzoneType = m_dbAgent.Get_tZoneType(  );
					dgTzoneType.DataSource = dsTzoneType;
					dgTzoneType.Refresh(  );				
				}
				else
				{
					MessageBox.Show(ex.Message);
				}
			}
		}

		/// <summary>
		/// Saves the examination view table alone. A delete blocked by the Anatomy foreign key
		/// reloads the table and drops its unsaved edits.
		/// </summary>
		private void bSaveExam_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.Validate();
				dgAnatomy.BindingContext[dsAnatomy.Tables[0]].EndCurrentEdit(  );
				MessageBox.Show("Examination View was updated: "+m_dbAgent.Update_Anatomy(dsAnatomy)+" Rows");
			}
			catch (Exception ex)
			{
				if (ex.Message.IndexOf("FK_ColpoAssessment_Anatomy",0)>0) 
				{			
					MessageBox.Show(ex.Message + "\n\nCan not delete! There are some Colposcopy Examination recored still use this Anatomy examination"  );
					dsAnatomy = m_dbAgent.Get_Anatomy(  );
					dgAnatomy.DataSource = dsAnatomy;
					dgAnatomy.Refresh(  );				
				}
				else
				{
					MessageBox.Show(ex.Message);
				}
			}
		}

		private void bSaveDropDown_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Uses the same numbers as `EditMasterFileNumber`: 1 to 4 save only the one list
				// that was shown, and any other value saves all four.
				switch(masterFileNumber)
				{
					case 1:
						this.Validate();
						dgCytology.BindingContext[dsCytology.Tables[0]].EndCurrentEdit(  );
						MessageBox.Show("Cytology Drop Down List was updated: "+m_dbAgent.Update_Cytology(dsCytology)+" Rows");
						break;
					case 2:
						this.Validate();
						dgContraception.BindingContext[dsContraception.Tables[0]].EndCurrentEdit(  );
						MessageBox.Show("Contraception Drop Down List was updated: "+m_dbAgent.Update_Contraception(dsContraception)+" Rows");
						break;
					case 3:
						this.Validate();
						dgGynecologic.BindingContext[dsGynecologic.Tables[0]].EndCurrentEdit(  );
						MessageBox.Show("Gynecologic Drop Down List was updated: "+m_dbAgent.Update_Gynecologic(dsGynecologic)+" Rows");
						break;
					case 4:
						this.Validate();
						dgHistology.BindingContext[dsHistology.Tables[0]].EndCurrentEdit(  );
						MessageBox.Show("Histology Drop Down List was updated: "+m_dbAgent.Update_Histology(dsHistology)+" Rows");
						break;
					default:
						this.Validate();
						dgCytology.BindingContext[dsCytology.Tables[0]].EndCurrentEdit(  );
						dgContraception.BindingContext[dsContraception.Tables[0]].EndCurrentEdit(  );
						dgGynecologic.BindingContext[dsGynecologic.Tables[0]].EndCurrentEdit(  );
						dgHistology.BindingContext[dsHistology.Tables[0]].EndCurrentEdit(  );
						// The four updates run in string order: Cytology, Contraception,
						// Gynecologic, Histology. A failure stops the later ones, while the
						// earlier ones stay written.
						MessageBox.Show("All Drop Down List was updated:" +
							"\nCytology: "+m_dbAgent.Update_Cytology(dsCytology)+" Rows" +
							"\nContraception: "+m_dbAgent.Update_Contraception(dsContraception)+" Rows" +
							"\nGynecologic: "+m_dbAgent.Update_Gynecologic(dsGynecologic)+" Rows" +
							"\nHistology: "+m_dbAgent.Update_Histology(dsHistology)+" Rows\n");
						break;
				}
                // Reached only when the save succeeded. Setting `DialogResult` closes the form
                // when it was opened with `ShowDialog`, and the caller receives OK.
                this.DialogResult = DialogResult.OK;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
				// Matched by substring in the exception text. On a match, four agent calls are
				// made and their results are shown in one message box after the error itself. No
				// save is retried.
				if(ex.Message.Contains("not find store"))
				{
					MessageBox.Show("เพิ่ม store procedure ADD\n\r\n\r18: " + m_dbAgent.Add_StoreAdd_Contraception() + 
						"\n\r19: " + m_dbAgent.Add_StoreAdd_Cytology() + 
						"\n\r20: " + m_dbAgent.Add_StoreAdd_Gynecologic() + 
						"\n\r21: " + m_dbAgent.Add_StoreAdd_Histology());
				}				
			}
		}

		private void bExit4_Click(object sender, System.EventArgs e)
		{

		}

	}
}
