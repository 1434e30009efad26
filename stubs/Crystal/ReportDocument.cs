// SKELETON stand-in for Crystal Reports' report engine: to be written
using System;
using System.Data;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument : IDisposable
    {
        public bool IsLoaded { get; set; }
        public Database Database { get; } = new Database();
        public void Load(string path) { throw new NotImplementedException(); }
        public void Dispose() { }
    }
    public class Database { public Table[] Tables = new Table[0]; }
    public class Table { public void SetDataSource(DataTable t) { throw new NotImplementedException(); } }
}
