/*
 * Gives shared helpers for reading boolean and optional integer attribute text.
 */
using System;

internal abstract class ValueParserBase
{
	internal virtual bool ParseBool(string value)
	{
		// Matches are exact, so "False" or "no" count as true.
		if (!(value == "off") && !(value == "0") && !(value == "false") && !(value == "f") && !(value == "") && value != null)
		{
			return true;
		}
		return false;
	}

	internal virtual Nullable<int> ParseNullableInt(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			return default(Nullable<int>);
		}
		return new Nullable<int>(int.Parse(value));
	}
}
