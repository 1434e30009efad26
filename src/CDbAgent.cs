using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace DbAgent
{
    public class CDbAgent
    {
        // SKELETON: every "throw new NotImplementedException()" below is still to be written.
        private readonly string m_connectionString;

        public CDbAgent(string server, string login, string password, string database)
        {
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
            SqlCommand cmd = new SqlCommand(sql, conn) { CommandTimeout = 0 };
            cmd.Parameters.AddRange(parameters);
            return cmd;
        }

        private DataSet Fill(string sql, string tableName, params SqlParameter[] parameters)
        {
            DataSet ds = new DataSet();
            using (SqlConnection conn = new SqlConnection(m_connectionString))
            using (SqlDataAdapter da = new SqlDataAdapter(NewCommand(conn, sql, parameters)))
                da.Fill(ds, tableName);
            return ds;
        }

        private int Execute(string sql, params SqlParameter[] parameters)
        {
            using (SqlConnection conn = new SqlConnection(m_connectionString))
            {
                conn.Open();
                return NewCommand(conn, sql, parameters).ExecuteNonQuery();
            }
        }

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
            using (SqlConnection conn = new SqlConnection(m_connectionString))
            {
                conn.Open();
                using (SqlTransaction tr = conn.BeginTransaction())
                {
                    int n = 0;
                    foreach (string sql in statements)
                    {
                        SqlCommand cmd = NewCommand(conn, sql, Array.ConvertAll(parameters, p => (SqlParameter)((ICloneable)p).Clone()));
                        cmd.Transaction = tr;
                        n = cmd.ExecuteNonQuery();
                    }
                    tr.Commit();
                    return n;
                }
            }
        }

        private static SqlParameter P(string name, object value)
        {
            return new SqlParameter(name, value ?? DBNull.Value);
        }

        // A command of a DataAdapter: each @Name takes the value of the table's column Name.
        private SqlCommand AdapterCommand(SqlConnection conn, string sql, DataTable table)
        {
            if (sql == null) return null;
            SqlCommand cmd = NewCommand(conn, sql, new SqlParameter[0]);
            foreach (Match m in Regex.Matches(sql, @"@(\w+)"))
            {
                if (cmd.Parameters.Contains(m.Value)) continue;
                SqlParameter p = cmd.Parameters.Add(new SqlParameter { ParameterName = m.Value, SourceColumn = m.Groups[1].Value });
                if (table.Columns[p.SourceColumn].DataType == typeof(byte[])) { p.SqlDbType = SqlDbType.VarBinary; p.Size = -1; }
            }
            return cmd;
        }

        // Saves the added, changed and deleted rows of the table; SqlException goes to the caller.
        private int SaveRows(DataTable table, string insert, string update, string delete)
        {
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
            if (procedures)
                return SaveRows(table, "EXEC Add_" + name + " @" + column, "EXEC Update_" + name + " @" + key + ", @" + column,
                    "EXEC Delete_" + name + " @" + key);
            return SaveRows(table, "INSERT INTO " + name + " (" + column + ") VALUES (@" + column + ")",
                "UPDATE " + name + " SET " + column + " = @" + column + " WHERE " + key + " = @" + key,
                "DELETE FROM " + name + " WHERE " + key + " = @" + key);
        }

        private const string PhysicianColumns = "@Initial, @FirstName, @LastName, @PositionDes, @Login, @Password, @AuthorizeCode, " +
            "@HomeAddr, @HomeTel, @MobileTel, @OfficeTel, @Email, @bAdmin, @bHideProcess, @bHideList";
        private const string PatientColumns = "@FirstName, @LastName, @Initial, @Sex, @BirthDate, @HN, @IdCard";

        private static SqlParameter[] PatientParameters(string firstName, string lastName, string initial, string sex, DateTime birthDate, string hn, string idCard)
        {
            return new[] { P("@FirstName", firstName), P("@LastName", lastName), P("@Initial", initial), P("@Sex", sex),
                P("@BirthDate", birthDate), P("@HN", hn), P("@IdCard", idCard) };
        }

        // ---- connection / generic ----
        public DataSet QueryString(string sql) { return Fill(sql, "Table"); }

        public void AttachedDB(string databaseName, string mdfPath, string ldfPath)
        {
            Execute("EXEC sp_attach_db @dbname, @filename1, @filename2", P("@dbname", databaseName), P("@filename1", mdfPath), P("@filename2", ldfPath));
        }

        // ---- patients, physicians, reminders, station (issue 4) ----
        public DataSet Get_Physician() { return Fill("SELECT * FROM Physician", "Physician"); }
        public DataSet Get_PhysicianUnHideList() { return Fill("SELECT * FROM Physician WHERE bHideList = 0", "Physician"); }

        public void Update_Physician(DataSet ds)
        {
            SaveRows(ds.Tables["Physician"], "EXEC Add_Physician " + PhysicianColumns, "EXEC Update_Physician @Physician_ID, " + PhysicianColumns,
                "DELETE FROM Physician WHERE Physician_ID = @Physician_ID");
        }

        public int Add_PhysicianLog(int physicianId, DateTime loginTime)
        {
            try
            {
                return Convert.ToInt32(Scalar("INSERT INTO PhysicianLog (Physician_ID, LoginDateTime) VALUES (@Physician_ID, @LoginDateTime); SELECT SCOPE_IDENTITY()",
                    P("@Physician_ID", physicianId), P("@LoginDateTime", loginTime)));
            }
            catch { return -1; }
        }

        public void Add_PhysicianLogDetail(int physicianLogId, int patientId, int n, string action, string timeText)
        {
            try
            {
                Execute("INSERT INTO PhysicianLogDetail (PhysicianLog_ID, Patient_ID, PatientLogDetail_ID, ActionDes, ActionTime) VALUES (@PhysicianLog_ID, @Patient_ID, @PatientLogDetail_ID, @ActionDes, @ActionTime)",
                    P("@PhysicianLog_ID", physicianLogId), P("@Patient_ID", patientId), P("@PatientLogDetail_ID", n), P("@ActionDes", action), P("@ActionTime", timeText));
            }
            catch { }
        }

        public void Update_PhysicianLogOut(int physicianLogId, DateTime logoutTime)
        {
            try
            {
                Execute("UPDATE PhysicianLog SET LogoutDateTime = @LogoutDateTime WHERE PhysicianLog_ID = @PhysicianLog_ID",
                    P("@LogoutDateTime", logoutTime), P("@PhysicianLog_ID", physicianLogId));
            }
            catch { }
        }

        public void Get_PatientLog(int physicianId, ref DataSet ds)
        {
            ds.Merge(Fill("SELECT * FROM ViewPatientLog WHERE Physician_id = @Physician_ID", "patient_log", P("@Physician_ID", physicianId)));
        }

        public void Get_RegisterPatient(ref DataSet ds)
        {
            ds.Merge(Fill("SELECT * FROM ViewAllPatientLog", "AllPatientLog"));
            ds.Merge(Fill("SELECT * FROM Patient", "Patient"));
        }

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

        public int Add_NewPatient(string firstName, string lastName, string initial, string sex, string birthDateEnGb, string hn, string idCard)
        {
            return Execute("INSERT INTO Patient (FirstName, LastName, Initial, Sex, BirthDate, HN, IdCard) VALUES (" + PatientColumns + ")",
                PatientParameters(firstName, lastName, initial, sex, DateTime.Parse(birthDateEnGb, new CultureInfo("en-GB")), hn, idCard));
        }

        public void Update_Patient(int patientId, string firstName, string lastName, string initial, string sex, DateTime birthDate, string hn, string idCard)
        {
            SqlParameter[] p = PatientParameters(firstName, lastName, initial, sex, birthDate, hn, idCard);
            Execute("EXEC Update_Patient @Patient_ID, " + PatientColumns, new[] { P("@Patient_ID", patientId) }.Concat(p).ToArray());
        }

        // The patient's account links go with it; visits and reminders refuse the delete.
        public int Delete_Patient(int patientId)
        {
            return ExecuteInTransaction(new[] { P("@Patient_ID", patientId) },
                "DELETE FROM PatientLog WHERE Patient_ID = @Patient_ID", "DELETE FROM Patient WHERE Patient_ID = @Patient_ID");
        }

        // Number of other patients with this ID card number / HN.
        public int Check_IdCard(string idCard, string patientId) { return CountOthers("IdCard", idCard, patientId); }
        public int Check_Hn(string hn, string patientId) { return CountOthers("HN", hn, patientId); }

        private int CountOthers(string column, string value, string patientId)
        {
            try
            {
                return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM Patient WHERE " + column + " = @Value AND Patient_ID <> @Patient_ID",
                    P("@Value", value), P("@Patient_ID", Convert.ToInt32(patientId))));
            }
            catch { return 0; }
        }

        public void Get_ReminderLog(int physicianId, ref DataSet ds)
        {
            ds.Merge(Fill("SELECT r.Physician_ID AS Physician_id, p.Initial, p.FirstName, p.LastName, r.Note, r.ReminderLog_ID AS ReminderLog_id, " +
                "p.BirthDate, p.Sex, r.NoteDateTime, r.Status_ID AS Status_id, r.DueDateTime, r.Patient_ID " +
                "FROM ReminderLog r INNER JOIN Patient p ON p.Patient_ID = r.Patient_ID WHERE r.Physician_ID = @Physician_ID",
                "Reminder_log", P("@Physician_ID", physicianId)));
            ds.Merge(Get_Status());
        }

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
            return Fill("SELECT u.InstallUnit_id, u.UnitName, u.Location, u.InstallOrganize_id, u.InstallSite_id, o.OrganizeName, o.Addr, " +
                "o.ReportLine1, o.ReportLine2, o.Logo, s.SiteName, s.SiteAddr FROM InstallUnit u " +
                "LEFT JOIN InstallOrganize o ON o.InstallOrganize_id = u.InstallOrganize_id " +
                "LEFT JOIN InstallSite s ON s.InstallSite_id = u.InstallSite_id", "InstallUnit");
        }

        // The station rows join unit, organisation and site: a changed row writes all three.
        public void Update_InstallUnit(DataSet ds)
        {
            SaveRows(ds.Tables["InstallUnit"],
                "INSERT INTO InstallUnit (UnitName, Location, InstallOrganize_id, InstallSite_id) VALUES (@UnitName, @Location, @InstallOrganize_id, @InstallSite_id)",
                "UPDATE InstallUnit SET UnitName = @UnitName, Location = @Location, InstallOrganize_id = @InstallOrganize_id, InstallSite_id = @InstallSite_id WHERE InstallUnit_id = @InstallUnit_id; " +
                "UPDATE InstallOrganize SET OrganizeName = @OrganizeName, Addr = @Addr, ReportLine1 = @ReportLine1, ReportLine2 = @ReportLine2, Logo = @Logo WHERE InstallOrganize_id = @InstallOrganize_id; " +
                "UPDATE InstallSite SET SiteName = @SiteName, SiteAddr = @SiteAddr WHERE InstallSite_id = @InstallSite_id", null);
        }

        public string Get_InstallUnitName(int installUnitId)
        {
            return Convert.ToString(Scalar("SELECT UnitName FROM InstallUnit WHERE InstallUnit_id = @InstallUnit_id", P("@InstallUnit_id", installUnitId)));
        }

        // ---- clip list and master lists (issue 5) ----
        public DataSet Get_PatientClipList(int patientId) { return Fill("EXEC GetPatientClipList @Patient_ID", "PatientClipList", P("@Patient_ID", patientId)); }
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
        public DataSet Get_Status() { return Fill("SELECT Status_id, StatusDes FROM Status", "Status"); }
        public int Update_status(DataSet ds) { return SaveList(ds.Tables[0], "Status", "Status_id", "StatusDes", false); }
        public DataSet Get_Initial() { return Fill("SELECT InitialID, Initial FROM Initial", "Initial"); }
        public int Update_Initial(DataSet ds) { return SaveList(ds.Tables[0], "Initial", "InitialID", "Initial", false); }
        public DataSet Get_InitialPatient() { return Fill("SELECT InitialID, Initial FROM InitialPatient", "InitialPatient"); }
        public int Update_InitialPatient(DataSet ds) { return SaveList(ds.Tables[0], "InitialPatient", "InitialID", "Initial", false); }
        public DataSet Get_SexPatient() { return Fill("SELECT SexId, Sex FROM SexPatient", "SexPatient"); }
        public int Update_SexPatient(DataSet ds) { return SaveList(ds.Tables[0], "SexPatient", "SexId", "Sex", false); }

        // ---- schema checks and migrations (issue 9) ----
        public bool CheckVersion7schema() { throw new NotImplementedException(); }
        public bool CheckVersion720schema() { throw new NotImplementedException(); }
        public bool CheckVersion9014schema() { throw new NotImplementedException(); }
        public bool CheckVersion1006schema() { throw new NotImplementedException(); }
        public bool CheckVersion101schema() { throw new NotImplementedException(); }
        public bool CheckVersion1104schema() { throw new NotImplementedException(); }
        public void Update_version(string version) { throw new NotImplementedException(); }
        public string Add_VersionCollum_InstallOrganize() { throw new NotImplementedException(); }
        public string Change_VersionCollumSize_InstallOrganize() { throw new NotImplementedException(); }
        public string Create_tZoneTypeTable() { throw new NotImplementedException(); }
        public string Add_SeenColumnToAssessment() { throw new NotImplementedException(); }
        public string Add_tZoneTypeConstain1() { throw new NotImplementedException(); }
        public string Add_tZoneTypeConstain2() { throw new NotImplementedException(); }
        public string Add_tZoneTypeAddStoreProcedure() { throw new NotImplementedException(); }
        public string Add_tZoneTypeDeleteStoreProcedure() { throw new NotImplementedException(); }
        public string Add_tZoneTypeGetStoreProcedure() { throw new NotImplementedException(); }
        public string Add_tZoneTypeUpdateStoreProcedure() { throw new NotImplementedException(); }
        public string Alter_Add_ColpoAssessment() { throw new NotImplementedException(); }
        public string Alter_Update_ColpoAssessment() { throw new NotImplementedException(); }
        public string Add_IdCard_patient() { throw new NotImplementedException(); }
        public string Add_IdCard_ViewPatientLog() { throw new NotImplementedException(); }
        public string Add_IdCard_UpdatePatient() { throw new NotImplementedException(); }
        public string Add_IdCard_ViewAllPatientLog() { throw new NotImplementedException(); }
        public string Add_IdCard_AddNewPatientAccount() { throw new NotImplementedException(); }
        public string CreatViewClipList() { throw new NotImplementedException(); }
        public string CreatGetPatientClipList() { throw new NotImplementedException(); }
        public string Add_new12CollumnToPatientLogDetail() { throw new NotImplementedException(); }
        public string Add_tableCytology() { throw new NotImplementedException(); }
        public string Add_tableContraception() { throw new NotImplementedException(); }
        public string Add_tableGynecologic() { throw new NotImplementedException(); }
        public string Add_tableHistrology() { throw new NotImplementedException(); }
        public string Add_StoreGet_Cytology() { throw new NotImplementedException(); }
        public string Add_StoreGet_Contraception() { throw new NotImplementedException(); }
        public string Add_StoreGet_Gynecologic() { throw new NotImplementedException(); }
        public string Add_StoreGet_Histology() { throw new NotImplementedException(); }
        public string Add_StoreUpdate_Cytology() { throw new NotImplementedException(); }
        public string Add_StoreUpdate_Contraception() { throw new NotImplementedException(); }
        public string Add_StoreUpdate_Genecologic() { throw new NotImplementedException(); }
        public string Add_StoreUpdate_Histology() { throw new NotImplementedException(); }
        public string Add_StoreDelete_Cytology() { throw new NotImplementedException(); }
        public string Add_StoreDelete_Contraception() { throw new NotImplementedException(); }
        public string Add_StoreDelete_Gynecologic() { throw new NotImplementedException(); }
        public string Add_StoreDelete_Histology() { throw new NotImplementedException(); }
        public string Add_StoreAdd_Contraception() { throw new NotImplementedException(); }
        public string Add_StoreAdd_Cytology() { throw new NotImplementedException(); }
        public string Add_StoreAdd_Gynecologic() { throw new NotImplementedException(); }
        public string Add_StoreAdd_Histology() { throw new NotImplementedException(); }
        public string Add_Default_Cytology() { throw new NotImplementedException(); }
        public string Add_Default_Contraception() { throw new NotImplementedException(); }
        public string Add_Default_Gynecologic() { throw new NotImplementedException(); }
        public string Add_Default_Histology() { throw new NotImplementedException(); }
        public string RevisedV7_Add_PatientLogDetail() { throw new NotImplementedException(); }
        public string RevisedV7_UpdatePatientLogDetail() { throw new NotImplementedException(); }
        public string Refresh_AlterView_PatientLogDetail() { throw new NotImplementedException(); }
        public string Add_new2CollumnToColpoAssessment() { throw new NotImplementedException(); }
        public string RevisedV7_Add_ColpoAssessment() { throw new NotImplementedException(); }
        public string RevisedV7_Update_ColpoAssessment() { throw new NotImplementedException(); }
        public string Add_View_ExcelColpoAssessment() { throw new NotImplementedException(); }
        public string Add_View_ExcelPatientLogDetail() { throw new NotImplementedException(); }
        public string Update_NewRemove2FieldFromPatientLogDetail() { throw new NotImplementedException(); }
        public string Add_PartnerSmokerCollumnToPatientLogDetail() { throw new NotImplementedException(); }
        public string RevisedV720_Add_PatientLogDetail() { throw new NotImplementedException(); }
        public string RevisedV720_UpdatePatientLogDetail() { throw new NotImplementedException(); }
        public string Add_V9014FieldToPatientLogDetail() { throw new NotImplementedException(); }
        public string RevisedV9014_Add_PatientLogDetail() { throw new NotImplementedException(); }
        public string RevisedV9014_UpdatePatientLogDetail() { throw new NotImplementedException(); }
        public string Alter_TablePhysicianAddBhideList() { throw new NotImplementedException(); }
        public string Alter_Add_Physician1006() { throw new NotImplementedException(); }
        public string Alter_Update_Physician1006() { throw new NotImplementedException(); }
        public string RevisedV101_CreatInitialTable() { throw new NotImplementedException(); }
        public string RevisedV101_AlterInitialSize() { throw new NotImplementedException(); }
        public string Add_PhysicianAssistID_PatientLogDetail() { throw new NotImplementedException(); }
        public string RevisedV1010_Add_PatientLogDetail() { throw new NotImplementedException(); }
        public string RevisedV1010_UpdatePatientLogDetail() { throw new NotImplementedException(); }
        public string RevisedV1104_CreatInitialPatientTable() { throw new NotImplementedException(); }
        public string RevisedV1104_CreatSexPatientTable() { throw new NotImplementedException(); }
        public string RevisedV1104_CreatePhysicianLogAndLogDetailTable() { throw new NotImplementedException(); }
        public string FullCharToNvarcharMigration() { throw new NotImplementedException(); }

        // ---- image VarBinary migration (issue 9) ----
        public bool IsUsingVarBinary { get { throw new NotImplementedException(); } }
        public bool HasVarBinColumns() { throw new NotImplementedException(); }
        public bool HasOldImageColumns() { throw new NotImplementedException(); }
        public string Add_VarBinIntoImage() { throw new NotImplementedException(); }
        public string Copy_ImageIntoVariableBinary() { throw new NotImplementedException(); }
        public DataTable Recheck_ImageVsVarBinForImagelistAndColoAsses() { throw new NotImplementedException(); }
        public void RenameColumnsToVarBin() { throw new NotImplementedException(); }
        public void RenameColumnsToImage() { throw new NotImplementedException(); }
        public string DeleteOldImageColumns() { throw new NotImplementedException(); }
        public string Alter_Add_ImageUseVarBin() { throw new NotImplementedException(); }
        public string Alter_Update_ImageUseVarBin() { throw new NotImplementedException(); }
        public string Alter_Add_ColpoAssessmentUseVarBin() { throw new NotImplementedException(); }
        public string Alter_Update_ColpoAssessmentUseVarBin() { throw new NotImplementedException(); }

        // ---- reports (issue 5) ----
        public DataSet Get_VisitStatisticReportByPhysician(int physicianId)
        {
            return Fill("SELECT * FROM ViewPatientLog WHERE Physician_id = @Physician_ID", "patient_log", P("@Physician_ID", physicianId));
        }

        public DataSet Get_ReminderReport(int a, int physicianId, int c)
        {
            return Fill("SELECT r.ReminderLog_ID, p.Initial, p.FirstName, p.LastName, p.HN, r.Note, r.NoteDateTime, r.DueDateTime, s.StatusDes " +
                "FROM ReminderLog r INNER JOIN Patient p ON p.Patient_ID = r.Patient_ID LEFT JOIN Status s ON s.Status_id = r.Status_ID " +
                "WHERE r.Physician_ID = @Physician_ID", "Reminder_log", P("@Physician_ID", physicianId));
        }

        public DataSet Get_PatientLogDetail() { return Fill("SELECT * FROM View_PatientLogDetail", "PatientLogDetail"); }

        // Visits from the first day of fromMonth/fromYear up to, not including, the first day of toMonth/toYear.
        public DataSet Get_PatientLogDetail(string fromMonth, string fromYear, string toMonth, string toYear)
        {
            return Fill("SELECT * FROM View_PatientLogDetail WHERE VisitDateTime >= @From AND VisitDateTime < @To", "PatientLogDetail",
                P("@From", new DateTime(Convert.ToInt32(fromYear), Convert.ToInt32(fromMonth), 1)),
                P("@To", new DateTime(Convert.ToInt32(toYear), Convert.ToInt32(toMonth), 1)));
        }

        public DateTime Get_minDateVisit() { return Convert.ToDateTime(Scalar("SELECT MIN(VisitDateTime) FROM PatientLogDetail")); }
        public DateTime Get_maxDateVisit() { return Convert.ToDateTime(Scalar("SELECT MAX(VisitDateTime) FROM PatientLogDetail")); }
    }
}
