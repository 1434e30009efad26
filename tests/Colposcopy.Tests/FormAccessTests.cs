/*
 * Shows a FormAccess built with the code 1234 and clicks its OK button twice, first with a longer
 * code and then with the exact one, reading DialogResult after each click.
 */
using System.Linq;
using System.Windows.Forms;
using Colposcopy;
using Xunit;

public class FormAccessTests
{
    [Fact]
    public void OnlyTheAuthorizeCodeGrantsAccess()
    {
        using (var f = new FormAccess("1234"))
        {
            f.Show();
            var code = f.Controls.OfType<TextBox>().Single();
            var ok = f.Controls.OfType<Button>().First(b => b.Text == "OK");
            // The right code is a prefix of this text, so a prefix match would wrongly pass here.
            code.Text = "12345";
            ok.PerformClick();
            Assert.Equal(DialogResult.Cancel, f.DialogResult);
            code.Text = "1234";
            ok.PerformClick();
            Assert.Equal(DialogResult.OK, f.DialogResult);
        }
    }
}
