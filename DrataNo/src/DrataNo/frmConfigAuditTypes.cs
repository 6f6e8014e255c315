namespace DrataNo
{
	/// <summary>Edits the audited event types of a setting (comma-separated).</summary>
	public class frmConfigAuditTypes : frmConfigCheckedList
	{
		public frmConfigAuditTypes() : base("Audit types", new[] { "CONFIG", "LOGIN", "CREATE", "UPDATE", "DELETE", "VIEW", "EXPORT" }) { }

		public string AuditTypes { get { return Value; } set { Value = value; } }
	}
}
