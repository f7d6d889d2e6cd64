/*
 * Builds a string from an integer and resolves a relative path against a base path, stepping up
 * one directory of the base for each leading "../" or "..\"; the static constructor sets the
 * type's flags and cached strings once, before first use.
 */
using System.Text;

internal partial class CellTokenMapper
{
	internal static string BuildSegment(int A_0)
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append("");
		stringBuilder.Append(A_0);
		stringBuilder.Append("");
		stringBuilder.Append("");
		return stringBuilder.ToString();
	}

	/// <summary>
	/// A_1 must be non-empty, since its first character is read at once. Example: A_0
	/// "xl/worksheets/" with A_1 "../media/a.png" counts one step, cuts A_0 after its
	/// second-to-last slash and gives "xl/media/a.png".
	/// </summary>
	internal static string CombinePaths(string A_0, string A_1)
	{
		if (A_1[0] == '/' || A_1[0] == '\\')
		{
			return A_1;
		}
		char c = A_1[0];
		if (c != '.')
		{
			// No separator is inserted, and no trailing file name is trimmed from A_0 on this
			// path.
			return A_0 + A_1;
		}
		int num = 0;
		int num2 = 0;
		// A step counts only if at least one character follows it, so a bare "../" is not
		// consumed.
		while (num2 < A_1.Length && num2 + 3 < A_1.Length && A_1[num2] == '.' && A_1[num2 + 1] == '.' && (A_1[num2 + 2] == '/' || A_1[num2 + 2] == '\\'))
		{
			num2 += 3;
			num++;
		}
		for (int num3 = A_0.Length - 1; num3 >= 0; num3--)
		{
			if (A_0[num3] == '/' || A_0[num3] == '\\')
			{
				num--;
				if (num < 0)
				{
					return A_0.Substring(0, num3 + 1) + A_1.Substring(num2);
				}
			}
		}
		// Reached when A_0 has too few separators for the steps; A_1 comes back with its steps
		// still in place.
		return A_1;
	}

	static CellTokenMapper()
	{
		IsReady = true;
		IsActive = true;
		CachedValue1 = "";
		CachedValue2 = "";
		CachedValue3 = "";
		CachedValue4 = "";
	}
}
