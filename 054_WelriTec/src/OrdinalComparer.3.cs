/// <summary>
/// A shared comparer that casts both arguments to strings and orders them by character code with
/// string.CompareOrdinal.
/// </summary>
internal class OrdinalComparer : System.Collections.IComparer
{
	public static readonly System.Collections.IComparer Instance;

	private OrdinalComparer()
	{
	}

	public int Compare(object x, object y)
	{
		return string.CompareOrdinal((string)x, (string)y);
	}

	static OrdinalComparer()
	{
		Instance = new OrdinalComparer();
	}
}
