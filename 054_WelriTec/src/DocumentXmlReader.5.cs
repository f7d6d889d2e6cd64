/*
 * Reads font-table XML into the document model. ReadFontTable walks the child elements of the root
 * and hands each matching one to ReadFontEntry. ReadFontEntry builds one EmbeddedFont from that
 * element's children and then appends it to document.FontInfoList. The children are dispatched
 * through the shared LookupTables.PropertyIndexMap. Hex attribute text is turned into byte arrays
 * by the FillHexBytes helpers, and embedded font data is loaded through ReadEmbeddedFont.
 * ReadDocEvents separately appends element names to document.DocEvents.
 */
using WelriTec;
using WelriTec.Documents;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Spire.CompoundFile.Doc;
internal partial class DocumentXmlReader: IDisposable
{
	/// <summary>
	/// Moves to the first element, then records the local name of each element node until a node
	/// with the given name is reached. Whitespace is skipped after every step, so only element
	/// names end up in DocEvents.
	/// </summary>
	private void ReadDocEvents(XmlReader reader)
	{
		if (reader == null)
			throw new Exception(ClipboardData.b("", 4));
		while (reader.NodeType != XmlNodeType.Element)
			reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != ClipboardData.b("", 4))
		{
			if (reader.NodeType == XmlNodeType.Element)
				document.DocEvents.Add(reader.LocalName);
			reader.Read();
			SkipWhitespace(reader);
		}
	}

	/// <summary>
	/// Each font entry is handed to ReadFontEntry while the reader sits on its start tag. That call
	/// consumes the entry up to its closing tag, so the Read below moves past that tag.
	/// </summary>
	private void ReadFontTable(Stream stream)
	{
		XmlReader xmlReader = XmlReaderFactory.Create(stream);
		if (xmlReader == null)
			throw new Exception(ClipboardData.b("", 16));
		while (xmlReader.NodeType != XmlNodeType.Element)
			xmlReader.Read();
		// A root with an unexpected name is rejected, and an empty root yields no fonts at all.
		if (xmlReader.LocalName != ClipboardData.b("", 16))
			throw new XmlException(ClipboardData.b("", 16));
		if (xmlReader.IsEmptyElement)
			return;
		xmlReader.Read();
		SkipWhitespace(xmlReader);
		while (xmlReader.LocalName != ClipboardData.b("", 16))
		{
			if (xmlReader.NodeType == XmlNodeType.Element)
			{
				string localName = xmlReader.LocalName;
				if (localName != null && localName == ClipboardData.b("", 16))
				{
					// The attribute value becomes the key for both the font object and the
					// substitution table.
					string fontName = xmlReader.GetAttribute(ClipboardData.b("", 16), ClipboardData.b("", 16));
					ReadFontEntry(xmlReader, fontName);
				}
			}
			xmlReader.Read();
			SkipWhitespace(xmlReader);
		}
	}

	/// <summary>
	/// The element is opened and its children are read until a node with the same name appears,
	/// which is the closing tag. An empty element returns before any font is created, so nothing is
	/// added to FontInfoList.
	/// </summary>
	private void ReadFontEntry(XmlReader reader, string fontName)
	{
		if (reader == null)
			throw new Exception(ClipboardData.b("", 4));
		while (reader.NodeType != XmlNodeType.Element)
			reader.Read();
		if (reader.LocalName != ClipboardData.b("", 4))
			throw new XmlException(ClipboardData.b("", 4));
		if (reader.IsEmptyElement)
			return;
		reader.Read();
		SkipWhitespace(reader);
		EmbeddedFont font = new EmbeddedFont(document, fontName);
		while (reader.LocalName != ClipboardData.b("", 4))
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				if (localName != null)
				{
					// The map is shared and built on first use. It maps 11 child names to the case
					// numbers 0 to 10 used by the switch below. Names not in the map are stepped
					// over.
					if (LookupTables.PropertyIndexMap == null)
					{
						LookupTables.PropertyIndexMap = new Dictionary<string, int>(11)
						{
							{
								ClipboardData.b("", 4),
								0
							},
							{
								ClipboardData.b("", 4),
								1
							},
							{
								ClipboardData.b("", 4),
								2
							},
							{
								ClipboardData.b("", 4),
								3
							},
							{
								ClipboardData.b("", 4),
								4
							},
							{
								ClipboardData.b("", 4),
								5
							},
							{
								ClipboardData.b("", 4),
								6
							},
							{
								ClipboardData.b("", 4),
								7
							},
							{
								ClipboardData.b("", 4),
								8
							},
							{
								ClipboardData.b("", 4),
								9
							},
							{
								ClipboardData.b("", 4),
								10
							}
						};
					}
					int index;
					if (LookupTables.PropertyIndexMap.TryGetValue(localName, out index))
					{
						switch (index)
						{
						case 0:
						{
							string altName = reader.GetAttribute(ClipboardData.b("", 4), ClipboardData.b("", 4));
							font.SetAltName(altName);
							// A later entry for the same font name overwrites the earlier
							// substitute rather than throwing on a duplicate key.
							if (!document.FontSubstitutionTable.ContainsKey(fontName))
								document.FontSubstitutionTable.Add(fontName, altName);
							else
								document.FontSubstitutionTable[fontName] = altName;
							break;
						}
						case 1:
						{
							string panose = reader.GetAttribute(ClipboardData.b("", 4), ClipboardData.b("", 4));
							// The 10-byte buffer is filled in hex order, two digits per byte, so
							// 20 hex digits fill it.
							font.SetPanose(new byte[10]);
							FillHexBytes(panose, font.GetPanose(), 0);
							break;
						}
						case 2:
						{
							string charSet = reader.GetAttribute(ClipboardData.b("", 4), ClipboardData.b("", 4));
							font.SetCharset(ParseHexByte(charSet));
							break;
						}
						case 3:
						{
							string notTrueType = reader.GetAttribute(ClipboardData.b("", 4), ClipboardData.b("", 4));
							// The attribute states the opposite of TrueType, so the parsed flag is
							// inverted before it is stored.
							font.SetTrueType(!ParseOnOff(notTrueType));
							break;
						}
						case 4:
						{
							string family = reader.GetAttribute(ClipboardData.b("", 4), ClipboardData.b("", 4));
							font.SetFamily(ParseFontFamily(family));
							break;
						}
						case 5:
						{
							string fixedPitch = reader.GetAttribute(ClipboardData.b("", 4), ClipboardData.b("", 4));
							font.SetPitch(ParseFontPitch(fixedPitch));
							break;
						}
						case 6:
						{
							// The 24 bytes form six 4-byte slots at offsets 0, 4, 8, 12, 16 and
							// 20. Each attribute's digits are written in reverse byte order within
							// its slot.
							font.SetSignature(new byte[24]);
							string s = reader.GetAttribute(ClipboardData.b("", 4), ClipboardData.b("", 4));
							FillHexBytesReversed(s, font.GetSignature(), 0);
							string s2 = reader.GetAttribute(ClipboardData.b("", 4), ClipboardData.b("", 4));
							FillHexBytesReversed(s2, font.GetSignature(), 4);
							string s3 = reader.GetAttribute(ClipboardData.b("", 4), ClipboardData.b("", 4));
							FillHexBytesReversed(s3, font.GetSignature(), 8);
							string s4 = reader.GetAttribute(ClipboardData.b("", 4), ClipboardData.b("", 4));
							FillHexBytesReversed(s4, font.GetSignature(), 12);
							string s5 = reader.GetAttribute(ClipboardData.b("", 4), ClipboardData.b("", 4));
							// The last two slots are optional and stay zero when their attributes
							// are absent.
							if (s5 != null)
								FillHexBytesReversed(s5, font.GetSignature(), 16);
							string s6 = reader.GetAttribute(ClipboardData.b("", 4), ClipboardData.b("", 4));
							if (s6 != null)
								FillHexBytesReversed(s6, font.GetSignature(), 20);
							break;
						}
						case 7:
							ReadEmbeddedFont(reader, font, EmbeddedFontStyle.Regular);
							break;
						case 8:
							ReadEmbeddedFont(reader, font, EmbeddedFontStyle.Bold);
							break;
						case 9:
							ReadEmbeddedFont(reader, font, EmbeddedFontStyle.Italic);
							break;
						case 10:
							ReadEmbeddedFont(reader, font, EmbeddedFontStyle.BoldItalic);
							break;
						}
					}
				}
			}
			reader.Read();
			SkipWhitespace(reader);
		}
		// The font is only added after its closing tag is reached, with all properties set.
		document.FontInfoList.Add(font);
	}

	/// <summary>
	/// Loads one style of embedded font data into the font. The format is always recorded as
	/// OpenType. The subsetted flag defaults to false when its attribute is missing or empty.
	/// </summary>
	private void ReadEmbeddedFont(XmlReader reader, EmbeddedFont font, EmbeddedFontStyle style)
	{
		string relationId = reader.GetAttribute(ClipboardData.b("", 18), ClipboardData.b("", 18));
		// While a relation id is being resolved, the header field holds a set value. It is cleared
		// to empty again at the end.
		if (!string.IsNullOrEmpty(relationId))
			header = ClipboardData.b("", 18);
		string fontKey = reader.GetAttribute(ClipboardData.b("", 18), ClipboardData.b("", 18));
		string subsetted = reader.GetAttribute(ClipboardData.b("", 18), ClipboardData.b("", 18));
		bool isSubsetted = !string.IsNullOrEmpty(subsetted) ? ParseOnOff(subsetted) : false;
		byte[] array = DecodeHexBytes(relationId);
		// When a key attribute is present, GuidMasker applies it to the loaded bytes before they
		// are stored.
		if (!string.IsNullOrEmpty(fontKey))
			GuidMasker.ApplyGuidMask(array, fontKey);
		font.AddEmbeddedFont(array, EmbeddedFontFormat.OpenType, style, isSubsetted);
		if (!string.IsNullOrEmpty(relationId))
			header = string.Empty;
	}

	private byte[] DecodeHexBytes(string value)
	{
		// The value is resolved through ResolveSetting first. Only a non-empty result is used to
		// read bytes, otherwise null is returned.
		string s = ResolveSetting(value, false, false);
		if (!string.IsNullOrEmpty(s))
			return ReadBytesByName(s);
		return null;
	}

	/// <summary>
	/// Writes one byte per two hex digits going forward. For example, "0102" at offset 0 gives
	/// buffer[0]=1 and buffer[1]=2.
	/// </summary>
	private void FillHexBytes(string hex, byte[] buffer, int offset)
	{
		for (int i = 0; i < hex.Length; i += 2)
		{
			buffer[offset++] = (byte)ParseHexByte(hex.Substring(i, 2));
		}
	}

	private void FillHexBytesReversed(string hex, byte[] buffer, int offset)
	{
		// Starts at the last byte of the slot and moves backward. For example, "0A0B0C0D" at
		// offset 4 starts at 7 and writes 0x0A to 7, 0x0B to 6, 0x0C to 5 and 0x0D to 4.
		offset += hex.Length / 2 - 1;
		for (int i = 0; i < hex.Length; i += 2)
		{
			buffer[offset--] = (byte)ParseHexByte(hex.Substring(i, 2));
		}
	}

	/// <summary>
	/// Parses hex digits with the invariant culture, so "FF" gives 255. The caller casts the result
	/// to a byte.
	/// </summary>
	private int ParseHexByte(string value)
	{
		return int.Parse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
	}

	private WelriTec.Documents.FontFamily ParseFontFamily(string value)
	{
		string a = value;
		if (a == null)
			return WelriTec.Documents.FontFamily.Auto;
		if (a == ClipboardData.b("", 6))
			return WelriTec.Documents.FontFamily.Decorative;
		if (a == ClipboardData.b("", 6))
			return WelriTec.Documents.FontFamily.Modern;
		if (a == ClipboardData.b("", 6))
			return WelriTec.Documents.FontFamily.Roman;
		if (a == ClipboardData.b("", 6))
			return WelriTec.Documents.FontFamily.Script;
		if (a == ClipboardData.b("", 6))
			return WelriTec.Documents.FontFamily.Swiss;
		// Null and any unrecognised value both map to Auto.
		return WelriTec.Documents.FontFamily.Auto;
	}
}
