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

    public DbFixture()
    {
        server = new SqlServerStandIn.Server(folder);
        var errors = server.RunScript(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Colposcopy.sql"));
        if (errors.Count > 0) throw new InvalidOperationException("data/Colposcopy.sql: " + string.Join("\n", errors));
        Server = "127.0.0.1," + server.Start();
        Agent = new CDbAgent(Server, "sa", "sa", "Colposcopy");
    }

    public void Dispose()
    {
        server.Stop();
        try { Directory.Delete(folder, true); } catch { }
    }
}

[CollectionDefinition("Db")]
public class DbCollection : ICollectionFixture<DbFixture> { }
