using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Colposcopy;
using LibConfigureFile;
using Xunit;

public class ConfigureFileTests
{
    private static string tempConf()
    {
        return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".conf");
    }

    [Fact]
    public void FailedReadsGiveTheCodesTheStartupTests()
    {
        string path = tempConf();
        var cf = new ClassConfigureFile(path);
        Assert.Null(cf.read("/colposcopy/config/server"));
        Assert.Equal(-2147024894, cf.hresult);
        File.WriteAllText(path, "<colposcopy><config></config></colposcopy>");
        cf.read("/colposcopy/config/server");
        Assert.Equal(-2147467261, cf.hresult);
        File.WriteAllText(path, "<colposcopy><config>");
        cf.read("/colposcopy/config/server");
        Assert.Equal(-2146232000, cf.hresult);
        Assert.False(cf.accessSucceeded);
    }

    [Fact]
    public void CreatedAndUpdatedKeysAreSaved()
    {
        string path = tempConf();
        File.WriteAllText(path, "<colposcopy><config></config></colposcopy>");
        var cf = new ClassConfigureFile(path);
        Assert.True(cf.create("/colposcopy/config", "server", "a"));
        cf.update("/colposcopy/config/server", "b");
        Assert.Equal("b", new ClassConfigureFile(path).read("/colposcopy/config/server"));
        Assert.True(cf.accessSucceeded);
    }

    /// <summary>
    /// Runs Mainform's start-up on a file written by createXmlConfFile: no message box may appear
    /// before the database check starts. The server there refuses every connection, so the check
    /// is led through its "go on" answers and the start-up ends in its own catch.
    /// </summary>
    [Fact]
    public void StartupReadsANewConfFileWithoutUpgrades()
    {
        string path = tempConf();
        var server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        server.BeginAcceptSocket(refuse, server);
        var early = new ConcurrentQueue<string>();
        bool created = false, checkingDb = false;
        var thread = new Thread(() =>
        {
            var form = new Mainform();
            Mainform.ConfigureFile = new ClassConfigureFile(path);
            created = (bool)Dialogs.Call(form, "createXmlConfFile", path);
            Mainform.ConfigureFile.update("/colposcopy/config/server", "127.0.0.1," + ((IPEndPoint)server.LocalEndpoint).Port);
            using (Dialogs.Answer(f =>
            {
                checkingDb |= f is FormConfigureDB;
                if (f is FormEditSql) return DialogResult.OK;
                if (!Dialogs.IsMessageBox(f)) return DialogResult.None;
                if (!checkingDb) early.Enqueue(Dialogs.Text(f));
                return f.Text == "SQL connection fail" ? DialogResult.Yes : DialogResult.No;
            }))
                try { form.Show(); } catch { }
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        Assert.True(thread.Join(TimeSpan.FromMinutes(2)));
        server.Stop();
        Assert.True(created);
        Assert.True(checkingDb);
        Assert.Empty(early);
    }

    private static void refuse(IAsyncResult r)
    {
        var server = (TcpListener)r.AsyncState;
        try { server.EndAcceptSocket(r).Close(); server.BeginAcceptSocket(refuse, server); }
        catch (ObjectDisposedException) { }
    }
}
