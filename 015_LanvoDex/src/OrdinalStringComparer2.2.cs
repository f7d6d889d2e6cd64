/*
 * Compares two objects, cast to string, by ordinal character codes through one shared instance;
 * non-strings throw InvalidCastException.
 */
using System.Collections;

internal class OrdinalStringComparer2 : IComparer
{
	public static readonly IComparer Instance;
	private OrdinalStringComparer2()
	{
	}


	public int Compare(object A_0, object A_1)
	{
	    return string.CompareOrdinal((string)A_0, (string)A_1);

    }
	static OrdinalStringComparer2()
	{
		Instance = new OrdinalStringComparer2();
	}
}
