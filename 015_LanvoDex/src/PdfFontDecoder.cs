/*
 * Turns raw PDF text-string tokens into readable text for one font, using the font dictionary
 * passed to the constructor. Lazy accessors read and cache the font name, the style, a
 * numeric-code-to-text map parsed from a stream and a decimal-code-to-text map built from an
 * array. The first call to UnicodeMap or NameMap triggers that map's load. DecodeFontName,
 * DecodeText and ParseEntries strip a token's delimiters, turn octal escapes or hex digits into
 * characters, then pass them through whichever map has entries. Two lookup tables are built once
 * on first use and kept as static fields of SymbolTables, so every instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;

/// <summary>
/// Every load path dereferences resources, so an instance made with the parameterless constructor,
/// or from a value that is not a PdfObjectDictionary, throws NullReferenceException as soon as a
/// map, name or style is loaded from the dictionary.
/// </summary>
internal class PdfFontDecoder
{
	private const string DefaultChar = "?";

	/// <summary>
	/// Cached result of ReadFontName; null means not yet read, and an empty result is cached like
	/// any other.
	/// </summary>
	private string fontName;

	/// <summary>
	/// Regular is the default enum value and also the "not yet read" marker, so a font whose style
	/// resolves to Regular runs ReadStyle again on every Style call.
	/// </summary>
	private FontStyle style;

	/// <summary>
	/// The font dictionary all lookups read from; null when the constructor got anything other than
	/// a PdfObjectDictionary.
	/// </summary>
	private PdfObjectDictionary resources;

	/// <summary>
	/// Keys are character codes stored as doubles, values the text each code stands for, which may
	/// be several characters; filled by LoadUnicodeMap or the double-keyed SetNameMap.
	/// </summary>
	private Dictionary<double, string> unicodeMap;

	/// <summary>
	/// Keys are character codes written as decimal strings, such as "65" for code 65, values the
	/// text from GlyphNameToChar; filled by LoadDifferences or the string-keyed SetNameMap.
	/// </summary>
	private Dictionary<string, string> nameMap;

	public PdfFontDecoder()
	{
	}

	/// <summary>
	/// The as cast turns any other type into null without throwing, so a wrong argument only shows
	/// up at the first dictionary lookup.
	/// </summary>
	public PdfFontDecoder(IEnabledState pageResources)
	{
		resources = pageResources as PdfObjectDictionary;
	}

	[SpecialName]
	public string FontName()
	{
		if (fontName == null)
		{
			fontName = ReadFontName();
		}
		return fontName;
	}

	[SpecialName]
	public FontStyle Style()
	{
		if (style == FontStyle.Regular)
		{
			style = ReadStyle();
		}
		return style;
	}

	[SpecialName]
	internal Dictionary<double, string> UnicodeMap()
	{
		// LoadUnicodeMap returns a dictionary, possibly empty, on every path that does not throw,
		// so after the first call this branch runs again only if null is stored through
		// SetNameMap.
		if (unicodeMap == null)
		{
			unicodeMap = LoadUnicodeMap();
		}
		return unicodeMap;
	}

	/// <summary>
	/// Overloaded by parameter type: this double-keyed version replaces the code map, not the name
	/// map, and passing null makes the next UnicodeMap call reload from the dictionary.
	/// </summary>
	[SpecialName]
	internal void SetNameMap(Dictionary<double, string> value)
	{
		unicodeMap = value;
	}

	[SpecialName]
	internal Dictionary<string, string> NameMap()
	{
		// LoadDifferences also returns an empty dictionary rather than null, so an empty result is
		// cached and not reloaded.
		if (nameMap == null)
		{
			nameMap = LoadDifferences();
		}
		return nameMap;
	}

	/// <summary>
	/// The string-keyed overload replaces the name map; because both overloads share a name, the
	/// argument's dictionary type decides which cache changes.
	/// </summary>
	[SpecialName]
	internal void SetNameMap(Dictionary<string, string> value)
	{
		nameMap = value;
	}

	[SpecialName]
	internal PdfObjectDictionary Resources()
	{
		return resources;
	}

	/// <summary>
	/// Decodes one token whose first character picks the form: '&lt;' for hex digits, '(' for a
	/// literal with backslash escapes, '[' for an array mixing both. Delimiters are dropped by
	/// cutting the first and last characters, so the token must be closed and at least two
	/// characters long. The characters then go through the code map, or through the name map when
	/// the code map is empty, and a last step may reread them as big-endian UTF-16.
	/// </summary>
	public string DecodeFontName(string value)
	{
		string text = string.Empty;
		string rest = value;
		// An empty token throws IndexOutOfRangeException here; any other first character skips
		// decoding and leaves text empty for the map steps.
		char first = rest[0];
		if (first == '<')
		{
			// For "<0041>" this passes "0041" on, which DecodeHexString turns into "A".
			string hex = rest.Substring(1, rest.Length - 2);
			text = DecodeHexString(hex);
		}
		else if (first == '(')
		{
			rest = rest.Substring(1, rest.Length - 2);
			// For "(A\101)" the inner text "A\101" becomes "AA" when both maps are empty, since
			// octal 101 is 65.
			text = UnescapeOctal(rest);
		}
		else if (first == '[')
		{
			rest = rest.Substring(1, rest.Length - 2);
			// Each pass takes one piece and drops everything up to its closing delimiter, so text
			// between pieces, such as spacing numbers, never reaches the output. While any '('
			// remains, a literal piece is taken before any hex piece, whatever their order in the
			// array.
			while (rest.Length > 0)
			{
				bool isHex = false;
				int start = rest.IndexOf('(');
				int end = rest.IndexOf(')');
				if (start >= 0)
				{
					if (end > 0)
					{
						// Skips closing parentheses preceded by a backslash. For "(a\)b)" the
						// first ')' at index 3 follows a backslash and another ')' exists at index
						// 5, so the piece becomes "a\)b".
						while (rest[end - 1] == '\\' && rest.IndexOf(')', end + 1) >= 0)
						{
							end = rest.IndexOf(')', end + 1);
						}
					}
				}
				else
				{
					start = rest.IndexOf('<');
					end = rest.IndexOf('>');
					if (start < 0)
					{
						// No literal or hex piece is left, so any trailing text is ignored.
						break;
					}
					isHex = true;
				}
				string part = rest.Substring(start + 1, end - start - 1);
				if (!isHex)
				{
					text += UnescapeOctal(part);
				}
				else
				{
					text += DecodeHexString(part);
				}
				rest = rest.Substring(end + 1, rest.Length - end - 1);
			}
		}
		// The code map wins whenever it has entries, and the name map is consulted only when the
		// code map is empty. Either call may load its map from the dictionary on first use.
		if (UnicodeMap() != null && UnicodeMap().Count > 0)
		{
			text = DecodeWithUnicodeMap(text);
		}
		else if (NameMap() != null && NameMap().Count > 0)
		{
			text = DecodeWithDifferences(text);
		}
		// Applies only when both maps are empty and a particular dictionary entry is a name with
		// one particular value. Each character's low byte is kept and the byte list is decoded as
		// big-endian UTF-16, so the characters 0x00 and 0x41 become the single character "A".
		if (resources.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 0)) && UnicodeMap().Count == 0 && NameMap().Count == 0 && resources.izy(LanvoDex.Actions.PdfNamedAction.b("", 0)) is PdfName && (resources.izy(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfName).Encoded() == LanvoDex.Actions.PdfNamedAction.b("", 0))
		{
			string converted = ReplaceEscapeSequences(text);
			List<byte> list = new List<byte>();
			string source = converted;
			int index = 0;
			while (index < source.Length)
			{
				char c = source[index];
				// The cast keeps only the low eight bits, so characters above 0xFF lose their high
				// byte.
				list.Add((byte)c);
				index++;
			}
			text = Encoding.BigEndianUnicode.GetString(list.ToArray());
		}
		return text;
	}

	/// <summary>
	/// Fills whichever cache is still empty after trying the dictionary with the caller's defaults,
	/// then decodes. Because the checks call the loading accessors first, defaults never override a
	/// map found in the font. Passing a null default leaves that cache null, so the next accessor
	/// call reloads it from the dictionary.
	/// </summary>
	public string DecodeText(string value, Dictionary<double, string> defaultUnicodeMap, Dictionary<string, string> defaultNameMap)
	{
		if (UnicodeMap() == null || UnicodeMap().Count == 0)
		{
			// The double-keyed overload is chosen here, so this sets the code map.
			this.SetNameMap(defaultUnicodeMap);
		}
		if (NameMap() == null || NameMap().Count == 0)
		{
			this.SetNameMap(defaultNameMap);
		}
		return DecodeFontName(value);
	}

	/// <summary>
	/// Splits one token into a list of items instead of a single string. Only the array form adds
	/// items, so literal and hex tokens give an empty list. Any exception, including an empty
	/// token, a malformed hex digit or a missing map entry, makes the method return null, so
	/// callers must test for null.
	/// </summary>
	public List<string> ParseEntries(string value)
	{
		List<string> result;
		try
		{
			string decoded = string.Empty;
			string rest = value;
			List<string> list = new List<string>();
			char first = rest[0];
			if (first == '(')
			{
				rest = rest.Substring(1, rest.Length - 2);
				decoded = UnescapeOctal(rest);
				// The same big-endian UTF-16 rereading as in DecodeFontName, but here only for
				// literal tokens and without requiring the maps to be empty.
				if (resources.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 15)) && resources.izy(LanvoDex.Actions.PdfNamedAction.b("", 15)) is PdfName && (resources.izy(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfName).Encoded() == LanvoDex.Actions.PdfNamedAction.b("", 15))
				{
					string converted = ReplaceEscapeSequences(decoded);
					List<byte> bytes = new List<byte>();
					string source = converted;
					int index = 0;
					while (index < source.Length)
					{
						char c = source[index];
						bytes.Add((byte)c);
						index++;
					}
					decoded = Encoding.BigEndianUnicode.GetString(bytes.ToArray());
				}
			}
			else if (first == '<')
			{
				string hex = rest.Substring(1, rest.Length - 2);
				decoded = DecodeHexString(hex);
			}
			else if (first == '[')
			{
				rest = rest.Substring(1, rest.Length - 2);
				// Each pass emits up to two items: the raw text before the next delimiter, then
				// the decoded piece. For "-120(A)", "-120" is added unchanged and "A" is added
				// after mapping, with the common suffix appended.
				while (rest.Length > 0)
				{
					bool isHex = false;
					int start = rest.IndexOf('(');
					int end = rest.IndexOf(')');
					// No literal piece remains, so the next hex piece is tried; the raw text
					// before it is still emitted.
					if (start < 0)
					{
						start = rest.IndexOf('<');
						end = rest.IndexOf('>');
						if (start < 0)
						{
							break;
						}
						isHex = true;
					}
					// A piece that is opened but never closed ends the scan, and everything left
					// is added as one raw item.
					if (end < 0)
					{
						list.Add(rest);
						break;
					}
					if (end > 0)
					{
						while (rest[end - 1] == '\\' && rest.IndexOf(')', end + 1) >= 0)
						{
							end = rest.IndexOf(')', end + 1);
						}
					}
					string part;
					if (start != 0)
					{
						part = rest.Substring(0, start);
						list.Add(part);
					}
					string inner = rest.Substring(start + 1, end - start - 1);
					if (!isHex)
					{
						part = UnescapeOctal(inner);
						decoded += part;
					}
					else
					{
						part = DecodeHexString(inner);
						decoded += part;
					}
					// Unlike DecodeFontName, the name map is tried before the code map here; with
					// neither filled, only escape sequences are rewritten.
					if (NameMap() != null && NameMap().Count > 0)
					{
						part = DecodeWithDifferences(part);
					}
					else if (UnicodeMap() != null && UnicodeMap().Count > 0)
					{
						part = DecodeWithUnicodeMap(part);
					}
					else
					{
						part = ReplaceEscapeSequences(part);
					}
					// Every decoded piece ends with the same suffix, while raw text between pieces
					// gets none.
					part += LanvoDex.Actions.PdfNamedAction.b("", 15);
					list.Add(part);
					rest = rest.Substring(end + 1, rest.Length - end - 1);
				}
			}
			if (NameMap() != null && NameMap().Count > 0)
			{
				decoded = DecodeWithDifferences(decoded);
			}
			else if (UnicodeMap() != null && UnicodeMap().Count > 0)
			{
				decoded = DecodeWithUnicodeMap(decoded);
			}
			result = list;
		}
		catch (Exception)
		{
			result = null;
		}
		return result;
	}

	/// <summary>
	/// Replaces each backslash escape followed by octal digits with the character it encodes,
	/// mapped through the font's maps. With empty maps "\101" becomes "A", since octal 101 is 65;
	/// with a code map the character is looked up there instead. After each replacement the search
	/// resumes just past the position of the escape just handled.
	/// </summary>
	private string UnescapeOctal(string value)
	{
		string text = value;
		UnicodeMap();
		int index = -1;
		// Number of digits read after an escape: three after a backslash, two after a NUL
		// character. Once a NUL escape is used, the count stays two for later backslashes too.
		int length = 3;
		while (text.Contains(LanvoDex.Actions.PdfNamedAction.b("", 2)) || text.Contains(LanvoDex.Actions.PdfNamedAction.b("", 2)))
		{
			string digits = string.Empty;
			if (text.IndexOf('\\', index + 1) >= 0)
			{
				index = text.IndexOf('\\', index + 1);
			}
			else
			{
				// With no backslash left, a NUL character is treated as the escape instead; the
				// loop ends when neither is found.
				index = text.IndexOf('\0', index + 1);
				if (index < 0)
				{
					break;
				}
				length = 2;
			}
			// Reads exactly length characters after the escape. A non-digit, or running past the
			// end, clears the digits; an 8 or 9 is skipped without clearing them. For "\12x" the
			// 'x' clears everything and the escape is left in place.
			for (int i = index + 1; i <= index + length; i++)
			{
				if (i >= text.Length)
				{
					digits = string.Empty;
					continue;
				}
				int digit = 0;
				if (!int.TryParse(text[i].ToString(), out digit))
				{
					digits = string.Empty;
					break;
				}
				if (digit < 8)
				{
					digits += text[i];
				}
			}
			if (digits != string.Empty)
			{
				// Parses the digits as base 8, so "101" gives 65 and "777" gives 511.
				int code = (int)Convert.ToUInt64(digits, 8);
				char c = (char)code;
				string replacement;
				if (UnicodeMap() != null && UnicodeMap().Count > 0)
				{
					replacement = DecodeWithUnicodeMap(c.ToString());
				}
				else if (NameMap() != null && NameMap().Count > 0)
				{
					replacement = DecodeWithDifferences(c.ToString());
				}
				else
				{
					// Without maps, the code is read as one byte of Windows code page 1252. Codes
					// above 255, such as 511 from "\777", make Convert.ToByte throw
					// OverflowException.
					Encoding encoding = Encoding.GetEncoding(1252);
					replacement = encoding.GetString(new byte[] { Convert.ToByte(code) });
				}
				// Removes the escape and the length characters after it, whichever of them were
				// kept as digits, then inserts the replacement at the same place.
				text = text.Remove(index, length + 1);
				text = text.Insert(index, replacement);
			}
		}
		return text;
	}

	/// <summary>
	/// Converts hex digits to characters, four digits per character while the remaining length is a
	/// multiple of four, otherwise two. The width is checked before each chunk and never returns to
	/// four, so "0041" gives "A" and the six digits "004142" give three two-digit codes, 0x00, 0x41
	/// and 0x42. An odd digit count throws ArgumentOutOfRangeException when the last chunk is cut.
	/// </summary>
	private string DecodeHexString(string value)
	{
		string text = string.Empty;
		int width = 4;
		// Removes a marker string first, so it never reaches long.Parse.
		value = StripToken(value);
		string original = value;
		string decoded = null;
		while (value.Length > 0)
		{
			if (value.Length % 4 != 0)
			{
				width = 2;
			}
			string chunk = value.Substring(0, width);
			// long.Parse with HexNumber rejects any non-hex character with FormatException.
			int code = (int)long.Parse(chunk, NumberStyles.HexNumber);
			text = text + (char)code;
			value = value.Substring(width, value.Length - width);
			decoded = text.ToString();
		}
		// When the decoded text contains a marker string, the whole digit string is reparsed as
		// one integer and its bytes are decoded with code page 1251. BitConverter.GetBytes follows
		// the machine's byte order, so on little-endian hardware "C0" yields the bytes C0 00 00 00
		// and the first byte leads. Values that do not fit in 32 bits make int.Parse throw
		// OverflowException.
		if (decoded != null && (decoded.Contains(LanvoDex.Actions.PdfNamedAction.b("", 17)) || decoded.Contains(LanvoDex.Actions.PdfNamedAction.b("", 17))))
		{
			text = string.Empty;
			int number = int.Parse(original, NumberStyles.HexNumber);
			byte[] bytes = BitConverter.GetBytes(number);
			value = Encoding.GetEncoding(1251).GetString(bytes);
			// Remove(1) keeps just the first decoded character and drops the rest.
			value = value.Remove(1);
			text += value;
		}
		return text;
	}

	/// <summary>
	/// Reads a name entry and trims it down: text after a '+' is kept, then text before a '-' or
	/// ',' is kept, and finally a substring is removed. Each trim runs only when its Contains check
	/// passes, so with every check passing "PREFIX+Family-Style" becomes "Family". Returns an empty
	/// string when the entry is missing; otherwise the entry must be a PdfName.
	/// </summary>
	private string ReadFontName()
	{
		string name = string.Empty;
		if (!resources.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 14)))
		{
			return name;
		}
		PdfName baseFont = resources.izy(LanvoDex.Actions.PdfNamedAction.b("", 14)) as PdfName;
		if (baseFont.Encoded().Contains(LanvoDex.Actions.PdfNamedAction.b("", 14)))
		{
			name = baseFont.Encoded().Split(new char[] { '+' })[1];
		}
		else
		{
			name = baseFont.Encoded();
		}
		if (name.Contains(LanvoDex.Actions.PdfNamedAction.b("", 14)))
		{
			name = name.Split(new char[] { '-' })[0];
		}
		else if (name.Contains(LanvoDex.Actions.PdfNamedAction.b("", 14)))
		{
			name = name.Split(new char[] { ',' })[0];
		}
		if (name.Contains(LanvoDex.Actions.PdfNamedAction.b("", 14)))
		{
			name = name.Replace(LanvoDex.Actions.PdfNamedAction.b("", 14), "");
		}
		return name;
	}

	/// <summary>
	/// Derives the style from the text after the first '-' or, failing that, the first ','. That
	/// suffix is compared against fixed strings that select Italic, Bold or both; any other suffix,
	/// or none, leaves Regular. Only the second segment counts, so "Family-X-Y" compares "X".
	/// </summary>
	private FontStyle ReadStyle()
	{
		FontStyle result = FontStyle.Regular;
		if (!resources.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 16)))
		{
			return result;
		}
		PdfName baseFont = resources.izy(LanvoDex.Actions.PdfNamedAction.b("", 16)) as PdfName;
		if (!baseFont.Encoded().Contains(LanvoDex.Actions.PdfNamedAction.b("", 16)) && !baseFont.Encoded().Contains(LanvoDex.Actions.PdfNamedAction.b("", 16)))
		{
			return result;
		}
		string suffix = string.Empty;
		if (baseFont.Encoded().Contains(LanvoDex.Actions.PdfNamedAction.b("", 16)))
		{
			suffix = baseFont.Encoded().Split(new char[] { '-' })[1];
		}
		else if (baseFont.Encoded().Contains(LanvoDex.Actions.PdfNamedAction.b("", 16)))
		{
			suffix = baseFont.Encoded().Split(new char[] { ',' })[1];
		}
		if (suffix == LanvoDex.Actions.PdfNamedAction.b("", 16) || suffix == LanvoDex.Actions.PdfNamedAction.b("", 16))
		{
			result = FontStyle.Italic;
		}
		else if (suffix == LanvoDex.Actions.PdfNamedAction.b("", 16) || suffix == LanvoDex.Actions.PdfNamedAction.b("", 16))
		{
			result = FontStyle.Bold;
		}
		else if (suffix == LanvoDex.Actions.PdfNamedAction.b("", 16) || suffix == LanvoDex.Actions.PdfNamedAction.b("", 16))
		{
			result = FontStyle.Bold | FontStyle.Italic;
		}
		return result;
	}

	/// <summary>
	/// Looks up a key in a dictionary given directly or as an indirect entry, resolving the
	/// indirect entry first. Returns null when the resolved object is not a dictionary or lacks the
	/// key. A source of any other type, null included, throws NullReferenceException because the
	/// IndirectObjectEntry cast yields null.
	/// </summary>
	internal IEnabledState GetPrimitive(IEnabledState source, string key)
	{
		PdfObjectDictionary dictionary = source as PdfObjectDictionary;
		if (dictionary == null)
		{
			dictionary = (source as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
		}
		if (dictionary == null || !dictionary.ContainsName(key))
		{
			return null;
		}
		return dictionary.izy(key);
	}

	/// <summary>
	/// Resolves the source the same way as GetPrimitive, then returns the text of a name or string
	/// value, and null for any other value type or a missing key. The resolved object must be a
	/// dictionary, since it is used without a null check.
	/// </summary>
	internal string GetStringValue(IEnabledState source, string key)
	{
		PdfObjectDictionary dictionary = source as PdfObjectDictionary;
		if (dictionary == null)
		{
			dictionary = (source as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
		}
		if (!dictionary.ContainsName(key))
		{
			return null;
		}
		IEnabledState value = dictionary.izy(key);
		if (value is PdfName)
		{
			return (value as PdfName).Encoded();
		}
		if (value is PdfString)
		{
			return (value as PdfString).GetText();
		}
		return null;
	}

	/// <summary>
	/// Reports whether the font dictionary holds particular nested entries, choosing a path by the
	/// subtype string read from it. Two branches follow akro(0) of an array entry to a dictionary,
	/// then one more entry, and report true when any of up to three lookups there finds a value.
	/// The other branches resolve one entry of the font dictionary to a dictionary and test it for
	/// particular keys; a missing entry returns false early.
	/// </summary>
	internal bool TryLoadFontMap()
	{
		bool found = false;
		string subtype = GetStringValue((IEnabledState)resources, LanvoDex.Actions.PdfNamedAction.b("", 4));
		if (string.IsNullOrEmpty(subtype))
		{
			subtype = GetStringValue((IEnabledState)resources, LanvoDex.Actions.PdfNamedAction.b("", 4));
		}
		if (subtype == LanvoDex.Actions.PdfNamedAction.b("", 4))
		{
			// Each level of the chain may be stored as an indirect entry, so it is resolved with
			// GetOrCreateObject before the cast; a value of any other type becomes null at the
			// cast.
			IEnabledState descendants = resources.GetEntries()[new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 4))];
			if (descendants is IndirectObjectEntry)
			{
				descendants = (descendants as IndirectObjectEntry).GetOrCreateObject();
			}
			PdfArray2 descendantArray = descendants as PdfArray2;
			// Only akro(0) of the array is examined; later elements are ignored.
			IEnabledState descendant = descendantArray.akro(0);
			if (descendant is IndirectObjectEntry)
			{
				descendant = (descendant as IndirectObjectEntry).GetOrCreateObject();
			}
			PdfObjectDictionary descendantFont = descendant as PdfObjectDictionary;
			IEnabledState descriptor = descendantFont.GetEntries()[new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 4))];
			if (descriptor is IndirectObjectEntry)
			{
				descriptor = (descriptor as IndirectObjectEntry).GetOrCreateObject();
			}
			PdfObjectDictionary descriptorDictionary = descriptor as PdfObjectDictionary;
			// Tries up to three lookups in turn and keeps the first non-null result.
			IEnabledState fontFile = GetPrimitive((IEnabledState)descriptorDictionary, LanvoDex.Actions.PdfNamedAction.b("", 4));
			if (fontFile == null)
			{
				fontFile = GetPrimitive((IEnabledState)descriptorDictionary, LanvoDex.Actions.PdfNamedAction.b("", 4));
			}
			if (fontFile == null)
			{
				fontFile = GetPrimitive((IEnabledState)descriptorDictionary, LanvoDex.Actions.PdfNamedAction.b("", 4));
			}
			found = fontFile != null;
		}
		else if (subtype.Equals(LanvoDex.Actions.PdfNamedAction.b("", 4)))
		{
			// GetPrimitive returns null for a missing key, which ends this branch with false.
			IEnabledState encoding = GetPrimitive((IEnabledState)resources, LanvoDex.Actions.PdfNamedAction.b("", 4));
			if (encoding == null)
			{
				return false;
			}
			if (encoding is IndirectObjectEntry)
			{
				encoding = (encoding as IndirectObjectEntry).GetOrCreateObject();
			}
			PdfObjectDictionary encodingDictionary = encoding as PdfObjectDictionary;
			string firstKey = LanvoDex.Actions.PdfNamedAction.b("", 4);
			string secondKey = LanvoDex.Actions.PdfNamedAction.b("", 4);
			// The second key is consulted only when the first is absent.
			if (encodingDictionary.ContainsKey2(new PdfName(firstKey)))
			{
				IEnabledState entry = encodingDictionary.GetEntries()[new PdfName(firstKey)];
				found = entry != null;
			}
			else if (encodingDictionary.ContainsKey2(new PdfName(secondKey)))
			{
				IEnabledState entry = encodingDictionary.GetEntries()[new PdfName(secondKey)];
				found = entry == null;
			}
			else
			{
				found = false;
			}
		}
		else if (subtype == LanvoDex.Actions.PdfNamedAction.b("", 4))
		{
			IEnabledState encoding = GetPrimitive((IEnabledState)resources, LanvoDex.Actions.PdfNamedAction.b("", 4));
			if (encoding == null)
			{
				return false;
			}
			if (encoding is IndirectObjectEntry)
			{
				encoding = (encoding as IndirectObjectEntry).GetOrCreateObject();
			}
			PdfObjectDictionary encodingDictionary = encoding as PdfObjectDictionary;
			string key = LanvoDex.Actions.PdfNamedAction.b("", 4);
			if (encodingDictionary.ContainsKey2(new PdfName(key)))
			{
				IEnabledState entry = encodingDictionary.GetEntries()[new PdfName(key)];
				found = entry != null;
			}
		}
		else if (subtype == LanvoDex.Actions.PdfNamedAction.b("", 4))
		{
			IEnabledState encoding = GetPrimitive((IEnabledState)resources, LanvoDex.Actions.PdfNamedAction.b("", 4));
			if (encoding == null)
			{
				return false;
			}
			if (encoding is IndirectObjectEntry)
			{
				encoding = (encoding as IndirectObjectEntry).GetOrCreateObject();
			}
			PdfObjectDictionary encodingDictionary = encoding as PdfObjectDictionary;
			string key = LanvoDex.Actions.PdfNamedAction.b("", 4);
			if (encodingDictionary.ContainsKey2(new PdfName(key)))
			{
				IEnabledState entry = encodingDictionary.GetEntries()[new PdfName(key)];
				found = entry == null;
			}
			else
			{
				found = false;
			}
		}
		else if (subtype == LanvoDex.Actions.PdfNamedAction.b("", 4))
		{
			IEnabledState encoding = GetPrimitive((IEnabledState)resources, LanvoDex.Actions.PdfNamedAction.b("", 4));
			if (encoding == null)
			{
				return false;
			}
			if (encoding is IndirectObjectEntry)
			{
				encoding = (encoding as IndirectObjectEntry).GetOrCreateObject();
			}
			PdfObjectDictionary encodingDictionary = encoding as PdfObjectDictionary;
			string key = LanvoDex.Actions.PdfNamedAction.b("", 4);
			if (encodingDictionary.ContainsKey2(new PdfName(key)))
			{
				IEnabledState entry = encodingDictionary.GetEntries()[new PdfName(key)];
				found = entry != null;
			}
		}
		else if (subtype == LanvoDex.Actions.PdfNamedAction.b("", 4))
		{
			IEnabledState descendants = resources.GetEntries()[new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 4))];
			if (descendants is IndirectObjectEntry)
			{
				descendants = (descendants as IndirectObjectEntry).GetOrCreateObject();
			}
			PdfArray2 descendantArray = descendants as PdfArray2;
			IEnabledState descendant = descendantArray.akro(0);
			if (descendant is IndirectObjectEntry)
			{
				descendant = (descendant as IndirectObjectEntry).GetOrCreateObject();
			}
			PdfObjectDictionary descendantFont = descendant as PdfObjectDictionary;
			IEnabledState descriptor = descendantFont.GetEntries()[new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 4))];
			if (descriptor is IndirectObjectEntry)
			{
				descriptor = (descriptor as IndirectObjectEntry).GetOrCreateObject();
			}
			PdfObjectDictionary descriptorDictionary = descriptor as PdfObjectDictionary;
			IEnabledState fontFile = GetPrimitive((IEnabledState)descriptorDictionary, LanvoDex.Actions.PdfNamedAction.b("", 4));
			if (fontFile == null)
			{
				fontFile = GetPrimitive((IEnabledState)descriptorDictionary, LanvoDex.Actions.PdfNamedAction.b("", 4));
			}
			if (fontFile == null)
			{
				fontFile = GetPrimitive((IEnabledState)descriptorDictionary, LanvoDex.Actions.PdfNamedAction.b("", 4));
			}
			found = fontFile != null;
		}
		return found;
	}

	/// <summary>
	/// Parses a stream into the code map. The stream is found directly or through an indirect
	/// entry, its bytes are decoded as UTF-8, and its content is searched for marked blocks of hex
	/// tokens in angle brackets. A missing entry or a non-stream value gives an empty map. Blocks
	/// of single mappings are read first; once none remain, the scan restarts from the first such
	/// block and reads range blocks until none are left.
	/// </summary>
	private Dictionary<double, string> LoadUnicodeMap()
	{
		Dictionary<double, string> map = new Dictionary<double, string>();
		if (!resources.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 13)))
		{
			return map;
		}
		IEnabledState toUnicode = resources.izy(LanvoDex.Actions.PdfNamedAction.b("", 13));
		PdfStream stream;
		if (toUnicode is IndirectObjectEntry)
		{
			stream = (toUnicode as IndirectObjectEntry).GetOrCreateObject() as PdfStream;
		}
		else
		{
			stream = toUnicode as PdfStream;
		}
		if (stream == null)
		{
			return map;
		}
		stream.WriteReferencedObjects();
		string content = Encoding.UTF8.GetString(stream.Bytes(), 0, stream.Bytes().Length);
		bool inRange = false;
		bool inChar = false;
		int firstStart = content.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 13));
		int firstEnd = content.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 13));
		int position = firstStart;
		int start = firstStart;
		int end = firstEnd;
		// inChar and inRange record which kind of block the current pass holds; a pass with
		// neither set is the only exit and returns the map.
		while (true)
		{
			if (!inRange)
			{
				start = content.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 13), position);
				if (start >= 0)
				{
					end = content.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 13), start);
					position = end;
					inChar = true;
				}
				else
				{
					// No single-mapping block remains, so the positions go back to the first one
					// and the range search starts from there.
					inChar = false;
					start = firstStart;
					position = firstStart;
					end = firstEnd;
				}
			}
			if (!inChar)
			{
				int rangeStart = content.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 13), position);
				if (rangeStart >= 0)
				{
					int rangeEnd = content.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 13), position + 5);
					start = rangeStart;
					end = rangeEnd;
					position = end;
					inRange = true;
				}
				else
				{
					inRange = false;
				}
			}
			if (!inChar && !inRange)
			{
				return map;
			}
			// Takes the text between the start and end markers and splits it on both '\n' and
			// '\r', so a CRLF pair leaves an empty line that gives no tokens.
			string block = content.Substring(start, end - start);
			List<string> tokens = new List<string>();
			if (inChar)
			{
				string[] lines = block.Split(new char[] { '\n', '\r' });
				for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++)
				{
					tokens = SplitAngleBrackets(lines[lineIndex]);
					// Lines with fewer than two tokens, such as blank lines or lines without angle
					// brackets, are skipped.
					if (tokens.Count <= 1)
					{
						continue;
					}
					// A target of up to four hex digits becomes one character; the first mapping
					// for a code wins and later ones are ignored.
					if (tokens[1].Length <= 4)
					{
						if (!map.ContainsKey((double)long.Parse(tokens[0], NumberStyles.HexNumber)))
						{
							char mapped = (char)long.Parse(tokens[1], NumberStyles.HexNumber);
							map.Add((double)long.Parse(tokens[0], NumberStyles.HexNumber), mapped.ToString());
						}
					}
					else
					{
						// Longer targets are split into four-digit groups, so <0041> <00660069>
						// maps code 0x41 to "fi". Digits beyond a multiple of four are dropped,
						// and a code already in the map throws ArgumentException from
						// Dictionary.Add.
						string hex = tokens[1];
						hex = hex.Replace(LanvoDex.Actions.PdfNamedAction.b("", 13), "");
						string value = "";
						int count = hex.Length / 4;
						for (int i = 0; i < count; i++)
						{
							char mapped = (char)long.Parse(hex.Substring(0, 4), NumberStyles.HexNumber);
							hex = hex.Substring(4);
							value += mapped.ToString();
						}
						map.Add((double)long.Parse(tokens[0], NumberStyles.HexNumber), value.ToString());
					}
				}
			}
			else
			{
				string[] lines = block.Split(new char[] { '\n', '\r' });
				for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++)
				{
					tokens = SplitAngleBrackets(lines[lineIndex]);
					// Three tokens give low, high and a starting target, and each code from low to
					// high maps to the target plus its offset. So <20> <22> <0041> maps 0x20, 0x21
					// and 0x22 to "A", "B" and "C". Codes already mapped keep their first value.
					if (tokens.Count == 3)
					{
						double low = long.Parse(tokens[0], NumberStyles.HexNumber);
						double high = long.Parse(tokens[1], NumberStyles.HexNumber);
						string first = tokens[2];
						double baseValue = Convert.ToInt64(first, 16);
						double code = low;
						double offset = 0d;
						while (code <= high)
						{
							double sum = baseValue + offset;
							int intValue = (int)sum;
							// The sum is formatted and reparsed as hex, and the cast to ushort
							// keeps only its low 16 bits.
							string hexText = intValue.ToString(LanvoDex.Actions.PdfNamedAction.b("", 13));
							double parsed = long.Parse(hexText, NumberStyles.HexNumber);
							char mapped = (char)(ushort)parsed;
							if (!map.ContainsKey(code))
							{
								map.Add(code, mapped.ToString());
							}
							code++;
							offset++;
						}
					}
					else if (tokens.Count > 1)
					{
						// Other lines with two or more tokens give low, high and then one target
						// per code in order, so <01> <03> <41> <42> <43> maps codes 1 to 3 to "A",
						// "B" and "C". Codes already in the map are skipped without using a token,
						// and the loop stops when the targets run out.
						double low = long.Parse(tokens[0], NumberStyles.HexNumber);
						double high = long.Parse(tokens[1], NumberStyles.HexNumber);
						int tokenIndex = 2;
						double code = low;
						while (code <= high)
						{
							if (!map.ContainsKey(code))
							{
								char mapped = (char)long.Parse(tokens[tokenIndex], NumberStyles.HexNumber);
								map.Add(code, mapped.ToString());
								tokenIndex++;
								if (tokenIndex > tokens.Count - 1)
								{
									break;
								}
							}
							code++;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Builds the name map from an array inside a dictionary entry given directly or as an indirect
	/// entry. A number in the array sets the current code, and each name after it is mapped from
	/// that code upward, so [65 nameA nameB] gives keys "65" and "66" for the two names'
	/// GlyphNameToChar results. Names before any number start at code 0. A missing entry, a
	/// non-dictionary value or a dictionary without the array gives an empty map.
	/// </summary>
	private Dictionary<string, string> LoadDifferences()
	{
		Dictionary<string, string> differences = new Dictionary<string, string>();
		PdfObjectDictionary encoding = null;
		if (!resources.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 3)))
		{
			return differences;
		}
		if (resources.izy(LanvoDex.Actions.PdfNamedAction.b("", 3)) is IndirectObjectEntry)
		{
			encoding = (resources.izy(LanvoDex.Actions.PdfNamedAction.b("", 3)) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
		}
		else if (resources.izy(LanvoDex.Actions.PdfNamedAction.b("", 3)) is PdfObjectDictionary)
		{
			encoding = resources.izy(LanvoDex.Actions.PdfNamedAction.b("", 3)) as PdfObjectDictionary;
		}
		if (encoding == null || !encoding.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 3)))
		{
			return differences;
		}
		int code = 0;
		PdfArray2 entries = encoding.izy(LanvoDex.Actions.PdfNamedAction.b("", 3)) as PdfArray2;
		for (int i = 0; i < entries.ItemCount(); i++)
		{
			string value = string.Empty;
			if (entries.akro(i) is PdfNumber)
			{
				float number = (entries.akro(i) as PdfNumber).FloatValue();
				value = number.ToString();
				// The number goes through float and its string form back to int, so a non-integer
				// such as 65.5 makes int.Parse throw FormatException.
				code = int.Parse(value);
			}
			else if (entries.akro(i) is PdfName)
			{
				value = (entries.akro(i) as PdfName).Encoded();
				// A code reached twice in the array throws ArgumentException from Dictionary.Add.
				differences.Add(code.ToString(), GlyphNameToChar(value));
				code++;
			}
		}
		return differences;
	}

	/// <summary>
	/// Maps a glyph name to replacement text through a static index built on the first call: the
	/// name is looked up to an index, and the switch returns the text for that index. A null name
	/// comes back as null, and any name not in the index comes back unchanged.
	/// </summary>
	internal static string GlyphNameToChar(string glyphName)
	{
		if (glyphName == null)
		{
			return glyphName;
		}
		if (SymbolTables.aqup == null)
		{
			// The index holds 154 names with indexes 0 to 153, matching the switch cases; it is
			// stored in SymbolTables.aqup and reused by every later call.
			Dictionary<string, int> table = new Dictionary<string, int>(154);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 0);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 1);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 2);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 3);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 4);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 5);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 6);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 7);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 8);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 9);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 10);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 11);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 12);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 13);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 14);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 15);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 16);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 17);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 18);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 19);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 20);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 21);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 22);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 23);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 24);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 25);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 26);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 27);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 28);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 29);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 30);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 31);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 32);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 33);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 34);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 35);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 36);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 37);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 38);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 39);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 40);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 41);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 42);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 43);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 44);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 45);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 46);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 47);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 48);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 49);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 50);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 51);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 52);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 53);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 54);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 55);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 56);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 57);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 58);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 59);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 60);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 61);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 62);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 63);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 64);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 65);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 66);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 67);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 68);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 69);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 70);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 71);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 72);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 73);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 74);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 75);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 76);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 77);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 78);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 79);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 80);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 81);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 82);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 83);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 84);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 85);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 86);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 87);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 88);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 89);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 90);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 91);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 92);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 93);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 94);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 95);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 96);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 97);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 98);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 99);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 100);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 101);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 102);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 103);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 104);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 105);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 106);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 107);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 108);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 109);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 110);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 111);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 112);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 113);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 114);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 115);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 116);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 117);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 118);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 119);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 120);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 121);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 122);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 123);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 124);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 125);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 126);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 127);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 128);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 129);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 130);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 131);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 132);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 133);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 134);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 135);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 136);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 137);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 138);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 139);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 140);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 141);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 142);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 143);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 144);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 145);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 146);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 147);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 148);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 149);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 150);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 151);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 152);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 153);
			SymbolTables.aqup = table;
		}
		int index;
		// Unknown names leave early with the name itself.
		if (!SymbolTables.aqup.TryGetValue(glyphName, out index))
		{
			return glyphName;
		}
		switch (index)
		{
		case 0: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 1: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 2: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 3: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 4: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 5: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 6: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 7: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 8: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 9: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 10: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 11: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 12: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 13: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 14: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 15: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 16: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 17: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 18: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 19: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 20: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 21: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 22: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 23: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 24: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 25: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 26: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 27: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 28: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 29: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 30: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 31: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 32: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 33: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 34: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 35: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 36: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 37: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 38: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 39: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 40: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 41: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 42: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 43: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 44: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 45: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 46: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 47: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 48: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 49: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 50: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 51: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 52: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 53: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 54: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 55: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 56: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 57: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 58: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 59: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 60: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 61: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 62: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 63: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 64: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 65: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 66: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 67: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 68: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 69: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 70: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 71: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 72: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 73: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 74: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 75: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 76: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 77: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 78: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 79: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 80: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 81: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 82: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 83: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 84: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 85: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 86: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 87: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 88: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 89: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 90: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 91: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 92: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 93: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 94: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 95: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 96: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 97: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 98: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 99: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 100: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 101: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 102: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 103: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 104: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 105: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 106: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 107: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 108: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 109: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 110: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 111: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 112: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 113: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 114: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 115: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 116: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 117: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 118: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 119: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 120: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 121: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 122: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 123: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 124: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 125: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 126: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 127: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 128: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 129: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 130: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 131: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 132: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 133: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 134: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 135: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 136: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 137: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 138: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 139: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 140: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 141: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 142: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 143: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 144: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 145: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 146: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 147: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 148: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 149: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 150: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 151: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case 152:
		{
			// Index 152 returns a string holding the single character U+0013, built in place
			// instead of through a call.
			string text = "";
			text += '\u0013';
			return text;
		}
		case 153: return LanvoDex.Actions.PdfNamedAction.b("", 10);
		}
		return glyphName;
	}

	/// <summary>
	/// Maps text through the code map in two ways. First, the characters' low bytes are paired and
	/// read as big-endian UTF-16, and every resulting code is looked up; if all are found, their
	/// texts are joined and returned. Otherwise the result is rebuilt character by character, with
	/// escape handling, direct lookups and byte-wise lookups.
	/// </summary>
	private string DecodeWithUnicodeMap(string value)
	{
		string text = string.Empty;
		bool escaped = false;
		bool complete = true;
		string decoded = value;
		decoded = ReplaceEscapeSequences(decoded);
		List<byte> list = new List<byte>();
		string source = value;
		// For example, the characters 0x00 and 0x41 give the bytes 00 41, which form the single
		// code 0x41, looked up as 65.0.
		for (int i = 0; i < source.Length; i++)
		{
			char c = source[i];
			list.Add((byte)c);
		}
		decoded = Encoding.BigEndianUnicode.GetString(list.ToArray());
		for (int i = 0; i < decoded.Length; i++)
		{
			char code = decoded[i];
			// One unknown code abandons the whole first pass and clears what it built.
			if (!UnicodeMap().ContainsKey((double)code))
			{
				text = string.Empty;
				complete = false;
				break;
			}
			string mapped = UnicodeMap()[(double)code];
			// A mapped value containing a marker string loses one character at the marker's first
			// position before it is appended.
			if (mapped.Contains(LanvoDex.Actions.PdfNamedAction.b("", 7)))
			{
				int markerIndex = mapped.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 7));
				mapped = mapped.Remove(markerIndex, 1);
			}
			text += mapped;
		}
		if (complete)
		{
			return text;
		}
		string input = value;
		for (int index = 0; index < input.Length; index++)
		{
			char c = input[index];
			int code = c;
			// A backslash opens an escape only when none is open, so of two backslashes in a row,
			// the second is handled as the escaped character.
			if (c == '\\' && !escaped)
			{
				escaped = true;
				continue;
			}
			// The direct lookup uses the character's own code and runs before the escape and range
			// checks; it is skipped for an escaped character.
			if (UnicodeMap().ContainsKey((double)code) && !escaped)
			{
				string mapped = UnicodeMap()[(double)c];
				if (mapped.Contains(LanvoDex.Actions.PdfNamedAction.b("", 7)))
				{
					int markerIndex = mapped.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 7));
					mapped = mapped.Remove(markerIndex, 1);
				}
				text += mapped;
				escaped = false;
				continue;
			}
			// Characters up to 256, and any escaped character, are handled here and never reach
			// the byte-wise lookup below.
			if (code <= 256 || escaped)
			{
				if (escaped)
				{
					// Escaped a, b, f, n, r, t and v read the map entries for codes 7, 8, 12, 10,
					// 13, 9 and 11; a map lacking that code throws KeyNotFoundException. Other
					// escaped characters are looked up by their own code and dropped when absent,
					// and an escaped NUL is dropped.
					switch (c)
					{
					case '\0':
						break;
					case 'a':
						text += UnicodeMap()[7d];
						break;
					case 'b':
						text += UnicodeMap()[8d];
						break;
					case 'f':
						text += UnicodeMap()[12d];
						break;
					case 'n':
						text += UnicodeMap()[10d];
						break;
					case 'r':
						text += UnicodeMap()[13d];
						break;
					case 't':
						text += UnicodeMap()[9d];
						break;
					case 'v':
						text += UnicodeMap()[11d];
						break;
					default:
						if (UnicodeMap().ContainsKey((double)c))
						{
							text += UnicodeMap()[(double)c];
						}
						break;
					}
					escaped = false;
				}
				else if (NameMap() != null && NameMap().Count > 0)
				{
					// With a name map, the character goes through DecodeWithDifferences; otherwise
					// it is copied unless it is NUL.
					text += DecodeWithDifferences(c.ToString());
				}
				else if (c != 0)
				{
					text += c;
				}
				continue;
			}
			// A character above 256 is split into its two big-endian bytes, each looked up on its
			// own. For U+4E2D the codes 0x4E and 0x2D are looked up as 78 and 45, and both must be
			// present.
			byte[] bytes = Encoding.BigEndianUnicode.GetBytes(new char[] { c });
			bool allMapped = true;
			for (int i = 0; i < bytes.Length; i++)
			{
				if (!UnicodeMap().ContainsKey((double)bytes[i]))
				{
					allMapped = false;
					break;
				}
			}
			if (allMapped)
			{
				for (int i = 0; i < bytes.Length; i++)
				{
					string part = UnicodeMap()[(double)bytes[i]];
					if (part.Contains(LanvoDex.Actions.PdfNamedAction.b("", 7)))
					{
						int markerIndex = part.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 7));
						part = part.Remove(markerIndex, 1);
					}
					text += part;
				}
				escaped = false;
			}
			else if (NameMap() != null && NameMap().Count > 0)
			{
				text += DecodeWithDifferences(c.ToString());
			}
			else if (c != 0)
			{
				text += c;
			}
		}
		return text;
	}

	/// <summary>
	/// Maps each character through the name map by its decimal code, so 'A' looks up "65".
	/// Unmatched characters are copied as they are, except a backslash, which opens an escape.
	/// </summary>
	private string DecodeWithDifferences(string value)
	{
		string text = string.Empty;
		bool escaped = false;
		string source = value;
		for (int index = 0; index < source.Length; index++)
		{
			char c = source[index];
			int code = c;
			// The lookup runs before escape handling and also closes an open escape, so an escaped
			// character found in the map is mapped instead of being treated as an escape.
			if (NameMap().ContainsKey(code.ToString()))
			{
				text += NameMap()[code.ToString()];
				escaped = false;
				continue;
			}
			if (!escaped)
			{
				if (c != '\\')
				{
					text += c;
				}
				else
				{
					escaped = true;
				}
				continue;
			}
			// Escaped a, b, f, n, r, t and v take the code-map entries for 7, 8, 12, 10, 13, 9 and
			// 11, throwing KeyNotFoundException when missing. Any other escaped character, a
			// backslash included, is dropped.
			switch (c)
			{
			case 'a':
				text += UnicodeMap()[7d];
				break;
			case 'b':
				text += UnicodeMap()[8d];
				break;
			case 'f':
				text += UnicodeMap()[12d];
				break;
			case 'n':
				text += UnicodeMap()[10d];
				break;
			case 'r':
				text += UnicodeMap()[13d];
				break;
			case 't':
				text += UnicodeMap()[9d];
				break;
			case 'v':
				text += UnicodeMap()[11d];
				break;
			}
			escaped = false;
		}
		return text;
	}

	/// <summary>
	/// Rewrites escape sequences in a loop while a marker string remains. Each pass takes the
	/// character after the first backslash and finds it in an eight-entry static index built on
	/// first use. A known character selects one Replace, and an unknown one removes a marker
	/// string. A backslash as the last character makes Substring throw ArgumentOutOfRangeException.
	/// </summary>
	private string ReplaceEscapeSequences(string value)
	{
		while (value.Contains(LanvoDex.Actions.PdfNamedAction.b("", 10)))
		{
			int slashIndex = value.IndexOf('\\');
			string escape = value.Substring(slashIndex + 1, 1);
			if (SymbolTables.NameIndex140 == null)
			{
				// The index is kept in SymbolTables.NameIndex140, so all instances share it after
				// the first call.
				Dictionary<string, int> table = new Dictionary<string, int>(8);
				table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 0);
				table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 1);
				table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 2);
				table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 3);
				table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 4);
				table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 5);
				table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 6);
				table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 7);
				SymbolTables.NameIndex140 = table;
			}
			int index;
			if (!SymbolTables.NameIndex140.TryGetValue(escape, out index))
			{
				value = value.Replace(LanvoDex.Actions.PdfNamedAction.b("", 10), "");
				continue;
			}
			switch (index)
			{
			case 0:
				value = value.Replace(LanvoDex.Actions.PdfNamedAction.b("", 10), LanvoDex.Actions.PdfNamedAction.b("", 10));
				break;
			case 1:
				value = value.Replace(LanvoDex.Actions.PdfNamedAction.b("", 10), LanvoDex.Actions.PdfNamedAction.b("", 10));
				break;
			case 2:
				value = value.Replace(LanvoDex.Actions.PdfNamedAction.b("", 10), LanvoDex.Actions.PdfNamedAction.b("", 10));
				break;
			case 3:
				value = value.Replace(LanvoDex.Actions.PdfNamedAction.b("", 10), LanvoDex.Actions.PdfNamedAction.b("", 10));
				break;
			case 4:
				value = value.Replace(LanvoDex.Actions.PdfNamedAction.b("", 10), LanvoDex.Actions.PdfNamedAction.b("", 10));
				break;
			case 5:
				value = value.Replace(LanvoDex.Actions.PdfNamedAction.b("", 10), LanvoDex.Actions.PdfNamedAction.b("", 10));
				break;
			case 6:
				value = value.Replace(LanvoDex.Actions.PdfNamedAction.b("", 10), LanvoDex.Actions.PdfNamedAction.b("", 10));
				break;
			case 7:
				value = value.Replace(LanvoDex.Actions.PdfNamedAction.b("", 10), LanvoDex.Actions.PdfNamedAction.b("", 10));
				break;
			}
		}
		return value;
	}

	/// <summary>
	/// Removes every occurrence of a marker string and returns the rest unchanged.
	/// </summary>
	private string StripToken(string value)
	{
		if (value.Contains(LanvoDex.Actions.PdfNamedAction.b("", 17)))
		{
			value = value.Replace(LanvoDex.Actions.PdfNamedAction.b("", 17), "");
		}
		return value;
	}

	/// <summary>
	/// Returns the contents of each &lt;...&gt; pair in order and drops the text outside them, so
	/// "&lt;0041&gt; &lt;0042&gt;" gives "0041" and "0042". Scanning stops as soon as either '&lt;'
	/// or '&gt;' is missing.
	/// </summary>
	internal static List<string> SplitAngleBrackets(string value)
	{
		List<string> list = new List<string>();
		string text = value;
		int start = 0;
		int end = 0;
		string item = null;
		while (start >= 0)
		{
			start = text.IndexOf('<');
			end = text.IndexOf('>');
			if (start < 0 || end < 0)
			{
				break;
			}
			item = text.Substring(start + 1, end - 1 - start);
			list.Add(item);
			// Continues after the '>' just used, so each pass finds the next pair.
			text = text.Substring(end + 1, text.Length - 1 - end);
		}
		return list;
	}
}
