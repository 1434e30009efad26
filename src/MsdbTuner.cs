/*
 * Deletes msdb's backup history and job history older than 30 days in one batch through
 * SqlServerConfigurator.Run. That batch logs either the number of backup sets left or the server's
 * refusal to the log file.
 */
using System;
using DbAgent;

namespace Colposcopy.RSIP.ClassMigration
{
    /// <summary>
    /// Trims msdb's backup and job history older than 30 days.
    /// </summary>
    public class MsdbTuner
    {
        private readonly CDbAgent m_dbAgent;
        private readonly string m_logFile;

        public MsdbTuner(string logFile, CDbAgent dbA)
        {
            m_logFile = logFile;
            m_dbAgent = dbA;
        }

        public void Tune()
        {
            // The 30-day cutoff comes from the server's clock (GETDATE), not the client's.
            SqlServerConfigurator.Run(m_dbAgent, m_logFile, "Msdb history older than 30 days deleted",
                "DECLARE @oldest datetime = DATEADD(day, -30, GETDATE());" +
                " EXEC msdb.dbo.sp_delete_backuphistory @oldest_date = @oldest;" +
                " EXEC msdb.dbo.sp_purge_jobhistory @oldest_date = @oldest;" +
                " SELECT COUNT(*) AS backupsets_left FROM msdb.dbo.backupset");
        }
    }
}
