/*
 * Checks ClassConfigureFile against temporary XML files. A read that fails leaves a different
 * hresult for a missing file, a file without the node and an unfinished document. A key made by
 * create and changed by update is in the file that a second instance then reads.
 */
using System;
using System.IO;
using LibConfigureFile;
using Xunit;

public class ConfigureFileTests
{
    private static string tempConf()
    {
        // Each call gives a fresh GUID name, so the file does not exist until a test writes it.
        return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".conf");
    }

    [Fact]
    public void FailedReadsGiveTheCodesTheStartUpChecks()
    {
        string path = tempConf();
        var cf = new ClassConfigureFile(path);
        Assert.Null(cf.read("/colposcopy/config/server"));
        Assert.Equal(-2147024894, cf.hresult);
        File.WriteAllText(path, "<colposcopy><config></config></colposcopy>");
        cf.read("/colposcopy/config/server");
        Assert.Equal(-2147467261, cf.hresult);
        // The document is never closed, so this read fails while parsing rather than while looking
        // up the node.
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
}
