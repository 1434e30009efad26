/*
 * Provides the program's SQL Server data access: it reads tables into DataSets, runs single
 * statements and scalar queries, saves changed DataTable rows through a DataAdapter, and upgrades
 * an older database schema step by step. Each call that reaches the server opens its own
 * connection from the connection string built once in the constructor, so no connection or
 * transaction outlives a method. Reads go through Fill, and writes go through Execute, Scalar,
 * ExecuteInTransaction, SaveRows or ExecuteRow, with caller values passed as SqlParameters. Most
 * migration steps take their DDL from an embedded schema script and return a result text instead
 * of throwing. The image steps must run in order: add the VarBinary columns, copy, recheck,
 * rename, then drop the old columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace DbAgent
{
    /// <summary>
    /// Holds no open connection between calls. Its only shared mutable state is the static s_schema
    /// cache, which every instance reuses once the script has been read.
    /// </summary>
    public class CDbAgent
    {
        /// <summary>
        /// Built once and never changed; every helper opens a fresh SqlConnection from it, and
        /// ADO.NET pooling lets repeated opens reuse the physical connections.
        /// </summary>
        private readonly string m_connectionString;

        public CDbAgent(string server, string login, string password, string database)
        {
            // The builder quotes values that contain separators, so a password with a semicolon or
            // quote stays one value. UserID and Password select SQL Server authentication.
            m_connectionString = new SqlConnectionStringBuilder
            {
                DataSource = server,
                InitialCatalog = database,
                UserID = login,
                Password = password
            }.ConnectionString;
        }

        // One pooled connection per call: the image copy runs on a worker thread while the UI polls.
        private SqlCommand NewCommand(SqlConnection conn, string sql, SqlParameter[] parameters)
        {
            // A timeout of 0 removes the default 30-second limit, so a long statement such as the
            // UPDATE that copies every picture waits as long as the server needs.
            SqlCommand cmd = new SqlCommand(sql, conn) { CommandTimeout = 0 };
            // AddRange adds the parameter objects themselves, and a SqlParameter can belong to
            // only one command's collection at a time; that is why ExecuteInTransaction clones
            // them for every statement.
            cmd.Parameters.AddRange(parameters);
            return cmd;
        }

        /// <summary>
        /// The adapter opens and closes the connection itself, so there is no Open call here. The
        /// result holds one table named tableName, which callers merge into their own DataSets by
        /// that name.
        /// </summary>
        private DataSet Fill(string sql, string tableName, params SqlParameter[] parameters)
        {
            DataSet ds = new DataSet();
            using (SqlConnection conn = new SqlConnection(m_connectionString))
            using (SqlDataAdapter da = new SqlDataAdapter(NewCommand(conn, sql, parameters)))
                da.Fill(ds, tableName);
            // The connection is already disposed here; the DataSet is disconnected and stays
            // usable by the caller.
            return ds;
        }

        /// <summary>
        /// Returns the rows affected by ExecuteNonQuery. In a batch this is the total of its
        /// INSERT, UPDATE and DELETE statements, and it is -1 for DDL or for statements that count
        /// no rows. Exceptions reach the caller.
        /// </summary>
        private int Execute(string sql, params SqlParameter[] parameters)
        {
            using (SqlConnection conn = new SqlConnection(m_connectionString))
            {
                conn.Open();
                return NewCommand(conn, sql, parameters).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// ExecuteScalar gives the first column of the first row. It gives null when no row comes
        /// back and DBNull.Value when that value is SQL NULL. Convert.ToInt32 turns null into 0 but
        /// throws on DBNull.
        /// </summary>
        private object Scalar(string sql, params SqlParameter[] parameters)
        {
            using (SqlConnection conn = new SqlConnection(m_connectionString))
            {
                conn.Open();
                return NewCommand(conn, sql, parameters).ExecuteScalar();
            }
        }


        // Runs the statements in one transaction, so a refused statement undoes the ones before it
        // (SQL Server goes on with the next statement after a refused one); returns the last count.
        private int ExecuteInTransaction(SqlParameter[] parameters, params string[] statements)
        {
            // With an empty statements array nothing runs, an empty transaction commits, and 0
            // comes back.
            using (SqlConnection conn = new SqlConnection(m_connectionString))
            {
                conn.Open();
                using (SqlTransaction tr = conn.BeginTransaction())
                {
                    int n = 0;
                    foreach (string sql in statements)
                    {
                        // Each statement gets fresh clones because the previous command is not
                        // disposed and still owns the earlier parameter objects. Reusing them
                        // would throw, since a SqlParameter cannot sit in two collections.
                        SqlCommand cmd = NewCommand(conn, sql, Array.ConvertAll(parameters, p => (SqlParameter)((ICloneable)p).Clone()));
                        // SqlClient refuses to run a command on a connection with a pending local
                        // transaction unless the command is enlisted in it.
                        cmd.Transaction = tr;
                        n = cmd.ExecuteNonQuery();
                    }
                    // Commit is reached only when every statement succeeded. An exception skips
                    // it, and disposing the uncommitted transaction rolls back all statements.
                    tr.Commit();
                    // Only the last statement's count is returned. Delete_Patient, for example,
                    // returns 1 for the Patient row even if three PatientLog rows went before it.
                    return n;
                }
            }
        }

        /// <summary>
        /// SqlClient sends no value for a parameter whose Value is null and the server then reports
        /// it as missing, so null becomes DBNull.Value. The SQL type is inferred from the value,
        /// for example DateTime or nvarchar for a string.
        /// </summary>
        private static SqlParameter P(string name, object value)
        {
            return new SqlParameter(name, value ?? DBNull.Value);
        }

        // A command of a DataAdapter: each @Name takes the value of the table's column Name.
        private SqlCommand AdapterCommand(SqlConnection conn, string sql, DataTable table)
        {
            // A null statement gives a null command. SaveRows uses this to leave, for example, the
            // DeleteCommand unset, and DataAdapter.Update then throws when it meets a row of that
            // kind.
            if (sql == null) return null;
            SqlCommand cmd = NewCommand(conn, sql, new SqlParameter[0]);
            // Each @Name in the text becomes one parameter bound to column Name. For example,
            // "EXEC Update_Physician @Physician_ID, @Initial" yields @Physician_ID from column
            // Physician_ID and @Initial from column Initial.
            foreach (Match m in Regex.Matches(sql, @"@(\w+)"))
            {
                // A name that appears twice, such as @InstallOrganize_id in the three-statement
                // batch of Update_InstallUnit, gets one parameter that serves every occurrence.
                if (cmd.Parameters.Contains(m.Value)) continue;
                // Every name in the statement must be a column of the table. A name with no column
                // makes Columns[...] null in the next line and throws.
                SqlParameter p = cmd.Parameters.Add(new SqlParameter { ParameterName = m.Value, SourceColumn = m.Groups[1].Value });
                // Byte-array columns are declared varbinary(max) with Size -1, so large pictures
                // go whole instead of taking a size inferred from one row's value.
                if (table.Columns[p.SourceColumn].DataType == typeof(byte[])) { p.SqlDbType = SqlDbType.VarBinary; p.Size = -1; }
            }
            return cmd;
        }

        // Saves the added, changed and deleted rows of the table; SqlException goes to the caller.
        private int SaveRows(DataTable table, string insert, string update, string delete)
        {
            // Update opens the connection itself and sends only rows whose RowState is Added,
            // Modified or Deleted. It accepts each row it saves and returns how many rows it
            // saved.
            using (SqlConnection conn = new SqlConnection(m_connectionString))
            using (SqlDataAdapter da = new SqlDataAdapter())
            {
                da.InsertCommand = AdapterCommand(conn, insert, table);
                da.UpdateCommand = AdapterCommand(conn, update, table);
                da.DeleteCommand = AdapterCommand(conn, delete, table);
                return da.Update(table);
            }
        }

        // A master list: through its Add_/Update_/Delete_ procedures, or plain SQL where it has none.
        private int SaveList(DataTable table, string name, string key, string column, bool procedures)
        {
            // Example with procedures: name tZoneType, key tZoneType_id and column Des give "EXEC
            // Add_tZoneType @Des", "EXEC Update_tZoneType @tZoneType_id, @Des" and "EXEC
            // Delete_tZoneType @tZoneType_id".
            if (procedures)
                return SaveRows(table, "EXEC Add_" + name + " @" + column, "EXEC Update_" + name + " @" + key + ", @" + column,
                    "EXEC Delete_" + name + " @" + key);
            // Example without procedures: Margin, Margin_id and Des give "INSERT INTO Margin (Des)
            // VALUES (@Des)", an UPDATE of Des by Margin_id and a DELETE by Margin_id. The table
            // must carry columns named key and column.
            return SaveRows(table, "INSERT INTO " + name + " (" + column + ") VALUES (@" + column + ")",
                "UPDATE " + name + " SET " + column + " = @" + column + " WHERE " + key + " = @" + key,
                "DELETE FROM " + name + " WHERE " + key + " = @" + key);
        }

        /// <summary>
        /// EXEC passes these by position, so this order must match the parameter order of
        /// Add_Physician and Update_Physician; moving a name shifts values into other parameters.
        /// Each name must also be a column of the Physician table.
        /// </summary>
        private const string PhysicianColumns = "@Initial, @FirstName, @LastName, @PositionDes, @Login, @Password, @AuthorizeCode, " +
            "@HomeAddr, @HomeTel, @MobileTel, @OfficeTel, @Email, @bAdmin, @bHideProcess, @bHideList";
        /// <summary>
        /// Used positionally three times: as the arguments of Update_Patient and
        /// AddNewPatientAccount, and as the VALUES of Add_NewPatient, whose column list runs
        /// FirstName, LastName, Initial, Sex, BirthDate, HN, IdCard in this same order.
        /// </summary>
        private const string PatientColumns = "@FirstName, @LastName, @Initial, @Sex, @BirthDate, @HN, @IdCard";

        /// <summary>
        /// The parameter names match PatientColumns, so one array serves all three statements.
        /// Named parameters make the array order irrelevant; only the statement text fixes
        /// positions.
        /// </summary>
        private static SqlParameter[] PatientParameters(string firstName, string lastName, string initial, string sex, DateTime birthDate, string hn, string idCard)
        {
            return new[] { P("@FirstName", firstName), P("@LastName", lastName), P("@Initial", initial), P("@Sex", sex),
                P("@BirthDate", birthDate), P("@HN", hn), P("@IdCard", idCard) };
        }

        // ---- connection / generic ----
        public DataSet QueryString(string sql) { return Fill(sql, "Table"); }

        /// <summary>
        /// sp_attach_db runs on the server named in the constructor, so the file paths are read on
        /// the server's machine, not on this one.
        /// </summary>
        public void AttachedDB(string databaseName, string mdfPath, string ldfPath)
        {
            Execute("EXEC sp_attach_db @dbname, @filename1, @filename2", P("@dbname", databaseName), P("@filename1", mdfPath), P("@filename2", ldfPath));
        }

        // ---- patients, physicians, reminders, station ----
        public DataSet Get_Physician() { return Fill("SELECT * FROM Physician", "Physician"); }
        /// <summary>
        /// Physicians with bHideList set to 1 are left out. The column comes from
        /// Alter_TablePhysicianAddBhideList, and on an older schema this query throws.
        /// </summary>
        public DataSet Get_PhysicianUnHideList() { return Fill("SELECT * FROM Physician WHERE bHideList = 0", "Physician"); }

        /// <summary>
        /// Rows added in the grid go through Add_Physician and changed rows go through
        /// Update_Physician with Physician_ID first. Deleted rows use a plain DELETE. The returned
        /// row count is dropped.
        /// </summary>
        public void Update_Physician(DataSet ds)
        {
            SaveRows(ds.Tables["Physician"], "EXEC Add_Physician " + PhysicianColumns, "EXEC Update_Physician @Physician_ID, " + PhysicianColumns,
                "DELETE FROM Physician WHERE Physician_ID = @Physician_ID");
        }

        /// <summary>
        /// SCOPE_IDENTITY gives the identity that this INSERT made in this batch. Any failure, for
        /// example before the PhysicianLog table exists, returns -1 instead of an id.
        /// </summary>
        public int Add_PhysicianLog(int physicianId, DateTime loginTime)
        {
            try
            {
                return Convert.ToInt32(Scalar("INSERT INTO PhysicianLog (Physician_ID, LoginDateTime) VALUES (@Physician_ID, @LoginDateTime); SELECT SCOPE_IDENTITY()",
                    P("@Physician_ID", physicianId), P("@LoginDateTime", loginTime)));
            }
            catch { return -1; }
        }

        /// <summary>
        /// Failures are swallowed, so writing the log never stops the caller's action. timeText is
        /// stored exactly as given.
        /// </summary>
        public void Add_PhysicianLogDetail(int physicianLogId, int patientId, int patientLogDetailId, string action, string timeText)
        {
            try
            {
                Execute("INSERT INTO PhysicianLogDetail (PhysicianLog_ID, Patient_ID, PatientLogDetail_ID, ActionDes, ActionTime) VALUES (@PhysicianLog_ID, @Patient_ID, @PatientLogDetail_ID, @ActionDes, @ActionTime)",
                    P("@PhysicianLog_ID", physicianLogId), P("@Patient_ID", patientId), P("@PatientLogDetail_ID", patientLogDetailId), P("@ActionDes", action), P("@ActionTime", timeText));
            }
            catch { }
        }

        /// <summary>
        /// Errors are swallowed as in Add_PhysicianLogDetail; only the row of this log id is
        /// stamped.
        /// </summary>
        public void Update_PhysicianLogOut(int physicianLogId, DateTime logoutTime)
        {
            try
            {
                Execute("UPDATE PhysicianLog SET LogoutDateTime = @LogoutDateTime WHERE PhysicianLog_ID = @PhysicianLog_ID",
                    P("@LogoutDateTime", logoutTime), P("@PhysicianLog_ID", physicianLogId));
            }
            catch { }
        }

        /// <summary>
        /// Merge adds table patient_log to the caller's set. Fill sets no primary key, so a second
        /// call appends the same rows again instead of replacing them.
        /// </summary>
        public void Get_PatientLog(int physicianId, ref DataSet ds)
        {
            ds.Merge(Fill("SELECT * FROM ViewPatientLog WHERE Physician_id = @Physician_ID", "patient_log", P("@Physician_ID", physicianId)));
        }

        /// <summary>
        /// Two tables, AllPatientLog and Patient, land in the caller's set, each appended to any
        /// same-named table already there.
        /// </summary>
        public void Get_RegisterPatient(ref DataSet ds)
        {
            ds.Merge(Fill("SELECT * FROM ViewAllPatientLog", "AllPatientLog"));
            ds.Merge(Fill("SELECT * FROM Patient", "Patient"));
        }

        /// <summary>
        /// The single EXEC runs inside a transaction, so a failure rolls back whatever the
        /// procedure wrote. The caller gets "OK" or the exception's message to show.
        /// </summary>
        public string Add_NewPatientInAccount(int physicianId, string firstName, string lastName, string initial, string sex, DateTime birthDate, string hn, string idCard)
        {
            try
            {
                SqlParameter[] p = PatientParameters(firstName, lastName, initial, sex, birthDate, hn, idCard);
                ExecuteInTransaction(new[] { P("@Physician_ID", physicianId) }.Concat(p).ToArray(), "EXEC AddNewPatientAccount @Physician_ID, " + PatientColumns);
                return "OK";
            }
            catch (Exception ex) { return ex.Message; }
        }

        /// <summary>
        /// The NOT EXISTS guard makes a second link of the same physician and patient a no-op. The
        /// result is 1 when a link was added, and 0 both when it already existed and on any
        /// failure.
        /// </summary>
        public int Add_PatientInAccount(int physicianId, int patientId)
        {
            try
            {
                return Execute("INSERT INTO PatientLog (Physician_ID, Patient_ID) SELECT @Physician_ID, @Patient_ID " +
                    "WHERE NOT EXISTS (SELECT * FROM PatientLog WHERE Physician_ID = @Physician_ID AND Patient_ID = @Patient_ID)",
                    P("@Physician_ID", physicianId), P("@Patient_ID", patientId));
            }
            catch { return 0; }
        }

        /// <summary>
        /// The text is read as en-GB, day first: "05/03/1990" is 5 March 1990. Text that does not
        /// parse throws FormatException before the database is reached. Returns 1 for the inserted
        /// row.
        /// </summary>
        public int Add_NewPatient(string firstName, string lastName, string initial, string sex, string birthDateEnGb, string hn, string idCard)
        {
            return Execute("INSERT INTO Patient (FirstName, LastName, Initial, Sex, BirthDate, HN, IdCard) VALUES (" + PatientColumns + ")",
                PatientParameters(firstName, lastName, initial, sex, DateTime.Parse(birthDateEnGb, new CultureInfo("en-GB")), hn, idCard));
        }

        public void Update_Patient(int patientId, string firstName, string lastName, string initial, string sex, DateTime birthDate, string hn, string idCard)
        {
            SqlParameter[] p = PatientParameters(firstName, lastName, initial, sex, birthDate, hn, idCard);
            // Patient_ID is prepended to the shared patient parameters. The EXEC text puts it
            // first, ahead of PatientColumns, to match the procedure's positions.
            Execute("EXEC Update_Patient @Patient_ID, " + PatientColumns, new[] { P("@Patient_ID", patientId) }.Concat(p).ToArray());
        }

        // The patient's account links go with it; visits and reminders refuse the delete.
        public int Delete_Patient(int patientId)
        {
            // Links go first because they refer to the patient. If the Patient delete is refused,
            // the transaction also restores the links. Returns 1, or 0 when no patient has that
            // id.
            return ExecuteInTransaction(new[] { P("@Patient_ID", patientId) },
                "DELETE FROM PatientLog WHERE Patient_ID = @Patient_ID", "DELETE FROM Patient WHERE Patient_ID = @Patient_ID");
        }

        // Number of other patients with this ID card number / HN.
        public int Check_IdCard(string idCard, string patientId) { return CountOthers("IdCard", idCard, patientId); }
        public int Check_Hn(string hn, string patientId) { return CountOthers("HN", hn, patientId); }

        /// <summary>
        /// Any failure gives 0, the same as no match, including a patientId that is not a number. A
        /// null patientId converts to 0, so for a patient not yet saved every matching row counts.
        /// A null value compares as NULL and matches nothing.
        /// </summary>
        private int CountOthers(string column, string value, string patientId)
        {
            try
            {
                return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM Patient WHERE " + column + " = @Value AND Patient_ID <> @Patient_ID",
                    P("@Value", value), P("@Patient_ID", Convert.ToInt32(patientId))));
            }
            catch { return 0; }
        }

        /// <summary>
        /// The aliases fix the lower-case column names of the returned table, for example Status_ID
        /// as Status_id. The rows go into Reminder_log of the caller's set.
        /// </summary>
        public void Get_ReminderLog(int physicianId, ref DataSet ds)
        {
            ds.Merge(Fill("SELECT r.Physician_ID AS Physician_id, p.Initial, p.FirstName, p.LastName, r.Note, r.ReminderLog_ID AS ReminderLog_id, " +
                "p.BirthDate, p.Sex, r.NoteDateTime, r.Status_ID AS Status_id, r.DueDateTime " +
                "FROM ReminderLog r INNER JOIN Patient p ON p.Patient_ID = r.Patient_ID WHERE r.Physician_ID = @Physician_ID",
                "Reminder_log", P("@Physician_ID", physicianId)));
            // The Status list is merged next to the reminders so their Status_id can be shown as
            // StatusDes. A second call appends the Status rows again.
            ds.Merge(Get_Status());
        }

        /// <summary>
        /// Returns 1 when the reminder exists, and 0 when it does not or on any failure.
        /// </summary>
        public int Update_RemiderStatus(int reminderLogId, int statusId)
        {
            try
            {
                return Execute("UPDATE ReminderLog SET Status_ID = @Status_ID WHERE ReminderLog_ID = @ReminderLog_ID",
                    P("@Status_ID", statusId), P("@ReminderLog_ID", reminderLogId));
            }
            catch { return 0; }
        }

        public DataSet Get_InstallUnit()
        {
            // The LEFT JOINs keep a unit whose organisation or site row is missing, with those
            // columns null. Update_InstallUnit expects rows of exactly this shape.
            return Fill("SELECT u.InstallUnit_id, u.UnitName, u.Location, u.InstallOrganize_id, u.InstallSite_id, o.OrganizeName, o.Addr, " +
                "o.ReportLine1, o.ReportLine2, o.Logo, s.SiteName, s.SiteAddr FROM InstallUnit u " +
                "LEFT JOIN InstallOrganize o ON o.InstallOrganize_id = u.InstallOrganize_id " +
                "LEFT JOIN InstallSite s ON s.InstallSite_id = u.InstallSite_id", "InstallUnit");
        }

        // The station rows join unit, organisation and site: a changed row writes all three.
        public void Update_InstallUnit(DataSet ds)
        {
            // A new row inserts only the InstallUnit record and refers to existing organisation
            // and site ids. With no delete statement, a deleted row makes Update throw. A Logo
            // column holding byte[] goes as varbinary(max).
            SaveRows(ds.Tables["InstallUnit"],
                "INSERT INTO InstallUnit (UnitName, Location, InstallOrganize_id, InstallSite_id) VALUES (@UnitName, @Location, @InstallOrganize_id, @InstallSite_id)",
                "UPDATE InstallUnit SET UnitName = @UnitName, Location = @Location, InstallOrganize_id = @InstallOrganize_id, InstallSite_id = @InstallSite_id WHERE InstallUnit_id = @InstallUnit_id; " +
                "UPDATE InstallOrganize SET OrganizeName = @OrganizeName, Addr = @Addr, ReportLine1 = @ReportLine1, ReportLine2 = @ReportLine2, Logo = @Logo WHERE InstallOrganize_id = @InstallOrganize_id; " +
                "UPDATE InstallSite SET SiteName = @SiteName, SiteAddr = @SiteAddr WHERE InstallSite_id = @InstallSite_id", null);
        }

        public string Get_InstallUnitName(int installUnitId)
        {
            // Convert.ToString gives an empty string both when no unit has the id and when its
            // name is NULL.
            return Convert.ToString(Scalar("SELECT UnitName FROM InstallUnit WHERE InstallUnit_id = @InstallUnit_id", P("@InstallUnit_id", installUnitId)));
        }

        // ---- clip list and master lists ----
        public DataSet Get_PatientClipList(int patientId) { return Fill("EXEC GetPatientClipList @Patient_ID", "PatientClipList", P("@Patient_ID", patientId)); }
        /// <summary>
        /// Each Get_ here returns the key and text columns under the names the paired Update_
        /// passes to SaveList. The Update_ methods read ds.Tables[0], so the table name does not
        /// matter there.
        /// </summary>
        public DataSet Get_Margin() { return Fill("SELECT Margin_id, Des FROM Margin", "Margin"); }
        public int Update_Margin(DataSet ds) { return SaveList(ds.Tables[0], "Margin", "Margin_id", "Des", false); }
        public DataSet Get_Colour() { return Fill("SELECT Colour_id, Des FROM Colour", "Colour"); }
        public int Update_Colour(DataSet ds) { return SaveList(ds.Tables[0], "Colour", "Colour_id", "Des", false); }
        public DataSet Get_Vessels() { return Fill("SELECT Vessels_id, Des FROM Vessels", "Vessels"); }
        public int Update_Vessels(DataSet ds) { return SaveList(ds.Tables[0], "Vessels", "Vessels_id", "Des", false); }
        public DataSet Get_Iodine() { return Fill("SELECT Iodine_id, Des FROM Iodine", "Iodine"); }
        public int Update_Iodine(DataSet ds) { return SaveList(ds.Tables[0], "Iodine", "Iodine_id", "Des", false); }
        public DataSet Get_Anatomy() { return Fill("SELECT Anatomy_id, AnatomyName FROM Anatomy", "Anatomy"); }
        public int Update_Anatomy(DataSet ds) { return SaveList(ds.Tables[0], "Anatomy", "Anatomy_id", "AnatomyName", false); }
        /// <summary>
        /// tZoneType and the four lists below it pass true to SaveList, so their saves need the
        /// Add_, Update_ and Delete_ procedures that the migration steps create from the script.
        /// </summary>
        public DataSet Get_tZoneType() { return Fill("EXEC Get_tZoneType", "TzoneType"); }
        public int Update_tZoneType(DataSet ds) { return SaveList(ds.Tables[0], "tZoneType", "tZoneType_id", "Des", true); }
        public DataSet Get_Cytology() { return Fill("EXEC Get_Cytology", "Cytology"); }
        public int Update_Cytology(DataSet ds) { return SaveList(ds.Tables[0], "Cytology", "Cytology_id", "CytologyItems", true); }
        public DataSet Get_Contraception() { return Fill("EXEC Get_Contraception", "Contraception"); }
        public int Update_Contraception(DataSet ds) { return SaveList(ds.Tables[0], "Contraception", "Contraception_Id", "ContraceptionItems", true); }
        public DataSet Get_Gynecologic() { return Fill("EXEC Get_Gynecologic", "Gynecologic"); }
        public int Update_Gynecologic(DataSet ds) { return SaveList(ds.Tables[0], "Gynecologic", "Gynecologic_Id", "GynecologicItems", true); }
        public DataSet Get_Histology() { return Fill("EXEC Get_Histology", "Histology"); }
        public int Update_Histology(DataSet ds) { return SaveList(ds.Tables[0], "Histology", "Histology_Id", "HistologyItems", true); }
        /// <summary>
        /// Add_ReminderLog gives each new reminder the lowest Status_id, so renumbering or deleting
        /// statuses changes the status a new reminder gets.
        /// </summary>
        public DataSet Get_Status() { return Fill("SELECT Status_id, StatusDes FROM Status", "Status"); }
        public int Update_status(DataSet ds) { return SaveList(ds.Tables[0], "Status", "Status_id", "StatusDes", false); }
        public DataSet Get_Initial() { return Fill("SELECT InitialID, Initial FROM Initial", "Initial"); }
        public int Update_Initial(DataSet ds) { return SaveList(ds.Tables[0], "Initial", "InitialID", "Initial", false); }
        public DataSet Get_InitialPatient() { return Fill("SELECT InitialID, Initial FROM InitialPatient", "InitialPatient"); }
        public int Update_InitialPatient(DataSet ds) { return SaveList(ds.Tables[0], "InitialPatient", "InitialID", "Initial", false); }
        public DataSet Get_SexPatient() { return Fill("SELECT SexId, Sex FROM SexPatient", "SexPatient"); }
        public int Update_SexPatient(DataSet ds) { return SaveList(ds.Tables[0], "SexPatient", "SexId", "Sex", false); }

        // ---- schema checks and migrations ----
        private static string s_schema;

        // The tables, views and procedures that the steps make are read from the schema script
        // (data/Colposcopy.sql, embedded), so a step gives the same object a new database has.
        private static string Schema
        {
            // The first call reads the embedded script; later calls, from any instance, reuse the
            // cached text.
            get
            {
                // GetManifestResourceStream returns null when no resource has this name, and the
                // StreamReader constructor then throws. CreateTable and CreateOrRevise build their
                // statements before Step's try block, so that exception reaches their callers.
                if (s_schema == null)
                    using (StreamReader r = new StreamReader(typeof(CDbAgent).Assembly.GetManifestResourceStream("Colposcopy.Colposcopy.sql")))
                        s_schema = r.ReadToEnd();
                return s_schema;
            }
        }

        // The script's CREATE statement of a table (up to its closing parenthesis) or of a view
        // or procedure (its whole batch).
        private static string SchemaCreate(string kind, string name)
        {
            // The match starts at a line beginning with "CREATE kind name", case-sensitive with
            // single spaces, and lazily runs to the first line holding only GO. The \b keeps
            // Get_Cytology from matching Get_CytologyList. The script must contain each requested
            // name written this way.
            Match m = Regex.Match(Schema, @"^CREATE " + kind + " " + name + @"\b.*?(?=^GO\s*$)", RegexOptions.Multiline | RegexOptions.Singleline);
            // A view or procedure is taken whole, as its batch, because CREATE VIEW and CREATE
            // PROCEDURE must stand alone in a batch.
            if (kind != "TABLE")
                return m.Value.Trim();
            // The scan starts at the first parenthesis, counts nesting, and ends where it returns
            // to zero. Parentheses inside string literals of the table text count too.
            int depth = 0, i = m.Value.IndexOf('(');
            // Example: "CREATE TABLE T (Id int IDENTITY(1,1), Name nvarchar(30)) ON [PRIMARY]".
            // Depth goes 1, 2, 1, 2, 1, 0, and the loop stops just after the closing parenthesis
            // of the column list.
            do { depth += m.Value[i] == '(' ? 1 : m.Value[i] == ')' ? -1 : 0; i++; } while (depth > 0);
            // i is already past the closing parenthesis, so it is kept, and anything after the
            // column list, such as a filegroup clause, is dropped.
            return m.Value.Substring(0, i);
        }

        // The server's own text of a failure (Mono's SqlException.Message repeats it).
        internal static string ErrorText(Exception ex)
        {
            // Only the first error of a SqlException is reported, even when the server returned
            // several. Other exceptions give their Message.
            SqlException sqlEx = ex as SqlException;
            return sqlEx != null && sqlEx.Errors.Count > 0 ? sqlEx.Errors[0].Message : ex.Message;
        }

        // Runs the statements in order and returns the step's result text, or the server's error
        // text at the first failure.
        private string Step(string done, params string[] statements)
        {
            // Each statement runs on its own connection without a transaction. If the second of
            // three fails, the first stays done, and the result text is only the error. The done
            // text is returned even when an IF inside a statement chose to do nothing.
            try
            {
                foreach (string sql in statements)
                    Execute(sql);
                return done;
            }
            catch (Exception ex)
            {
                return ErrorText(ex);
            }
        }

        private string CreateTable(string table)
        {
            // There is no existence check, so running this on a database that already has the
            // table returns the server's error text.
            return Step("Table " + table + " created", SchemaCreate("TABLE", table));
        }

        // Creates the view or procedure, or revises an existing one to the current version.
        private string CreateOrRevise(string kind, string name)
        {
            // DROP and CREATE run as two commands because CREATE VIEW and CREATE PROCEDURE must
            // begin their batch. Example: PROCEDURE Get_Cytology reports "procedure Get_Cytology
            // created at the current version".
            return Step(kind.ToLower() + " " + name + " created at the current version",
                "IF OBJECT_ID('" + name + "') IS NOT NULL DROP " + kind + " " + name, SchemaCreate(kind, name));
        }

        // The first rows of a list, as the schema script seeds them, into a list that has none.
        private string AddDefaults(string table)
        {
            try
            {
                // A list that already has any row is left as it is. If an earlier run stopped
                // after some inserts, that list keeps only those rows.
                if (Convert.ToInt32(Scalar("SELECT COUNT(*) FROM " + table)) > 0)
                    return table + " already has its items";
                // Each INSERT must sit on one line of the script. Without Singleline, .* stops at
                // the line end. The pattern needs a space and "(" right after the name, so "INSERT
                // INTO InitialPatient (" does not match table Initial.
                MatchCollection rows = Regex.Matches(Schema, "^INSERT INTO " + table + @" \(.*$", RegexOptions.Multiline);
                foreach (Match row in rows)
                    Execute(row.Value.Trim());
                return rows.Count + " default items added to " + table;
            }
            catch (Exception ex)
            {
                return ErrorText(ex);
            }
        }

        // Gives a column a wider type where it is narrower than the given bytes (0: in any case), in
        // place with its values, nullability and position, in one transaction: an index on the column
        // is dropped before the change and made again after it, as SQL Server refuses to alter an
        // indexed column.
        private string WidenColumn(string table, string column, string type, int bytes)
        {
            List<string> statements = new List<string>(), indexes = new List<string>();
            try
            {
                // COL_LENGTH gives bytes: nvarchar(30) is 60 and any (max) is -1. For a missing
                // column it gives NULL, and Convert.ToInt32 throws on it, which becomes the error
                // text.
                int now = Convert.ToInt32(Scalar("SELECT COL_LENGTH('" + table + "', '" + column + "')"));
                // With bytes 0 the size test is skipped and the type always changes. A byte count
                // does not tell char from nchar, so varchar(100) passes a 100-byte test as
                // "already nvarchar(50)".
                if (bytes > 0 && (now == -1 || now >= bytes))
                    return table + "." + column + " is already " + type;
                // ALTER COLUMN without NULL or NOT NULL does not keep the current nullability, so
                // the current setting is read first and written back.
                bool nullable = Convert.ToBoolean(Scalar("SELECT is_nullable FROM sys.columns WHERE object_id = OBJECT_ID(@table) AND name = @column",
                    P("@table", table), P("@column", column)));
                // One row per key column of every ordinary index, that is, not a primary key or
                // unique constraint, whose columns include this one. All of that index's key
                // columns are listed, ordered by name and key position, so a two-column index can
                // be rebuilt whole.
                DataTable keys = Fill("SELECT i.name, i.is_unique, c.name AS column_name, ic.is_descending_key FROM sys.indexes i" +
                    " INNER JOIN sys.index_columns ic ON ic.object_id = i.object_id AND ic.index_id = i.index_id" +
                    " INNER JOIN sys.columns c ON c.object_id = ic.object_id AND c.column_id = ic.column_id" +
                    " WHERE i.object_id = OBJECT_ID(@table) AND i.is_primary_key = 0 AND i.is_unique_constraint = 0 AND ic.is_included_column = 0" +
                    " AND i.index_id IN (SELECT x.index_id FROM sys.index_columns x INNER JOIN sys.columns y ON y.object_id = x.object_id AND y.column_id = x.column_id" +
                    " WHERE x.object_id = i.object_id AND y.name = @column) ORDER BY i.name, ic.key_ordinal", "Keys", P("@table", table), P("@column", column)).Tables[0];
                // Rows arrive sorted, so each group holds one index's columns in key order.
                // Example: rows (IX_A, HN) and (IX_A, LastName, descending) give "DROP INDEX IX_A
                // ON Patient" and "CREATE INDEX IX_A ON Patient (HN, LastName DESC)".
                foreach (IGrouping<string, DataRow> index in keys.Rows.Cast<DataRow>().GroupBy(r => r["name"].ToString()))
                {
                    statements.Add("DROP INDEX " + index.Key + " ON " + table);
                    // is_unique is the same on every row of an index, so the first row's value
                    // stands for the whole index.
                    indexes.Add("CREATE " + (Convert.ToBoolean(index.First()["is_unique"]) ? "UNIQUE " : "") + "INDEX " + index.Key + " ON " + table + " (" +
                        string.Join(", ", index.Select(r => r["column_name"] + (Convert.ToBoolean(r["is_descending_key"]) ? " DESC" : ""))) + ")");
                }
                // The ALTER follows all drops, and the recreations follow it. A failed ALTER rolls
                // back the drops too, leaving the indexes as they were.
                statements.Add("ALTER TABLE " + table + " ALTER COLUMN " + column + " " + type + (nullable ? " NULL" : " NOT NULL"));
                ExecuteInTransaction(new SqlParameter[0], statements.Concat(indexes).ToArray());
                return table + "." + column + " changed to " + type;
            }
            catch (Exception ex)
            {
                return ErrorText(ex);
            }
        }

        // Adds those of the columns ("Name type") that the table lacks.
        private string AddMissingColumns(string table, params string[] columns)
        {
            try
            {
                // Only the first word of each "Name type" entry is probed. Comparing with
                // DBNull.Value works because DBNull has a single instance. If the table itself is
                // missing, every column counts as missing and the first ALTER fails into the error
                // text.
                string[] missing = columns.Where(c => Scalar("SELECT COL_LENGTH(@table, @column)", P("@table", table), P("@column", c.Split(' ')[0])) == DBNull.Value).ToArray();
                // Columns are added one by one without a transaction, always as nullable, so an
                // earlier column stays added when a later one fails.
                foreach (string column in missing)
                    Execute("ALTER TABLE " + table + " ADD " + column + " NULL");
                // Example: if only PartnerSmoker of four columns is missing, the text is "Columns
                // PartnerSmoker added to PatientLogDetail". If none is missing, all four names are
                // listed with "in place in".
                return "Columns " + string.Join(", ", (missing.Length > 0 ? missing : columns).Select(c => c.Split(' ')[0])) +
                    (missing.Length > 0 ? " added to " : " in place in ") + table;
            }
            catch (Exception ex)
            {
                return ErrorText(ex);
            }
        }

        // A check never throws: a failed probe counts as a missing object.
        private bool SchemaHas(string condition)
        {
            // A SELECT without FROM returns one row, so COUNT(*) is 1 when the condition holds and
            // 0 when it does not.
            try { return Convert.ToInt32(Scalar("SELECT COUNT(*) WHERE " + condition)) == 1; }
            catch { return false; }
        }

        /// <summary>
        /// Each check probes only a few marker objects or columns, not the whole schema.
        /// CheckVersion720schema, for example, looks at a single column.
        /// </summary>
        public bool CheckVersion7schema()
        {
            return SchemaHas("OBJECT_ID('Cytology') IS NOT NULL AND OBJECT_ID('Contraception') IS NOT NULL AND OBJECT_ID('Gynecologic') IS NOT NULL" +
                " AND OBJECT_ID('Histology') IS NOT NULL AND OBJECT_ID('View_ExcelColpoAssessment') IS NOT NULL AND OBJECT_ID('View_ExcelPatientLogDetail') IS NOT NULL" +
                " AND COL_LENGTH('PatientLogDetail', 'Cytology_id') IS NOT NULL AND COL_LENGTH('ColpoAssessment', 'Pic1') IS NOT NULL");
        }
        public bool CheckVersion720schema() { return SchemaHas("COL_LENGTH('PatientLogDetail', 'PartnerSmoker') IS NOT NULL"); }
        public bool CheckVersion9014schema()
        {
            return SchemaHas("COL_LENGTH('PatientLogDetail', 'UnknowMenDate') IS NOT NULL AND COL_LENGTH('PatientLogDetail', 'Menopause') IS NOT NULL" +
                " AND COL_LENGTH('PatientLogDetail', 'CesareanSection') IS NOT NULL");
        }
        public bool CheckVersion1006schema() { return SchemaHas("COL_LENGTH('Physician', 'bHideList') IS NOT NULL"); }
        public bool CheckVersion101schema() { return SchemaHas("OBJECT_ID('Initial') IS NOT NULL AND COL_LENGTH('PatientLogDetail', 'PhysicianAssistID') IS NOT NULL"); }
        public bool CheckVersion1104schema()
        {
            return SchemaHas("OBJECT_ID('InitialPatient') IS NOT NULL AND OBJECT_ID('SexPatient') IS NOT NULL AND OBJECT_ID('PhysicianLog') IS NOT NULL" +
                " AND OBJECT_ID('PhysicianLogDetail') IS NOT NULL");
        }
        // Throws when the version column is missing: the caller then adds it and tries again.
        public void Update_version(string version) { Execute("UPDATE InstallOrganize SET Version = @version", P("@version", version)); }
        /// <summary>
        /// This fails with the server's text when the column already exists, which is how the
        /// caller's retry of Update_version behaves on a current database.
        /// </summary>
        public string Add_VersionCollum_InstallOrganize() { return Step("Column Version added to InstallOrganize", "ALTER TABLE InstallOrganize ADD Version nvarchar(50) NULL"); }
        /// <summary>
        /// The column is widened when it is below 100 bytes, the size of nvarchar(50). An existing
        /// nvarchar(max) column is left as it is.
        /// </summary>
        public string Change_VersionCollumSize_InstallOrganize() { return WidenColumn("InstallOrganize", "Version", "nvarchar(50)", 100); }
        public string Create_tZoneTypeTable() { return CreateTable("tZoneType"); }
        /// <summary>
        /// SQL Server lets a foreign key refer only to a primary key or unique column, so
        /// tZoneType_id must already be keyed. Once the constraint made here exists,
        /// Add_tZoneTypeConstain2 finds it and does nothing.
        /// </summary>
        public string Add_SeenColumnToAssessment() { return Step("Column tZoneType_id added to ColpoAssessment", "ALTER TABLE ColpoAssessment ADD tZoneType_id int NULL CONSTRAINT FK_ColpoAssessment_TzoneType REFERENCES tZoneType (tZoneType_id)"); }
        /// <summary>
        /// OBJECT_ID finds constraints by name, so this step and the next can run again. They
        /// report "in place" whether they added the constraint or found it.
        /// </summary>
        public string Add_tZoneTypeConstain1() { return Step("Constraint PK_tZoneType in place", "IF OBJECT_ID('PK_tZoneType') IS NULL ALTER TABLE tZoneType ADD CONSTRAINT PK_tZoneType PRIMARY KEY (tZoneType_id)"); }
        public string Add_tZoneTypeConstain2() { return Step("Constraint FK_ColpoAssessment_TzoneType in place", "IF OBJECT_ID('FK_ColpoAssessment_TzoneType') IS NULL ALTER TABLE ColpoAssessment ADD CONSTRAINT FK_ColpoAssessment_TzoneType FOREIGN KEY (tZoneType_id) REFERENCES tZoneType (tZoneType_id)"); }
        /// <summary>
        /// These four procedures are what Get_tZoneType and the SaveList call of Update_tZoneType
        /// run.
        /// </summary>
        public string Add_tZoneTypeAddStoreProcedure() { return CreateOrRevise("PROCEDURE", "Add_tZoneType"); }
        public string Add_tZoneTypeDeleteStoreProcedure() { return CreateOrRevise("PROCEDURE", "Delete_tZoneType"); }
        public string Add_tZoneTypeGetStoreProcedure() { return CreateOrRevise("PROCEDURE", "Get_tZoneType"); }
        public string Add_tZoneTypeUpdateStoreProcedure() { return CreateOrRevise("PROCEDURE", "Update_tZoneType"); }
        /// <summary>
        /// Every revise of Add_ColpoAssessment or Update_ColpoAssessment, here and in the V7 and
        /// VarBin steps, takes the script's one current text, so any of them leaves the same
        /// procedure.
        /// </summary>
        public string Alter_Add_ColpoAssessment() { return CreateOrRevise("PROCEDURE", "Add_ColpoAssessment"); }
        public string Alter_Update_ColpoAssessment() { return CreateOrRevise("PROCEDURE", "Update_ColpoAssessment"); }
        /// <summary>
        /// Check_IdCard and the patient statements read this column, and they fail on a database
        /// that lacks it.
        /// </summary>
        public string Add_IdCard_patient() { return Step("Column IdCard added to Patient", "ALTER TABLE Patient ADD IdCard nvarchar(20) NULL"); }
        public string Add_IdCard_ViewPatientLog() { return CreateOrRevise("VIEW", "ViewPatientLog"); }
        public string Add_IdCard_UpdatePatient() { return CreateOrRevise("PROCEDURE", "Update_Patient"); }
        public string Add_IdCard_ViewAllPatientLog() { return CreateOrRevise("VIEW", "ViewAllPatientLog"); }
        public string Add_IdCard_AddNewPatientAccount() { return CreateOrRevise("PROCEDURE", "AddNewPatientAccount"); }
        public string CreatViewClipList() { return CreateOrRevise("VIEW", "ViewClipList"); }
        public string CreatGetPatientClipList() { return CreateOrRevise("PROCEDURE", "GetPatientClipList"); }
        /// <summary>
        /// The five ALTERs run in order and stop at the first one that fails, so a rerun after a
        /// partial run reports the first existing column and adds none of the later ones.
        /// </summary>
        public string Add_new12CollumnToPatientLogDetail() { return Step("Columns Cytology_id, Contraception_Id, Gynecologic_Id, Histology_Id, BiopsyTakenPcs added to PatientLogDetail", "ALTER TABLE PatientLogDetail ADD Cytology_id int NULL", "ALTER TABLE PatientLogDetail ADD Contraception_Id int NULL", "ALTER TABLE PatientLogDetail ADD Gynecologic_Id int NULL", "ALTER TABLE PatientLogDetail ADD Histology_Id int NULL", "ALTER TABLE PatientLogDetail ADD BiopsyTakenPcs tinyint NULL"); }
        public string Add_tableCytology() { return CreateTable("Cytology"); }
        public string Add_tableContraception() { return CreateTable("Contraception"); }
        public string Add_tableGynecologic() { return CreateTable("Gynecologic"); }
        public string Add_tableHistrology() { return CreateTable("Histology"); }
        /// <summary>
        /// The Get_ procedures feed the four lists, and the Add_, Update_ and Delete_ procedures
        /// below serve the SaveList calls with procedures set to true.
        /// </summary>
        public string Add_StoreGet_Cytology() { return CreateOrRevise("PROCEDURE", "Get_Cytology"); }
        public string Add_StoreGet_Contraception() { return CreateOrRevise("PROCEDURE", "Get_Contraception"); }
        public string Add_StoreGet_Gynecologic() { return CreateOrRevise("PROCEDURE", "Get_Gynecologic"); }
        public string Add_StoreGet_Histology() { return CreateOrRevise("PROCEDURE", "Get_Histology"); }
        public string Add_StoreUpdate_Cytology() { return CreateOrRevise("PROCEDURE", "Update_Cytology"); }
        public string Add_StoreUpdate_Contraception() { return CreateOrRevise("PROCEDURE", "Update_Contraception"); }
        public string Add_StoreUpdate_Genecologic() { return CreateOrRevise("PROCEDURE", "Update_Gynecologic"); }
        public string Add_StoreUpdate_Histology() { return CreateOrRevise("PROCEDURE", "Update_Histology"); }
        public string Add_StoreDelete_Cytology() { return CreateOrRevise("PROCEDURE", "Delete_Cytology"); }
        public string Add_StoreDelete_Contraception() { return CreateOrRevise("PROCEDURE", "Delete_Contraception"); }
        public string Add_StoreDelete_Gynecologic() { return CreateOrRevise("PROCEDURE", "Delete_Gynecologic"); }
        public string Add_StoreDelete_Histology() { return CreateOrRevise("PROCEDURE", "Delete_Histology"); }
        public string Add_StoreAdd_Contraception() { return CreateOrRevise("PROCEDURE", "Add_Contraception"); }
        public string Add_StoreAdd_Cytology() { return CreateOrRevise("PROCEDURE", "Add_Cytology"); }
        public string Add_StoreAdd_Gynecologic() { return CreateOrRevise("PROCEDURE", "Add_Gynecologic"); }
        public string Add_StoreAdd_Histology() { return CreateOrRevise("PROCEDURE", "Add_Histology"); }
        /// <summary>
        /// The seed rows are added only to a list still empty, so each of these steps can run
        /// again.
        /// </summary>
        public string Add_Default_Cytology() { return AddDefaults("Cytology"); }
        public string Add_Default_Contraception() { return AddDefaults("Contraception"); }
        public string Add_Default_Gynecologic() { return AddDefaults("Gynecologic"); }
        public string Add_Default_Histology() { return AddDefaults("Histology"); }
        /// <summary>
        /// Add_PatientLogDetail is also revised in the 7.2.0, 9.0.14 and 10.1.0 steps. Each takes
        /// the same script text, whose parameters must match VisitColumns in Save_PatientVisit.
        /// </summary>
        public string RevisedV7_Add_PatientLogDetail() { return CreateOrRevise("PROCEDURE", "Add_PatientLogDetail"); }
        public string RevisedV7_UpdatePatientLogDetail() { return CreateOrRevise("PROCEDURE", "Update_PatientLogDetail"); }
        /// <summary>
        /// Both Get_PatientLogDetail overloads read this view.
        /// </summary>
        public string Refresh_AlterView_PatientLogDetail() { return CreateOrRevise("VIEW", "View_PatientLogDetail"); }
        public string Add_new2CollumnToColpoAssessment() { return Step("Columns Pic1, Pic2 added to ColpoAssessment", "ALTER TABLE ColpoAssessment ADD Pic1 varbinary(max) NULL", "ALTER TABLE ColpoAssessment ADD Pic2 varbinary(max) NULL"); }
        public string RevisedV7_Add_ColpoAssessment() { return CreateOrRevise("PROCEDURE", "Add_ColpoAssessment"); }
        public string RevisedV7_Update_ColpoAssessment() { return CreateOrRevise("PROCEDURE", "Update_ColpoAssessment"); }
        /// <summary>
        /// This view is one of the markers CheckVersion7schema requires.
        /// </summary>
        public string Add_View_ExcelColpoAssessment() { return CreateOrRevise("VIEW", "View_ExcelColpoAssessment"); }
        // The view reads the visit columns of 7.2.0 and 9.0.14; the manual upgrade makes it before
        // their steps (and has no 7.2.0 step), so the missing ones come first.
        public string Add_View_ExcelPatientLogDetail()
        {
            // AddMissingColumns runs first and its text is joined to the view's text by a newline.
            // A failure in it does not stop the view step.
            return AddMissingColumns("PatientLogDetail", "PartnerSmoker tinyint", "UnknowMenDate tinyint", "Menopause tinyint", "CesareanSection tinyint") + "\n" +
                CreateOrRevise("VIEW", "View_ExcelPatientLogDetail");
        }
        public string Update_NewRemove2FieldFromPatientLogDetail() { return CreateOrRevise("PROCEDURE", "Update_PatientLogDetail"); }
        /// <summary>
        /// When Add_View_ExcelPatientLogDetail has already run, the column exists and this returns
        /// the server's error text.
        /// </summary>
        public string Add_PartnerSmokerCollumnToPatientLogDetail() { return Step("Column PartnerSmoker added to PatientLogDetail", "ALTER TABLE PatientLogDetail ADD PartnerSmoker tinyint NULL"); }
        public string RevisedV720_Add_PatientLogDetail() { return CreateOrRevise("PROCEDURE", "Add_PatientLogDetail"); }
        public string RevisedV720_UpdatePatientLogDetail() { return CreateOrRevise("PROCEDURE", "Update_PatientLogDetail"); }
        /// <summary>
        /// Because it adds only missing columns, this step can follow
        /// Add_View_ExcelPatientLogDetail without an error.
        /// </summary>
        public string Add_V9014FieldToPatientLogDetail() { return AddMissingColumns("PatientLogDetail", "UnknowMenDate tinyint", "Menopause tinyint", "CesareanSection tinyint"); }
        public string RevisedV9014_Add_PatientLogDetail() { return CreateOrRevise("PROCEDURE", "Add_PatientLogDetail"); }
        public string RevisedV9014_UpdatePatientLogDetail() { return CreateOrRevise("PROCEDURE", "Update_PatientLogDetail"); }
        /// <summary>
        /// A NOT NULL column with a default fills existing rows with 0, so every physician already
        /// present stays in Get_PhysicianUnHideList.
        /// </summary>
        public string Alter_TablePhysicianAddBhideList() { return Step("Column bHideList added to Physician", "ALTER TABLE Physician ADD bHideList bit NOT NULL DEFAULT 0"); }
        public string Alter_Add_Physician1006() { return CreateOrRevise("PROCEDURE", "Add_Physician"); }
        public string Alter_Update_Physician1006() { return CreateOrRevise("PROCEDURE", "Update_Physician"); }
        /// <summary>
        /// The defaults step runs even when CREATE fails, for example because the table exists, and
        /// it seeds only an empty table.
        /// </summary>
        public string RevisedV101_CreatInitialTable() { return CreateTable("Initial") + "\n" + AddDefaults("Initial"); }
        public string RevisedV101_AlterInitialSize()
        {
            // 60 bytes is nvarchar(30), so a column already at that size or wider is left as it
            // is.
            string result = WidenColumn("Physician", "Initial", "nvarchar(30)", 60);
            try
            {
                // Titles written without their full stop take the spelling of the Initial list.
                int fixedRows = 0;
                // This runs whether or not the widening succeeded. Example: "Dr" becomes "Dr." and
                // "Prof" becomes "Prof."; the updated rows of both are summed.
                foreach (string title in new string[] { "Dr", "Prof" })
                    fixedRows += Execute("UPDATE Physician SET Initial = @full WHERE Initial = @title",
                        new SqlParameter("@full", title + "."), new SqlParameter("@title", title));
                return result + "\n" + fixedRows + " physician initials corrected";
            }
            catch (Exception ex)
            {
                return result + "\n" + ErrorText(ex);
            }
        }
        public string Add_PhysicianAssistID_PatientLogDetail() { return Step("Column PhysicianAssistID added to PatientLogDetail", "ALTER TABLE PatientLogDetail ADD PhysicianAssistID int NULL"); }
        public string RevisedV1010_Add_PatientLogDetail() { return CreateOrRevise("PROCEDURE", "Add_PatientLogDetail"); }
        public string RevisedV1010_UpdatePatientLogDetail() { return CreateOrRevise("PROCEDURE", "Update_PatientLogDetail"); }
        /// <summary>
        /// Each table is created and then seeded from the script; the seed step adds rows only
        /// while the table is empty.
        /// </summary>
        public string RevisedV1104_CreatInitialPatientTable() { return CreateTable("InitialPatient") + "\n" + AddDefaults("InitialPatient"); }
        public string RevisedV1104_CreatSexPatientTable() { return CreateTable("SexPatient") + "\n" + AddDefaults("SexPatient"); }
        /// <summary>
        /// PhysicianLog is made before PhysicianLogDetail, whose rows carry a PhysicianLog_ID.
        /// Add_PhysicianLog and its companions write these tables.
        /// </summary>
        public string RevisedV1104_CreatePhysicianLogAndLogDetailTable() { return CreateTable("PhysicianLog") + "\n" + CreateTable("PhysicianLogDetail"); }
        public string FullCharToNvarcharMigration()
        {
            StringBuilder report = new StringBuilder();
            try
            {
                // Only columns of base tables are listed, and nvarchar columns are not among them.
                // A second run therefore finds only the columns a first run could not convert.
                DataTable columns = Fill("SELECT c.TABLE_NAME, c.COLUMN_NAME, c.DATA_TYPE, c.CHARACTER_MAXIMUM_LENGTH FROM INFORMATION_SCHEMA.COLUMNS c" +
                    " INNER JOIN INFORMATION_SCHEMA.TABLES t ON t.TABLE_NAME = c.TABLE_NAME WHERE t.TABLE_TYPE = 'BASE TABLE'" +
                    " AND c.DATA_TYPE IN ('char', 'varchar', 'nchar', 'text', 'ntext')", "Columns").Tables[0];
                foreach (DataRow r in columns.Rows)
                {
                    // CHARACTER_MAXIMUM_LENGTH is -1 for (max) and very large for text and ntext.
                    // DBNull gives -1 through the nullable cast.
                    int length = (r["CHARACTER_MAXIMUM_LENGTH"] as int?) ?? -1;
                    // nvarchar takes at most 4000 characters. Example: varchar(50) becomes
                    // nvarchar(50), while varchar(8000), text and ntext become nvarchar(max).
                    string type = length > 0 && length <= 4000 ? "nvarchar(" + length + ")" : "nvarchar(max)";
                    // With bytes 0 every listed column is converted, each in its own transaction.
                    // WidenColumn returns its error as text, so one failed column gives one report
                    // line and the loop goes on.
                    report.AppendLine(r["TABLE_NAME"] + "." + r["COLUMN_NAME"] + " " + r["DATA_TYPE"] + " -> " + type + ": " +
                        WidenColumn(r["TABLE_NAME"].ToString(), r["COLUMN_NAME"].ToString(), type, 0));
                }
                if (columns.Rows.Count == 0)
                    report.AppendLine("Every text column is nvarchar already: nothing to migrate.");
            }
            catch (Exception ex)
            {
                report.AppendLine(ErrorText(ex));
            }
            return report.ToString();
        }

        // ---- image VarBinary migration ----
        // Read at each call: the Migration menu renames the columns in between.
        public bool IsUsingVarBinary
        {
            get
            {
                // After RenameColumnsToVarBin, Picture is the former PicBin and has type
                // varbinary. Before that it has image. The as-cast gives null when no such column
                // exists, and that, like any failure, reads as false.
                try { return Scalar("SELECT DATA_TYPE FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'ImageList' AND COLUMN_NAME = 'Picture'") as string == "varbinary"; }
                catch { return false; }
            }
        }
        /// <summary>
        /// PicBin exists after Add_VarBinIntoImage and before the rename. Picture_Old exists after
        /// the rename and before DeleteOldImageColumns. Together they show the migration's stage.
        /// </summary>
        public bool HasVarBinColumns() { return SchemaHas("COL_LENGTH('ImageList', 'PicBin') IS NOT NULL"); }
        public bool HasOldImageColumns() { return SchemaHas("COL_LENGTH('ImageList', 'Picture_Old') IS NOT NULL"); }
        public string Add_VarBinIntoImage()
        {
            // If ImageList.PicBin already exists, the first ALTER fails and the two
            // ColpoAssessment columns are not added.
            return Step("Columns PicBin (ImageList), Pic1Bin and Pic2Bin (ColpoAssessment) varbinary(max) added",
                "ALTER TABLE ImageList ADD PicBin varbinary(max) NULL", "ALTER TABLE ColpoAssessment ADD Pic1Bin varbinary(max) NULL",
                "ALTER TABLE ColpoAssessment ADD Pic2Bin varbinary(max) NULL");
        }
        // Copies the pictures not copied yet, so a second run completes an interrupted one.
        public string Copy_ImageIntoVariableBinary()
        {
            try
            {
                // The three UPDATEs run left to right, each as one atomic statement. An
                // interruption inside one rolls that one back, and the next run copies its rows
                // again.
                return "Copied to VarBinary: " +
                    Execute("UPDATE ImageList SET PicBin = Picture WHERE PicBin IS NULL AND Picture IS NOT NULL") + " ImageList pictures, " +
                    Execute("UPDATE ColpoAssessment SET Pic1Bin = Pic1 WHERE Pic1Bin IS NULL AND Pic1 IS NOT NULL") + " Pic1, " +
                    Execute("UPDATE ColpoAssessment SET Pic2Bin = Pic2 WHERE Pic2Bin IS NULL AND Pic2 IS NOT NULL") + " Pic2";
            }
            catch (Exception ex)
            {
                return ErrorText(ex);
            }
        }
        // One row: pictures of ImageList, Pic1 and Pic2 that have no VarBinary copy yet.
        public DataTable Recheck_ImageVsVarBinForImagelistAndColoAsses()
        {
            // All three counts at zero means every picture has its copy and the columns can be
            // renamed.
            return Fill("SELECT (SELECT COUNT(*) FROM ImageList WHERE Picture IS NOT NULL AND PicBin IS NULL) AS MissingImageList," +
                " (SELECT COUNT(*) FROM ColpoAssessment WHERE Pic1 IS NOT NULL AND Pic1Bin IS NULL) AS MissingPic1," +
                " (SELECT COUNT(*) FROM ColpoAssessment WHERE Pic2 IS NOT NULL AND Pic2Bin IS NULL) AS MissingPic2", "Recheck").Tables[0];
        }

        private static string RenameColumns(string table, params string[] oldNew)
        {
            string sql = "";
            // The array holds old and new names in pairs. Example: ("ImageList", "Picture",
            // "Picture_Old") gives "EXEC sp_rename 'ImageList.Picture', 'Picture_Old', 'COLUMN';
            // ". An odd count throws at oldNew[i + 1].
            for (int i = 0; i < oldNew.Length; i += 2)
                sql += "EXEC sp_rename '" + table + "." + oldNew[i] + "', '" + oldNew[i + 1] + "', 'COLUMN'; ";
            return sql;
        }
        public void RenameColumnsToVarBin()
        {
            // Within each table the old column moves aside before the copy takes its name, since
            // the other order would collide. All renames go to the server as one batch.
            Execute(RenameColumns("ImageList", "Picture", "Picture_Old", "PicBin", "Picture") +
                RenameColumns("ColpoAssessment", "Pic1", "Pic1_Old", "Pic1Bin", "Pic1", "Pic2", "Pic2_Old", "Pic2Bin", "Pic2"));
        }
        public void RenameColumnsToImage()
        {
            // The renames are undone in reverse: the current Picture goes back to PicBin, then
            // Picture_Old back to Picture. This works only while the old columns still exist.
            Execute(RenameColumns("ImageList", "Picture", "PicBin", "Picture_Old", "Picture") +
                RenameColumns("ColpoAssessment", "Pic1", "Pic1Bin", "Pic1_Old", "Pic1", "Pic2", "Pic2Bin", "Pic2_Old", "Pic2"));
        }
        public string DeleteOldImageColumns()
        {
            // After this, RenameColumnsToImage has no old columns to restore, and
            // HasOldImageColumns turns false.
            return Step("Old image columns Picture_Old (ImageList), Pic1_Old and Pic2_Old (ColpoAssessment) dropped",
                "ALTER TABLE ImageList DROP COLUMN Picture_Old", "ALTER TABLE ColpoAssessment DROP COLUMN Pic1_Old",
                "ALTER TABLE ColpoAssessment DROP COLUMN Pic2_Old");
        }
        /// <summary>
        /// These procedures are rebuilt from the script's current text so that they write the
        /// columns that are now varbinary(max).
        /// </summary>
        public string Alter_Add_ImageUseVarBin() { return CreateOrRevise("PROCEDURE", "Add_Image"); }
        public string Alter_Update_ImageUseVarBin() { return CreateOrRevise("PROCEDURE", "Update_Image"); }
        public string Alter_Add_ColpoAssessmentUseVarBin() { return CreateOrRevise("PROCEDURE", "Add_ColpoAssessment"); }
        public string Alter_Update_ColpoAssessmentUseVarBin() { return CreateOrRevise("PROCEDURE", "Update_ColpoAssessment"); }

        // ---- reports ----
        public DataSet Get_VisitStatisticReportByPhysician(int physicianId)
        {
            // Same query as Get_PatientLog, but it returns a new DataSet instead of merging into
            // the caller's.
            return Fill("SELECT * FROM ViewPatientLog WHERE Physician_id = @Physician_ID", "patient_log", P("@Physician_ID", physicianId));
        }

        public DataSet Get_ReminderReport(int a, int physicianId, int c)
        {
            // The LEFT JOIN keeps reminders whose Status_ID has no Status row, with StatusDes
            // null. Only physicianId filters the rows.
            return Fill("SELECT r.ReminderLog_ID, p.Initial, p.FirstName, p.LastName, p.HN, r.Note, r.NoteDateTime, r.DueDateTime, s.StatusDes " +
                "FROM ReminderLog r INNER JOIN Patient p ON p.Patient_ID = r.Patient_ID LEFT JOIN Status s ON s.Status_id = r.Status_ID " +
                "WHERE r.Physician_ID = @Physician_ID", "Reminder_log", P("@Physician_ID", physicianId));
        }

        /// <summary>
        /// Every visit from the view, without a date filter.
        /// </summary>
        public DataSet Get_PatientLogDetail() { return Fill("SELECT * FROM View_PatientLogDetail", "PatientLogDetail"); }

        // Visits from the first day of fromMonth/fromYear up to, not including, the first day of toMonth/toYear.
        public DataSet Get_PatientLogDetail(string fromMonth, string fromYear, string toMonth, string toYear)
        {
            // Months are whole and the end is exclusive: from month 3 to month 5 of one year gives
            // March and April. A month outside 1 to 12 throws ArgumentOutOfRangeException, and
            // non-numeric text throws FormatException.
            return Fill("SELECT * FROM View_PatientLogDetail WHERE VisitDateTime >= @From AND VisitDateTime < @To", "PatientLogDetail",
                P("@From", new DateTime(Convert.ToInt32(fromYear), Convert.ToInt32(fromMonth), 1)),
                P("@To", new DateTime(Convert.ToInt32(toYear), Convert.ToInt32(toMonth), 1)));
        }

        /// <summary>
        /// MIN and MAX of an empty table return NULL, and Convert.ToDateTime throws
        /// InvalidCastException on the DBNull that results.
        /// </summary>
        public DateTime Get_minDateVisit() { return Convert.ToDateTime(Scalar("SELECT MIN(VisitDateTime) FROM PatientLogDetail")); }
        public DateTime Get_maxDateVisit() { return Convert.ToDateTime(Scalar("SELECT MAX(VisitDateTime) FROM PatientLogDetail")); }

        // ---- visit record (FormPatientDetail) ----
        private const string VisitColumns = "@VisitDateTime, @ReferBy, @ReasonForVisit, @ProblemArea, @Cytology_id, @Contraception_Id, " +
            "@Gynecologic_Id, @Histology_Id, @PartnerSmoker, @UnknowMenDate, @Menopause, @CesareanSection, @BiopsyTakenPcs, @PhysicianAssistID";
        /// <summary>
        /// EXEC passes these by position to Add_ColpoAssessment and Update_ColpoAssessment. Each
        /// name must be a column of the Visit table of Get_PatientVisit. Pic1 and Pic2 are byte[]
        /// there and go as varbinary(max).
        /// </summary>
        private const string AssessmentColumns = "@Anatomy_id, @Margin_id, @Colour_id, @Vessels_id, @Iodine_id, @tZoneType_id, @Pic1, @Pic2";

        // Runs the statement with the row's values as its @parameters; returns the first value it selects.
        private object ExecuteRow(string sql, DataRow row)
        {
            using (SqlConnection conn = new SqlConnection(m_connectionString))
            {
                // The row's table supplies the parameter list and types, just as for an adapter
                // command, so every @name in sql must be a column of that table.
                SqlCommand cmd = AdapterCommand(conn, sql, row.Table);
                // Current row values are copied as they are; DBNull stays DBNull and reaches the
                // procedure as NULL.
                foreach (SqlParameter p in cmd.Parameters) p.Value = row[p.SourceColumn];
                conn.Open();
                return cmd.ExecuteScalar();
            }
        }

        // Table "Visit": the patient's visits, each with its colposcopic assessment.
        public DataSet Get_PatientVisit(int patientId)
        {
            // The LEFT JOIN leaves ColpoAssessment_ID null for a visit without an assessment, and
            // Save_PatientVisit uses that to choose between adding and updating.
            return Fill("SELECT d.*, a.ColpoAssessment_ID, a.Anatomy_id, a.Margin_id, a.Colour_id, a.Vessels_id, a.Iodine_id, a.tZoneType_id, a.Pic1, a.Pic2 " +
                "FROM PatientLogDetail d LEFT JOIN ColpoAssessment a ON a.PatientLogDetail_ID = d.PatientLogDetail_ID " +
                "WHERE d.Patient_ID = @Patient_ID ORDER BY d.VisitDateTime", "Visit", P("@Patient_ID", patientId));
        }

        // Adds the visit (a row of Get_PatientVisit without PatientLogDetail_ID) or updates it, with its assessment.
        public int Save_PatientVisit(DataRow visit)
        {
            // A null PatientLogDetail_ID marks a visit not yet in the database.
            if (visit["PatientLogDetail_ID"] == DBNull.Value)
            {
                // The physician is taken from the account link named by PatientLog_ID and written
                // into the row, so the next EXEC sends it.
                visit["Physician_ID"] = Scalar("SELECT Physician_ID FROM PatientLog WHERE PatientLog_ID = @PatientLog_ID", P("@PatientLog_ID", visit["PatientLog_ID"]));
                // The first value Add_PatientLogDetail selects is stored as the new visit id. The
                // assessment step below needs it, so this must run first.
                visit["PatientLogDetail_ID"] = ExecuteRow("EXEC Add_PatientLogDetail @Patient_ID, @PatientLog_ID, @Physician_ID, @InstallUnit_id, " + VisitColumns, visit);
            }
            else
                ExecuteRow("EXEC Update_PatientLogDetail @PatientLogDetail_ID, " + VisitColumns, visit);
            // On the add path, @PatientLogDetail_ID now carries the id just stored, which is how
            // the new assessment is tied to the new visit.
            ExecuteRow(visit["ColpoAssessment_ID"] == DBNull.Value ? "EXEC Add_ColpoAssessment @PatientLogDetail_ID, " + AssessmentColumns
                : "EXEC Update_ColpoAssessment @ColpoAssessment_ID, " + AssessmentColumns, visit);
            // Returns the visit id, whether new or existing.
            return Convert.ToInt32(visit["PatientLogDetail_ID"]);
        }

        // A reminder for the patient of this account, with the first status.
        public int Add_ReminderLog(int patientLogId, string note, DateTime dueDate)
        {
            // The INSERT takes its patient and physician from the account link. An unknown
            // patientLogId inserts nothing and returns 0. NoteDateTime is this machine's local
            // clock, and an empty Status list leaves the status NULL.
            return Execute("INSERT INTO ReminderLog (Patient_ID, Physician_ID, Note, NoteDateTime, DueDateTime, Status_ID) " +
                "SELECT Patient_ID, Physician_ID, @Note, @NoteDateTime, @DueDateTime, (SELECT MIN(Status_id) FROM Status) FROM PatientLog WHERE PatientLog_ID = @PatientLog_ID",
                P("@Note", note), P("@NoteDateTime", DateTime.Now), P("@DueDateTime", dueDate), P("@PatientLog_ID", patientLogId));
        }

        public DataSet Get_VisitClip(int patientLogDetailId)
        {
            // Only file names are stored, not the clips themselves.
            return Fill("SELECT ClipFileName FROM ClipLog WHERE PatientLogDetail_ID = @PatientLogDetail_ID", "ClipLog", P("@PatientLogDetail_ID", patientLogDetailId));
        }

        public int Add_VisitClip(int patientLogDetailId, string clipFileName)
        {
            // Returns 1 for the inserted row.
            return Execute("INSERT INTO ClipLog (PatientLogDetail_ID, ClipFileName) VALUES (@PatientLogDetail_ID, @ClipFileName)",
                P("@PatientLogDetail_ID", patientLogDetailId), P("@ClipFileName", clipFileName));
        }

        // ---- pictures of a visit (FormPatientDetail) ----
        public DataSet Get_Image(int patientLogDetailId)
        {
            // Pictures come back ordered by ImageList_ID, and each row carries the id that
            // Delete_Image takes.
            return Fill("SELECT ImageList_ID, Picture FROM ImageList WHERE PatientLogDetail_ID = @PatientLogDetail_ID ORDER BY ImageList_ID",
                "ImageList", P("@PatientLogDetail_ID", patientLogDetailId));
        }

        // The picture goes in as the type of the column in use: image ("imageType") or varbinary(max) after the migration.
        public int Add_Image(int patientLogDetailId, byte[] picture, string dbVersion)
        {
            // Any dbVersion other than "imageType" selects VarBinary, so the caller must pass
            // "imageType" while IsUsingVarBinary is still false.
            SqlParameter pic = new SqlParameter("@Picture", dbVersion == "imageType" ? SqlDbType.Image : SqlDbType.VarBinary) { Value = picture };
            // Size -1 declares varbinary(max). The image type needs no size.
            if (pic.SqlDbType == SqlDbType.VarBinary) pic.Size = -1;
            return Execute("EXEC Add_Image @PatientLogDetail_ID, @Picture", P("@PatientLogDetail_ID", patientLogDetailId), pic);
        }

        public int Delete_Image(int imageListId)
        {
            // Returns 1 when the picture existed and 0 otherwise.
            return Execute("DELETE FROM ImageList WHERE ImageList_ID = @ImageList_ID", P("@ImageList_ID", imageListId));
        }
    }
}
