/*
 * Orders strings case-insensitively by a custom rank per character, then by length. Each of the 32
 * listed codes ranks by its position in symbolCodes, other non-alphanumeric characters rank 0, and
 * letters and digits rank after every listed symbol.
 */
using System;
using System.Collections;

internal class CharOrderComparer : IComparer
{
	public static readonly IComparer Instance;

	private static readonly Hashtable symbolOrder;

	private static readonly int[] symbolCodes;

	static CharOrderComparer()
	{
		Instance = new CharOrderComparer();
		symbolOrder = new Hashtable();
		symbolCodes = new int[32]
		{
			33, 34, 35, 36, 37, 38, 40, 41, 42, 44,
			46, 47, 58, 59, 63, 64, 91, 92, 39, 45,
			93, 94, 95, 96, 123, 124, 125, 126, 43, 60,
			61, 62
		};
		int[] array = symbolCodes;
		foreach (int code in array)
		{
			// The rank is the insertion position, so the first code gets 0 and the last gets 31.
			symbolOrder.Add(code, symbolOrder.Count);
		}
	}

	private CharOrderComparer()
	{
	}

	public int Compare(object A_0, object A_1)
	{
		if (A_0 == A_1)
		{
			return 0;
		}
		if (A_0 == null)
		{
			return -1;
		}
		if (A_1 == null)
		{
			return 1;
		}
		string first = (string)A_0;
		string second = (string)A_1;
		int firstLength = first.Length;
		int secondLength = second.Length;
		int firstIndex = 0;
		int secondIndex = 0;
		while (firstIndex < firstLength && secondIndex < secondLength)
		{
			int firstOrder = GetCharOrder(first[firstIndex]);
			int secondOrder = GetCharOrder(second[secondIndex]);
			if (firstOrder != secondOrder)
			{
				// Returns the rank difference itself, not just its sign.
				return firstOrder - secondOrder;
			}
			firstIndex++;
			secondIndex++;
		}
		// When one string is a prefix of the other, the shorter one sorts first.
		return firstLength - secondLength;
	}

	private static int GetCharOrder(char A_0)
	{
		object obj = symbolOrder[(int)A_0];
		if (obj != null)
		{
			return (int)obj;
		}
		if (!char.IsLetterOrDigit(A_0))
		{
			return 0;
		}
		// '0' gets 32, right after the listed symbols, and 'a' and 'A' both get 81.
		return char.ToLower(A_0) - 48 + symbolOrder.Count;
	}
}
