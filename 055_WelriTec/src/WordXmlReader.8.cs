/*
 * Reads footnote and endnote parts and embedded or linked OLE objects from a Word XML package into
 * document objects. ReadNoteElements walks a note part. Each note with an empty type becomes a
 * Footnote held in a list keyed by its id, and any other typed note is copied raw into the
 * document's 2010 node lists. Later, ReadFootnote resolves a note reference by id through
 * FindNote, adds the note to the document's footnote or endnote collection and may read a custom
 * marker. The OLE methods pick between sub-document and OLE content, then fill a DocOleObject from
 * its attributes, its preview picture and its native data.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal partial class WordXmlReader : IDisposable
{
	/// <summary>
	/// True only for check box, drop-down and text input form fields of the field returned by
	/// CurrentField().
	/// </summary>
	private bool IsFormField()
	{
		FieldType type = CurrentField().Type;
		return type == FieldType.FieldFormCheckBox
			|| type == FieldType.FieldFormDropDown
			|| type == FieldType.FieldFormTextInput;
	}

	/// <summary>
	/// Reads one note part, chosen by isFootnote, element by element until the reader reaches EOF.
	/// When StoreNoteNodes has just run, positioned skips the Read on the next pass, so the node
	/// the reader now sits on is examined without being passed over.
	/// </summary>
	private void ReadNoteElements(bool isFootnote)
	{
		string partName = isFootnote ? "resource" : "LocalPackages";
		PackageEntry part = GetPackageStream(ColumnCollection.b("", 5), partName);
		// A missing part returns at once, leaving MarkupPrefix and the namespace stack unchanged.
		if (part == null)
		{
			return;
		}
		// MarkupPrefix stays set while the part is read, so nested readers such as ReadOlePicture
		// can tell they are inside a note part. It is cleared at the end.
		MarkupPrefix = partName;
		XmlReader reader = XmlReaderFactory.Create(part.GetStream());
		PushNamespace(reader, ColumnCollection.b("", 5));
		string noteId = string.Empty;
		string noteType = string.Empty;
		bool positioned = false;
		do
		{
			if (!positioned)
			{
				reader.Read();
			}
			noteId = reader.GetAttribute(ColumnCollection.b("", 5), attributeDefaults[ColumnCollection.b("", 5)]);
			noteType = reader.GetAttribute(ColumnCollection.b("", 5), attributeDefaults[ColumnCollection.b("", 5)]);
			// An element without an id is skipped. In a do-while loop, continue still re-tests the
			// EOF condition.
			if (string.IsNullOrEmpty(noteId))
			{
				continue;
			}
			if ((noteId == ColumnCollection.b("", 5) || noteId == ColumnCollection.b("", 5))
				&& noteType != null
				&& (noteType != string.Empty || noteType != ColumnCollection.b("", 5)))
			{
				positioned = false;
				continue;
			}
			// Only notes with an empty or missing type become Footnote objects; any other type is
			// kept as raw XML.
			if (string.IsNullOrEmpty(noteType))
			{
				Footnote note = new Footnote(document);
				ReadElement2(reader, note);
				DictionaryEntry entry = new DictionaryEntry(noteId, note);
				if (isFootnote)
				{
					entryList.Add(entry);
				}
				else
				{
					// Endnotes are marked here, while footnotes keep the default FootnoteType.
					note.FootnoteType = FootnoteType.Endnote;
					endnoteEntries.Add(entry);
				}
				positioned = false;
			}
			else
			{
				StoreNoteNodes(reader, isFootnote);
				positioned = true;
			}
		}
		while (!reader.EOF);
		PopNamespace();
		MarkupPrefix = string.Empty;
	}

	private void StoreNoteNodes(XmlReader reader, bool isFootnote)
	{
		// Empty elements are dropped, so only notes with content reach the document's 2010 node
		// lists.
		Stream nodeStream = CopyNodeToStream(reader);
		XmlReader nodeReader = XmlReaderFactory.Create(nodeStream);
		if (nodeReader.IsEmptyElement)
		{
			return;
		}
		if (isFootnote)
		{
			document.FootnoteNodes2010.Add(nodeStream);
			return;
		}
		document.EndnoteNodes2010.Add(nodeStream);
	}

	private Footnote ReadFootnote(XmlReader reader)
	{
		// Returns null when the reference has no id. inField is still set first, from whether the
		// element's local name starts with "Console".
		string noteId = reader.GetAttribute(ColumnCollection.b("", 19), attributeDefaults[ColumnCollection.b("", 19)]);
		string customMark = reader.GetAttribute(ColumnCollection.b("", 19), attributeDefaults[ColumnCollection.b("", 19)]);
		bool autoNumbered = true;
		string name = reader.LocalName;
		bool isFootnote = name.StartsWith("Console");
		inField = isFootnote;
		if (noteId == null)
		{
			return null;
		}
		if (customMark != null)
		{
			// The note stays auto-numbered unless the custom mark attribute is present with a
			// value other than "Id".
			autoNumbered = customMark == "Id";
		}
		Footnote note = FindNote(isFootnote, noteId);
		if (note != null)
		{
			// The target collection follows the found note's own FootnoteType, not the element
			// name.
			if (note.FootnoteType == FootnoteType.Endnote)
			{
				document.Endnotes.Add(note);
			}
			else
			{
				document.Footnotes.Add(note);
			}
		}
		if (!autoNumbered)
		{
			ReadNoteProperties(reader, note);
		}
		return note;
	}

	/// <summary>
	/// Linear search that compares each key's string form with noteId. The first match wins, and
	/// null is returned when none matches.
	/// </summary>
	private Footnote FindNote(bool isFootnote, string noteId)
	{
		Footnote note = null;
		if (isFootnote)
		{
			int count = Entries().Count;
			for (int i = 0; i < count; i++)
			{
				DictionaryEntry entry = Entries()[i];
				if (entry.Key.ToString() == noteId)
				{
					note = (Footnote)Entries()[i].Value;
					break;
				}
			}
		}
		else
		{
			int count = PendingEntries().Count;
			for (int i = 0; i < count; i++)
			{
				DictionaryEntry entry = PendingEntries()[i];
				if (entry.Key.ToString() == noteId)
				{
					note = (Footnote)PendingEntries()[i].Value;
					break;
				}
			}
		}
		return note;
	}

	private void ReadNoteProperties(XmlReader reader, Footnote note)
	{
		// The symbol marker takes precedence over marker text, which applies only when either
		// symbol attribute is missing.
		note.IsAutoNumbered = false;
		SkipToElement(reader);
		SkipWhitespace(reader);
		string fontName = reader.GetAttribute("MarkerCharFontName", attributeDefaults["MarkerCharFontName"]);
		string symbolId = reader.GetAttribute("MarkerCharSymbolId", attributeDefaults["MarkerCharSymbolId"]);
		string text = reader.ReadString();
		if (fontName != null && symbolId != null)
		{
			note.SymbolFontName = fontName;
			symbolId = symbolId.Replace("MarkerCharSymbolId", string.Empty);
			// The remaining id is parsed as hex, so "F0" gives 240. A value above FF or a non-hex
			// string makes byte.Parse throw.
			byte symbolCode = byte.Parse(symbolId, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			note.SymbolCode = symbolCode;
			return;
		}
		if (text != null)
		{
			note.CustomMarker = text;
		}
	}

	/// <summary>
	/// Always reads at least once, then stops at the first node whose local name is not empty and
	/// which is not whitespace.
	/// </summary>
	private void SkipWhitespace(XmlReader reader)
	{
		do
		{
			reader.Read();
		}
		while (reader.LocalName == string.Empty || reader.NodeType == XmlNodeType.Whitespace);
	}

	private TextRange CreateNoteMarkerRange()
	{
		TextRange range = new TextRange(document);
		// The marker is a single 0x02 character, which takes the current character format when one
		// is set.
		range.Text = '\x2'.ToString();
		if (characterFormat != null)
		{
			range.ApplyCharacterFormat(characterFormat);
		}
		return range;
	}

	private ParagraphBase ReadParagraphFromXml(XmlReader reader)
	{
		Stream nodeStream = CopyNodeToStream(reader);
		return ReadParagraphFromStream(nodeStream);
	}

	private ParagraphBase ReadParagraphFromStream(Stream stream)
	{
		// OLE content is checked before sub-document content. The stream is rewound before Parse,
		// and null is returned when neither root matches.
		bool isDocument = HasRootElement(stream, "Content_Types");
		bool isOleObject = HasRootElement(stream, "Visio");
		if (isOleObject)
		{
			return ReadOleObject(stream);
		}
		if (isDocument)
		{
			stream.Position = 0L;
			return Parse(stream);
		}
		return null;
	}

	private ParagraphBase ReadOleAwareParagraph(Stream stream)
	{
		ParagraphBase item = ReadParagraphFromStream(stream);
		// An OLE object is returned as a clone of its preview picture, and EmbedOleObject on the
		// clone points back to the object.
		if (item is DocOleObject)
		{
			DocPicture picture = (DocPicture)(item as DocOleObject).OlePicture.Clone();
			picture.EmbedOleObject = item as DocOleObject;
			return picture;
		}
		return item;
	}

	private ParagraphBase ReadOleObject(Stream stream)
	{
		XmlReader reader = XmlReaderFactory.Create(stream);
		if (reader.IsEmptyElement)
		{
			return null;
		}
		MemoryStream nodeStream = CopyNodeToStream(reader);
		nodeStream.Position = 0L;
		// The copied node is rewound so the shape factory reads it from the start, and the OLE
		// format comes from the resulting ShapeObject.
		ShapeBase shape = ShapeFactory2.CreateShape(new ImageStreamLoader(nodeStream, document, this));
		DocOleObject oleObject = (shape as ShapeObject).OleFormat;
		return oleObject;
	}

	private void ReadOlePicture(XmlReader reader, DocOleObject oleObject)
	{
		// Throws an XmlException unless the reader is on one of the two accepted element names.
		if (reader.LocalName != ColumnCollection.b("", 8) && reader.LocalName != ColumnCollection.b("", 8))
		{
			throw new XmlException(ColumnCollection.b("", 8));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		bool isSubDocument = MarkupPrefix.StartsWith(ColumnCollection.b("", 8)) || MarkupPrefix.StartsWith(ColumnCollection.b("", 8));
		string style = reader.GetAttribute(ColumnCollection.b("", 8));
		ReadToElement(reader, ColumnCollection.b("", 8), ColumnCollection.b("", 8));
		if (reader.LocalName != ColumnCollection.b("", 8))
		{
			return;
		}
		string imageId = reader.GetAttribute(ColumnCollection.b("", 8), attributeDefaults[ColumnCollection.b("", 8)]);
		DocPicture picture = new DocPicture(document);
		// The picture is attached to the OLE object only when an image id is found. The style is
		// still applied to the unattached picture when no id is present.
		if (imageId != null)
		{
			picture.SetOwner(oleObject);
			ResolveImage(picture, imageId, isSubDocument, false);
			oleObject.SetOlePicture(picture);
		}
		if (style != null)
		{
			ApplyImageStyle(picture, style);
			picture.IsShape = true;
		}
	}

	private void ReadOleObjectProperties(XmlReader reader, DocOleObject oleObject)
	{
		if (reader.LocalName != ColumnCollection.b("", 1))
		{
			throw new XmlException(ColumnCollection.b("", 1));
		}
		string linkType = reader.GetAttribute(ColumnCollection.b("", 1));
		if (linkType != null)
		{
			if (linkType == ColumnCollection.b("", 1))
			{
				oleObject.SetLinkType(OleLinkType.Link);
			}
			else
			{
				oleObject.SetLinkType(OleLinkType.Embed);
			}
		}
		string objectType = reader.GetAttribute(ColumnCollection.b("", 1));
		if (objectType != null)
		{
			oleObject.ObjectType = objectType;
		}
		string storageName = reader.GetAttribute(ColumnCollection.b("", 1));
		if (storageName != null)
		{
			oleObject.OleStorageName = storageName.Replace(ColumnCollection.b("", 1), string.Empty);
		}
		string drawAspect = reader.GetAttribute(ColumnCollection.b("", 1));
		if (drawAspect != null && drawAspect == ColumnCollection.b("", 1))
		{
			oleObject.DisplayAsIcon = false;
		}
		string source = reader.GetAttribute(ColumnCollection.b("", 1), attributeDefaults[ColumnCollection.b("", 1)]);
		// Linked objects store only the cleaned source path; the embedded part is resolved only
		// for embedded objects.
		if (oleObject.LinkType != OleLinkType.Embed)
		{
			oleObject.LinkPath = RemoveMarkup(source);
			return;
		}
		PackageEntry part = ResolveValue(source);
		if (part == null)
		{
			return;
		}
		byte[] nativeData = null;
		part.GetStream().Position = 0L;
		oleObject.StorageStream = part.GetStream();
		// Supported types keep the part's raw bytes. Other types are parsed as a compound file,
		// and package objects also get their content and name.
		if (IsSupportedOleType(oleObject.OleObjectType))
		{
			nativeData = new byte[part.GetStream().Length];
			part.GetStream().Read(nativeData, 0, nativeData.Length);
		}
		else
		{
			CompoundFile2 compoundFile = new CompoundFile2(part.GetStream());
			OleNativeDataReader dataReader = new OleNativeDataReader();
			dataReader.Load(compoundFile.GetRootStorage());
			nativeData = dataReader.GetNativeData();
			if (oleObject.OleObjectType == OleObjectType.Package)
			{
				oleObject.SetPackage(dataReader.GetPackageContent(), dataReader.GetPackageName());
			}
		}
		// The shared part stream is rewound so that StorageStream starts from the beginning for
		// later readers.
		part.GetStream().Position = 0L;
		oleObject.NativeData = nativeData;
		oleObject.SetNativeData(nativeData, string.Empty);
	}
}
