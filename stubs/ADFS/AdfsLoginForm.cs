// Stand-in for the sign-in library's ADFS login dialog (Dorneno.ADFS.Forms.AdfsLoginForm): a plain
// dialog that asks for the user name the identity provider would return. OK gives Success (in test
// mode UserSuccessfulAuthenticated), Cancel gives CanceledByUser, an invalid configuration Error.
using System.Drawing;
using System.Windows.Forms;

namespace Dorneno.ADFS.Forms
{
    public class AdfsLoginForm : Form
    {
        private readonly TextBox m_txtUser = new TextBox { Location = new Point(12, 36), Width = 260, Name = "txtUser" };

        public AdfsLoginForm(string sOnLoginResponsePath)
        {
            Text = "ADFS Login";
            ClientSize = new Size(284, 100);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            Button btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(116, 66) };
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(197, 66) };
            Controls.AddRange(new Control[] { new Label { Text = "ADFS user name:", Location = new Point(12, 12), AutoSize = true }, m_txtUser, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            Result = LoginResult.CanceledByUser;
        }

        public AdfsConfig Config { get; set; }
        public bool TestMode { get; set; }
        public string PrefillUserName { get { return m_txtUser.Text; } set { m_txtUser.Text = value; } }
        public LoginResult Result { get; private set; }
        public AdfsUserData UserData { get; private set; }

        protected override void OnShown(System.EventArgs e)
        {
            base.OnShown(e);
            if (Config == null || !Config.Valid)
            {
                Result = LoginResult.Error;
                Close();
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            if (Result == LoginResult.Error)
                return;
            if (DialogResult == DialogResult.OK && m_txtUser.Text.Length > 0)
            {
                UserData = new AdfsUserData { JoinUserName = m_txtUser.Text };
                Result = TestMode ? LoginResult.UserSuccessfulAuthenticated : LoginResult.Success;
            }
            else
                Result = LoginResult.CanceledByUser;
        }
    }
}
