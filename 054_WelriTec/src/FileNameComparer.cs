/*
 * Orders file names one character at a time by a custom rank: listed punctuation ranks by its
 * position in orderedChars, letters and digits rank case-insensitively after all of it, and any
 * other character ranks 0. When one name is a prefix of the other, the shorter sorts first.
 */
#region Using Directives


#endregion

internal class FileNameComparer : System.Collections.IComparer
{
	private static readonly System.Collections.Hashtable charOrder = new System.Collections.Hashtable();
	private static readonly int[] orderedChars = new int[] {33,34,35,36,37,38,40,41,42,44,46,47,58,59,63,64,91,92,39,45,93,94,95,96,123,124,125,126,43,60,61,62};

	static FileNameComparer()
	{
		foreach(int i in orderedChars)
			charOrder.Add(i,charOrder.Count);
	}

	private FileNameComparer(){}

	public static readonly System.Collections.IComparer Instance = new FileNameComparer();

	public int Compare(object x, object y)
	{
		if(x == y)
			return 0;

		if(x == null)
			return -1;

		if(y == null)
			return 1;

		var t = (string)x;
		var t2 = (string)y;

		var lenX = t.Length;
		var lenY = t2.Length;

		var i = 0;
		var j = 0;

		while(i < lenX && j < lenY)
		{
			var v1 = GetOrder(t[i]);
			var v2 = GetOrder(t2[j]);

			if(v1 != v2)
				return (v1 - v2);

			i++;
			j++;
		}

		return (lenX - lenY);
	}

	private static int GetOrder(char c)
	{
		if(charOrder[(int)c] != null)
			return (int)charOrder[(int)c];

		if(char.IsLetterOrDigit(c))
			return System.Char.ToLower(c) - 48 + charOrder.Count;

		return 0;
	}
}
