// Helpers of the editor tests: a fresh sample configuration, and a timer that answers the dialogs
// the editor opens (message boxes are answered and their texts kept).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DrataNo;
using Mono.Data.Sqlite;

namespace Dorneno.Tests
{
    /// <summary>
    /// Each instance works in its own temporary directory and points the editor at it through
    /// DORNENO_ADMIN_INI; disposing it stops the timer and disposes every open form.
    /// </summary>
    internal class EditorKit : IDisposable
    {
        /// <summary>
        /// Resolved four directories up from the test binaries.
        /// </summary>
        public static readonly string Sample = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/sample"));
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "editor-" + Guid.NewGuid().ToString("N"));
        public readonly List<string> Messages = new List<string>();
        /// <summary>
        /// Given a message box's text, returns the button the box closes with; the default is Yes.
        /// </summary>
        public Func<string, DialogResult> Answer = s => DialogResult.Yes;
        public Action<Form> OnDialog = f => { };
        /// <summary>
        /// Each form is handled only once, even though it stays open across many ticks.
        /// </summary>
        private readonly HashSet<Form> m_Seen = new HashSet<Form>();
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread, so it keeps ticking inside a ShowDialog
        /// loop, and that lets it answer dialogs while the test is blocked.
        /// </summary>
        private readonly Timer m_Timer = new Timer { Interval = 50 };

        public EditorKit(string sIni = null)
        {
            Directory.CreateDirectory(Dir);
            File.WriteAllText(Ini, sIni ?? File.ReadAllText(Path.Combine(Sample, "DornenoAdmin.ini")));
            Sql(File.ReadAllText(Path.Combine(Sample, "seed.sql")));
            Environment.SetEnvironmentVariable("DORNENO_ADMIN_INI", Ini);
            m_Timer.Tick += Tick;
            m_Timer.Start();
        }

        public string Ini { get { return Path.Combine(Dir, "DornenoAdmin.ini"); } }

        /// <summary>
        /// Opens a new connection for each call, creating the database file if it is missing, and
        /// returns the first column of the first row, or null if there is none.
        /// </summary>
        public object Sql(string sSql, string sDb = "dorneno.db")
        {
            using (SqliteConnection conn = new SqliteConnection("Data Source=" + Path.Combine(Dir, sDb)))
            {
                conn.Open();
                using (SqliteCommand cmd = new SqliteCommand(sSql, conn))
                    return cmd.ExecuteScalar();
            }
        }

        private void Tick(object sender, EventArgs e)
        {
            // The forms are copied to a list first, because setting DialogResult closes a form and
            // changes OpenForms while it is being enumerated.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!f.Visible || !f.Modal || !m_Seen.Add(f))
                    continue;
                if (f.GetType().Name == "MessageBoxForm")
                {
                    // The text kept is all private string fields of the message box joined with
                    // spaces, so the tests match it with Contains.
                    string s = string.Join(" ", f.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(fi => fi.FieldType == typeof(string)).Select(fi => fi.GetValue(f)));
                    Messages.Add(s);
                    f.DialogResult = Answer(s);
                }
                else
                    f.BeginInvoke(new MethodInvoker(delegate { OnDialog(f); }));
            }
        }

        /// <summary>
        /// Searches the whole control tree and returns the first match; if no control has that
        /// name, indexing the empty array throws.
        /// </summary>
        public static T Find<T>(Control parent, string sName) where T : Control { return (T)parent.Controls.Find(sName, true)[0]; }

        public static object Field(object o, string sName) { return o.GetType().GetField(sName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o); }

        /// <summary>
        /// Only non-public instance methods are found. When a parameter is passed by reference,
        /// Invoke writes its result back into args, which lets a caller read it from the array
        /// afterwards.
        /// </summary>
        public static object Call(object o, string sName, params object[] args) { return o.GetType().GetMethod(sName, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, args); }

        /// <summary>Fills the login dialog and presses OK.</summary>
        public static void LogIn(Form f, string sUser, string sPassword)
        {
            Find<TextBox>(f, "txtUser").Text = sUser;
            Find<TextBox>(f, "txtPassword").Text = sPassword;
            Find<Button>(f, "btnOk").PerformClick();
        }

        /// <summary>Starts the editor as an administrator logs in, and shows its main window.</summary>
        public frmMain Main()
        {
            // From here on, any later login dialog is answered as admin too.
            OnDialog = f => { if (f is frmLogin) LogIn(f, "admin", "admin"); };
            frmMain main = new frmMain();
            main.Show();
            // DoEvents lets the messages queued by Show run before the window is returned.
            Application.DoEvents();
            return main;
        }

        public static void Click(Form f, string sStrip, string sButton)
        {
            Find<ToolStrip>(f, sStrip).Items[sButton].PerformClick();
        }

        public void Dispose()
        {
            // The timer is disposed first, so no tick can act on forms that are being disposed.
            m_Timer.Dispose();
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                f.Dispose();
            Environment.SetEnvironmentVariable("DORNENO_ADMIN_INI", null);
        }
    }
}
