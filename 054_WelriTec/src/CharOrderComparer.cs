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
		string text = (string)A_0;
		string text2 = (string)A_1;
		int length = text.Length;
		int length2 = text2.Length;
		int num = 0;
		int num2 = 0;
		while (num < length && num2 < length2)
		{
			int num3 = GetCharOrder(text[num]);
			int num4 = GetCharOrder(text2[num2]);
			if (num3 != num4)
			{
				return num3 - num4;
			}
			num++;
			num2++;
		}
		return length - length2;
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
		return char.ToLower(A_0) - 48 + symbolOrder.Count;
	}
}
