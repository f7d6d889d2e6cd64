/*
 * Turns raw PDF string operands into readable text, using the font's glyph and name maps.
 * ExtractBracketed cuts out the pieces between angle brackets. Two octal decoders replace
 * backslash-digit escapes with single characters. Four decoders walk the string one character at a
 * time: they handle backslash escapes for n and r, and look each character up in GlyphNameMap or
 * FontNameMap. The only shared state is codeTable, which DecodeWithEncoding builds on first use
 * and reuses afterwards.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal partial class PdfFont
{
	/// <summary>
	/// Stays null until DecodeWithEncoding first needs it; if BuildTable returns null, the build is
	/// tried again on the next lookup.
	/// </summary>
	private EncodingMap codeTable;

	/// <summary>
	/// Takes the text between the first '&lt;' and the first '&gt;', then drops everything up to
	/// that '&gt;' and repeats, so "&lt;41&gt;&lt;42&gt;" yields "41" and "42". Input with no
	/// complete pair yields an empty list.
	/// </summary>
	internal static List<string> ExtractBracketed(string A_0)
	{
		List<string> list = new List<string>();
		string text = A_0;
		int start = 0;
		int end = 0;
		while (start >= 0)
		{
			start = text.IndexOf('<');
			end = text.IndexOf('>');
			if (start < 0 || end < 0)
			{
				break;
			}
			// Skips both brackets: for "<41>", start is 0 and end is 3, so the length is 2 and the
			// result is "41".
			string item = text.Substring(start + 1, end - 1 - start);
			list.Add(item);
			// When '>' is the last character, the remainder is empty and the next pass finds
			// nothing, which ends the loop.
			text = text.Substring(end + 1, text.Length - 1 - end);
		}
		return list;
	}

	/// <summary>
	/// Loops while the text contains the marker from DecryptString with key 5. Each pass finds the
	/// next backslash after the previous index and reads up to three following characters as octal
	/// digits. For example, "\101" gives "101", which is 65 and becomes 'A', so the four characters
	/// become one.
	/// </summary>
	private string DecodeOctalEscapes(string A_0)
	{
		string text = A_0;
		int index = -1;
		// Switches to 2 only on the fallback branch, and stays 2 for every later pass.
		int length = 3;
		while (text.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5)))
		{
			string digits = string.Empty;
			if (text.IndexOf('\\', index + 1) >= 0)
			{
				index = text.IndexOf('\\', index + 1);
			}
			else
			{
				index = text.IndexOf('\0', index + 1);
				if (index < 0)
				{
					// The marker is still present but no escape start remains, so the loop could
					// not end any other way.
					return text;
				}
				length = 2;
			}
			for (int i = index + 1; i <= index + length; i++)
			{
				// Running past the end or hitting a non-digit clears the digits, so that escape is
				// left in the text and the search moves past it.
				if (i >= text.Length)
				{
					digits = string.Empty;
					break;
				}
				int digit = 0;
				if (!int.TryParse(text[i].ToString(), out digit))
				{
					digits = string.Empty;
					break;
				}
				if (digit <= 8)
				{
					digits = string.Concat(digits, text[i]);
				}
			}
			if (digits != string.Empty)
			{
				ulong code = Convert.ToUInt64(digits, 8);
				string replacement;
				if (IsResolved())
				{
					replacement = ((char)code).ToString();
				}
				else
				{
					// Convert.ToByte throws for codes above 255, that is, octal values above 377.
					replacement = Encoding.GetEncoding(1252).GetString(new byte[1] { Convert.ToByte(code) });
				}
				// Removes the backslash and its digits and inserts the replacement at the same
				// index; the next search begins after that index.
				text = text.Remove(index, length + 1).Insert(index, replacement);
			}
		}
		return text;
	}

	/// <summary>
	/// Same scan as DecodeOctalEscapes but keyed on the marker with key 17. It accepts only digits
	/// below 8 and always casts the code straight to a char.
	/// </summary>
	private string DecodeOctalChars(string A_0, bool A_1)
	{
		string text = A_0;
		int index = -1;
		int length = 3;
		while (text.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17)))
		{
			string digits = string.Empty;
			if (text.IndexOf('\\', index + 1) >= 0)
			{
				index = text.IndexOf('\\', index + 1);
			}
			else
			{
				index = text.IndexOf('\0', index + 1);
				if (index < 0)
				{
					return text;
				}
				length = 2;
			}
			for (int i = index + 1; i <= index + length; i++)
			{
				if (i >= text.Length)
				{
					digits = string.Empty;
					break;
				}
				int digit = 0;
				if (!int.TryParse(text[i].ToString(), out digit))
				{
					digits = string.Empty;
					break;
				}
				if (digit < 8)
				{
					digits = string.Concat(digits, text[i]);
				}
			}
			if (digits != string.Empty)
			{
				char value = (char)Convert.ToUInt64(digits, 8);
				text = text.Remove(index, length + 1).Insert(index, value.ToString());
			}
		}
		return text;
	}

	/// <summary>
	/// A backslash that is not itself escaped is dropped and marks the next character as escaped.
	/// Unescaped characters found in GlyphNameMap, keyed by their code as a double, append their
	/// glyph unless it contains the marker with key 15. Other characters go through
	/// DecodeWithFontMap when FontNameMap has entries; otherwise they are kept only when A_1 is
	/// true.
	/// </summary>
	private string MapGlyphNames(string A_0, bool A_1)
	{
		string result = string.Empty;
		bool escaped = false;
		string text = A_0;
		for (int i = 0; i < text.Length; i++)
		{
			char current = text[i];
			if (current == '\\' && !escaped)
			{
				escaped = true;
				continue;
			}
			if (GlyphNameMap().ContainsKey((double)current) && !escaped)
			{
				string glyph = GlyphNameMap()[(double)current];
				if (!glyph.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 15)))
				{
					result += glyph;
				}
			}
			else if (escaped)
			{
				if (current == 'n')
				{
					// Escaped n and r need entries 10 and 13 in GlyphNameMap.
					result += GlyphNameMap()[10d];
				}
				else if (current == 'r')
				{
					result += GlyphNameMap()[13d];
				}
				else if (GlyphNameMap().ContainsKey((double)current))
				{
					result += GlyphNameMap()[(double)current];
				}
				escaped = false;
			}
			else if (FontNameMap() != null && FontNameMap().Count > 0)
			{
				result += DecodeWithFontMap(current.ToString());
			}
			else if (A_1)
			{
				result = string.Concat(result, current);
			}
		}
		return result;
	}

	/// <summary>
	/// Same branching as MapGlyphNames, except that each appended glyph or mapped value first
	/// passes through ToSingleChar.
	/// </summary>
	private string MapGlyphNamesToChars(string A_0, bool A_1)
	{
		string result = string.Empty;
		bool escaped = false;
		string text = A_0;
		for (int i = 0; i < text.Length; i++)
		{
			char current = text[i];
			if (current == '\\' && !escaped)
			{
				escaped = true;
				continue;
			}
			if (GlyphNameMap().ContainsKey((double)current) && !escaped)
			{
				string glyph = GlyphNameMap()[(double)current];
				if (!glyph.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 15)))
				{
					result = string.Concat(result, ToSingleChar(glyph));
				}
			}
			else if (escaped)
			{
				if (current == 'n')
				{
					result = string.Concat(result, ToSingleChar(GlyphNameMap()[10d]));
				}
				else if (current == 'r')
				{
					result = string.Concat(result, ToSingleChar(GlyphNameMap()[13d]));
				}
				else if (GlyphNameMap().ContainsKey((double)current))
				{
					result = string.Concat(result, ToSingleChar(GlyphNameMap()[(double)current]));
				}
				escaped = false;
			}
			else if (FontNameMap() != null && FontNameMap().Count > 0)
			{
				result = string.Concat(result, ToSingleChar(DecodeWithFontMap(current.ToString())));
			}
			else if (A_1)
			{
				result = string.Concat(result, current);
			}
		}
		return result;
	}

	/// <summary>
	/// Looks up each character by its decimal code as a string, so 'A' looks up "65". Values of one
	/// character or fewer are appended as they are. Values not starting with the marker with key 6
	/// go to ReplaceSpacesWith. Marker values have the text after their first character parsed as
	/// an int and appended as a char; zero or unparsable values are dropped.
	/// </summary>
	private string DecodeWithFontMap(string A_0)
	{
		string result = string.Empty;
		bool escaped = false;
		string text = A_0;
		for (int i = 0; i < text.Length; i++)
		{
			char current = text[i];
			int code = current;
			// The map is checked before the escape flag, so a mapped character after a backslash
			// is mapped rather than treated as an escape, and the flag is cleared.
			if (FontNameMap().ContainsKey(code.ToString()))
			{
				string mapped = FontNameMap()[code.ToString()];
				if (mapped.Length <= 1)
				{
					result += mapped;
				}
				else if (!mapped.StartsWith(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6)))
				{
					result += ReplaceSpacesWith(current, mapped);
				}
				else
				{
					int number = 0;
					if (int.TryParse(mapped.Substring(1), out number) && number != 0)
					{
						result = string.Concat(result, (char)number);
					}
				}
				escaped = false;
			}
			else if (escaped)
			{
				if (current == 'n')
				{
					// Escaped n and r need "10" and "13" keys in FontNameMap.
					result += FontNameMap()["10"];
				}
				else if (current == 'r')
				{
					result += FontNameMap()["13"];
				}
				escaped = false;
			}
			else if (current == '\\')
			{
				escaped = true;
			}
			else
			{
				result = string.Concat(result, current);
			}
		}
		return result;
	}

	private string DecodeWithEncoding(string A_0)
	{
		string result = string.Empty;
		bool escaped = false;
		string text = A_0;
		for (int i = 0; i < text.Length; i++)
		{
			char current = text[i];
			int code = current;
			if (FontNameMap().ContainsKey(code.ToString()))
			{
				string mapped = FontNameMap()[code.ToString()];
				bool decoded = false;
				// Only for the font name given by key 14 does the code table get a first try.
				if (FontName() == LanvoDex.Actions.PdfNamedAction.DecryptString("", 14))
				{
					if (codeTable == null)
					{
						codeTable = BuildTable();
					}
					if (codeTable != null)
					{
						int tableCode = codeTable.GetCode(mapped);
						// A code of zero or less counts as not found and falls through to the
						// map-based branches below.
						if (tableCode > 0)
						{
							result = string.Concat(result, (char)tableCode);
							decoded = true;
						}
					}
				}
				if (!decoded)
				{
					if (mapped.Length <= 1)
					{
						result = string.Concat(result, ToSingleChar(mapped));
					}
					else if (!mapped.StartsWith(LanvoDex.Actions.PdfNamedAction.DecryptString("", 14)))
					{
						result += ReplaceSpacesWith(current, mapped);
					}
					else
					{
						int number = 0;
						if (int.TryParse(mapped.Substring(1), out number) && number != 0)
						{
							result = string.Concat(result, (char)number);
						}
					}
				}
				escaped = false;
			}
			else if (escaped)
			{
				if (current == 'n')
				{
					result = string.Concat(result, ToSingleChar(FontNameMap()["10"]));
				}
				else if (current == 'r')
				{
					result = string.Concat(result, ToSingleChar(FontNameMap()["13"]));
				}
				escaped = false;
			}
			else if (current == '\\')
			{
				escaped = true;
			}
			else
			{
				result = string.Concat(result, current);
			}
		}
		return result;
	}

	/// <summary>
	/// Keeps only single-character mappings; any longer mapped value is replaced by the original
	/// character. Unmapped characters pass through unchanged.
	/// </summary>
	private string DecodeMappedChars(string A_0, bool A_1)
	{
		string result = string.Empty;
		bool escaped = false;
		string text = A_0;
		for (int i = 0; i < text.Length; i++)
		{
			char current = text[i];
			int code = current;
			if (FontNameMap().ContainsKey(code.ToString()))
			{
				string mapped = FontNameMap()[code.ToString()];
				if (mapped.Length > 1)
				{
					mapped = current.ToString();
				}
				result += mapped;
				escaped = false;
			}
			else if (escaped)
			{
				if (current == 'n')
				{
					result += FontNameMap()["10"];
				}
				else if (current == 'r')
				{
					result += FontNameMap()["13"];
				}
				escaped = false;
			}
			else if (current == '\\')
			{
				escaped = true;
			}
			else
			{
				result = string.Concat(result, current);
			}
		}
		return result;
	}
}
