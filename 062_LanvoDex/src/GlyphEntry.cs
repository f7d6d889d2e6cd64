/*
 * Holds one glyph-list record: a glyph name and a string of hex digits that is parsed lazily into
 * code points, four digits per code point.
 */
using System;
using System.Globalization;

internal class GlyphListEntry
{
	private string glyphName;

	private string hexCodes;

	private int[] codePoints;

	public GlyphListEntry(string mapping)
	{
		// Input must be name;hex with exactly one semicolon, or an ArgumentException is thrown.
		// Any ( characters are removed from the hex part.
		string[] array = mapping.Split(';');
		if (array.Length != 2)
		{
			throw new ArgumentException("mapping string  is in wrong format");
		}
		SetGlyphName(array[0]);
		SetHexCodes(array[1].Replace("(", ""));
	}

	public GlyphListEntry(string name, string hex)
	{
		SetGlyphName(name);
		SetHexCodes(hex);
	}

	public bool HasLongCode()
	{
		return HexCodes().Length > 4;
	}

	public int[] CodePoints()
	{
		if (codePoints == null)
		{
			// For example, 00410042 gives two code points, 0x41 and 0x42. Digits beyond a multiple
			// of four are ignored.
			int count = HexCodes().Length / 4;
			codePoints = new int[count];
			for (int i = 0; i < codePoints.Length; i++)
			{
				codePoints[i] = int.Parse(HexCodes().Substring(i * 4, 4), NumberStyles.HexNumber);
			}
		}
		return codePoints;
	}

	public string GlyphName()
	{
		return glyphName;
	}

	private void SetGlyphName(string value)
	{
		glyphName = value;
	}

	public string HexCodes()
	{
		return hexCodes;
	}

	private void SetHexCodes(string value)
	{
		hexCodes = value;
	}

	public int FirstCode()
	{
		// Throws when fewer than four hex digits were given, because the array is then empty.
		return CodePoints()[0];
	}

	public override string ToString()
	{
		return GlyphName() + ";" + HexCodes() + "(" + (char)FirstCode() + ")";
	}
}
