namespace WelriTec
{
	/// <summary>
	/// Kind of the external data source of a mail merge; None when the document names no source.
	/// </summary>
	public enum OdsoDataSourceType
	{
		None = 0,
		Database = 1,
		AddressBook = 2,
		Document1 = 3,
		Document2 = 4,
		Text = 5,
		Email = 6,
		Native = 7,
		Legacy = 8,
		Master = 9
	}
}
