/*
 * Reads the footnote and endnote parts of a package into Footnote objects and builds embedded OLE
 * objects from captured XML. ReadNotes turns each note element into a Footnote kept with its id in
 * one of two entry lists, or stores the element raw as a stream on the document; ReadNote later
 * looks up a reference's id in those lists, so ReadNotes must run first. ParseEmbeddedContent
 * captures an element into a stream and yields either a parsed item or a DocOleObject built
 * through ShapeFactory, whose picture and properties ReadOlePicture and ReadOleProperties fill in.
 * ValuePrefix holds the current part name only while notes are read.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal partial class DocumentXmlReader : System.IDisposable
{
	/// <summary>
	/// Returns at once when the part is missing; endnotes use the same Footnote class and are told
	/// apart by FootnoteType.Endnote.
	/// </summary>
	private void ReadNotes(bool isFootnote)
	{
		string partName = string.Empty;
		if (isFootnote)
		{
			partName = BookmarkStart.b("", 13);
		}
		else
		{
			partName = BookmarkStart.b("", 13);
		}
		PackagePart part = FindPart(BookmarkStart.b("", 13), partName);
		if (part == null)
		{
			return;
		}
		// Code reached from ParseElement, such as the header/footer check in ReadOlePicture, tests
		// this prefix to learn which part is being read.
		ValuePrefix = partName;
		XmlReader reader = XmlReaderFactory.Create(part.GetStream());
		PushNamespace(reader, BookmarkStart.b("", 13));
		string id = string.Empty;
		string type = string.Empty;
		// Set after ReadNoteNodes has captured an element, so the next pass inspects the current
		// node instead of calling Read first.
		bool positioned = false;
		do
		{
			if (!positioned)
			{
				reader.Read();
			}
			SkipWhitespace(reader);
			id = reader.GetAttribute(BookmarkStart.b("", 13), attributeNames[BookmarkStart.b("", 13)]);
			type = reader.GetAttribute(BookmarkStart.b("", 13), attributeNames[BookmarkStart.b("", 13)]);
			// Nodes without an id are skipped, with positioned left unchanged.
			if (string.IsNullOrEmpty(id))
			{
				continue;
			}
			// For the two reserved ids, a node with a non-null type is passed over and the reader
			// advances on the next pass.
			if (id == BookmarkStart.b("", 13) || id == BookmarkStart.b("", 13))
			{
				if (type != null && (type != string.Empty || type != BookmarkStart.b("", 13)))
				{
					positioned = false;
					continue;
				}
			}
			if (string.IsNullOrEmpty(type))
			{
				Footnote footnote = new Footnote(document);
				ParseElement(reader, footnote);
				DictionaryEntry entry = new DictionaryEntry(id, footnote);
				if (isFootnote)
				{
					entryList.Add(entry);
				}
				else
				{
					footnote.FootnoteType = FootnoteType.Endnote;
					endnoteEntries.Add(entry);
				}
				positioned = false;
			}
			else
			{
				// A typed note is kept only as raw XML, not as a Footnote.
				ReadNoteNodes(reader, isFootnote);
				positioned = true;
			}
		}
		while (!reader.EOF);
		PopNamespace();
		ValuePrefix = string.Empty;
	}

	/// <summary>
	/// Empty elements are dropped, and any other element is stored as its captured stream on the
	/// document's footnote or endnote node list.
	/// </summary>
	private void ReadNoteNodes(XmlReader reader, bool isFootnote)
	{
		Stream nodeStream = CaptureNode(reader);
		XmlReader nodeReader = XmlReaderFactory.Create(nodeStream);
		if (nodeReader.IsEmptyElement)
		{
			return;
		}
		if (isFootnote)
		{
			document.FootnoteNodes2010.Add(nodeStream);
		}
		else
		{
			document.EndnoteNodes2010.Add(nodeStream);
		}
	}

	/// <summary>
	/// Returns null when the id attribute is missing or ReadNotes collected no entry with that id.
	/// The note goes into document.Endnotes only when its type is Endnote, so the local-name prefix
	/// picks just the list that is searched.
	/// </summary>
	private Footnote ReadNote(XmlReader reader)
	{
		string id = reader.GetAttribute(BookmarkStart.b("", 15), attributeNames[BookmarkStart.b("", 15)]);
		string customMark = reader.GetAttribute(BookmarkStart.b("", 15), attributeNames[BookmarkStart.b("", 15)]);
		bool autoNumbered = true;
		string localName = reader.LocalName;
		bool isFootnote = localName.StartsWith(BookmarkStart.b("", 15));
		if (id == null)
		{
			return null;
		}
		if (!string.IsNullOrEmpty(customMark))
		{
			// A custom mark that IsKnownTableAttribute rejects turns off auto-numbering and makes
			// the mark's properties be read.
			autoNumbered = !IsKnownTableAttribute(customMark);
		}
		Footnote footnote = FindNoteById(isFootnote, id);
		if (footnote == null)
		{
			return null;
		}
		if (footnote.FootnoteType != FootnoteType.Endnote)
		{
			document.Footnotes.Add(footnote);
		}
		else
		{
			document.Endnotes.Add(footnote);
		}
		footnote.IsAutoNumbered = autoNumbered;
		if (!autoNumbered)
		{
			ReadNoteProperties(reader, footnote);
		}
		return footnote;
	}

	/// <summary>
	/// Linear search comparing each key's ToString with the id; with duplicate ids the first entry
	/// added wins, and null is returned when nothing matches.
	/// </summary>
	private Footnote FindNoteById(bool isFootnote, string id)
	{
		Footnote footnote = null;
		if (isFootnote)
		{
			int count = GetFootnoteEntries().Count;
			for (int i = 0; i < count; i++)
			{
				DictionaryEntry entry = GetFootnoteEntries()[i];
				if (entry.Key.ToString() == id)
				{
					footnote = (Footnote)entry.Value;
					break;
				}
			}
		}
		else
		{
			int count = GetEndnoteEntries().Count;
			for (int i = 0; i < count; i++)
			{
				DictionaryEntry entry = GetEndnoteEntries()[i];
				if (entry.Key.ToString() == id)
				{
					footnote = (Footnote)entry.Value;
					break;
				}
			}
		}
		return footnote;
	}

	private void ReadNoteProperties(XmlReader reader, Footnote footnote)
	{
		// Advances past whitespace and empty-named nodes to the mark element before reading its
		// attributes and text.
		footnote.IsAutoNumbered = false;
		SkipWhitespace(reader);
		SkipWhitespaceNodes(reader);
		string fontName = reader.GetAttribute(BookmarkStart.b("", 17), attributeNames[BookmarkStart.b("", 17)]);
		string symbolCode = reader.GetAttribute(BookmarkStart.b("", 17), attributeNames[BookmarkStart.b("", 17)]);
		string customMarker = reader.ReadString();
		// A symbol needs both font and code; the code's text, after removing a substring, is
		// parsed as hex into a byte, so "F0" gives 240 and a value above FF throws
		// OverflowException. Otherwise the element text becomes the custom marker.
		if (fontName != null && symbolCode != null)
		{
			footnote.SymbolFontName = fontName;
			symbolCode = symbolCode.Replace(BookmarkStart.b("", 17), string.Empty);
			byte code = byte.Parse(symbolCode, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			footnote.SymbolCode = code;
			return;
		}
		if (customMarker != null)
		{
			footnote.CustomMarker = customMarker;
		}
	}

	/// <summary>
	/// Reads at least once, then keeps reading while the node has an empty local name, which also
	/// skips text nodes, or is whitespace.
	/// </summary>
	private void SkipWhitespaceNodes(XmlReader reader)
	{
		do
		{
			reader.Read();
		}
		while (reader.LocalName == string.Empty || reader.NodeType == XmlNodeType.Whitespace);
	}

	private TextRange CreateNoteMarkRange()
	{
		TextRange range = new TextRange(document);
		// The U+0002 character stands for the note reference mark, formatted with the current
		// character format when one is set.
		char mark = '\u0002';
		range.Text = mark.ToString();
		if (characterFormat != null)
		{
			range.ApplyCharacterFormat(characterFormat);
		}
		return range;
	}

	private ParagraphBase ReadContent(XmlReader reader)
	{
		Stream stream = CaptureNode(reader);
		return ParseEmbeddedContent(stream);
	}

	private ParagraphBase ParseEmbeddedContent(Stream stream)
	{
		bool hasContent = HasRootElement(stream, BookmarkStart.b("", 19));
		bool hasOleObject = HasRootElement(stream, BookmarkStart.b("", 19));
		// The OLE check wins over plain content; the stream is rewound before ParseStream, and
		// null is returned when neither root matches.
		if (hasOleObject)
		{
			return ReadOleObject(stream);
		}
		if (hasContent)
		{
			stream.Position = 0L;
			return ParseStream(stream);
		}
		return null;
	}

	private ParagraphBase ParseOleAsPicture(Stream stream)
	{
		ParagraphBase item = ParseEmbeddedContent(stream);
		// Replaces an OLE object with a clone of its picture that carries the object in
		// EmbedOleObject; other items pass through unchanged.
		if (item is DocOleObject)
		{
			DocOleObject oleObject = item as DocOleObject;
			DocPicture picture = (DocPicture)oleObject.OlePicture.Clone();
			picture.EmbedOleObject = oleObject;
			return picture;
		}
		return item;
	}

	private ParagraphBase ReadOleObject(Stream stream)
	{
		DocOleObject oleObject;
		XmlReader reader = XmlReaderFactory.Create(stream);
		if (reader.IsEmptyElement)
		{
			return null;
		}
		MemoryStream shapeStream = CaptureNode(reader);
		shapeStream.Position = 0L;
		// The captured element is rewound and handed to ShapeFactory, and the OLE object is taken
		// from the resulting shape's OleFormat.
		ShapeBase shape = ShapeFactory.CreateShape(new ShapeContext(shapeStream, document, this));
		oleObject = (shape as ShapeObject).OleFormat;
		return oleObject;
	}

	private void ReadOlePicture(XmlReader reader, DocOleObject oleObject)
	{
		// Throws unless the reader is on one of two accepted element names.
		if (reader.LocalName != BookmarkStart.b("", 11) && reader.LocalName != BookmarkStart.b("", 11))
		{
			throw new XmlException(BookmarkStart.b("", 11));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		bool isHeaderFooter = ValuePrefix.StartsWith(BookmarkStart.b("", 11)) || ValuePrefix.StartsWith(BookmarkStart.b("", 11));
		// The style is read before SeekElement moves the reader to the image element.
		string style = reader.GetAttribute(BookmarkStart.b("", 11));
		SeekElement(reader, BookmarkStart.b("", 11), BookmarkStart.b("", 11));
		if (reader.LocalName != BookmarkStart.b("", 11))
		{
			return;
		}
		string imageId = reader.GetAttribute(BookmarkStart.b("", 11), attributeNames[BookmarkStart.b("", 11)]);
		DocPicture picture = new DocPicture(document);
		// The picture is attached to the object only when an image id exists, though a style still
		// sizes it and marks it as a shape.
		if (imageId != null)
		{
			picture.SetOwner(oleObject);
			LoadPicture(picture, imageId, isHeaderFooter, false);
			oleObject.SetOlePicture(picture);
		}
		if (style != null)
		{
			ApplyPictureSize(picture, style);
			picture.IsShape = true;
		}
	}

	private void ReadOleProperties(XmlReader reader, DocOleObject oleObject)
	{
		if (reader.LocalName != BookmarkStart.b("", 7))
		{
			throw new XmlException(BookmarkStart.b("", 7));
		}
		// Any link-type value other than the one compared here is treated as Embed.
		string linkType = reader.GetAttribute(BookmarkStart.b("", 7));
		if (linkType != null)
		{
			if (linkType == BookmarkStart.b("", 7))
			{
				oleObject.SetLinkType(OleLinkType.Link);
			}
			else
			{
				oleObject.SetLinkType(OleLinkType.Embed);
			}
		}
		string progId = reader.GetAttribute(BookmarkStart.b("", 7));
		if (progId != null)
		{
			oleObject.ObjectType = progId;
		}
		string storageName = reader.GetAttribute(BookmarkStart.b("", 7));
		if (storageName != null)
		{
			oleObject.OleStorageName = storageName.Replace(BookmarkStart.b("", 7), string.Empty);
		}
		string drawAspect = reader.GetAttribute(BookmarkStart.b("", 7));
		if (drawAspect != null && drawAspect == BookmarkStart.b("", 7))
		{
			oleObject.DisplayAsIcon = false;
		}
		string relationId = reader.GetAttribute(BookmarkStart.b("", 7), attributeNames[BookmarkStart.b("", 7)]);
		// Linked objects only record a path resolved from the relation id; the rest of the method
		// handles embedded data.
		if (oleObject.LinkType != OleLinkType.Embed)
		{
			oleObject.LinkPath = LookupTrimmedValue(relationId);
			return;
		}
		PackagePart part = LookupEntry(relationId);
		if (part == null)
		{
			return;
		}
		byte[] nativeData = null;
		// The part stream is rewound before reading and again afterwards, so later readers of
		// PackageStream start at its beginning.
		part.GetStream().Position = 0L;
		oleObject.PackageStream = part.GetStream();
		// Known object types keep the stream bytes as they are, while others are decoded through
		// OleDataEncoder, and Package objects also get their file name and data.
		if (IsKnownOleType(oleObject.OleObjectType))
		{
			nativeData = new byte[part.GetStream().Length];
			part.GetStream().Read(nativeData, 0, nativeData.Length);
		}
		else
		{
			OffsetCalculator calculator = new OffsetCalculator(part.GetStream());
			OleDataEncoder encoder = new OleDataEncoder();
			encoder.Load(calculator.ReadAll());
			nativeData = encoder.ToArray();
			if (oleObject.OleObjectType == OleObjectType.Package)
			{
				oleObject.SetPackage(encoder.GetFileName(), encoder.GetFileData());
			}
		}
		part.GetStream().Position = 0L;
		oleObject.NativeData = nativeData;
		oleObject.SetNativeData(nativeData, string.Empty);
	}
}
