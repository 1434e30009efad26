using System;
using DbAgent;

namespace Colposcopy.RSIP.ClassMigration
{
    /// <summary>
    /// Gives the master database's data and log files a fixed 64 MB growth instead of a percentage.
    /// </summary>
    public class MasterDbTuner
    {
        private readonly CDbAgent m_dbAgent;
        private readonly string m_logFile;

        public MasterDbTuner(string logFile, CDbAgent dbA)
        {
            m_logFile = logFile;
            m_dbAgent = dbA;
        }

        public void Tune()
        {
            SqlServerConfigurator.Run(m_dbAgent, m_logFile, "MasterDb file growth 64 MB",
                "ALTER DATABASE master MODIFY FILE (NAME = master, FILEGROWTH = 64MB);" +
                " ALTER DATABASE master MODIFY FILE (NAME = mastlog, FILEGROWTH = 64MB);" +
                " SELECT name, size / 128 AS size_mb, growth / 128 AS growth_mb FROM master.sys.database_files");
        }
    }
}
