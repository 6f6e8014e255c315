namespace DrataNo
{
	/// <summary>Edits the reported ALM warning categories of a setting (comma-separated).</summary>
	public class frmConfigALMWarningCategories : frmConfigCheckedList
	{
		public frmConfigALMWarningCategories() : base("ALM warning categories", new[] { "SECURITY", "PERFORMANCE", "STORAGE", "LICENSE", "INTEGRATION" }) { }

		public string ALMWarningCategories { get { return Value; } set { Value = value; } }
	}
}
