/*
 * Turns the Word 2003 XML read by this importer into document objects: list number formats, list
 * style types and names, pictures, and the styles part. LoadDocument rewinds the stream, keeps the
 * reader in the shared xmlReader field and hands it to ParseElements. ParseElements walks the
 * root's children, sending each one to a reader for document defaults, latent styles or styles.
 * Once all children are read it applies base styles, links styles and applies list styles.
 * Pictures read by ReadPictureElement are stored by id in the picture map. The format lookup table
 * is built once in a static field and shared by every later call.
 */
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Fields;

/// <summary>
/// Loads a Word 2003 ML document.
/// </summary>
internal partial class WordXmlImporter : IDisposable
{
	/// <summary>
	/// Gets the equal list pattern type.
	/// </summary>
	/// <param name="val">Word ml list value.</param>
	/// <returns>List type.</returns>
	private ListPatternType ResolvePatternType(string val)
	{
		string key = val;
		if (key == null)
			return ListPatternType.Bullet;
		// The table is built on the first call and kept in the static field, so later calls only
		// do the lookup.
		if (LookupTables.ahrq == null)
		{
			// There are 36 keys, numbered 0 to 35, and the switch below turns each number into a
			// pattern type. Every key must be different, because Dictionary.Add throws on a
			// duplicate.
			Dictionary<string, int> table = new Dictionary<string, int>(36);
			table.Add(BookmarkStart.b("\u000b", 8), 0);
			table.Add(BookmarkStart.b("\b", 8), 1);
			table.Add(BookmarkStart.b("\u0004", 8), 2);
			table.Add(BookmarkStart.b("\u0006", 8), 3);
			table.Add(BookmarkStart.b("\u0005", 8), 4);
			table.Add(BookmarkStart.b("\u0007", 8), 5);
			table.Add(BookmarkStart.b("\t", 8), 6);
			table.Add(BookmarkStart.b("\a", 8), 7);
			table.Add(BookmarkStart.b("\u000f", 8), 8);
			table.Add(BookmarkStart.b("\n", 8), 9);
			table.Add(BookmarkStart.b("\v", 8), 10);
			table.Add(BookmarkStart.b("\f", 8), 11);
			table.Add(BookmarkStart.b("\u0010", 8), 12);
			table.Add(BookmarkStart.b("\u0011", 8), 13);
			table.Add(BookmarkStart.b("\u0012", 8), 14);
			table.Add(BookmarkStart.b("\u0013", 8), 15);
			table.Add(BookmarkStart.b("\u0014", 8), 16);
			table.Add(BookmarkStart.b("\u0015", 8), 17);
			table.Add(BookmarkStart.b("\u0016", 8), 18);
			table.Add(BookmarkStart.b("\u0017", 8), 19);
			table.Add(BookmarkStart.b("\u0018", 8), 20);
			table.Add(BookmarkStart.b("\u0019", 8), 21);
			table.Add(BookmarkStart.b("\u001a", 8), 22);
			table.Add(BookmarkStart.b("\u001b", 8), 23);
			table.Add(BookmarkStart.b("\u001c", 8), 24);
			table.Add(BookmarkStart.b("\u001d", 8), 25);
			table.Add(BookmarkStart.b("\u001e", 8), 26);
			table.Add(BookmarkStart.b("\u001f", 8), 27);
			table.Add(BookmarkStart.b("\u001c\b\t", 8), 28);
			table.Add(BookmarkStart.b("\u001c\b\n", 8), 29);
			table.Add(BookmarkStart.b("\u001c\b\v", 8), 30);
			table.Add(BookmarkStart.b("\u001c\t\r", 8), 31);
			table.Add(BookmarkStart.b("\u001c\n\n", 8), 32);
			table.Add(BookmarkStart.b("\u001c\n\f", 8), 33);
			table.Add(BookmarkStart.b("\u001c\v\r", 8), 34);
			table.Add(BookmarkStart.b("\u001c\v\v", 8), 35);
			LookupTables.ahrq = table;
		}
		int index;
		// A value missing from the table falls back to Bullet, the same result as a null value.
		if (!LookupTables.ahrq.TryGetValue(key, out index))
			return ListPatternType.Bullet;
		// For example, a key stored with 1 returns Arabic, and one stored with 35 returns
		// IrohaFullWidth.
		switch (index)
		{
		case 0:
			return ListPatternType.None;
		case 1:
			return ListPatternType.Arabic;
		case 2:
			return ListPatternType.UpRoman;
		case 3:
			return ListPatternType.LowRoman;
		case 4:
			return ListPatternType.UpLetter;
		case 5:
			return ListPatternType.LowLetter;
		case 6:
			return ListPatternType.Ordinal;
		case 7:
			return ListPatternType.OrdinalText;
		case 8:
			return ListPatternType.LeadingZero;
		case 9:
			return ListPatternType.CardinalText;
		case 10:
			return ListPatternType.AiueoFullWidth;
		case 11:
			return ListPatternType.Special;
		case 12:
			return ListPatternType.ChineseLegalSimplified;
		case 13:
			return ListPatternType.ChineseCountingThousand;
		case 14:
			return ListPatternType.IdeographTraditional;
		case 15:
			return ListPatternType.IdeographZodiac;
		case 16:
			return ListPatternType.IdeographZodiacTraditional;
		case 17:
			return ListPatternType.TaiwaneseCounting;
		case 18:
			return ListPatternType.IdeographLegalTraditional;
		case 19:
			return ListPatternType.TaiwaneseCountingThousand;
		case 20:
			return ListPatternType.TaiwaneseDigital;
		case 21:
			return ListPatternType.ChineseCounting;
		case 22:
			return ListPatternType.JapaneseCounting;
		case 23:
			return ListPatternType.JapaneseDigitalTenThousand;
		case 24:
			return ListPatternType.JapaneseLegal;
		case 25:
			return ListPatternType.DecimalEnclosedCircle;
		case 26:
			return ListPatternType.DecimalEnclosedCircleChinese;
		case 27:
			return ListPatternType.DecimalEnclosedFullstop;
		case 28:
			return ListPatternType.KoreanCounting;
		case 29:
			return ListPatternType.KoreanDigital;
		case 30:
			return ListPatternType.KoreanDigital2;
		case 31:
			return ListPatternType.KoreanLegal;
		case 32:
			return ListPatternType.Aiueo;
		case 33:
			return ListPatternType.Iroha;
		case 34:
			return ListPatternType.IdeographDigital;
		case 35:
			return ListPatternType.IrohaFullWidth;
		default:
			return ListPatternType.Bullet;
		}
	}

	/// <summary>
	/// Sets defaults for List Type 
	/// </summary>
	void ApplyListStyleType(ListStyle style)
	{
		// A style with no levels keeps the list type it already had.
		if (style.Levels == null)
			return;
		// The style starts as Bulleted and becomes Numbered at the first level that is not Bullet.
		// So levels [Bullet, Arabic] give Numbered, while an empty or all-Bullet set stays
		// Bulleted.
		style.ListType = ListType.Bulleted;
		foreach (ListLevel level in style.Levels)
		{
			if (level.PatternType != ListPatternType.Bullet)
			{
				style.ListType = ListType.Numbered;
				break;
			}
		}
	}

	/// <summary>
	/// Sets the unique system name for the ListStyle
	/// </summary>
	void NameListStyle(ListStyle style)
	{
		// The fresh GUID makes each call give a different name, even when the same style is named
		// twice.
		if (style.ListType == ListType.Numbered)
			style.Name = BookmarkStart.b("\u0006", 6) + Guid.NewGuid().ToString();
		else
			style.Name = BookmarkStart.b("\u0006", 6) + Guid.NewGuid().ToString();
	}

	void ReadPictureElement(XmlReader reader)
	{
		// The id and, below, the size string are read before the reader moves on, because
		// attributes belong to the element the reader is on.
		string pictureId = reader.GetAttribute(BookmarkStart.b("\u0011", 18), attributeNames[BookmarkStart.b("\u0011", 18)]);
		if (!IsMatchingElement(reader, BookmarkStart.b("\u0012", 18), BookmarkStart.b("\u0012", 18)))
			return;
		string size = ReadSourceAttribute(reader);
		reader.Read();
		SkipToElement(reader);
		// The loop ends at the next node whose local name matches the container's, which is its
		// end tag, or at end of file.
		while (reader.LocalName != BookmarkStart.b("\u0012", 18) && !reader.EOF)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
			}
			else
			{
				if (reader.LocalName == BookmarkStart.b("\r", 18))
				{
					string relationId = ReadRelationshipId(reader);
					// A missing or empty relationship id ends reading with no picture made.
					if (relationId == null || relationId.Length == 0)
						return;
					DocPicture picture = new DocPicture(document);
					LoadPicture(picture, relationId, false, true);
					SetPictureSize(picture, size);
					// A picture with an empty id, or one whose image did not load, is not put in
					// the map.
					if (pictureId == string.Empty)
						return;
					if (picture.Image == null)
						return;
					GetPictureMap().Add(pictureId, picture);
				}
				reader.Read();
			}
			SkipToElement(reader);
		}
	}

	/// <summary>
	/// Parses the picture.
	/// </summary>
	/// <param name="picture">The picture.</param>
	private void SetPictureSize(DocPicture picture, string style)
	{
		// A known token is removed, then the style is split on ';'. Parts with the width prefix
		// set Width and parts with the height prefix set Height. Any other part is ignored, and
		// when a prefix repeats the last part wins.
		style = style.Replace(BookmarkStart.b("\u0019", 13), string.Empty);
		string[] parts = style.Split(new char[1] { ';' });
		int index = 0;
		int count = parts.Length;
		while (index < count)
		{
			string part = parts[index];
			// Width is tested first, so a part that matches both prefixes sets only Width.
			if (part.StartsWith(BookmarkStart.b("\u0015", 13)))
			{
				// Replace removes every copy of the prefix, not just the one at the start.
				part = part.Replace(BookmarkStart.b("\u0015", 13), string.Empty);
				picture.Width = ParseDimension(part);
			}
			else if (part.StartsWith(BookmarkStart.b("\u0011", 13)))
			{
				part = part.Replace(BookmarkStart.b("\u0011", 13), string.Empty);
				picture.Height = ParseDimension(part);
			}
			index++;
		}
	}

	/// <summary>
	/// Parses the value into a float value.
	/// </summary>
	/// <param name="value">the value to parse.</param>
	/// <returns>a float containing the value.</returns>
	private float ParseDimension(string value)
	{
		// A value ending in this suffix must be a whole number, because int.Parse throws on a
		// value such as "1.5". That number is taken as pixels and converted to points.
		if (value.EndsWith(BookmarkStart.b("\u0005", 5)))
		{
			int number = int.Parse(value.Replace(BookmarkStart.b("\u0005", 5), string.Empty));
			return (float)UnitConverter.aduz().adva((double)number, MeasureUnit3.Pixel, MeasureUnit3.Point);
		}
		// Other values lose every copy of the suffix, and ParseMeasure2 reads the rest.
		value = value.Replace(BookmarkStart.b("\u0005", 5), string.Empty);
		return ParseMeasure2(value);
	}

	/// <summary>
	/// Reads the relationship id of the current element.
	/// </summary>
	/// <param name="reader">Reader.</param>
	/// <returns>Relationship id.</returns>
	private string ReadRelationshipId(XmlReader reader)
	{
		// Throws XmlException when the reader is not on the expected element. The attribute is
		// read in the namespace stored for it in attributeNames.
		if (reader.LocalName != BookmarkStart.b("\v", 11))
			throw new XmlException(BookmarkStart.b("\v", 11));
		string relationId = reader.GetAttribute(BookmarkStart.b("\v", 11), attributeNames[BookmarkStart.b("\v", 11)]);
		return relationId;
	}

	/// <summary>
	/// Gets the source attribute of the current element.
	/// </summary>
	/// <param name="reader">Reader.</param>
	/// <returns>Attribute value.</returns>
	private string ReadSourceAttribute(XmlReader reader)
	{
		if (reader.LocalName != BookmarkStart.b("\n", 10))
			throw new XmlException(BookmarkStart.b("\n", 10));
		// No namespace is given here, so only an attribute with no namespace is found.
		string source = reader.GetAttribute(BookmarkStart.b("\n", 10));
		return source;
	}

	/// <summary>
	/// Loads the Word 2003 xml from the stream.
	/// </summary>
	/// <param name="stream">Stream to load the document.</param>
	private void LoadDocument(Stream stream)
	{
		// The stream is rewound so loading starts at the beginning, which needs a seekable stream.
		// Setting Position on a stream that cannot seek throws NotSupportedException.
		stream.Position = 0L;
		// The reader lives in the xmlReader field while parsing runs and is closed afterwards.
		xmlReader = XmlReaderFactory.cmi(stream);
		ParseElements(xmlReader);
		xmlReader.Close();
	}

	/// <summary>
	/// Loads an XML document supplied as a stream of bytes
	/// </summary>
	/// <param name="stream"></param>
	private void ReadDocumentStream(Stream stream)
	{
		stream.Position = 0L;
		XmlReader reader = XmlReaderFactory.cmi(stream);
		// The namespace is entered before the root is checked and popped after the reader is
		// closed. These two calls pair up, as in ParseElements.
		EnterNamespace(reader, BookmarkStart.b("\\", 6));
		if (IsMatchingElement(reader, BookmarkStart.b("\\", 6), BookmarkStart.b("\\", 6)))
			ReadDocumentDefaults(reader);
		reader.Close();
		PopNamespace();
	}

	/// <summary>
	/// Loads the Word 2003 document from the openned XML file.
	/// </summary>
	/// <param name="reader">Reader to use.</param>
	private void ParseElements(XmlReader reader)
	{
		if (reader == null)
			throw new ArgumentNullException(BookmarkStart.b("c", 0));
		// Skips the declaration, whitespace and comments to reach the root element.
		while (reader.NodeType != XmlNodeType.Element)
			reader.Read();
		// A root with the wrong name throws, and the name that was found is added to the message.
		if (reader.LocalName != BookmarkStart.b("!", 0))
			throw new XmlException(BookmarkStart.b("", 0) + reader.LocalName);
		// An empty root returns early, so no namespace is entered and no style post-processing
		// runs.
		if (reader.IsEmptyElement)
			return;
		string name = reader.LocalName;
		EnterNamespace(reader, BookmarkStart.b("c", 0));
		// isRead records whether a handler already moved the reader past the element. When it did
		// not, the loop calls Read itself so the same element is not handled twice.
		bool isRead = false;
		reader.Read();
		SkipToElement(reader);
		while (reader.LocalName != name && !reader.EOF)
		{
			isRead = false;
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else
			{
				string elementName = reader.LocalName;
				if (elementName != null)
				{
					if (elementName == BookmarkStart.b("", 0))
					{
						ReadDocumentDefaults(reader);
					}
					else if (elementName == BookmarkStart.b("", 0))
					{
						ReadLatentStyles(reader);
						// ReadLatentStyles is treated as having moved the reader, so the loop does
						// not read again.
						isRead = true;
					}
					else if (elementName == BookmarkStart.b("", 0))
					{
						isRead = ReadStyleElement(reader);
					}
				}
				if (!isRead)
					reader.Read();
			}
			SkipToElement(reader);
		}
		// These steps run once, after all children are read, so their lookups see every style read
		// from the file.
		ApplyBaseStyles();
		LinkStyles();
		ApplyListStyles();
		PopNamespace();
	}

	/// <summary>
	/// For each paragraph style name, the matching document style gets its base from the style-id
	/// map. Names not in document.Styles, and ids missing from the map, are skipped without error.
	/// </summary>
	void ApplyBaseStyles()
	{
		if (ParagraphStyleMap == null)
			return;
		foreach (string styleName in ParagraphStyleMap.Keys)
		{
			Style style = document.Styles.FindByName(styleName);
			if (style != null && GetStyleIdMap().ContainsKey(ParagraphStyleMap[styleName]))
				style.ApplyBaseStyle(GetStyleIdMap()[ParagraphStyleMap[styleName]]);
		}
	}
}
