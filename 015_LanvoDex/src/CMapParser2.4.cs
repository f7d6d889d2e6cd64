/*
 * Turns text operands and encoded strings into readable text. ParseFontDescriptor removes the
 * delimiters of a literal, hex or array operand and decodes each piece with the escape or hex
 * helpers. For arrays it also gathers each piece of text and each scaled offset. The three font
 * decoders choose one path by priority: a non-empty differences map first, then a non-empty
 * unicode map, then the font encoding or DecodeText. UnescapeNameChars swaps code points outside
 * the accepted ranges for private-use characters made by MapToPrivateUseChar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using LanvoDex.Actions;

internal partial class CMapParser2
{
	/// <summary>
	/// 解析文本操作数（字符串、十六进制串或数组），返回解码后的正文内容。
	/// </summary>
	/// <param name="source">未使用。</param>
	/// <param name="visual">文本操作数。</param>
	/// <param name="angle">数组中偏移量的累计值。</param>
	/// <param name="storeDrawFontText">数组中每段解码后的文本。</param>
	/// <param name="numList">数组中每个偏移量。</param>
	/// <returns>解码后的正文内容。</returns>
	public string ParseFontDescriptor(string source, string visual, out float angle, out List<string> storeDrawFontText, out List<float> numList)
	{
		// Stays empty and is returned as is when the operand starts with none of '(', '<' or '['.
		string result = string.Empty;
		string content = visual;
		angle = 0f;
		storeDrawFontText = new List<string>();
		numList = new List<float>();
		char c = content[0];
		if (c == '(')
		{
			// Dropping the first and last character assumes the closing delimiter is the final
			// character.
			content = content.Substring(1, content.Length - 2);
			result = UnescapeControlChars(DecodeEscapesWithFlag(content, false));
			return result;
		}

		if (c == '<')
		{
			string hexValue = content.Substring(1, content.Length - 2);
			result = UnescapeControlChars(DecodeHexPrefix(hexValue));
			return result;
		}

		if (c != '[')
		{
			return result;
		}

		// Each pass of the loop takes one optional number prefix and one string element, then cuts
		// them off the front.
		content = content.Substring(1, content.Length - 2);
		while (content.Length > 0)
		{
			bool isHex = false;
			int firstBracketIndex = content.IndexOf('(');
			int firstBracketIndex2 = content.IndexOf('<');
			int secondBracketIndex = content.IndexOf(')');
			// Takes the hex path when there is no '(' or a '<' comes before it; for
			// "-250<0041>(B)" the '<' at index 4 beats the '(' at index 10.
			if (firstBracketIndex < 0 || (firstBracketIndex2 >= 0 && firstBracketIndex2 < firstBracketIndex))
			{
				firstBracketIndex = content.IndexOf('<');
				secondBracketIndex = content.IndexOf('>');
				if (firstBracketIndex < 0)
				{
					return result;
				}

				isHex = true;
			}
			else if (secondBracketIndex > 0)
			{
				// A ')' preceded by a backslash is escaped, so the search moves to later ')'
				// characters. It stops when the text up to the next marker parses as a float, or
				// when no later ')' exists.
				while (content[secondBracketIndex - 1] == '\\')
				{
					int tempSecondBracketIndex = content.IndexOf(PdfNamedAction.b("", 8), secondBracketIndex);
					float number;
					if (tempSecondBracketIndex >= 0 && float.TryParse(content.Substring(secondBracketIndex + 1, tempSecondBracketIndex - secondBracketIndex - 1), out number))
					{
						break;
					}

					if (content.IndexOf(')', secondBracketIndex + 1) < 0)
					{
						break;
					}

					secondBracketIndex = content.IndexOf(')', secondBracketIndex + 1);
				}
			}

			string str = content.Substring(firstBracketIndex + 1, secondBracketIndex - firstBracketIndex - 1);
			int innerBracketIndex = str.IndexOf('(');
			// An unescaped inner '(' means nested parentheses, so the end moves to the next ')'.
			// For "(a(b)c)" the first cut "a(b" grows to "a(b)c".
			if (innerBracketIndex == 0 || (innerBracketIndex > 0 && str[innerBracketIndex - 1] != '\\'))
			{
				secondBracketIndex = content.IndexOf(')', secondBracketIndex + 1);
				if (secondBracketIndex < 0)
				{
					// With no further ')', the element runs to the last character.
					secondBracketIndex = content.Length - 1;
				}

				str = content.Substring(firstBracketIndex + 1, secondBracketIndex - firstBracketIndex - 1);
			}

			if (!isHex)
			{
				result += DecodeEscapesWithFlag(str, false);
				storeDrawFontText.Add(UnescapeControlChars(DecodeEscapesWithFlag(str, false)));
			}
			else
			{
				result += DecodeHexPrefix(str);
				storeDrawFontText.Add(UnescapeControlChars(DecodeHexPrefix(str)));
			}

			float num;
			// The offset is recorded only when the text before the opening delimiter parses as an
			// invariant float; "-250(A)" adds 0.25 to both angle and numList.
			if (firstBracketIndex > 0 && float.TryParse(content.Substring(0, firstBracketIndex), NumberStyles.Float, CultureInfo.InvariantCulture, out num))
			{
				angle = angle + -(num / 1000f);
				numList.Add(-(num / 1000f));
			}

			// Removes the element just handled so the next pass starts after its closing
			// delimiter.
			content = content.Substring(secondBracketIndex + 1, content.Length - secondBracketIndex - 1);
		}

		return result;
	}

	internal string DecodeFontName(string content, string fallback)
	{
		// For the one subtype tested here the encoding is applied before the map lookups; the
		// check at the end skips that subtype, so it is applied only once.
		if (fontViewer != null && fontViewer.Subtype == PdfNamedAction.b("", 14))
		{
			content = fontViewer.Encoding.GetDecodeString(fontViewer, content);
		}

		if (GetDifferencesMap() != null && GetDifferencesMap().Count > 0)
		{
			// When decoding the content gives an empty string, the fallback is decoded instead,
			// with the flag set to false.
			content = DecodeSymbols(content, true);
			if (content.Length == 0 && fallback.Length > 0)
			{
				content = DecodeSymbols(fallback, false);
			}

			return content;
		}

		if (GetUnicodeMap() != null && GetUnicodeMap().Count > 0)
		{
			// HasNumericCodes picks numeric-escape decoding over segment decoding for the unicode
			// map.
			if (HasNumericCodes())
			{
				content = DecodeNumericEscapes(content);
			}
			else
			{
				content = DecodeSegment(content, true);
			}

			return content;
		}

		if (fontViewer != null && fontViewer.Encoding != null && fontViewer.Subtype != PdfNamedAction.b("", 14))
		{
			content = fontViewer.Encoding.GetDecodeString(fontViewer, content);
		}

		return content;
	}

	/// <summary>
	/// Uses the same order as DecodeFontName but with no early returns. It ends in DecodeText when
	/// no map is present and cleans name characters only when partialParsing is set.
	/// </summary>
	internal string DecodeFontValue(string content, string fallback, bool partialParsing)
	{
		if (fontViewer != null && fontViewer.Subtype == PdfNamedAction.b("", 19))
		{
			content = fontViewer.Encoding.GetDecodeString(fontViewer, content);
		}

		if (GetDifferencesMap() != null && GetDifferencesMap().Count > 0)
		{
			content = DecodeSymbols(content, true);
			if (content.Length == 0 && fallback.Length > 0)
			{
				content = DecodeSymbols(fallback, false);
			}
		}
		else if (GetUnicodeMap() != null && GetUnicodeMap().Count > 0)
		{
			if (HasNumericCodes())
			{
				content = DecodeNumericEscapes(content);
			}
			else
			{
				content = DecodeSegment(content, true);
			}
		}
		else
		{
			content = DecodeText(content);
		}

		if (partialParsing)
		{
			content = UnescapeNameChars(content);
		}

		return content;
	}

	/// <summary>
	/// Uses the strict decoder variants. With a unicode map it always takes the numeric-escape
	/// path, and it cleans name characters only when HasNumericCodes is also true.
	/// </summary>
	internal string ResolveFontText(string content, string fallback, bool partialParsing)
	{
		if (fontViewer != null && fontViewer.Subtype == PdfNamedAction.b("", 19))
		{
			content = fontViewer.Encoding.GetDecodeString(fontViewer, content);
		}

		if (GetDifferencesMap() != null && GetDifferencesMap().Count > 0)
		{
			content = DecodeSymbolsStrict(content, true);
			if (content.Length == 0 && fallback.Length > 0)
			{
				content = DecodeSymbolsStrict(fallback, false);
			}
		}
		else if (GetUnicodeMap() != null && GetUnicodeMap().Count > 0)
		{
			content = DecodeNumericEscapesStrict(content);
		}
		else
		{
			content = DecodeText(content);
		}

		if (partialParsing && HasNumericCodes())
		{
			content = UnescapeNameChars(content);
		}

		return content;
	}

	internal char CombineBytesToChar(string content)
	{
		char result = '\0';
		if (content.Length == 1)
		{
			return content[0];
		}

		if (content.Length > 1)
		{
			for (int i = 0; i < content.Length; i++)
			{
				int value = (content[i] & 255) << 8 * (content.Length - i - 1);
				if (value > 65535)
				{
					value = 0;
				}

				result |= Convert.ToChar(value);
			}
		}

		return result;
	}

	private static bool IsValidCodePoint(int codePoint)
	{
		// Accepts code points above space up to 0xD7FF, 0xE000 to 0xFFFD, and 0x10000 to 0x10FFFF.
		// This leaves out control characters, space, surrogates, and 0xFFFE and 0xFFFF.
		if (codePoint > 32 && codePoint <= 55295)
		{
			return true;
		}

		if (codePoint >= 57344 && codePoint <= 65533)
		{
			return true;
		}

		return codePoint >= 65536 && codePoint <= 1114111;
	}

	private string UnescapeNameChars(string content)
	{
		string result = string.Empty;
		// Disposed in the finally block, just as foreach would do.
		IEnumerator enumerator = new CharEnumerable(content).GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				int codePoint = (int)enumerator.Current;
				if (IsValidCodePoint(codePoint))
				{
					result += (char)codePoint;
				}
				else
				{
					result += MapToPrivateUseChar(codePoint);
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}

		return result;
	}

	private char MapToPrivateUseChar(int codePoint)
	{
		// The result falls in 0xE000 to 0xF76F, inside the private use area; code point 10 becomes
		// 0xE00A.
		int value = 57344 + codePoint % 6000;
		return (char)value;
	}
}
