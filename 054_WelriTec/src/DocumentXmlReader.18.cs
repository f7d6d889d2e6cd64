/*
 * Reads form fields, footnotes and endnotes, and paragraph-level OLE or picture content from XML
 * streams into document objects. Notes parts are parsed first into keyed lists, and footnote
 * references later look up those lists by id and attach the notes to the document. Checkbox fields
 * are filled by walking the child elements of the field element. Some readers copy an element into
 * its own stream and parse that stream separately.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class DocumentXmlReader : IDisposable
{
	/// <summary>
	/// Leaves the checkbox unchanged when its element has no children; otherwise each recognised
	/// child element sets one property, and unknown children are passed over.
	/// </summary>
	private void ReadCheckBoxField(XmlReader reader, CheckBoxFormField checkBox)
	{
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.MoveToContent();
		// The starting element's name is kept so the loop can tell when it has reached the
		// matching end tag.
		string elementName = reader.LocalName;
		reader.Read();
		MoveToElement(reader);
		while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != elementName)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name == Spire.CompoundFile.Doc.ClipboardData.b("\x00e736f\xb3bd\xa89d\xb1b9\xb2af\xa4b7\x9ba2\xae97\x93b4", 3))
				{
					// HasChildAttributes decides between automatic and exact sizing for this
					// child.
					bool hasName = HasChildAttributes(reader);
					if (hasName)
					{
						checkBox.SizeType = CheckBoxSizeType.Auto;
					}
					else
					{
						checkBox.SizeType = CheckBoxSizeType.Exactly;
					}
				}
				else if (name == Spire.CompoundFile.Doc.ClipboardData.b("\x9\x8edd\xa8a2\x8aab\x95ac\xbfb5\x93bf\xae61\xb1b3", 3))
				{
					checkBox.DefaultCheckBoxValue = HasChildAttributes(reader);
				}
				else if (name == Spire.CompoundFile.Doc.ClipboardData.b("8-\x6231\xa6\x81\xbea3\xa7b3\xb1ab\xaf9d\xa8", 3))
				{
					checkBox.Checked = HasChildAttributes(reader);
				}
				else if (name == Spire.CompoundFile.Doc.ClipboardData.b("\x008e36c\xa1ba\x82ad\xaba3", 3))
				{
					// The attribute value is halved with integer division, so 21 becomes 10; a
					// missing or non-numeric value makes int.Parse throw. Because this child also
					// forces Exactly, it overrides an Auto setting from an earlier child.
					checkBox.CheckBoxSize = int.Parse(reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b(" 5637", 3), Spire.CompoundFile.Doc.ClipboardData.b("\x0e979e\xb89a\xb8b1", 3))) / 2;
					checkBox.SizeType = CheckBoxSizeType.Exactly;
				}
			}
			reader.Read();
			MoveToElement(reader);
		}
	}

	/// <summary>
	/// Rewinds the stream and picks the field class from the first element whose name matches one
	/// of three names, tested in a fixed order. If none match, it falls back to a text field.
	/// </summary>
	private FormField ReadFormField(Stream stream)
	{
		stream.Position = 0;
		XmlReader reader = XmlReaderFactory.Create(stream);
		while (reader.Read())
		{
			string name = reader.LocalName;
			if (name == null)
			{
				continue;
			}
			if (name == Spire.CompoundFile.Doc.ClipboardData.b("\x9b3\x4c1\xbfb1\x93bb", 9))
			{
				return new CheckBoxFormField(document);
			}
			if (name == Spire.CompoundFile.Doc.ClipboardData.b("\x9b3\x4c1\xbfb1", 9))
			{
				return new DropDownFormField(document);
			}
			if (name == Spire.CompoundFile.Doc.ClipboardData.b("\x9b3", 9))
			{
				return new TextFormField(document);
			}
		}
		return new TextFormField(document);
	}

	/// <summary>
	/// Looks only at the field on top of the field stack; returns true for checkbox, drop-down and
	/// text-input form fields.
	/// </summary>
	private bool IsCheckableFormField()
	{
		FieldType type = PeekField().Type;
		return type == FieldType.FieldFormCheckBox
			|| type == FieldType.FieldFormDropDown
			|| type == FieldType.FieldFormTextInput;
	}

	/// <summary>
	/// Parses the footnotes or endnotes part into keyed entries that ReadFootnote later looks up;
	/// if the part is missing, nothing is added.
	/// </summary>
	private void ReadNotesSection(bool isFootnote)
	{
		string partName = isFootnote
			? Spire.CompoundFile.Doc.ClipboardData.b("", 3)
			: Spire.CompoundFile.Doc.ClipboardData.b("", 3);
		StreamBuffer source = FindPart(Spire.CompoundFile.Doc.ClipboardData.b("", 3), partName);
		if (source == null)
		{
			return;
		}
		XmlReader reader = XmlReaderFactory.Create(source.BaseStream);
		reader.MoveToContent();
		string id = string.Empty;
		string type = string.Empty;
		// ReadNoteNodes consumes a whole element through ReadElementStream, which leaves the
		// reader already on the next node; hasRead stops the loop from reading once more and
		// skipping that node.
		bool hasRead = false;
		do
		{
			if (!hasRead)
			{
				reader.Read();
			}
			id = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 3), Spire.CompoundFile.Doc.ClipboardData.b("", 3));
			type = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 3), Spire.CompoundFile.Doc.ClipboardData.b("", 3));
			if (string.IsNullOrEmpty(id))
			{
				continue;
			}
			// Notes whose id equals either of two fixed values and that carry a type attribute are
			// skipped without building a note.
			if ((id == Spire.CompoundFile.Doc.ClipboardData.b("", 3) || id == Spire.CompoundFile.Doc.ClipboardData.b("", 3))
				&& type != null
				&& (type != string.Empty || type != Spire.CompoundFile.Doc.ClipboardData.b("", 3)))
			{
				hasRead = false;
				continue;
			}
			// Any other note with a non-empty type is kept as raw XML rather than parsed.
			if (!string.IsNullOrEmpty(type))
			{
				ReadNoteNodes(reader, isFootnote);
				hasRead = true;
				continue;
			}
			Footnote footnote = new Footnote((IDocument)document);
			ReadContent(reader, footnote);
			// The id string is the key that FindFootnoteByKey compares against.
			DictionaryEntry entry = new DictionaryEntry(id, footnote);
			if (isFootnote)
			{
				entries.Add(entry);
			}
			else
			{
				footnote.FootnoteType = FootnoteType.Endnote;
				endnoteEntries.Add(entry);
			}
			hasRead = false;
		}
		while (!reader.EOF);
	}

	/// <summary>
	/// Stores the copied element stream in the document's footnote or endnote node list, unless the
	/// new reader reports an empty element.
	/// </summary>
	private void ReadNoteNodes(XmlReader reader, bool isFootnote)
	{
		Stream stream = ReadElementStream(reader);
		XmlReader nodeReader = XmlReaderFactory.Create(stream);
		if (nodeReader.IsEmptyElement)
		{
			return;
		}
		if (isFootnote)
		{
			document.FootnoteNodes2010.Add(stream);
		}
		else
		{
			document.EndnoteNodes2010.Add(stream);
		}
	}

	/// <summary>
	/// Returns null when the reference has no id; inLegacyMode is set from the element name even in
	/// that case.
	/// </summary>
	private Footnote ReadFootnote(XmlReader reader)
	{
		string idVal = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 6), Spire.CompoundFile.Doc.ClipboardData.b("", 6));
		string customMark = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 6), Spire.CompoundFile.Doc.ClipboardData.b("", 6));
		bool isAutoNumbered = true;
		string nameStr = reader.LocalName;
		bool isFootnote = nameStr.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 6));
		inLegacyMode = isFootnote;
		if (idVal == null)
		{
			return null;
		}
		if (customMark != null)
		{
			// Automatic numbering stays on unless the mark attribute is present and differs from
			// one fixed value.
			isAutoNumbered = customMark == Spire.CompoundFile.Doc.ClipboardData.b("", 6);
		}
		Footnote footnote = FindFootnoteByKey(isFootnote, idVal);
		// The note found in the keyed lists goes to the document's endnotes or footnotes according
		// to its FootnoteType, not to the reference element name.
		if (footnote != null)
		{
			if (footnote.FootnoteType != FootnoteType.Endnote)
			{
				document.Footnotes.Add(footnote);
			}
			else
			{
				document.Endnotes.Add(footnote);
			}
		}
		if (!isAutoNumbered && footnote != null)
		{
			ReadFootnoteProperties(reader, footnote);
		}
		return footnote;
	}

	/// <summary>
	/// Linear search by string key; the first match wins, and null is returned when no entry has
	/// that id.
	/// </summary>
	private Footnote FindFootnoteByKey(bool isFootnote, string nameString)
	{
		Footnote footnote2 = null;
		if (isFootnote)
		{
			int count = GetEntries().Count;
			for (int i = 0; i < count; i++)
			{
				if (GetEntries()[i].Key.ToString() == nameString)
				{
					footnote2 = (Footnote)GetEntries()[i].Value;
					break;
				}
			}
		}
		else
		{
			int count = GetPendingEntries().Count;
			for (int i1 = 0; i1 < count; i1++)
			{
				if (GetPendingEntries()[i1].Key.ToString() == nameString)
				{
					footnote2 = (Footnote)GetPendingEntries()[i1].Value;
					break;
				}
			}
		}
		return footnote2;
	}

	/// <summary>
	/// Both the font and code attributes must be present for a symbol mark; otherwise the element
	/// text becomes the custom marker.
	/// </summary>
	private void ReadFootnoteProperties(XmlReader reader, Footnote footnote)
	{
		footnote.IsAutoNumbered = false;
		MoveToElement(reader);
		SkipWhitespaceNodes(reader);
		string fontName = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("K~z9", 8), Spire.CompoundFile.Doc.ClipboardData.b("k~z9", 8));
		string idVal = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("K|}9", 8), Spire.CompoundFile.Doc.ClipboardData.b("k|}9", 8));
		string marker = reader.ReadString();
		if (fontName != null && idVal != null)
		{
			footnote.SymbolFontName = fontName;
			idVal = idVal.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 8), string.Empty);
			// Parsed as hexadecimal, so "F0" gives 240; values above FF or non-hex text make
			// byte.Parse throw.
			byte value = byte.Parse(idVal, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			footnote.SymbolCode = value;
			return;
		}
		if (marker != null)
		{
			footnote.CustomMarker = marker;
		}
	}

	/// <summary>
	/// Always advances at least once, then stops on the first node that has a local name and is not
	/// whitespace.
	/// </summary>
	private void SkipWhitespaceNodes(XmlReader reader)
	{
		do
		{
			reader.Read();
		}
		while (reader.LocalName == string.Empty || reader.NodeType == XmlNodeType.Whitespace);
	}

	/// <summary>
	/// Builds a one-character text run holding the character with code 2, carrying the current
	/// character format when one is set.
	/// </summary>
	private TextRange CreateReferenceMark()
	{
		TextRange range2 = new TextRange(document);
		range2.Text = ('\x2').ToString();
		if (characterFormat != null)
		{
			range2.ApplyCharacterFormat(characterFormat);
		}
		return range2;
	}

	/// <summary>
	/// The copied element stream is disposed even when parsing throws, so the returned paragraph
	/// must not keep reading from it.
	/// </summary>
	private ParagraphBase ReadParagraph(XmlReader reader)
	{
		Stream stream = ReadElementStream(reader);
		ParagraphBase paragraph;
		try
		{
			paragraph = ParseParagraph(stream);
		}
		finally
		{
			if (stream != null)
			{
				stream.Dispose();
			}
		}
		return paragraph;
	}

	/// <summary>
	/// The OLE check takes priority; the stream is rewound before pictures are imported, and null
	/// comes back when neither element is present.
	/// </summary>
	private ParagraphBase ParseParagraph(Stream stream)
	{
		bool newP = ContainsElement(stream, Spire.CompoundFile.Doc.ClipboardData.b("", 14));
		bool newLine = ContainsElement(stream, Spire.CompoundFile.Doc.ClipboardData.b("", 14));
		if (newLine)
		{
			return ReadOleObject(stream);
		}
		if (newP)
		{
			stream.Position = 0;
			return ImportPictures(stream);
		}
		return null;
	}

	/// <summary>
	/// An OLE result is swapped for a clone of its preview picture that holds the OLE object, so
	/// callers always receive a picture in that case.
	/// </summary>
	private ParagraphBase ParseParagraphOrPicture(Stream stream)
	{
		ParagraphBase paragraph = ParseParagraph(stream);
		if (paragraph is DocOleObject)
		{
			DocPicture picture = (DocPicture)(paragraph as DocOleObject).OlePicture.Clone();
			picture.EmbedOleObject = paragraph as DocOleObject;
			return picture;
		}
		return paragraph;
	}
}
