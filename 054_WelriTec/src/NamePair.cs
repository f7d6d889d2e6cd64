/*
 * Splits text at colons into a two-part name; Parse yields null rather than a partial pair.
 */
using System;

internal class NamePair
{
	private readonly string _first;
	private readonly string _second;

	internal NamePair(string first, string second)
	{
		_first = first;
		_second = second;
	}

	internal string FirstPart
	{
		get
		{
			return _first;
		}
	}

	internal string SecondPart
	{
		get
		{
			return _second;
		}
	}

	internal static NamePair Parse(string value)
	{
		string[] values = value.Split(':');
		// Pieces past the second are ignored, so "a:b:c" gives "a" and "b"; "a:" or " :b" fails
		// the text check.
		if (values.Length >= 2)
		{
			string first = values[0].Trim();
			string second = values[1].Trim();
			if (StringHelper.HasText(first) && StringHelper.HasText(second))
			{
				return new NamePair(first, second);
			}
			return null;
		}
		return null;
	}
}
