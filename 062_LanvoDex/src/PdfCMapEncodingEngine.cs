/*
 * Translates between PDF character codes and text through a PdfCMap. DecodeString reads codes of
 * the CMap's code-space length, as hex digits when the text is wrapped in a marker string or as
 * packed chars otherwise, and appends one char per code parsed from its hex mapped value.
 * DecodeChar maps a char back to a code; unmapped codes yield '\0'.
 */
using System;
using System.Text;
using LanvoDex.Actions;

internal class PdfCMapEncodingEngine
{
	#region Member variable

	internal PdfCMap glyphTable;

	#endregion
	#region Constructors

	public PdfCMapEncodingEngine(PdfCMap cmap)
	{
		this.glyphTable = cmap;
	}

	#endregion

	#region Methods

	public string DecodeString(string text)
	{
		int i = 0, code;
		string str;
		bool hex = false;
		int bytes;

		if (text.StartsWith(PdfNamedAction.DecryptString("", 5)) && text.EndsWith(PdfNamedAction.DecryptString("", 5)))
		{
			hex = true;
			text = text.TrimStart(new char[] { '<' }).TrimEnd(new char[] { '>' });
		}

		StringBuilder sb = new StringBuilder();

		while (i < text.Length)
		{
			code = 0;
			bytes = glyphTable.GetCodeSpaceLength();
			// get next code
			if (hex)
			{
				// Takes bytes*2 hex digits per code; with length 2, "0041" yields 0x41.
				string digits = text.Substring(i, bytes * 2);
				i += bytes * 2;
				code = int.Parse(digits, System.Globalization.NumberStyles.HexNumber);
			}
			else
			{
				for (int j = 0; j < bytes; j++)
				{
					// Packs chars big-endian: length 2 with chars 0x01, 0x02 gives 0x0102; chars
					// above 0xFF spill into the next byte's bits.
					code = (text[i + j] << (8 * (bytes - j - 1))) | code;
				}
				// Steps at least one char, so a zero length still advances.
				i += bytes > 0 ? bytes : 1;
			}
			//get string
			str = glyphTable.GetMappedValue(code);
			if (str != string.Empty)
			{
				// The cast through ushort keeps only the low 16 bits of the parsed value.
				sb.Append((char)(ushort)int.Parse(str,
					System.Globalization.NumberStyles.HexNumber));
			}
			else
			{
				sb.Append((char)0);
			}
		}
		return sb.ToString();
	}

	public static bool IsNonBreakingSpace(int code)
	{
		return code == 160;
	}

	public static string CharToHex2(char c)
	{
		return FormatHex((int)c, 2);
	}

	public static string CharToHex(char c, int width)
	{
		return FormatHex((int)c, width);
	}

	public static string FormatHex(int value, int width)
	{
		string format = string.Format(PdfNamedAction.DecryptString("", 7), (object)width);
		return string.Format(format, (object)value);
	}

	public char DecodeChar(char c)
	{
		string hex = CharToHex(c, glyphTable.GetCodeSpaceLength() * 2);
		int[] codes = glyphTable.GetCodesByValue(hex);

		// When the first code is 160, code 32 in the list is returned instead.
		if (IsNonBreakingSpace(codes[0]) && codes.Length > 0)
		{
			foreach (int code in codes)
			{
				if (code == 32)
					return (char)code;
			}
		}
		return (char)codes[0];
	}

	public char GetCharFromGlyph(char glyph)
	{
		string ret = glyphTable.GetMappedValue((int)glyph);
		if (ret == string.Empty)
			return '\0';

		return (char)int.Parse(glyphTable.GetMappedValue((int)glyph),
						System.Globalization.NumberStyles.HexNumber);
	}

	public string MapGlyphsToString(char glyph)
	{
		string[] values = glyphTable.GetMappedValues((int)glyph);
		StringBuilder sb = new StringBuilder(values.Length);

		foreach (string value in values)
		{
			if (value != string.Empty)
			{
				sb.Append((char)int.Parse(value, System.Globalization.NumberStyles.HexNumber));
			}
			else
			{
				sb.Append('\0');
			}
		}
		return sb.ToString();
	}
	#endregion
}
