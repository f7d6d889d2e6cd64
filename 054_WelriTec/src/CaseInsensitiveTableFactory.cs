/// <summary>
/// Builds a Hashtable whose string keys compare without regard to letter case.
/// </summary>
internal class CaseInsensitiveTableFactory {
	private CaseInsensitiveTableFactory()
	{
	}

	public static System.Collections.IDictionary CreateCaseInsensitiveTable()
	{
		return System.Collections.Specialized.CollectionsUtil.CreateCaseInsensitiveHashtable();
	}
}
