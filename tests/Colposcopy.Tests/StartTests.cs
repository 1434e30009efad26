/*
 * Checks that Mainform's embedded resources deserialize: both picture images load as Image and the
 * form icon as Icon.
 */
using System.ComponentModel;
using System.Drawing;
using Colposcopy;
using Xunit;

public class StartTests
{
    [Fact]
    public void MainformResourcesLoad()
    {
        var resources = new ComponentResourceManager(typeof(Mainform));
        Assert.IsAssignableFrom<Image>(resources.GetObject("pictureBox1.Image"));
        Assert.IsAssignableFrom<Image>(resources.GetObject("PicWait.Image"));
        Assert.IsType<Icon>(resources.GetObject("$this.Icon"));
    }
}
