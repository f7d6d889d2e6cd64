#region Using directives

using System.Collections;
using System.Collections.Generic;

#endregion

/// <summary>
/// Custom IComparer to sort string lists. 
/// </summary>
internal class OrdinalStringComparer : IComparer<string>, IComparer
{
	#region IComparer<string> Members
	/// <summary>
	/// Compares two strings together.
	/// </summary>
	/// <param name="x">First string.</param>
	/// <param name="y">Second string.</param>
	public int CompareText(string x, string y)
	{
		if (x == null || y == null)
		{
			return 0;
		}
		return string.CompareOrdinal(x, y);
	}

	int IComparer<string>.Compare(string x, string y)
	{
		return CompareText(x, y);
	}

	#endregion

	#region IComparer Members
	/// <summary>
	/// Compares two strings together.
	/// </summary>
	/// <param name="a">First string.</param>
	/// <param name="b">Second string.</param>
	public int Compare(object a, object b)
	{
		string x = a as string;
		string y = b as string;
		if (x != null && y != null)
		{
			return string.CompareOrdinal(x, y);
		}
		return 0;
	}

	#endregion
}
