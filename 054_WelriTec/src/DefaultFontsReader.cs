/// <summary>
/// Reads the default-font part of a document's XML through the DocXmlReader that
/// DocBinaryReader.Context returns, and stores the results on the Document from GetDocument.
/// ApplyDefaultFonts walks the child elements and handles two kinds. The attributes of one set the
/// ascii, far-east, non-far-east and bidi default font names. Another is passed to
/// ReadFontInformation, and the FontInformation it returns is appended to FontInfoList; other
/// elements are skipped. ReadFontInformation looks up each child name in the shared
/// ElementIndexTable.FontElements map, which it fills on first use, and switches on the index to
/// set one font property.
/// </summary>
internal class DefaultFontsReader {
	private DefaultFontsReader() {
	}

	internal static void ApplyDefaultFonts(DocBinaryReader docReader) {
		DocXmlReader reader = docReader.Context();
		WelriTec.Document document = docReader.GetDocument();
		// A fresh CharacterFormat replaces any earlier DefCharFormat, so the font names set below
		// start from an empty format.
		document.DefCharFormat = new WelriTec.Formatting.CharacterFormat(document);
		while (reader.ReadChildElement(WelriTec.BookmarkStart.b("", 7)))
		{
			string name = reader.LocalName();
			// Elements with a null local name are skipped so that the loop can advance.
			if (name == null)
			{
				reader.Skip();
				continue;
			}
			if (name == WelriTec.BookmarkStart.b("", 7))
			{
				// Attributes that match none of the four names are ignored.
				while (reader.MoveToNextAttribute())
				{
					string attribute = reader.LocalName();
					if (attribute == null)
					{
						continue;
					}
					if (attribute == WelriTec.BookmarkStart.b("", 7))
					{
						WelriTec.Formatting.CharacterFormat format = document.DefCharFormat;
						string ascii;
						// Each font name is written to DefaultFontNameTable and to DefCharFormat
						// alike, which keeps the two in step.
						document.DefaultFontNameTable.SetAscii(ascii = reader.Value());
						format.FontNameAscii = ascii;
					}
					else if (attribute == WelriTec.BookmarkStart.b("", 7))
					{
						WelriTec.Formatting.CharacterFormat format = document.DefCharFormat;
						string farEast;
						document.DefaultFontNameTable.SetFarEast(farEast = reader.Value());
						format.FontNameFarEast = farEast;
					}
					else if (attribute == WelriTec.BookmarkStart.b("", 7))
					{
						WelriTec.Formatting.CharacterFormat format = document.DefCharFormat;
						string nonFarEast;
						document.DefaultFontNameTable.SetNonFarEast(nonFarEast = reader.Value());
						format.FontNameNonFarEast = nonFarEast;
					}
					else if (attribute == WelriTec.BookmarkStart.b("", 7))
					{
						WelriTec.Formatting.CharacterFormat format = document.DefCharFormat;
						string bidi;
						document.DefaultFontNameTable.SetBidi(bidi = reader.Value());
						format.FontNameBidi = bidi;
					}
				}
			}
			else if (name == WelriTec.BookmarkStart.b("", 7))
			{
				// Each matching element adds one entry, so repeated elements give repeated entries
				// rather than merged ones.
				document.FontInfoList.Add(ReadFontInformation(reader, document));
			}
			else
			{
				reader.Skip();
			}
		}
	}

	private static FontInformation ReadFontInformation(DocXmlReader reader, WelriTec.Document document)
	{
		// The new font takes the value of one attribute of the current element, read with an empty
		// namespace.
		FontInformation font = new FontInformation(document, reader.GetAttribute(WelriTec.BookmarkStart.b("", 11), ""));
		while (reader.ReadChildElement(WelriTec.BookmarkStart.b("", 11)))
		{
			string name = reader.LocalName();
			if (name != null)
			{
				// The map is static and is built only on the first call, then reused by every
				// later font element.
				if (ElementIndexTable.FontElements == null)
				{
					System.Collections.Generic.Dictionary<string, int> elements = new System.Collections.Generic.Dictionary<string, int>(7);
					elements.Add(WelriTec.BookmarkStart.b("", 11), 0);
					elements.Add(WelriTec.BookmarkStart.b("", 11), 1);
					elements.Add(WelriTec.BookmarkStart.b("", 11), 2);
					elements.Add(WelriTec.BookmarkStart.b("", 11), 3);
					elements.Add(WelriTec.BookmarkStart.b("", 11), 4);
					elements.Add(WelriTec.BookmarkStart.b("", 11), 5);
					elements.Add(WelriTec.BookmarkStart.b("", 11), 6);
					ElementIndexTable.FontElements = elements;
				}
				int index;
				// A name missing from the map falls through to the Skip at the end of the loop.
				if (ElementIndexTable.FontElements.TryGetValue(name, out index))
				{
					switch (index)
					{
					case 0:
						font.AltName(reader.ReadValueAttribute());
						// Each handled case uses continue to bypass the Skip that follows the
						// switch.
						continue;
					case 1:
						// A new 10-byte buffer is attached first, and the hex value is then
						// written into it from offset 0.
						font.Panose(new byte[10]);
						HexConverter.ToBytes(reader.ReadValueAttribute(), font.Panose(), 0);
						continue;
					case 2:
						font.Charset(HexConverter.ToInt32(reader.ReadValueAttribute()));
						continue;
					case 3:
						font.FontFamily(BorderMapper2.ToFontFamily(reader.ReadValueAttribute()));
						continue;
					case 4:
						// Embedded receives the negation of the boolean that was read.
						font.Embedded(!reader.ReadBoolValue());
						continue;
					case 5:
						font.Pitch(BorderTypeConverter.ToFontPitch(reader.ReadValueAttribute()));
						continue;
					case 6:
						// The 24-byte signature holds six 4-byte slots at offsets 0, 4, 8, 12, 16
						// and 20, each filled from one attribute. Absent attributes leave their
						// slot as zeros.
						font.Signature(new byte[24]);
						while (reader.MoveToNextAttribute())
						{
							string attribute = reader.LocalName();
							if (attribute == null)
							{
								continue;
							}
							if (attribute == WelriTec.BookmarkStart.b("", 11))
							{
								HexConverter.WriteUInt32(reader.Value(), font.Signature(), 0);
							}
							else if (attribute == WelriTec.BookmarkStart.b("", 11))
							{
								HexConverter.WriteUInt32(reader.Value(), font.Signature(), 4);
							}
							else if (attribute == WelriTec.BookmarkStart.b("", 11))
							{
								HexConverter.WriteUInt32(reader.Value(), font.Signature(), 8);
							}
							else if (attribute == WelriTec.BookmarkStart.b("", 11))
							{
								HexConverter.WriteUInt32(reader.Value(), font.Signature(), 12);
							}
							else if (attribute == WelriTec.BookmarkStart.b("", 11))
							{
								HexConverter.WriteUInt32(reader.Value(), font.Signature(), 16);
							}
							else if (attribute == WelriTec.BookmarkStart.b("", 11))
							{
								HexConverter.WriteUInt32(reader.Value(), font.Signature(), 20);
							}
						}
						continue;
					}
				}
			}
			reader.Skip();
		}
		return font;
	}
}
