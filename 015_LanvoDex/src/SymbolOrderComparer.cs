using System;
using System.Collections;

/// <summary>
/// Compares strings character by character, ignoring case, using a fixed order:
/// the listed symbols first, then digits, then letters. Shorter strings sort first
/// when one is a prefix of the other; null sorts before any string.
/// </summary>
internal sealed class SymbolOrderComparer: System.Collections.IComparer
{
	public static readonly IComparer Instance = new SymbolOrderComparer();

	private static readonly Hashtable symbolOrder;

	private static readonly int[] symbols =
		new int[]
			{
				33, 34, 35, 36, 37, 38, 40, 
				41, 42, 44, 46, 47, 58, 59, 
				63, 64, 91, 92, 39, 45, 93,
				94, 95, 96, 123, 124, 125,
				126, 43, 60, 61, 62
			};

	static SymbolOrderComparer()
	{
		symbolOrder = new Hashtable();
		// The rank is the position in the symbols array, so reordering the array changes the sort
		// order.
		foreach (int i in symbols)
			symbolOrder.Add(i, symbolOrder.Count);
	}

	private SymbolOrderComparer()
	{
	}

	public int Compare(Object x, Object y)
	{
		if (x == y)
			return (0);

		if (x == null)
			return (-1);

		if (y == null)
			return (1);

		String s1 = (String) x;
		String s2 = (String) y;

		int l1 = s1.Length;
		int l2 = s2.Length;

		int i = 0;
		int j = 0;

		while (i < l1  &&  j < l2)
		{
			int i1 = GetSortKey(s1[i]);
			int i2 = GetSortKey(s2[j]);

			if (i1 != i2)
				return (i1 - i2);

			i++;
			j++;
		}

		// Equal prefixes fall through to length, so "ab" sorts before "abc".
		return (l1 - l2);
	}

	/// <summary>
	/// Listed symbols rank 0 to 31. Letters and digits follow from the table size upward, for
	/// example '0' as 32 and 'a' as 81.
	/// </summary>
	private static int GetSortKey(char ch)
	{
		object o = symbolOrder[(int) ch];
		if (o != null)
			return ((int) o);
		if (char.IsLetterOrDigit(ch) == true)
			return (char.ToLower(ch) - '0' + symbolOrder.Count);
		// Any other character gets 0, the same rank as the first listed symbol.
		return (0);
	}
}
