using System.Drawing;
using System.Windows.Forms;

namespace DrataNo
{
	/// <summary>Edits the connection string of the audit database.</summary>
	public class frmConfigAuditDbConnection : Form
	{
		private TextBox txtConnectionString;

		public frmConfigAuditDbConnection()
		{
			ClientSize = new Size(420, 95);
			txtConnectionString = new TextBox { Name = "txtConnectionString", Location = new Point(10, 30), Width = 400, Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
			Button btnOk = new Button { Name = "btnOk", Text = "&OK", DialogResult = DialogResult.OK, Location = new Point(254, 62), Size = new Size(75, 25) };
			Button btnCancel = new Button { Name = "btnCancel", Text = "&Cancel", DialogResult = DialogResult.Cancel, Location = new Point(335, 62), Size = new Size(75, 25) };
			Controls.AddRange(new Control[] { new Label { Text = "Audit database connection string (empty: this database):", Location = new Point(10, 10), AutoSize = true }, txtConnectionString, btnOk, btnCancel });
			AcceptButton = btnOk;
			CancelButton = btnCancel;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Audit database connection";
		}

		public Dorneno.DornenoApp.App DornenoApp { get; set; }

		public string ConnectionString { get { return txtConnectionString.Text.Trim(); } set { txtConnectionString.Text = value; } }
	}
}
