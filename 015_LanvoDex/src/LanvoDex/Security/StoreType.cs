namespace LanvoDex.Security
{
	/// <summary>
	/// Certificate store names MY, ROOT, CA and SPC, numbered 0 to 3.
	/// </summary>
	public enum StoreType
	{
		MY,
		ROOT,
		CA,
		SPC
	}
}
