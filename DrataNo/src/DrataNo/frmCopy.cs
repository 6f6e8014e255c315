using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace DrataNo
{
	/// <summary>
	/// Picks the settings prefix to copy from (one the database holds) and the prefix to copy to
	/// (one it holds, or a new name).
	/// </summary>
	public class frmCopy : Form
	{
		private ComboBox cmbFrom;
		private ComboBox cmbTo;
		private Button btnOk;
		private Button btnCancel;

		public frmCopy()
		{
			InitializeComponent();
		}

		public Dorneno.DornenoApp.App App { get; set; }

		public string From { get { return cmbFrom.Text.Trim(); } }

		public string To { get { return cmbTo.Text.Trim(); } }

		private void InitializeComponent()
		{
			ClientSize = new Size(272, 110);
			cmbFrom = new ComboBox { Name = "cmbFrom", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(60, 12), Width = 200 };
			cmbTo = new ComboBox { Name = "cmbTo", Location = new Point(60, 42), Width = 200 };
			btnOk = new Button { Name = "btnOk", Text = "&OK", Location = new Point(104, 76), Size = new Size(75, 25) };
			btnCancel = new Button { Name = "btnCancel", Text = "&Cancel", DialogResult = DialogResult.Cancel, Location = new Point(185, 76), Size = new Size(75, 25) };
			Controls.AddRange(new Control[] { new Label { Text = "&From:", Location = new Point(10, 15), AutoSize = true }, cmbFrom,
				new Label { Text = "&To:", Location = new Point(10, 45), AutoSize = true }, cmbTo, btnOk, btnCancel });
			AcceptButton = btnOk;
			CancelButton = btnCancel;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Copy Settings";
			Load += frmCopy_Load;
			btnOk.Click += btnOk_Click;
		}

		private void frmCopy_Load(object sender, EventArgs e)
		{
			DataSet ds = new DataSet();
			App.DataConn.SqlQuery("SELECT DISTINCT substr(SESSION_VARIABLE, 1, instr(SESSION_VARIABLE, '_') - 1) AS PREFIX FROM GLOBAL_VAR WHERE instr(SESSION_VARIABLE, '_') > 1 ORDER BY 1", ds, "PREFIX");
			if (ds.Tables.Count > 0)
			{
				foreach (DataRow dr in ds.Tables[0].Rows)
				{
					cmbFrom.Items.Add(dr[0]);
					cmbTo.Items.Add(dr[0]);
				}
			}
			cmbFrom.SelectedItem = App.Config.SettingsPrefix;
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			// Both prefixes are needed and must differ; anything else keeps the dialog open.
			if (From.Length == 0 || To.Length == 0 || string.Equals(From, To, StringComparison.OrdinalIgnoreCase) || To.Contains("_"))
			{
				MessageBox.Show(this, "Choose two different settings prefixes.", Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			DialogResult = DialogResult.OK;
		}
	}
}
