internal partial class MappingLookup
{
	private static string text;

	private static string[] entries;

	private static string[] items;

	public static char[] Separators;

	/// <summary>
	/// Alternating entries: each even index holds a key and the next odd index holds its value.
	/// </summary>
	private static string[] pairs;

	/// <summary>
	/// Reverse lookup: returns the key before the first value equal to A_0, or an empty string if
	/// none matches.
	/// </summary>
	public static string GetKey(string A_0)
	{
		string empty = "";
		int num = pairs.Length;
		int num2 = 0;
		while (num2 < num)
		{
			if (pairs[num2 + 1].Equals(A_0))
			{
				empty = pairs[num2];
				// Ends the loop so the first match wins.
				num2 = num;
			}
			else
			{
				num2 += 2;
			}
		}
		return empty;
	}

	/// <summary>
	/// Forward lookup, the mirror of GetKey.
	/// </summary>
	public static string GetValue(string A_0)
	{
		string empty = "";
		int num = pairs.Length;
		int num2 = 0;
		while (num2 < num)
		{
			if (pairs[num2].Equals(A_0))
			{
				empty = pairs[num2 + 1];
				num2 = num;
			}
			else
			{
				num2 += 2;
			}
		}
		return empty;
	}
}
