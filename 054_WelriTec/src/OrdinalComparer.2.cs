/*
 * Singleton IComparer that casts both arguments to string and compares them with
 * string.CompareOrdinal.
 */
using System.Collections;

internal class OrdinalComparer : IComparer
{
	public static readonly IComparer Instance;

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
