/*
 * Holds a coordinate pair with hexadecimal text, and parses that text only when it has at most
 * four characters.
 */
using System.Globalization;

internal struct HexPoint
{
	public int X;

	public int Y;

	public string HexText;

	public bool IsLong()
	{
		return this.HexText.Length > 4;
	}

	public int ParseHex()
	{
		int result;
		// Longer text yields 0 instead of being parsed. For example, "1F" gives 31, but "12345"
		// gives 0.
		if (this.HexText.Length <= 4)
		{
			result = int.Parse(this.HexText, NumberStyles.HexNumber);
		}
		else
		{
			result = 0;
		}
		return result;
	}

	public HexPoint(int x, int y, string hexText)
	{
		this.X = x;
		this.Y = y;
		this.HexText = hexText;
	}
}
