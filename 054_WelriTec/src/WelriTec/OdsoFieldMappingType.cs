namespace WelriTec
{
	/// <summary>
	/// Whether a merge field is mapped to a column of the data source.
	/// </summary>
	public enum OdsoFieldMappingType
	{
		Null = 0,
		Column = 1
	}
}
