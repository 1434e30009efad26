using System;
using System.IO;
using DbAgent;
using Xunit;

// One SQL Server stand-in for the test run, in this process on a free port, with a fresh Colposcopy
// database made by data/Colposcopy.sql in a new temporary folder.
public class DbFixture : IDisposable
{
    readonly SqlServerStandIn.Server server;
    public readonly string folder = Path.Combine(Path.GetTempPath(), "colposcopy-db-" + Guid.NewGuid().ToString("N"));

    public string Server { get; }
    public CDbAgent Agent { get; }

    public DbFixture() : this("Colposcopy.sql") { }

    protected DbFixture(string script)
    {
        server = new SqlServerStandIn.Server(folder);
        var errors = server.RunScript(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, script));
        if (errors.Count > 0) throw new InvalidOperationException(script + ": " + string.Join("\n", errors));
        Server = "127.0.0.1," + server.Start();
        Agent = new CDbAgent(Server, "sa", "sa", "Colposcopy");
    }

    public void Dispose()
    {
        server.Stop();
        try { Directory.Delete(folder, true); } catch { }
    }
}

// A database from before the 7.0 upgrade, with rows in it.
public class OldDbFixture : DbFixture { public OldDbFixture() : base("Colposcopy.old.sql") { } }

// A database whose pictures are in image columns, as before the VarBinary switch.
public class ImageDbFixture : DbFixture
{
    public const string ImageColumns = "ALTER TABLE ImageList DROP COLUMN Picture; ALTER TABLE ImageList ADD Picture image NULL;" +
        " ALTER TABLE ColpoAssessment DROP COLUMN Pic1; ALTER TABLE ColpoAssessment ADD Pic1 image NULL;" +
        " ALTER TABLE ColpoAssessment DROP COLUMN Pic2; ALTER TABLE ColpoAssessment ADD Pic2 image NULL;";

    public ImageDbFixture() { Agent.QueryString(ImageColumns); }
}

[CollectionDefinition("Db")]
public class DbCollection : ICollectionFixture<DbFixture> { }
