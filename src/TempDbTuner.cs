using System;
using System.Data;
using DbAgent;

namespace Colposcopy.RSIP.ClassMigration
{
    /// <summary>
    /// Gives tempdb one data file per logical CPU, up to 8, beside its first file. New files take
    /// effect after the SQL Server service restarts.
    /// </summary>
    public class TempDbTuner
    {
        private readonly CDbAgent m_dbAgent;
        private readonly string m_logFile;

        public TempDbTuner(string logFile, CDbAgent dbA)
        {
            m_logFile = logFile;
            m_dbAgent = dbA;
        }

        public void Tune()
        {
            DataSet ds = SqlServerConfigurator.Run(m_dbAgent, m_logFile, "TempDb CPUs and data files",
                "SELECT cpu_count FROM sys.dm_os_sys_info; SELECT physical_name FROM tempdb.sys.database_files WHERE type = 0");
            if (ds == null || ds.Tables.Count < 2 || ds.Tables[1].Rows.Count == 0)
                return;
            int files = Math.Min(8, Convert.ToInt32(ds.Tables[0].Rows[0][0]));
            // The new files go beside the first one, in the server's own path form.
            string first = ds.Tables[1].Rows[0][0].ToString();
            string folder = first.Substring(0, first.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
            int count = ds.Tables[1].Rows.Count;
            for (int i = ds.Tables[1].Rows.Count + 1; i <= files; i++)
            {
                if (SqlServerConfigurator.Run(m_dbAgent, m_logFile, "TempDb add file tempdev" + i,
                    "ALTER DATABASE tempdb ADD FILE (NAME = tempdev" + i + ", FILENAME = '" + folder + "tempdev" + i + ".ndf" +
                    "', SIZE = 64MB, FILEGROWTH = 64MB)") != null)
                    count++;
            }
            ClassLogManager.Write(m_logFile, "TempDb has " + count + " data files");
        }
    }
}
