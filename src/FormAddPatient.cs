/*
 * Shows every registered patient in a filterable grid and lets the user either register a new
 * patient under the current physician, link patients of other physicians to that physician, or
 * edit and delete a selected patient. The constructor loads the patient tables and binds the grid.
 * Load binds the Initial and Sex combo boxes from the database and restores the saved window
 * layout, which FormClosed writes back. A grid click fills the entry fields through fillEntry and
 * switches the OK button's caption, and bOK_Click uses that caption to decide between linking and
 * inserting. Edits, deletes and CSV imports reload the data through refreshPatient, which sets the
 * flag that makes EXIT return OK.
 */
namespace Colposcopy
{
    using DbAgent;
    using System;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;

    public class FormAddPatient : Form
    {
        private TextBox tFirstName;
        private Label label1;
        private ComboBox comboInitial;
        private Label label2;
        private Label label3;
        private TextBox tLastName;
        private Label label4;
        private Label label5;
        private Button bOK;
        private Button bCancel;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Database gateway passed in by the caller; every read and write in this form goes through
        /// it.
        /// </summary>
        private CDbAgent m_dbAgent;
        /// <summary>
        /// Holds the tables filled by Get_RegisterPatient: "AllPatientLog" is shown in the grid and
        /// "Patient" gives the total count. refreshPatient clears and refills it in place.
        /// </summary>
        private DataSet ds;
        private DataSet dsInitial;
        private DataSet dsSex;
        /// <summary>
        /// View over the "AllPatientLog" table; searchProcess narrows the grid by setting its
        /// RowFilter.
        /// </summary>
        private DataView dvPatient;
        private Button bClear;
        private Label label7;
        private TextBox tPhysician;
        /// <summary>
        /// Also used as a mode flag: bOK_Click compares the button text to this exact string, so
        /// changing it here changes both the caption and the test.
        /// </summary>
        private const string addExistPatient = "เพื่อรายชื่อคนไข้เดิมของแพทย์ท่านอื่น ให้แพทย์ท่านนี้";
        private const string addNewPatient = "เพิ่มรายชือคนไข้ใหม่";
        /// <summary>
        /// Id of the patient last loaded by fillEntry, and 0 after bClear. Check_IdCard and
        /// Check_Hn receive it, as do Update_Patient and Delete_Patient.
        /// </summary>
        private int patient_id;
        private DateTimePicker dBirthDate;
        private Label label6;
        private Label label8;
        private Label label9;
        private TextBox tSearchFirstName;
        private TextBox tSearchLastName;
        private TextBox tSearchPhyLast;
        private TextBox tSearchPhyFirst;
        private Label label10;
        private Label label11;
        private TextBox tHN;
        private Label label12;
        private TextBox tSearchHn;
        private Label label13;
        private Button bExport;
        private Button bImport;
        private SaveFileDialog saveFileDialog1;
        private OpenFileDialog openFileDialog1;
        private Label label14;
        private TextBox tTotalPat;
        /// <summary>
        /// Physician the form works for. Rows whose Physician_id equals it are treated as already
        /// in this physician's account.
        /// </summary>
        private int phy_id;
        private Button bEditPat;
        private TextBox tVisibleRow;
        private Label label15;
        private DataGridView dgPatient;
        private TextBox tIdCard;
        private Label label16;
        private TextBox tSearchId;
        private Label label17;
        /// <summary>
        /// Set by refreshPatient once data has been reloaded after an edit, delete or import;
        /// bCancel_Click then returns OK instead of Cancel.
        /// </summary>
        private bool patEditChange;
        private SplitContainer splitContainer1;
        private ComboBox cbSex;
        /// <summary>
        /// Initial requested through DefaultInitial; it is applied only at the end of Load, after
        /// the combo box has been bound.
        /// </summary>
        private string firstInitial;
        /// <summary>
        /// Column count of the CSV table being built. CreateDataTableForCSVData sets it from the
        /// header and AddDataRowToTable raises it when a line has more fields.
        /// </summary>
        private int m_iColumnCount;

        /// <summary>
        /// Name of the patient last linked or saved by bOK_Click; it stays empty if nothing was
        /// chosen.
        /// </summary>
        public string SelectPatientFirstName
        {
            get
            {
                return this.selPatientFirstName;
            }
        }

        public string SelectPatientLastName
        {
            get
            {
                return this.selPatientLastName;
            }
        }

        /// <summary>
        /// Current text of the six search boxes. Each index matches the same index in searchFields,
        /// and an entry stays null until its box first changes.
        /// </summary>
        private string[] searchData;
        /// <summary>
        /// Column names used in the RowFilter. Their order has to match the indexes written by the
        /// six TextChanged handlers.
        /// </summary>
        private string[] searchFields;
        private string selPatientFirstName;
        private string selPatientLastName;

        /// <summary>
        /// The NewPatient setters let a caller prefill the entry fields before showing the form.
        /// </summary>
        public string NewPatientFirstName
        {
            set
            {
                this.tFirstName.Text = value;
            }
        }

        public string NewPatientLastName
        {
            set
            {
                this.tLastName.Text = value;
            }
        }

        public string NewPatientHN
        {
            set
            {
                this.tHN.Text = value;
            }
        }

        /// <summary>
        /// Only stored here; FormAddPatient_Load applies it after binding, so setting it before the
        /// form is shown is enough.
        /// </summary>
        public string DefaultInitial
        {
            set
            {
                this.firstInitial = value;
            }
        }

        public string NewPatientInitial
        {
            get
            {
                return this.comboInitial.Text;
            }
            // FindStringExact picks the item equal to value, not a longer one that starts with it.
            // With no match the selection is cleared and the text kept as typed, so bOK_Click
            // later treats it as a new entry.
            set
            {
                int index = this.comboInitial.FindStringExact(value);
                if (index != -1)
                {
                    this.comboInitial.SelectedIndex = index;
                }
                else
                {
                    this.comboInitial.SelectedIndex = -1;
                    this.comboInitial.Text = value;
                }
            }
        }

        public string NewPatientSex
        {
            get
            {
                return this.cbSex.Text;
            }
            // Works the same way as NewPatientInitial: an exact match selects the item, otherwise
            // the text is kept as typed and bOK_Click adds it as a new Sex value.
            set
            {
                int index = this.cbSex.FindStringExact(value);
                if (index != -1)
                {
                    this.cbSex.SelectedIndex = index;
                }
                else
                {
                    this.cbSex.SelectedIndex = -1;
                    this.cbSex.Text = value;
                }
            }
        }

        public DateTime NewPatientBirthDate
        {
            set
            {
                this.dBirthDate.Value = value;
            }
        }

        /// <summary>
        /// Read and written directly on phy_id. Changing it after fillEntry does not update the OK
        /// button state already chosen.
        /// </summary>
        public int physician_id
        {
            get
            {
                return this.phy_id;
            }
            set
            {
                this.phy_id = value;
            }
        }

        /// <summary>
        /// InitializeComponent has to run first because the following lines write to its controls.
        /// The grid is bound here, before Load, so the Load handler can read the row count, while
        /// the combo boxes are bound later in Load.
        /// </summary>
        public FormAddPatient(int physician_id, string physicianName, CDbAgent dbA)
        {
            this.searchData = new string[6];
            this.searchFields = new string[] { "FirstName", "LastName", "DFirstName", "DLastName", "HN", "IdCard" };
            this.selPatientFirstName = "";
            this.selPatientLastName = "";
            this.InitializeComponent();
            this.phy_id = physician_id;
            this.tPhysician.Text = physicianName;
            this.m_dbAgent = dbA;
            this.dvPatient = new DataView();
            this.ds = new DataSet();
            // Fills ds with the "Patient" and "AllPatientLog" tables that update_allPatient and
            // FormAddPatient_Load look up by name.
            this.m_dbAgent.Get_RegisterPatient(ref this.ds);
            this.update_allPatient();
            this.dgPatient.MouseClick += new MouseEventHandler(this.dgPatient_MouseClick);
            this.dgPatient.MouseDoubleClick += new MouseEventHandler(this.dgPatient_MouseDoubleClick);
            this.dgPatient.CellFormatting += new DataGridViewCellFormattingEventHandler(this.dgPatient_CellFormatting);
            this.bOK.Text = addNewPatient;
            this.bOK.Enabled = true;
            this.Load += new EventHandler(this.FormAddPatient_Load);
            this.FormClosed += new FormClosedEventHandler(this.FormAddPatient_FormClosed);
            this.tSearchFirstName.TextChanged += new EventHandler(this.tSearchFirstName_TextChanged);
            this.tSearchLastName.TextChanged += new EventHandler(this.tSearchLastName_TextChanged);
            this.tSearchPhyFirst.TextChanged += new EventHandler(this.tSearchPhyFirst_TextChanged);
            this.tSearchPhyLast.TextChanged += new EventHandler(this.tSearchPhyLast_TextChanged);
            this.tSearchHn.TextChanged += new EventHandler(this.tSearchHn_TextChanged);
            this.tSearchId.TextChanged += new EventHandler(this.tSearchId_TextChanged);
        }

        /// <summary>
        /// Saves the window size and the splitter position under fixed config keys;
        /// FormAddPatient_Load reads them back on the next opening.
        /// </summary>
        private void FormAddPatient_FormClosed(object sender, FormClosedEventArgs e)
        {
            Mainform.ConfigureFile.update(@"/colposcopy/config/AddPatSize", Mainform.ConvertSizeToString(this.Size));
            Mainform.ConfigureFile.update(@"/colposcopy/config/AddPatV", this.splitContainer1.SplitterDistance.ToString());
        }

        /// <summary>
        /// Uses FindString, a prefix match, unlike the exact match in NewPatientInitial. A default
        /// that is the start of an item therefore selects the first item beginning with it, and
        /// text with no match is kept as typed.
        /// </summary>
        private void setupIndexInitial(string initial)
        {
            int index = this.comboInitial.FindString(initial);
            if (index != -1)
            {
                this.comboInitial.SelectedIndex = index;
            }
            else
            {
                this.comboInitial.SelectedIndex = -1;
                this.comboInitial.Text = initial;
            }
        }

        /// <summary>
        /// Trims the displayed text of data cells; RowIndex -1 is the header row, which is left
        /// alone. Only the display changes, the bound values keep their padding.
        /// </summary>
        private void dgPatient_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if ((e.RowIndex > -1) && (e.Value != null))
            {
                e.Value = e.Value.ToString().Trim();
            }
        }

        private void dgPatient_MouseClick(object sender, MouseEventArgs e)
        {
            if (this.dgPatient.SelectedRows.Count > 0)
            {
                this.fillEntry();
                this.bEditPat.Enabled = true;
            }
        }

        /// <summary>
        /// After filling the entry, an enabled OK button means the row belongs to another
        /// physician, so the double click links it. A disabled button means it is already this
        /// physician's patient, so the edit dialog opens instead.
        /// </summary>
        private void dgPatient_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (this.dgPatient.SelectedRows.Count > 0)
            {
                this.fillEntry();
                this.bEditPat.Enabled = true;
            }
            if (this.bOK.Enabled)
            {
                this.bOK_Click(sender, e);
            }
            else
            {
                this.bEditPat_Click(sender, e);
            }
        }

        private void FormAddPatient_Load(object sender, EventArgs e)
        {
            // The total counts the "Patient" table, while the visible count counts grid rows of
            // the filtered "AllPatientLog" view, so the two numbers can differ.
            this.tTotalPat.Text = this.ds.Tables["Patient"].Rows.Count.ToString();
            this.tVisibleRow.Text = this.dgPatient.RowCount.ToString();
            this.bEditPat.Enabled = false;
            Size size = Mainform.ConvertToDrawingSize(Mainform.ConfigureFile.read(@"/colposcopy/config/AddPatSize"));
            // A zero width or zero distance is taken to mean no saved value, and the designer
            // layout is kept.
            if (size.Width != 0)
            {
                this.Size = size;
            }
            int splitterDistance = Mainform.ConvertToInt32(Mainform.ConfigureFile.read(@"/colposcopy/config/AddPatV"));
            if (splitterDistance != 0)
            {
                this.splitContainer1.SplitterDistance = splitterDistance;
            }
            this.dsInitial = this.m_dbAgent.Get_InitialPatient();
            this.comboInitial.DataSource = this.dsInitial.Tables[0];
            this.comboInitial.DisplayMember = "Initial";
            this.comboInitial.ValueMember = "InitialId";
            // The placeholder is set after binding, because binding selects the first row.
            // DefaultInitial, if given before the form loads, then overrides the initial; without
            // one the placeholder stays.
            this.NewPatientInitial = "โปรดเลือก";
            this.dsSex = this.m_dbAgent.Get_SexPatient();
            this.cbSex.DataSource = this.dsSex.Tables[0];
            this.cbSex.DisplayMember = "Sex";
            this.cbSex.ValueMember = "SexId";
            // The same placeholder is used for Sex; bOK_Click refuses to save while either combo
            // still shows it.
            this.NewPatientSex = "โปรดเลือก";
            // Applied last, so it overrides the placeholder set just above.
            if (!string.IsNullOrEmpty(this.firstInitial))
            {
                this.setupIndexInitial(this.firstInitial);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and places the controls. The entry fields and search boxes go into the upper
        /// panel of the horizontal split, which is fixed in size, and the grid fills the lower
        /// panel.
        /// </summary>
        private void InitializeComponent()
        {
            this.tFirstName = new TextBox();
            this.label1 = new Label();
            this.comboInitial = new ComboBox();
            this.label2 = new Label();
            this.label3 = new Label();
            this.tLastName = new TextBox();
            this.label4 = new Label();
            this.label5 = new Label();
            this.bOK = new Button();
            this.bCancel = new Button();
            this.bClear = new Button();
            this.label7 = new Label();
            this.tPhysician = new TextBox();
            this.dBirthDate = new DateTimePicker();
            this.label6 = new Label();
            this.label8 = new Label();
            this.label9 = new Label();
            this.tSearchFirstName = new TextBox();
            this.tSearchLastName = new TextBox();
            this.tSearchPhyLast = new TextBox();
            this.tSearchPhyFirst = new TextBox();
            this.label10 = new Label();
            this.label11 = new Label();
            this.tHN = new TextBox();
            this.label12 = new Label();
            this.tSearchHn = new TextBox();
            this.label13 = new Label();
            this.bExport = new Button();
            this.bImport = new Button();
            this.saveFileDialog1 = new SaveFileDialog();
            this.openFileDialog1 = new OpenFileDialog();
            this.label14 = new Label();
            this.tTotalPat = new TextBox();
            this.bEditPat = new Button();
            this.tVisibleRow = new TextBox();
            this.label15 = new Label();
            this.dgPatient = new DataGridView();
            this.tIdCard = new TextBox();
            this.label16 = new Label();
            this.tSearchId = new TextBox();
            this.label17 = new Label();
            this.splitContainer1 = new SplitContainer();
            this.cbSex = new ComboBox();
            ((System.ComponentModel.ISupportInitialize)this.dgPatient).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.splitContainer1).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            this.tFirstName.Location = new Point(128, 66);
            this.tFirstName.MaxLength = 50;
            this.tFirstName.Name = "tFirstName";
            this.tFirstName.Size = new Size(325, 22);
            this.tFirstName.TabIndex = 2;
            this.label1.Location = new Point(40, 34);
            this.label1.Name = "label1";
            this.label1.Size = new Size(68, 28);
            this.label1.TabIndex = 1;
            this.label1.Text = "Initial";
            this.label1.TextAlign = ContentAlignment.MiddleRight;
            this.comboInitial.Location = new Point(128, 37);
            this.comboInitial.Name = "comboInitial";
            this.comboInitial.Size = new Size(122, 24);
            this.comboInitial.TabIndex = 0;
            this.label2.Location = new Point(21, 62);
            this.label2.Name = "label2";
            this.label2.Size = new Size(87, 26);
            this.label2.TabIndex = 3;
            this.label2.Text = "First Name";
            this.label2.TextAlign = ContentAlignment.MiddleRight;
            this.label3.Location = new Point(21, 86);
            this.label3.Name = "label3";
            this.label3.Size = new Size(87, 26);
            this.label3.TabIndex = 5;
            this.label3.Text = "Last Name";
            this.label3.TextAlign = ContentAlignment.MiddleRight;
            this.tLastName.Location = new Point(128, 90);
            this.tLastName.MaxLength = 50;
            this.tLastName.Name = "tLastName";
            this.tLastName.Size = new Size(325, 22);
            this.tLastName.TabIndex = 3;
            this.label4.Location = new Point(21, 111);
            this.label4.Name = "label4";
            this.label4.Size = new Size(87, 26);
            this.label4.TabIndex = 6;
            this.label4.Text = "Birth Date";
            this.label4.TextAlign = ContentAlignment.MiddleRight;
            this.label5.Location = new Point(251, 35);
            this.label5.Name = "label5";
            this.label5.Size = new Size(48, 27);
            this.label5.TabIndex = 8;
            this.label5.Text = "Sex";
            this.label5.TextAlign = ContentAlignment.MiddleRight;
            this.bOK.Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Regular, GraphicsUnit.Point, 222);
            this.bOK.Location = new Point(456, 266);
            this.bOK.Name = "bOK";
            this.bOK.Size = new Size(342, 45);
            this.bOK.TabIndex = 7;
            this.bOK.Text = "OK";
            this.bOK.Click += new EventHandler(this.bOK_Click);
            this.bCancel.Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Regular, GraphicsUnit.Point, 222);
            this.bCancel.Location = new Point(808, 266);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new Size(144, 45);
            this.bCancel.TabIndex = 8;
            this.bCancel.Text = "EXIT";
            this.bCancel.Click += new EventHandler(this.bCancel_Click);
            this.bClear.Location = new Point(464, 37);
            this.bClear.Name = "bClear";
            this.bClear.Size = new Size(211, 29);
            this.bClear.TabIndex = 9;
            this.bClear.Text = "Clear data for new patient entry";
            this.bClear.Click += new EventHandler(this.bClear_Click);
            this.label7.Location = new Point(2, 0);
            this.label7.Name = "label7";
            this.label7.Size = new Size(194, 37);
            this.label7.TabIndex = 15;
            this.label7.Text = "Patient under an account of";
            this.label7.TextAlign = ContentAlignment.MiddleRight;
            this.tPhysician.BackColor = Color.DarkKhaki;
            this.tPhysician.Location = new Point(206, 9);
            this.tPhysician.Name = "tPhysician";
            this.tPhysician.ReadOnly = true;
            this.tPhysician.Size = new Size(270, 22);
            this.tPhysician.TabIndex = 100;
            this.dBirthDate.Location = new Point(128, 115);
            this.dBirthDate.Name = "dBirthDate";
            this.dBirthDate.Size = new Size(240, 22);
            this.dBirthDate.TabIndex = 4;
            this.label6.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 222);
            this.label6.ForeColor = Color.FromArgb(192, 0, 0);
            this.label6.Location = new Point(21, 213);
            this.label6.Name = "label6";
            this.label6.Size = new Size(144, 27);
            this.label6.TabIndex = 42;
            this.label6.Text = "Search criteria ->";
            this.label6.TextAlign = ContentAlignment.MiddleRight;
            this.label8.Location = new Point(165, 204);
            this.label8.Name = "label8";
            this.label8.Size = new Size(125, 19);
            this.label8.TabIndex = 43;
            this.label8.Text = "Patient First Name:";
            this.label8.TextAlign = ContentAlignment.MiddleRight;
            this.label9.Location = new Point(165, 231);
            this.label9.Name = "label9";
            this.label9.Size = new Size(125, 18);
            this.label9.TabIndex = 44;
            this.label9.Text = "Patient Last Name:";
            this.label9.TextAlign = ContentAlignment.MiddleRight;
            this.tSearchFirstName.Location = new Point(290, 204);
            this.tSearchFirstName.Name = "tSearchFirstName";
            this.tSearchFirstName.Size = new Size(154, 22);
            this.tSearchFirstName.TabIndex = 45;
            this.tSearchLastName.Location = new Point(290, 231);
            this.tSearchLastName.Name = "tSearchLastName";
            this.tSearchLastName.Size = new Size(154, 22);
            this.tSearchLastName.TabIndex = 46;
            this.tSearchPhyLast.Location = new Point(597, 231);
            this.tSearchPhyLast.Name = "tSearchPhyLast";
            this.tSearchPhyLast.Size = new Size(155, 22);
            this.tSearchPhyLast.TabIndex = 50;
            this.tSearchPhyFirst.Location = new Point(597, 204);
            this.tSearchPhyFirst.Name = "tSearchPhyFirst";
            this.tSearchPhyFirst.Size = new Size(155, 22);
            this.tSearchPhyFirst.TabIndex = 49;
            this.label10.Location = new Point(453, 231);
            this.label10.Name = "label10";
            this.label10.Size = new Size(144, 18);
            this.label10.TabIndex = 48;
            this.label10.Text = "Physician Last Name:";
            this.label10.TextAlign = ContentAlignment.MiddleRight;
            this.label11.Location = new Point(453, 204);
            this.label11.Name = "label11";
            this.label11.Size = new Size(144, 19);
            this.label11.TabIndex = 47;
            this.label11.Text = "Physician First Name:";
            this.label11.TextAlign = ContentAlignment.MiddleRight;
            this.tHN.Location = new Point(128, 141);
            this.tHN.MaxLength = 20;
            this.tHN.Name = "tHN";
            this.tHN.Size = new Size(192, 22);
            this.tHN.TabIndex = 5;
            this.label12.Location = new Point(60, 137);
            this.label12.Name = "label12";
            this.label12.Size = new Size(48, 26);
            this.label12.TabIndex = 52;
            this.label12.Text = "HN";
            this.label12.TextAlign = ContentAlignment.MiddleRight;
            this.tSearchHn.Location = new Point(800, 204);
            this.tSearchHn.Name = "tSearchHn";
            this.tSearchHn.Size = new Size(152, 22);
            this.tSearchHn.TabIndex = 54;
            this.label13.Location = new Point(760, 204);
            this.label13.Name = "label13";
            this.label13.Size = new Size(40, 19);
            this.label13.TabIndex = 53;
            this.label13.Text = "HN:";
            this.label13.TextAlign = ContentAlignment.MiddleRight;
            this.bExport.Location = new Point(25, 266);
            this.bExport.Name = "bExport";
            this.bExport.Size = new Size(130, 26);
            this.bExport.TabIndex = 60;
            this.bExport.Text = "ExportToExcel";
            this.bExport.Click += new EventHandler(this.bExport_Click);
            this.bImport.Location = new Point(169, 266);
            this.bImport.Name = "bImport";
            this.bImport.Size = new Size(130, 26);
            this.bImport.TabIndex = 61;
            this.bImport.Text = "ImportFromCSV";
            this.bImport.Click += new EventHandler(this.bImport_Click);
            this.openFileDialog1.FileName = "openFileDialog1";
            this.label14.Location = new Point(604, 2);
            this.label14.Name = "label14";
            this.label14.Size = new Size(254, 36);
            this.label14.TabIndex = 57;
            this.label14.Text = "Total patient registered recorded:";
            this.label14.TextAlign = ContentAlignment.MiddleRight;
            this.tTotalPat.Location = new Point(865, 9);
            this.tTotalPat.Name = "tTotalPat";
            this.tTotalPat.ReadOnly = true;
            this.tTotalPat.Size = new Size(84, 22);
            this.tTotalPat.TabIndex = 101;
            this.bEditPat.Location = new Point(464, 144);
            this.bEditPat.Name = "bEditPat";
            this.bEditPat.Size = new Size(176, 27);
            this.bEditPat.TabIndex = 70;
            this.bEditPat.Text = "Edit Selected Patient Row";
            this.bEditPat.Click += new EventHandler(this.bEditPat_Click);
            this.tVisibleRow.Location = new Point(865, 36);
            this.tVisibleRow.Name = "tVisibleRow";
            this.tVisibleRow.ReadOnly = true;
            this.tVisibleRow.Size = new Size(84, 22);
            this.tVisibleRow.TabIndex = 102;
            this.label15.Location = new Point(644, 28);
            this.label15.Name = "label15";
            this.label15.Size = new Size(214, 36);
            this.label15.TabIndex = 61;
            this.label15.Text = "Visible patients rows count:";
            this.label15.TextAlign = ContentAlignment.MiddleRight;
            this.dgPatient.AllowUserToAddRows = false;
            this.dgPatient.AllowUserToDeleteRows = false;
            this.dgPatient.AllowUserToOrderColumns = true;
            this.dgPatient.ColumnHeadersHeight = 29;
            this.dgPatient.Dock = DockStyle.Fill;
            this.dgPatient.Location = new Point(0, 0);
            this.dgPatient.Name = "dgPatient";
            this.dgPatient.ReadOnly = true;
            this.dgPatient.RowHeadersWidth = 51;
            this.dgPatient.RowTemplate.Height = 24;
            this.dgPatient.RowTemplate.Resizable = DataGridViewTriState.True;
            this.dgPatient.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgPatient.ShowCellToolTips = false;
            this.dgPatient.Size = new Size(1269, 439);
            this.dgPatient.TabIndex = 63;
            this.tIdCard.Location = new Point(128, 165);
            this.tIdCard.MaxLength = 20;
            this.tIdCard.Name = "tIdCard";
            this.tIdCard.Size = new Size(192, 22);
            this.tIdCard.TabIndex = 6;
            this.label16.Location = new Point(14, 161);
            this.label16.Name = "label16";
            this.label16.Size = new Size(94, 26);
            this.label16.TabIndex = 65;
            this.label16.Text = "National ID";
            this.label16.TextAlign = ContentAlignment.MiddleRight;
            this.tSearchId.Location = new Point(800, 229);
            this.tSearchId.Name = "tSearchId";
            this.tSearchId.Size = new Size(152, 22);
            this.tSearchId.TabIndex = 55;
            this.label17.Location = new Point(760, 229);
            this.label17.Name = "label17";
            this.label17.Size = new Size(40, 20);
            this.label17.TabIndex = 66;
            this.label17.Text = "N.ID:";
            this.label17.TextAlign = ContentAlignment.MiddleRight;
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.FixedPanel = FixedPanel.Panel1;
            this.splitContainer1.Location = new Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.cbSex);
            this.splitContainer1.Panel1.Controls.Add(this.bClear);
            this.splitContainer1.Panel1.Controls.Add(this.label7);
            this.splitContainer1.Panel1.Controls.Add(this.tSearchId);
            this.splitContainer1.Panel1.Controls.Add(this.label1);
            this.splitContainer1.Panel1.Controls.Add(this.label17);
            this.splitContainer1.Panel1.Controls.Add(this.comboInitial);
            this.splitContainer1.Panel1.Controls.Add(this.label16);
            this.splitContainer1.Panel1.Controls.Add(this.label2);
            this.splitContainer1.Panel1.Controls.Add(this.tIdCard);
            this.splitContainer1.Panel1.Controls.Add(this.label3);
            this.splitContainer1.Panel1.Controls.Add(this.tVisibleRow);
            this.splitContainer1.Panel1.Controls.Add(this.label4);
            this.splitContainer1.Panel1.Controls.Add(this.label15);
            this.splitContainer1.Panel1.Controls.Add(this.label5);
            this.splitContainer1.Panel1.Controls.Add(this.bEditPat);
            this.splitContainer1.Panel1.Controls.Add(this.bOK);
            this.splitContainer1.Panel1.Controls.Add(this.tTotalPat);
            this.splitContainer1.Panel1.Controls.Add(this.bCancel);
            this.splitContainer1.Panel1.Controls.Add(this.label14);
            this.splitContainer1.Panel1.Controls.Add(this.bImport);
            this.splitContainer1.Panel1.Controls.Add(this.dBirthDate);
            this.splitContainer1.Panel1.Controls.Add(this.bExport);
            this.splitContainer1.Panel1.Controls.Add(this.label6);
            this.splitContainer1.Panel1.Controls.Add(this.tSearchHn);
            this.splitContainer1.Panel1.Controls.Add(this.label8);
            this.splitContainer1.Panel1.Controls.Add(this.label13);
            this.splitContainer1.Panel1.Controls.Add(this.label9);
            this.splitContainer1.Panel1.Controls.Add(this.tHN);
            this.splitContainer1.Panel1.Controls.Add(this.label11);
            this.splitContainer1.Panel1.Controls.Add(this.label12);
            this.splitContainer1.Panel1.Controls.Add(this.label10);
            this.splitContainer1.Panel1.Controls.Add(this.tSearchPhyLast);
            this.splitContainer1.Panel1.Controls.Add(this.tFirstName);
            this.splitContainer1.Panel1.Controls.Add(this.tSearchPhyFirst);
            this.splitContainer1.Panel1.Controls.Add(this.tLastName);
            this.splitContainer1.Panel1.Controls.Add(this.tSearchLastName);
            this.splitContainer1.Panel1.Controls.Add(this.tPhysician);
            this.splitContainer1.Panel1.Controls.Add(this.tSearchFirstName);
            this.splitContainer1.Panel2.Controls.Add(this.dgPatient);
            this.splitContainer1.Size = new Size(1269, 835);
            this.splitContainer1.SplitterDistance = 392;
            this.splitContainer1.TabIndex = 68;
            this.cbSex.FormattingEnabled = true;
            this.cbSex.Location = new Point(305, 35);
            this.cbSex.Name = "cbSex";
            this.cbSex.Size = new Size(148, 24);
            this.cbSex.TabIndex = 1;
            this.AutoScaleBaseSize = new Size(6, 15);
            this.ClientSize = new Size(1269, 835);
            this.Controls.Add(this.splitContainer1);
            this.Name = "FormAddPatient";
            this.Text = "Add Patient under physician account";
            ((System.ComponentModel.ISupportInitialize)this.dgPatient).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.splitContainer1).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Binds the grid to the view and sets column visibility, widths and headers by name. It
        /// throws if the reloaded table lacks any of these columns. Called from the constructor and
        /// from refreshPatient.
        /// </summary>
        private void update_allPatient()
        {
            this.dvPatient.Table = this.ds.Tables["AllPatientLog"];
            this.dgPatient.DataSource = this.dvPatient;
            this.dgPatient.ReadOnly = true;
            // Mono remakes a bound grid's generated columns when its handle is created (the form
            // is first shown), dropping the layout set here: create it now.
            IntPtr gridHandle = this.dgPatient.Handle;
            // The ids stay in the bound data but are hidden; fillEntry and bOK_Click still read
            // them from the cells.
            this.dgPatient.Columns["Patient_ID"].Visible = false;
            this.dgPatient.Columns["Physician_id"].Visible = false;
            this.dgPatient.Columns["DfirstName"].Width = 130;
            this.dgPatient.Columns["DfirstName"].HeaderText = "Physician's Name";
            this.dgPatient.Columns["DLastName"].Width = 145;
            this.dgPatient.Columns["DLastName"].HeaderText = "Physician's Surname";
            this.dgPatient.Columns["FirstName"].Width = 120;
            this.dgPatient.Columns["FirstName"].HeaderText = "Patient's Name";
            this.dgPatient.Columns["LastName"].Width = 125;
            this.dgPatient.Columns["LastName"].HeaderText = "Patient's Surname";
            this.dgPatient.Columns["HN"].Width = 90;
            this.dgPatient.Columns["IdCard"].Width = 90;
            this.dgPatient.Columns["Initial"].Width = 60;
            this.dgPatient.Columns["BirthDate"].Width = 80;
            this.dgPatient.Columns["Sex"].Width = 80;
        }

        /// <summary>
        /// Copies the first selected row into the entry fields and locks them, so they can only be
        /// changed through the edit dialog. It then sets the OK button according to whether the
        /// row's physician is this form's physician.
        /// </summary>
        private void fillEntry()
        {
            this.entryEnable(false);
            this.patient_id = Convert.ToInt32(this.dgPatient.SelectedRows[0].Cells["Patient_ID"].Value);
            this.tFirstName.Text = this.dgPatient.SelectedRows[0].Cells["FirstName"].Value.ToString().Trim();
            this.tLastName.Text = this.dgPatient.SelectedRows[0].Cells["LastName"].Value.ToString().Trim();
            this.dBirthDate.Value = Convert.ToDateTime(this.dgPatient.SelectedRows[0].Cells["BirthDate"].Value);
            // TrimEnd keeps any leading characters, so the exact match in NewPatientInitial
            // compares the stored initial apart from trailing padding.
            this.NewPatientInitial = this.dgPatient.SelectedRows[0].Cells["Initial"].Value.ToString().TrimEnd();
            this.NewPatientSex = this.dgPatient.SelectedRows[0].Cells["Sex"].Value.ToString().Trim();
            this.tHN.Text = this.dgPatient.SelectedRows[0].Cells["HN"].Value.ToString().Trim();
            this.tIdCard.Text = this.dgPatient.SelectedRows[0].Cells["IdCard"].Value.ToString().Trim();
            // A Physician_ID that cannot be converted counts as 0, so the row is treated as
            // belonging to another physician unless phy_id is itself 0.
            int physicianId = 0;
            try
            {
                physicianId = Convert.ToInt32(this.dgPatient.SelectedRows[0].Cells["Physician_ID"].Value);
            }
            catch
            {
                physicianId = 0;
            }
            if (physicianId == this.phy_id)
            {
                this.bOK.Enabled = false;
                this.bOK.BackColor = Color.LightGray;
                this.bOK.Text = "เป็นคนไข้ของแพทย์ท่านนี้อยู่แล้ว";
            }
            else
            {
                // bOK_Click links the selected rows while the caption is addExistPatient.
                this.bOK.Text = addExistPatient;
                this.bOK.BackColor = Color.Yellow;
                this.bOK.Enabled = true;
            }
        }

        private void entryEnable(bool b)
        {
            this.tFirstName.Enabled = b;
            this.tLastName.Enabled = b;
            this.dBirthDate.Enabled = b;
            this.comboInitial.Enabled = b;
            this.cbSex.Enabled = b;
            this.tHN.Enabled = b;
            this.tIdCard.Enabled = b;
        }

        /// <summary>
        /// On success in either mode, DialogResult is set to OK and the form closes. Validation
        /// failures only show a message and leave the form open.
        /// </summary>
        private void bOK_Click(object sender, EventArgs e)
        {
            // The button caption is the mode switch. addExistPatient, set by fillEntry for another
            // physician's patient, means link the selected rows. Any other caption means save the
            // entry fields as a new patient.
            if (this.bOK.Text == addExistPatient)
            {
                if (MessageBox.Show("ท่านได้เลือกรายการคนไข้ทั้งหมดจำนวน: " + this.dgPatient.SelectedRows.Count.ToString() + " คน เพื่อเพิ่มในรายการคนไข้ของ " + this.tPhysician.Text, "WARNING", MessageBoxButtons.YesNo) == DialogResult.No)
                {
                    return;
                }
                int addedCount = 0;
                // Each selected row is handled separately, so a multi-row selection can mix this
                // physician's patients with other physicians' patients. After the loop, selPatient
                // names hold the last row read.
                foreach (DataGridViewRow row in this.dgPatient.SelectedRows)
                {
                    int physicianId;
                    try
                    {
                        // A cast or read failure leaves physicianId 0, and the row is still passed
                        // to Add_PatientInAccount unless phy_id is 0.
                        physicianId = (int)row.Cells["Physician_id"].Value;
                        this.selPatientFirstName = row.Cells["FirstName"].Value.ToString().Trim();
                        this.selPatientLastName = row.Cells["LastName"].Value.ToString().Trim();
                    }
                    catch
                    {
                        physicianId = 0;
                    }
                    if (physicianId != this.phy_id)
                    {
                        // Cells[0] is taken as the patient id, so this relies on Patient_ID being
                        // the first bound column. The return value is added to the count of rows
                        // linked.
                        addedCount += this.m_dbAgent.Add_PatientInAccount(this.phy_id, (int)row.Cells[0].Value);
                    }
                }
                // Example: 3 rows selected and 2 linked, so 3 > 2 and the longer message is shown.
                // The form closes only if at least one row was linked.
                if (this.dgPatient.SelectedRows.Count > addedCount)
                {
                    MessageBox.Show("ได้ทำการเพิ่มคนไข้จำนวน: " + addedCount.ToString() + " คน ลงในรายการคนไข้ของ " + this.tPhysician.Text + "\r\n ส่วนที่เหลือของรายการที่เลือกนั้น อยู่ในรายการคนไข้ของแพทย์ท่านนี้อยู่แล้ว");
                }
                else
                {
                    MessageBox.Show("ได้ทำการเพิ่มคนไข้จำนวน: " + addedCount.ToString() + " คน ลงในรายการคนไข้ของ " + this.tPhysician.Text);
                }
                if (addedCount > 0)
                {
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
            }
            else
            {
                if ((this.NewPatientInitial == "โปรดเลือก") || (this.NewPatientSex == "โปรดเลือก"))
                {
                    MessageBox.Show("โปรดเลือกหรือกรอกคำนำหน้าชื่อ(Initial) และเพศสภาพ(Sex) ให้เรียบร้อยก่อน");
                }
                else
                {
                    if ((this.tFirstName.Text.Trim() != "") && (this.tLastName.Text.Trim() != ""))
                    {
                        // Text that matches no combo item is a new initial. It is added to the
                        // master table and saved through Update_InitialPatient before the ID and
                        // HN checks, so it stays saved even if the patient insert below is
                        // refused.
                        string initial = this.comboInitial.Text;
                        if ((this.comboInitial.FindStringExact(initial) == -1) && (this.comboInitial.Text != ""))
                        {
                            DataRow row = this.dsInitial.Tables[0].NewRow();
                            row["Initial"] = initial;
                            this.dsInitial.Tables[0].Rows.Add(row);
                            MessageBox.Show("คุณได้กรอกข้อมูล Initial ใหม่ (" + initial + ")\n\n" + "โปรแกรมจะทำการเพิ่มข้อมูลนี้ลงในฐานข้อมูล Master File InitialPatient โดยอัตโนมัติ" + "\n\nInsert Initial:" + this.m_dbAgent.Update_InitialPatient(this.dsInitial).ToString());
                            // Setting it again after the master table grows selects the newly
                            // added item, so comboInitial.Text keeps the same value for the
                            // insert.
                            this.NewPatientInitial = initial;
                        }
                        string sex = this.cbSex.Text;
                        if ((this.cbSex.FindStringExact(sex) == -1) && (this.cbSex.Text != ""))
                        {
                            DataRow sexRow = this.dsSex.Tables[0].NewRow();
                            sexRow["Sex"] = sex;
                            this.dsSex.Tables[0].Rows.Add(sexRow);
                            MessageBox.Show("คุณได้กรอกข้อมูล Sex ใหม่ (" + sex + ")\n\n" + "โปรแกรมจะทำการเพิ่มข้อมูลนี้ลงในฐานข้อมูล Master File SexPatient โดยอัตโนมัติ" + "\n\nInsert Sex:" + this.m_dbAgent.Update_SexPatient(this.dsSex).ToString());
                            this.NewPatientSex = sex;
                        }
                        // Checks run in order: a non-empty ID card must be unique, then a
                        // non-empty HN must be unique. Passing patient_id lets the checks exclude
                        // that patient; after bClear it is 0.
                        if ((this.tIdCard.Text.Length > 0) && (this.m_dbAgent.Check_IdCard(this.tIdCard.Text, this.patient_id.ToString()) > 0))
                        {
                            MessageBox.Show("ไม่สามารถบันทึกได้ เนื่องจาก เลขที่บัตรประชาชน ซ้ำกับคนไข้ท่านอื่น โปรดตรวจสอบและแก้ไข", "ERROR!");
                        }
                        else if ((this.tHN.Text.Length <= 0) || (this.m_dbAgent.Check_Hn(this.tHN.Text, this.patient_id.ToString()) <= 0))
                        {
                            // The birth date is parsed back from the picker's display text and not
                            // read from Value. Any result other than "OK" is shown to the user as
                            // an error text.
                            string result = this.m_dbAgent.Add_NewPatientInAccount(this.phy_id, this.tFirstName.Text, this.tLastName.Text, this.comboInitial.Text, this.cbSex.Text, Convert.ToDateTime(this.dBirthDate.Text), this.tHN.Text, this.tIdCard.Text);
                            if (result != "OK")
                            {
                                string message = result;
                                // A result naming the IX_Patient index is reported as a duplicate
                                // first and last name, with the raw text appended.
                                if (message.Contains("IX_Patient"))
                                {
                                    message = "ไม่สามารถบันทึกข้อมูลได้ เนื่องจากมี ชื่อและนามสกุล ที่กรอกมีอยู่ในระบบฐานข้อมูลแล้ว โปรดตรวจสอบและแก้ไข\r\n\n" + message;
                                }
                                MessageBox.Show(message);
                            }
                            else
                            {
                                this.DialogResult = DialogResult.OK;
                                this.selPatientFirstName = this.tFirstName.Text.Trim();
                                this.selPatientLastName = this.tLastName.Text.Trim();
                                this.Close();
                            }
                        }
                        else
                        {
                            MessageBox.Show("ไม่สามารถบันทึกได้ เนื่องจาก เลขที่ HN ซ้ำกับคนไข้ท่านอื่น โปรดตรวจสอบและแก้ไข", "ERROR!");
                        }
                        return;
                    }
                    MessageBox.Show("First name and last name could not be left blank\r\nห้ามเว้นว่าง ชื่อและนามสกุล");
                }
            }
        }

        /// <summary>
        /// Unlocks the entry fields and returns the OK button to insert mode. Initial, Sex and
        /// birth date keep their last values.
        /// </summary>
        private void bClear_Click(object sender, EventArgs e)
        {
            this.entryEnable(true);
            this.tFirstName.Text = null;
            this.tLastName.Text = null;
            this.bOK.Text = addNewPatient;
            this.bOK.BackColor = SystemColors.Control;
            this.bOK.Enabled = true;
            this.tHN.Text = null;
            this.tIdCard.Text = null;
            this.bEditPat.Enabled = false;
            // The entry is a new patient now, so the duplicate checks exclude no one.
            this.patient_id = 0;
        }

        /// <summary>
        /// Each search box stores its text in its own searchData slot and rebuilds the whole
        /// filter, so all boxes combine with AND.
        /// </summary>
        private void tSearchFirstName_TextChanged(object sender, EventArgs e)
        {
            this.searchData[0] = this.tSearchFirstName.Text;
            this.searchProcess();
        }

        private void tSearchLastName_TextChanged(object sender, EventArgs e)
        {
            this.searchData[1] = this.tSearchLastName.Text;
            this.searchProcess();
        }

        private void tSearchPhyFirst_TextChanged(object sender, EventArgs e)
        {
            this.searchData[2] = this.tSearchPhyFirst.Text;
            this.searchProcess();
        }

        private void tSearchPhyLast_TextChanged(object sender, EventArgs e)
        {
            this.searchData[3] = this.tSearchPhyLast.Text;
            this.searchProcess();
        }

        private void tSearchHn_TextChanged(object sender, EventArgs e)
        {
            this.searchData[4] = this.tSearchHn.Text;
            this.searchProcess();
        }

        private void tSearchId_TextChanged(object sender, EventArgs e)
        {
            this.searchData[5] = this.tSearchId.Text;
            this.searchProcess();
        }

        /// <summary>
        /// Escapes text for a DataView LIKE pattern: wildcard and bracket characters are wrapped in
        /// brackets, and a single quote is doubled for the quoted literal. Example: a*b'c becomes
        /// a[*]b''c.
        /// </summary>
        private static string escapeLikeValue(string value)
        {
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                if ((c == '[') || (c == ']') || (c == '*') || (c == '%'))
                {
                    sb.Append('[').Append(c).Append(']');
                }
                else if (c == '\'')
                {
                    sb.Append("''");
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds a starts-with filter from the non-empty boxes. Example: "So" in patient first
        /// name and "12" in HN give FirstName LIKE 'So*' AND HN LIKE '12*'. An empty filter shows
        /// every row.
        /// </summary>
        private void searchProcess()
        {
            string filter = "";
            for (int i = 0; i < 6; i++)
            {
                try
                {
                    // A slot whose box has never changed is still null. Its Length throws, and the
                    // empty catch skips that field.
                    if (this.searchData[i].Length > 0)
                    {
                        if (filter == "")
                        {
                            filter = this.searchFields[i] + " LIKE '" + escapeLikeValue(this.searchData[i]) + "*'";
                        }
                        else
                        {
                            filter = filter + " AND " + this.searchFields[i] + " LIKE '" + escapeLikeValue(this.searchData[i]) + "*'";
                        }
                    }
                }
                catch
                {
                }
            }
            this.dvPatient.RowFilter = filter;
            // The visible count is read from the grid after the new filter is applied, so it shows
            // the filtered row count.
            this.tVisibleRow.Text = this.dgPatient.RowCount.ToString();
            this.tVisibleRow.Refresh();
            this.dgPatient.Refresh();
        }

        /// <summary>
        /// Exports all of ds, so every table it holds is passed to the exporter and not just the
        /// filtered rows. The cursor is reset after the catch, so it returns to normal even when
        /// the export fails.
        /// </summary>
        private void bExport_Click(object sender, EventArgs e)
        {
            if (this.ds == null)
            {
                MessageBox.Show("There is no patient recorded to be exported to excel");
            }
            else
            {
                this.saveFileDialog1.Filter = "Excel files (*.xls)|*.xls";
                if (this.saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    this.Cursor = Cursors.WaitCursor;
                    try
                    {
                        ClassExportExcel.ExportToExcelWithFormatDate(this.ds, this.saveFileDialog1.FileName);
                    }
                    catch (Exception exception)
                    {
                        MessageBox.Show(exception.Message);
                    }
                    this.Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Turns the chosen CSV into an all-string table and hands it, together with ds, to
        /// FormImportData. If that dialog returns OK, the grid is reloaded. Any failure from
        /// reading through to the dialog is shown with its full exception text.
        /// </summary>
        private void bImport_Click(object sender, EventArgs e)
        {
            try
            {
                string fileName;

                this.openFileDialog1.Filter = "Commadelimited Text (*.CSV)|*.CSV|All file (*.)|*.*";
                this.openFileDialog1.FilterIndex = 1;
                if (this.openFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    fileName = this.openFileDialog1.FileName;
                }
                else
                {
                    return;
                }
                // Read with the Thai code page 874. The first line must be the header.
                string[] lines = File.ReadAllLines(fileName, Encoding.GetEncoding(874));
                // Splitting on a plain comma means fields cannot contain commas, quoted or not. An
                // empty file fails on lines[0] and is reported by the catch below.
                DataTable dt = this.CreateDataTableForCSVData(lines[0]);
                for (int i = 1; i < lines.Length; i++)
                {
                    this.AddDataRowToTable(lines[i], dt);
                }
                // The target table name "Patient" and the column list containing "BirthDate" are
                // passed as given; how they are used is up to FormImportData.
                FormImportData data = new FormImportData(dt, ref this.ds, "Patient", new string[] { "BirthDate" }, this.m_dbAgent);

                if (data.ShowDialog() == DialogResult.OK)
                {
                    this.refreshPatient();
                }
                data.Dispose();

            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.ToString());
            }
        }

        /// <summary>
        /// Makes one string column per comma-separated header name and records the count for
        /// AddDataRowToTable. Duplicate header names make Columns.Add throw, which bImport_Click
        /// reports.
        /// </summary>
        private DataTable CreateDataTableForCSVData(string strLine)
        {
            DataTable table = new DataTable("NewTable");
            string[] headers = strLine.Split(new char[] { ',' });
            this.m_iColumnCount = headers.Length;
            foreach (string header in headers)
            {
                table.Columns.Add(header, Type.GetType("System.String"));
            }
            return table;
        }

        /// <summary>
        /// Widens the table when a line has more fields than columns. Example: with 3 header
        /// columns, a 5-field line adds Column-3 and Column-4 and the count becomes 5. A shorter
        /// line leaves its remaining columns unset.
        /// </summary>
        private DataRow AddDataRowToTable(string strCSVLine, DataTable dt)
        {
            string[] fields = strCSVLine.Split(new char[] { ',' });
            int length = fields.Length;
            if (length > this.m_iColumnCount)
            {
                int addedColumns = length - this.m_iColumnCount;
                for (int i = 0; i < addedColumns; i++)
                {
                    string columnName = string.Format("Column-{0}", this.m_iColumnCount + i);
                    dt.Columns.Add(columnName, Type.GetType("System.String"));
                }
                this.m_iColumnCount = length;
            }
            int column = 0;
            DataRow row = dt.NewRow();
            foreach (string field in fields)
            {
                row[column] = field.Trim();
                column++;
            }
            dt.Rows.Add(row);
            return row;
        }

        /// <summary>
        /// Passes the current entry values to the edit dialog. OK saves the dialog's values for
        /// patient_id, Ignore deletes that patient, and any other result changes nothing.
        /// </summary>
        private void bEditPat_Click(object sender, EventArgs e)
        {
            FormEditPatient patient = new FormEditPatient(this.m_dbAgent);
            patient.Initial = this.comboInitial.Text;
            patient.FirstName = this.tFirstName.Text;
            patient.LastName = this.tLastName.Text;
            try
            {
                patient.BirthDate = this.dBirthDate.Value;
            }
            catch
            {
            }
            patient.Sex = this.cbSex.Text;
            patient.HN = this.tHN.Text;
            patient.IdCard = this.tIdCard.Text;
            switch (patient.ShowDialog())
            {
                case DialogResult.OK:
                    try
                    {
                        this.m_dbAgent.Update_Patient(this.patient_id, patient.FirstName, patient.LastName, patient.Initial, patient.Sex, patient.BirthDate, patient.HN, patient.IdCard);
                        // The combo boxes are updated with the edited values; the name, HN and ID
                        // fields are not.
                        this.NewPatientInitial = patient.Initial;
                        this.NewPatientSex = patient.Sex;
                    }
                    catch (Exception exception)
                    {
                        MessageBox.Show(exception.Message);
                    }
                    this.refreshPatient();
                    break;

                case DialogResult.Ignore:
                    try
                    {
                        if (this.m_dbAgent.Delete_Patient(this.patient_id) == 1)
                        {
                            MessageBox.Show("Delete Patient Success!");
                        }
                        else
                        {
                            MessageBox.Show("Could not delete patient");
                        }
                    }
                    catch (Exception exception)
                    {
                        // The message is checked for the two related table names, so a delete
                        // blocked by examination or reminder records gets an extra explanation.
                        if (exception.Message.IndexOf("PatientLogDetail", 0) > 0)
                        {
                            MessageBox.Show(exception.Message + "\n\nCan not delete! The examination recored still exist");
                        }
                        else if (exception.Message.IndexOf("ReminderLog", 0) > 0)
                        {
                            MessageBox.Show(exception.Message + "\n\nCan not delete! The remider recored still exist");
                        }
                        else
                        {
                            MessageBox.Show(exception.Message);
                        }
                        // After a failed delete the data is not reloaded, so patEditChange stays
                        // as it was.
                        break;
                    }
                    this.refreshPatient();
                    break;
            }
            patient.Dispose();
        }

        /// <summary>
        /// Reloads ds, rebinds the grid and reapplies the current search filter, so the boxes'
        /// filtering survives the reload. Setting patEditChange here is what makes EXIT report OK.
        /// </summary>
        private void refreshPatient()
        {
            this.patEditChange = true;
            this.ds.Tables.Clear();
            this.m_dbAgent.Get_RegisterPatient(ref this.ds);
            this.update_allPatient();
            this.tTotalPat.Text = this.ds.Tables["Patient"].Rows.Count.ToString();
            this.searchProcess();
            this.Refresh();
        }

        /// <summary>
        /// Returns OK when data was changed during the session even though the user pressed EXIT,
        /// so the caller can refresh its own lists.
        /// </summary>
        private void bCancel_Click(object sender, EventArgs e)
        {
            if (this.patEditChange)
            {
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                this.DialogResult = DialogResult.Cancel;
            }
            this.Close();
        }
    }
}
