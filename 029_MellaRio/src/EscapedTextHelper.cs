/*
 * Replaces "/x" hex escapes in a string with the characters they stand for, using one shared regex
 * whose matches are each swapped for a single parsed character; it also offers a lazy sequence
 * upcast.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

internal class EscapedTextHelper
{
	#region Hex to ASCII conversion

	private static Regex splitupRegex;

	static EscapedTextHelper()
	{
		// Group 1 captures two to four uppercase hex digits after "/x"; lowercase digits do not
		// match.
		splitupRegex = new Regex(@"(?:/x([A-F0-9]{2,4}))|(\*\/)");
	}


    public static IEnumerable<T0> UpcastSequence<T0, T1>(IEnumerable<T1> transformations) where T1 : T0
	{
		foreach (T0 result in transformations)
			yield return result;
	}

	public static string UnescapeHexEscapes(string source)
	{
		if (string.IsNullOrEmpty(source))
			return source;
		return splitupRegex.Replace(source, new MatchEvaluator(UnescapeHexEscapes));
	}

	private static string UnescapeHexEscapes(Match m)
	{
		string hex = m.Groups[1].Value;
		// For "/x41" the digits 41 parse to 65, which gives "A".
		return new string(new char[] { (char)int.Parse(hex, System.Globalization.NumberStyles.HexNumber) });
	}

	#endregion
}
