// Stand-in for the Crystal Reports engine (CrystalDecisions.CrystalReports.Engine), which cannot be had here.
// It renders nothing and reads no .rpt layout: Load records the file name, and the tables the program binds with
// SetDataSource are kept so that CrystalReportViewer can show them.
using System;
using System.Collections.Generic;
using System.Data;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument : IDisposable
    {
        public bool IsLoaded { get; private set; }
        public string FileName { get; private set; }
        public Database Database { get; } = new Database();
        public void Load(string filename) { FileName = filename; IsLoaded = true; }
        public void Dispose() { IsLoaded = false; }
    }

    public class Database { public Tables Tables { get; } = new Tables(); }

    // Without a layout the table count is not known: the collection holds as many tables as the program binds.
    public class Tables : List<Table>
    {
        public new Table this[int index]
        {
            get { while (Count <= index) Add(new Table()); return base[index]; }
        }
    }

    public class Table
    {
        public DataTable DataSource { get; private set; }
        public void SetDataSource(DataTable dataTable) { DataSource = dataTable; }
    }
}
