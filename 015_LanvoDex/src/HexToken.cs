/*
 * Holds a hex token's start, end and text, and turns text of at most four hex digits into an
 * integer code.
 */
using System.Globalization;

internal struct HexToken
{
	public int Start;

	public int End;

	public string Value;

	public HexToken(int start, int end, string value)
	{
		Start = start;
		End = end;
		Value = value;
	}

	public bool IsLong()
	{
		return Value.Length > 4;
	}

	public int ToCode()
	{
		// Text longer than four characters yields 0; for example, "41" gives 65.
		if (Value.Length <= 4)
		{
			return int.Parse(Value, NumberStyles.HexNumber);
		}
		return 0;
	}
}
