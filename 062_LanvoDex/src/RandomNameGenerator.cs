/*
 * Builds names from six random uppercase letters followed by a DecryptString suffix.
 * PrefixedRandomName puts such a name before the given text. One Random, created in the static
 * constructor, serves every call.
 */
using System;
using System.Text;

internal class RandomNameGenerator
{
	private static Random random;

	static RandomNameGenerator()
	{
		random = new Random();
	}

	public static string PrefixedRandomName(string text)
	{
		return RandomName() + text;
	}

	public static string RandomName()
	{
		StringBuilder stringBuilder = new StringBuilder();
		int num = 0;
		while (num < 6)
		{
			// NextDouble lies in [0,1), so the sum lies in [65,91) and truncates to 65..90, A to
			// Z; e.g. 0.5 gives 78, 'N'.
			stringBuilder.Append((char)(ushort)(random.NextDouble() * 26.0 + 65.0));
			num++;
		}
		stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("\uA09C\uCBA5\uF024\uB84D\uAD4B\uC740\uA796\uE6F3\uCD4C\uF348\uB17F\uC3DC\uBB90\uD49F\uB525\uE24D\uA303\uC8BB\uCBB4", 5));
		return stringBuilder.ToString();
	}
}
