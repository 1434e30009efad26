using System;
using System.Data;
using System.Linq;
using DbAgent;
using Colposcopy;

namespace Colposcopy.RSIP.ClassMigration
{
    /// <summary>
    /// Sets max server memory, MAXDOP, the cost threshold for parallelism and the model database's
    /// recovery model from the server's own CPU count and memory, and logs each result.
    /// </summary>
    public class SqlServerConfigurator
    {
        private readonly CDbAgent m_dbAgent;
        private readonly string m_logFile;

        public SqlServerConfigurator(CDbAgent dbA, string logFile)
        {
            m_dbAgent = dbA;
            m_logFile = logFile;
        }

        public void AutoSetup()
        {
            DataSet ds = Run(m_dbAgent, m_logFile, "SQL Server resources",
                "SELECT cpu_count, physical_memory_kb / 1024 AS memory_mb FROM sys.dm_os_sys_info");
            if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                return;
            int cpu = Convert.ToInt32(ds.Tables[0].Rows[0]["cpu_count"]);
            int memory = Convert.ToInt32(ds.Tables[0].Rows[0]["memory_mb"]);
            // The operating system keeps a fifth of the memory, at least 2 GB.
            int maxMemory = Math.Max(512, memory - Math.Max(2048, memory / 5));
            Run(m_dbAgent, m_logFile, "sp_configure max server memory " + maxMemory + " MB, MAXDOP " + Math.Min(8, cpu) + ", cost threshold 50, model recovery SIMPLE",
                "EXEC sp_configure 'show advanced options', 1; RECONFIGURE;" +
                " EXEC sp_configure 'max server memory (MB)', " + maxMemory + ";" +
                " EXEC sp_configure 'max degree of parallelism', " + Math.Min(8, cpu) + ";" +
                " EXEC sp_configure 'cost threshold for parallelism', 50; RECONFIGURE;" +
                " ALTER DATABASE model SET RECOVERY SIMPLE;" +
                " SELECT name, value_in_use FROM sys.configurations WHERE name IN ('max server memory (MB)', 'max degree of parallelism', 'cost threshold for parallelism')");
        }

        /// <summary>
        /// Runs one tuning batch and writes its result rows, or the server's refusal, to the log.
        /// Returns the result, or null when the server refused.
        /// </summary>
        internal static DataSet Run(CDbAgent dbAgent, string logFile, string title, string sql)
        {
            try
            {
                DataSet ds = dbAgent.QueryString(sql);
                string rows = string.Join("; ", ds.Tables.Cast<DataTable>().SelectMany(t => t.Rows.Cast<DataRow>())
                    .Select(r => string.Join(", ", r.Table.Columns.Cast<DataColumn>().Select(c => c.ColumnName + "=" + r[c]))));
                ClassLogManager.Write(logFile, title + ": done " + rows);
                return ds;
            }
            catch (Exception ex)
            {
                ClassLogManager.Write(logFile, title + ": refused by the server: " + CDbAgent.ErrorText(ex));
                return null;
            }
        }
    }
}
