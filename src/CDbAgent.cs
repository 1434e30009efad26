using System;
using System.Data;
using System.Data.SqlClient;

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


        // ---- connection / generic ----
        public DataSet QueryString(string sql) { throw new NotImplementedException(); }
        public void AttachedDB(string databaseName, string mdfPath, string ldfPath) { throw new NotImplementedException(); }

        // ---- patients, physicians, reminders, station (issue 4) ----
        public DataSet Get_Physician() { throw new NotImplementedException(); }
        public DataSet Get_PhysicianUnHideList() { throw new NotImplementedException(); }
        public void Update_Physician(DataSet ds) { throw new NotImplementedException(); }
        public int Add_PhysicianLog(int physicianId, DateTime loginTime) { throw new NotImplementedException(); }
        public void Add_PhysicianLogDetail(int physicianLogId, int patientId, int n, string action, string timeText) { throw new NotImplementedException(); }
        public void Update_PhysicianLogOut(int physicianLogId, DateTime logoutTime) { throw new NotImplementedException(); }
        public void Get_PatientLog(int physicianId, ref DataSet ds) { throw new NotImplementedException(); }
        public void Get_RegisterPatient(ref DataSet ds) { throw new NotImplementedException(); }
        public string Add_NewPatientInAccount(int physicianId, string firstName, string lastName, string initial, string sex, DateTime birthDate, string hn, string idCard) { throw new NotImplementedException(); }
        public int Add_PatientInAccount(int physicianId, int patientId) { throw new NotImplementedException(); }
        public int Add_NewPatient(string firstName, string lastName, string initial, string sex, string birthDateEnGb, string hn, string idCard) { throw new NotImplementedException(); }
        public void Update_Patient(int patientId, string firstName, string lastName, string initial, string sex, DateTime birthDate, string hn, string idCard) { throw new NotImplementedException(); }
        public int Delete_Patient(int patientId) { throw new NotImplementedException(); }
        public int Check_IdCard(string idCard, string patientId) { throw new NotImplementedException(); }
        public int Check_Hn(string hn, string patientId) { throw new NotImplementedException(); }
        public void Get_ReminderLog(int physicianId, ref DataSet ds) { throw new NotImplementedException(); }
        public int Update_RemiderStatus(int reminderLogId, int statusId) { throw new NotImplementedException(); }
        public DataSet Get_InstallUnit() { throw new NotImplementedException(); }
        public void Update_InstallUnit(DataSet ds) { throw new NotImplementedException(); }
        public string Get_InstallUnitName(int installUnitId) { throw new NotImplementedException(); }

        // ---- clip list and master lists (issue 5) ----
        public DataSet Get_PatientClipList(int patientId) { throw new NotImplementedException(); }
        public DataSet Get_Margin() { throw new NotImplementedException(); }
        public int Update_Margin(DataSet ds) { throw new NotImplementedException(); }
        public DataSet Get_Colour() { throw new NotImplementedException(); }
        public int Update_Colour(DataSet ds) { throw new NotImplementedException(); }
        public DataSet Get_Vessels() { throw new NotImplementedException(); }
        public int Update_Vessels(DataSet ds) { throw new NotImplementedException(); }
        public DataSet Get_Iodine() { throw new NotImplementedException(); }
        public int Update_Iodine(DataSet ds) { throw new NotImplementedException(); }
        public DataSet Get_Anatomy() { throw new NotImplementedException(); }
        public int Update_Anatomy(DataSet ds) { throw new NotImplementedException(); }
        public DataSet Get_tZoneType() { throw new NotImplementedException(); }
        public int Update_tZoneType(DataSet ds) { throw new NotImplementedException(); }
        public DataSet Get_Cytology() { throw new NotImplementedException(); }
        public int Update_Cytology(DataSet ds) { throw new NotImplementedException(); }
        public DataSet Get_Contraception() { throw new NotImplementedException(); }
        public int Update_Contraception(DataSet ds) { throw new NotImplementedException(); }
        public DataSet Get_Gynecologic() { throw new NotImplementedException(); }
        public int Update_Gynecologic(DataSet ds) { throw new NotImplementedException(); }
        public DataSet Get_Histology() { throw new NotImplementedException(); }
        public int Update_Histology(DataSet ds) { throw new NotImplementedException(); }
        public DataSet Get_Status() { throw new NotImplementedException(); }
        public int Update_status(DataSet ds) { throw new NotImplementedException(); }
        public DataSet Get_Initial() { throw new NotImplementedException(); }
        public int Update_Initial(DataSet ds) { throw new NotImplementedException(); }
        public DataSet Get_InitialPatient() { throw new NotImplementedException(); }
        public int Update_InitialPatient(DataSet ds) { throw new NotImplementedException(); }
        public DataSet Get_SexPatient() { throw new NotImplementedException(); }
        public int Update_SexPatient(DataSet ds) { throw new NotImplementedException(); }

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
        public DataSet Get_VisitStatisticReportByPhysician(int physicianId) { throw new NotImplementedException(); }
        public DataSet Get_ReminderReport(int a, int physicianId, int c) { throw new NotImplementedException(); }
        public DataSet Get_PatientLogDetail() { throw new NotImplementedException(); }
        public DataSet Get_PatientLogDetail(string fromMonth, string fromYear, string toMonth, string toYear) { throw new NotImplementedException(); }
        public DateTime Get_minDateVisit() { throw new NotImplementedException(); }
        public DateTime Get_maxDateVisit() { throw new NotImplementedException(); }
        // ---- visit record (FormPatientDetail) ----
        public DataSet Get_PatientVisit(int patientLogId) { throw new NotImplementedException(); }
        public int Save_PatientVisit(int patientLogId, int installUnitId, int assistPhysicianId, DataRow visit) { throw new NotImplementedException(); }
        public int Add_ReminderLog(int patientLogId, string note, DateTime dueDate) { throw new NotImplementedException(); }
        public DataSet Get_VisitClip(int patientLogDetailId) { throw new NotImplementedException(); }
        public int Add_VisitClip(int patientLogDetailId, string clipFileName) { throw new NotImplementedException(); }
    }
}
