/*
 * Pairs two integers with a label that can be read as hexadecimal.
 */
using System.Globalization;

internal struct HexRecord
{
	public int Major;

	public int Minor;

	public string Label;

	public HexRecord(int major, int minor, string label)
	{
		this.Major = major;
		this.Minor = minor;
		this.Label = label;
	}

	public bool IsLong()
	{
		return this.Label.Length > 4;
	}

	public int ParseHex()
	{
		if (this.Label.Length <= 4)
		{
			// For example, "1F" gives 31; labels over four characters return 0.
			return int.Parse(this.Label, NumberStyles.HexNumber);
		}
		return 0;
	}
}
