using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

/// <summary>
/// Answers the program's modal windows: every 200 ms each open form is handed to answer on its
/// own thread if it is shown (a thread-pool timer, because the program also blocks its UI thread and shows
/// boxes from worker threads); a result other than None closes the form with it.
/// </summary>
static class Dialogs
{
    public static System.Threading.Timer Answer(Func<Form, DialogResult> answer)
    {
        return new System.Threading.Timer(_ =>
        {
            Form[] forms;
            try { forms = Application.OpenForms.Cast<Form>().ToArray(); }
            catch { return; }
            foreach (Form f in forms)
                if (f.IsHandleCreated && !f.IsDisposed)
                    f.BeginInvoke((Action)(() =>
                    {
                        if (!f.Visible) return;
                        DialogResult r = answer(f);
                        if (r != DialogResult.None) f.DialogResult = r;
                    }));
        }, null, 200, 200);
    }

    public static bool IsMessageBox(Form f)
    {
        return f.GetType().Name == "MessageBoxForm";
    }

    /// <summary>The caption and text of Mono's message box.</summary>
    public static string Text(Form box)
    {
        return box.Text + ": " + string.Join(" ", box.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
            .Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(box)));
    }

    public static object Call(object target, string method, params object[] args)
    {
        return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
    }
}
