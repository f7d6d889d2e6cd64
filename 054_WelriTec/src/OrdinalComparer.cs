/*
 * Orders strings by UTF-16 code unit through string.CompareOrdinal, shared via Instance;
 * non-string arguments fail the cast.
 */
using System.Collections;

internal class OrdinalComparer : IComparer
{
	// Fields
	public static readonly IComparer Instance;

	// Methods
	static OrdinalComparer()
	{
		Instance = new OrdinalComparer();
	}

	private OrdinalComparer()
	{
	}

	public int Compare(object x, object y)
	{
		return string.CompareOrdinal((string)x, (string)y);
	}
}
