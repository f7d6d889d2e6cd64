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
		if (values.Length >= 2)
		{
			string first = values[0].Trim();
			string second = values[1].Trim();
			if (TextHelper.__n4fc82b26aecb47d2868c4efb(first) && TextHelper.__n4fc82b26aecb47d2868c4efb(second))
			{
				return new NamePair(first, second);
			}
			return null;
		}
		return null;
	}
}
