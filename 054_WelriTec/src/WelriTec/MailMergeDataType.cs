namespace WelriTec
{
	/// <summary>
	/// Kind of the data source a mail merge document is attached to.
	/// </summary>
	public enum MailMergeDataType
	{
		None = -1,
		TextFile = 0,
		Database = 1,
		Spreadsheet = 2,
		Query = 3,
		Odbc = 4,
		Native = 5
	}
}
