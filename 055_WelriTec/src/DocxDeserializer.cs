/*
 * Reads font table entries from document XML into EmbeddedFontData objects and records them on the
 * shared document. ReadFontEntry walks the child elements of one entry and sends each to a
 * decoder: hex strings go through DecodeHex, DecodeHexReversed and ParseHexByte, names go through
 * GetCharsetCode, ParseFontFamily and ParseFontPitch, and embedded font parts go through
 * ReadEmbeddedFont and GetFontKeyBytes. The element-name and charset-name dictionaries are built
 * once, on first use, and then kept in the shared LookupTables. ReadNamespaceAttributes separately
 * copies matching attributes into the document's namespace table under currentId.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class DocxDeserializer : System.IDisposable
{
	/// <summary>
	/// Reads one entry for the font named by host. An empty entry element returns before any
	/// EmbeddedFontData is created, so nothing is added to FontInfoList for it. Otherwise the
	/// finished object is appended after the loop.
	/// </summary>
	private void ReadFontEntry(XmlReader reader, string host)
	{
		EmbeddedFontData info = null;
		string altName = null;
		string charset = null;
		string localName = null;
		int elementIndex = 0;
		if (reader == null)
		{
			throw new Exception(ColumnCollection.b("", 7));
		}
		// Moves past non-element nodes, such as whitespace or declarations, so that the name check
		// below sees the entry element itself.
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != ColumnCollection.b("", 7))
		{
			throw new XmlException(ColumnCollection.b("", 7));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		SkipToElement(reader);
		info = new EmbeddedFontData(document, host);
		// Loops until the reader reaches a node with the entry's own name, which is taken as the
		// end of the entry; child elements with unknown names are stepped over.
		while (reader.LocalName != ColumnCollection.b("", 7))
		{
			if (reader.NodeType == XmlNodeType.Element && (localName = reader.LocalName) != null)
			{
				// The element table is built once and then shared through LookupTables. Each index
				// picks a switch case below.
				if (LookupTables.FontElementIndices == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(11);
					dictionary.Add(ColumnCollection.b("", 7), 0);
					dictionary.Add(ColumnCollection.b("", 7), 1);
					dictionary.Add(ColumnCollection.b("", 7), 2);
					dictionary.Add(ColumnCollection.b("", 7), 3);
					dictionary.Add(ColumnCollection.b("", 7), 4);
					dictionary.Add(ColumnCollection.b("", 7), 5);
					dictionary.Add(ColumnCollection.b("", 7), 6);
					dictionary.Add(ColumnCollection.b("", 7), 7);
					dictionary.Add(ColumnCollection.b("", 7), 8);
					dictionary.Add(ColumnCollection.b("", 7), 9);
					dictionary.Add(ColumnCollection.b("", 7), 10);
					LookupTables.FontElementIndices = dictionary;
				}
				if (LookupTables.FontElementIndices.TryGetValue(localName, out elementIndex))
				{
					switch (elementIndex)
					{
					case 0:
						altName = reader.GetAttribute(ColumnCollection.b("", 7), attributeDefaults[ColumnCollection.b("", 7)]);
						info.SetAltName(altName);
						// Stores the alternate name under host, replacing any earlier value, so
						// the last entry read for a host wins.
						if (!document.FontSubstitutionTable.ContainsKey(host))
						{
							document.FontSubstitutionTable.Add(host, altName);
						}
						else
						{
							document.FontSubstitutionTable[host] = altName;
						}
						break;
					case 1:
					{
						string panose = reader.GetAttribute(ColumnCollection.b("", 7), attributeDefaults[ColumnCollection.b("", 7)]);
						// Allocates 10 bytes and fills them in string order, two hex digits per
						// byte.
						info.SetPanose(new byte[10]);
						DecodeHex(panose, info.GetPanose(), 0);
						break;
					}
					case 2:
						charset = reader.GetAttribute(ColumnCollection.b("", 7), attributeDefaults[ColumnCollection.b("", 7)]);
						// The first attribute is read as a hex byte. Only when it is missing or
						// empty is the second attribute tried, which is resolved by name through
						// GetCharsetCode.
						if (string.IsNullOrEmpty(charset))
						{
							charset = reader.GetAttribute(ColumnCollection.b("", 7), attributeDefaults[ColumnCollection.b("", 7)]);
							if (!string.IsNullOrEmpty(charset))
							{
								info.SetCharset(GetCharsetCode(charset));
							}
						}
						else
						{
							info.SetCharset(ParseHexByte(charset));
						}
						break;
					case 3:
					{
						string trueType = reader.GetAttribute(ColumnCollection.b("", 7), attributeDefaults[ColumnCollection.b("", 7)]);
						// The flag is set to the negation of IsKnownAttribute for this value.
						info.SetTrueType(!IsKnownAttribute(trueType));
						break;
					}
					case 4:
					{
						string family = reader.GetAttribute(ColumnCollection.b("", 7), attributeDefaults[ColumnCollection.b("", 7)]);
						info.SetFamily(ParseFontFamily(family));
						break;
					}
					case 5:
					{
						string pitch = reader.GetAttribute(ColumnCollection.b("", 7), attributeDefaults[ColumnCollection.b("", 7)]);
						info.SetPitch(ParseFontPitch(pitch));
						break;
					}
					case 6:
					{
						// The 24-byte signature holds six 4-byte fields at offsets 0, 4, 8, 12, 16
						// and 20. The first four attributes are always decoded; the last two are
						// decoded only when present, and left as zeros otherwise.
						info.SetSignature(new byte[24]);
						string usb0 = reader.GetAttribute(ColumnCollection.b("", 7), attributeDefaults[ColumnCollection.b("", 7)]);
						DecodeHexReversed(usb0, info.GetSignature(), 0);
						string usb1 = reader.GetAttribute(ColumnCollection.b("", 7), attributeDefaults[ColumnCollection.b("", 7)]);
						DecodeHexReversed(usb1, info.GetSignature(), 4);
						string usb2 = reader.GetAttribute(ColumnCollection.b("", 7), attributeDefaults[ColumnCollection.b("", 7)]);
						DecodeHexReversed(usb2, info.GetSignature(), 8);
						string usb3 = reader.GetAttribute(ColumnCollection.b("", 7), attributeDefaults[ColumnCollection.b("", 7)]);
						DecodeHexReversed(usb3, info.GetSignature(), 12);
						string csb0 = reader.GetAttribute(ColumnCollection.b("", 7), attributeDefaults[ColumnCollection.b("", 7)]);
						if (csb0 != null)
						{
							DecodeHexReversed(csb0, info.GetSignature(), 16);
						}
						string csb1 = reader.GetAttribute(ColumnCollection.b("", 7), attributeDefaults[ColumnCollection.b("", 7)]);
						if (csb1 != null)
						{
							DecodeHexReversed(csb1, info.GetSignature(), 20);
						}
						break;
					}
					case 7:
						ReadEmbeddedFont(reader, info, EmbeddedFontStyle.Regular);
						break;
					case 8:
						ReadEmbeddedFont(reader, info, EmbeddedFontStyle.Bold);
						break;
					case 9:
						ReadEmbeddedFont(reader, info, EmbeddedFontStyle.Italic);
						break;
					case 10:
						ReadEmbeddedFont(reader, info, EmbeddedFontStyle.BoldItalic);
						break;
					}
				}
			}
			reader.Read();
			SkipToElement(reader);
		}
		document.FontInfoList.Add(info);
	}

	private int GetCharsetCode(string charsetName)
	{
		// Lowercases the name before lookup, so matching ignores case. Any name not in the table
		// gives 1.
		string name = charsetName.ToLower();
		int index;
		if (LookupTables.CharsetIndices == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(16);
			dictionary.Add(ColumnCollection.b("", 12), 0);
			dictionary.Add(ColumnCollection.b("", 12), 1);
			dictionary.Add(ColumnCollection.b("", 12), 2);
			dictionary.Add(ColumnCollection.b("", 12), 3);
			dictionary.Add(ColumnCollection.b("", 12), 4);
			dictionary.Add(ColumnCollection.b("", 12), 5);
			dictionary.Add(ColumnCollection.b("", 12), 6);
			dictionary.Add(ColumnCollection.b("", 12), 7);
			dictionary.Add(ColumnCollection.b("", 12), 8);
			dictionary.Add(ColumnCollection.b("", 12), 9);
			dictionary.Add(ColumnCollection.b("", 12), 10);
			dictionary.Add(ColumnCollection.b("", 12), 11);
			dictionary.Add(ColumnCollection.b("", 12), 12);
			dictionary.Add(ColumnCollection.b("", 12), 13);
			dictionary.Add(ColumnCollection.b("", 12), 14);
			dictionary.Add(ColumnCollection.b("", 12), 15);
			LookupTables.CharsetIndices = dictionary;
		}
		if (!LookupTables.CharsetIndices.TryGetValue(name, out index))
		{
			return 1;
		}
		switch (index)
		{
		case 0:
			return 0;
		case 1:
			return 77;
		case 2:
			return 128;
		case 3:
			return 129;
		case 4:
			return 130;
		case 5:
			return 134;
		case 6:
			return 136;
		case 7:
			return 161;
		case 8:
			return 162;
		case 9:
			return 163;
		case 10:
			return 177;
		case 11:
			return 178;
		case 12:
			return 186;
		case 13:
			return 204;
		case 14:
			return 222;
		case 15:
			return 238;
		}
		return 1;
	}

	/// <summary>
	/// Loads one embedded font part and adds it to info with the given style. MarkupPrefix is
	/// changed only while a relationship id is present, and is reset to empty afterwards.
	/// </summary>
	private void ReadEmbeddedFont(XmlReader reader, EmbeddedFontData info, EmbeddedFontStyle fontStyle)
	{
		string fontRelationId = reader.GetAttribute(ColumnCollection.b("", 3), attributeDefaults[ColumnCollection.b("", 3)]);
		if (!string.IsNullOrEmpty(fontRelationId))
		{
			MarkupPrefix = ColumnCollection.b("", 3);
		}
		string fontKey = reader.GetAttribute(ColumnCollection.b("", 3), attributeDefaults[ColumnCollection.b("", 3)]);
		string attribute = reader.GetAttribute(ColumnCollection.b("", 3), attributeDefaults[ColumnCollection.b("", 3)]);
		// The flag is false when the attribute is missing or empty; otherwise it is the result of
		// IsKnownAttribute.
		bool hasTrueValue = !string.IsNullOrEmpty(attribute) ? IsKnownAttribute(attribute) : false;
		byte[] key = GetFontKeyBytes(fontRelationId);
		// When a key string is present, the loaded bytes and that string are passed to FontKeyUtil
		// before the font is added.
		if (!string.IsNullOrEmpty(fontKey))
		{
			FontKeyUtil.Deobfuscate(key, fontKey);
		}
		info.AddFont(key, EmbeddedFontFormat.OpenType, fontStyle, hasTrueValue);
		if (!string.IsNullOrEmpty(fontRelationId))
		{
			MarkupPrefix = string.Empty;
		}
	}

	/// <summary>
	/// Resolves the id through LookupValue and loads that part's bytes. Returns null when the
	/// lookup gives nothing.
	/// </summary>
	private byte[] GetFontKeyBytes(string entityName)
	{
		string entityName2 = LookupValue(entityName, false, false);
		if (!string.IsNullOrEmpty(entityName2))
		{
			return LoadPartBytes(entityName2);
		}
		return null;
	}

	private void DecodeHex(string str, byte[] desByte, int desPos)
	{
		// Consumes two characters per output byte. For example, "0A1B" at position 0 writes 0x0A
		// and then 0x1B.
		for (int i = 0; i < str.Length; i += 2)
		{
			desByte[desPos++] = (byte)ParseHexByte(str.Substring(i, 2));
		}
	}

	private void DecodeHexReversed(string str, byte[] desByte, int desPos)
	{
		// Starts at the last byte of the field and writes backwards, so the string's first byte
		// pair lands last. For example, "0A0B0C0D" at position 4 starts at 4 + 4 - 1 = 7 and
		// writes 0x0A to 7, 0x0B to 6, 0x0C to 5 and 0x0D to 4.
		desPos = desPos + str.Length / 2 - 1;
		for (int i = 0; i < str.Length; i += 2)
		{
			desByte[desPos--] = (byte)ParseHexByte(str.Substring(i, 2));
		}
	}

	private int ParseHexByte(string s)
	{
		// Parses with the invariant culture, so the result does not depend on the machine's
		// locale.
		return int.Parse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
	}

	private FontFamily ParseFontFamily(string value)
	{
		// Matching is exact and case-sensitive. Null or any unmatched value gives Auto.
		if (value == null)
		{
			return FontFamily.Auto;
		}
		if (value == ColumnCollection.b("", 5))
		{
			return FontFamily.Decorative;
		}
		if (value == ColumnCollection.b("", 5))
		{
			return FontFamily.Modern;
		}
		if (value == ColumnCollection.b("", 5))
		{
			return FontFamily.Roman;
		}
		if (value == ColumnCollection.b("", 5))
		{
			return FontFamily.Script;
		}
		if (value == ColumnCollection.b("", 5))
		{
			return FontFamily.Swiss;
		}
		return FontFamily.Auto;
	}

	private FontPitch ParseFontPitch(string value)
	{
		// Null or any value other than the two matched strings gives Default.
		if (value == null)
		{
			return FontPitch.Default;
		}
		if (value == ColumnCollection.b("", 3))
		{
			return FontPitch.Fixed;
		}
		if (value == ColumnCollection.b("", 3))
		{
			return FontPitch.Variable;
		}
		return FontPitch.Default;
	}

	/// <summary>
	/// Does nothing when there is no reader or no currentId to file the entries under.
	/// </summary>
	private void ReadNamespaceAttributes(XmlReader reader)
	{
		if (reader == null)
		{
			return;
		}
		if (string.IsNullOrEmpty(currentId))
		{
			return;
		}
		for (int i = 0; i < reader.AttributeCount; i++)
		{
			// Moves the reader onto each attribute in turn, so it is left positioned on an
			// attribute rather than on the element.
			reader.MoveToAttribute(i);
			if (reader.Prefix == ColumnCollection.b("", 8) || reader.LocalName == ColumnCollection.b("", 8))
			{
				// An attribute is kept when either its prefix or its local name matches the
				// marker. Its local name and value are stored under currentId.
				document.DocxNameSpace.Add(currentId, reader.LocalName, reader.Value);
			}
		}
	}
}
