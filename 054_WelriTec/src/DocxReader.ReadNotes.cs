/*
 * Reads the footnote and endnote parts of a DOCX package, links body references to the notes, and
 * turns captured picture and object nodes into pictures or OLE objects. ReadNotes makes one pass
 * over a note part and stores each plain note under its id in entryList or endnoteEntries.
 * ReadFootnote later finds those entries through FindNoteByKey, so the note parts must be read
 * before the body references. ValuePrefix holds the current part name while it is being read, and
 * ReadOlePicture checks that prefix. ParseStream picks between OLE parsing and ReadBody, and
 * ReadOleObjectAttributes loads the object's link data or its native data.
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

internal partial class DocxReader : IDisposable
{
	/// <summary>
	/// 解析脚注或尾注部件
	/// </summary>
	/// <param name="isFootnote">true 为脚注，false 为尾注</param>
	private void ReadNotes(bool isFootnote)
	{
		string partName = string.Empty;
		string name;
		if (isFootnote)
		{
			name = WelriTec.BookmarkStart.b("", 12);
		}
		else
		{
			name = WelriTec.BookmarkStart.b("", 12);
		}
		partName = name;
		// If the package has no such part, nothing is read and ValuePrefix keeps its earlier
		// value.
		AltChunkPart part = FindPart(WelriTec.BookmarkStart.b("", 12), partName);
		if (part == null)
		{
			return;
		}
		// ValuePrefix holds the part name only while this part is being parsed, and it is cleared
		// after the loop.
		ValuePrefix = partName;
		XmlReader reader = XmlReaderFactory.Create(part.GetStream());
		PushNamespace(reader, WelriTec.BookmarkStart.b("", 12));
		string id = string.Empty;
		string type = string.Empty;
		// After ReadNoteElement this flag is set, so the next pass skips Read() and uses the
		// reader position left by capturing the node.
		bool positioned = false;
		do
		{
			if (!positioned)
			{
				reader.Read();
			}
			SkipWhitespaceNodes(reader);
			id = reader.GetAttribute(WelriTec.BookmarkStart.b("", 12), attributeNames[WelriTec.BookmarkStart.b("", 12)]);
			type = reader.GetAttribute(WelriTec.BookmarkStart.b("", 12), attributeNames[WelriTec.BookmarkStart.b("", 12)]);
			// Nodes without an id, such as the root element, are skipped.
			if (string.IsNullOrEmpty(id))
			{
				continue;
			}
			// Notes whose id equals either of two reserved values and that have a type attribute
			// are skipped.
			if ((id == WelriTec.BookmarkStart.b("", 12) || id == WelriTec.BookmarkStart.b("", 12))
				&& type != null
				&& (type != string.Empty || type != WelriTec.BookmarkStart.b("", 12)))
			{
				positioned = false;
				continue;
			}
			// A remaining note with a non-empty type is kept as a raw node stream on the document
			// and is not parsed.
			if (!string.IsNullOrEmpty(type))
			{
				ReadNoteElement(reader, isFootnote);
				positioned = true;
				continue;
			}
			// Endnotes are also built as Footnote objects and are told apart only by
			// FootnoteType.Endnote, which ReadFootnote uses to choose the document collection.
			Footnote footnote = new Footnote(document);
			ParseElement(reader, footnote);
			// The key is the id string exactly as read, which FindNoteByKey later compares as
			// text.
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
		while (!reader.EOF);
		PopNamespace();
		ValuePrefix = string.Empty;
	}

	/// <summary>
	/// 解析Word2010中的FOOTNOTE节点
	/// </summary>
	/// <param name="reader">FOOTNOTE节点</param>
	/// <param name="isFootnote">true 为脚注，false 为尾注</param>
	private void ReadNoteElement(XmlReader reader, bool isFootnote)
	{
		// The node is copied into its own stream; an empty captured node is dropped, and any other
		// is stored unparsed in the 2010 node list for its note kind.
		Stream stream = CaptureNodeToStream(reader);
		XmlReader nodeReader = XmlReaderFactory.Create(stream);
		if (nodeReader.IsEmptyElement)
		{
			return;
		}
		if (isFootnote)
		{
			document.FootnoteNodes2010.Add(stream);
			return;
		}
		document.EndnoteNodes2010.Add(stream);
	}

	/// <summary>
	/// 解析正文中的脚注引用节点
	/// </summary>
	/// <param name="reader">脚注引用节点</param>
	/// <returns>一个Footnote对象</returns>
	private Footnote ReadFootnote(XmlReader reader)
	{
		string id = reader.GetAttribute(WelriTec.BookmarkStart.b("", 1), attributeNames[WelriTec.BookmarkStart.b("", 1)]);
		string customMarkFollows = reader.GetAttribute(WelriTec.BookmarkStart.b("", 1), attributeNames[WelriTec.BookmarkStart.b("", 1)]);
		bool isAutoNumbered = true;
		string localName = reader.LocalName;
		// The element name prefix decides which entry list is searched, not the type of the stored
		// note.
		bool isFootnote = localName.StartsWith(WelriTec.BookmarkStart.b("", 1));
		if (id == null)
		{
			return null;
		}
		// The note counts as auto-numbered unless the custom-mark attribute is present and
		// IsTableAttribute accepts it.
		if (!string.IsNullOrEmpty(customMarkFollows))
		{
			isAutoNumbered = !IsTableAttribute(customMarkFollows);
		}
		// Returns null when the note part had no entry with this id, so the reference adds nothing
		// to the document.
		Footnote footnote = FindNoteByKey(isFootnote, id);
		if (footnote == null)
		{
			return null;
		}
		// The collection is chosen from the note's own type; a second reference to the same id
		// adds the same Footnote object again.
		if (footnote.FootnoteType == FootnoteType.Endnote)
		{
			document.Endnotes.Add(footnote);
		}
		else
		{
			document.Footnotes.Add(footnote);
		}
		footnote.IsAutoNumbered = isAutoNumbered;
		if (!isAutoNumbered)
		{
			ReadNoteProperties(reader, footnote);
		}
		return footnote;
	}

	/// <summary>
	/// 按编号查找已解析的脚注或尾注
	/// </summary>
	/// <param name="isFootnote">true 查找脚注，false 查找尾注</param>
	/// <param name="key">脚注编号</param>
	/// <returns>一个Footnote对象</returns>
	private Footnote FindNoteByKey(bool isFootnote, string key)
	{
		// Linear search in which the first matching entry wins and null means no match; the
		// comparison is plain string equality, so the key "3" finds an entry stored as "3" but not
		// one stored as "03".
		Footnote result = null;
		if (isFootnote)
		{
			int count = EntryList.Count;
			for (int i = 0; i < count; i++)
			{
				DictionaryEntry entry = EntryList[i];
				if (entry.Key.ToString() == key)
				{
					result = (Footnote)EntryList[i].Value;
					break;
				}
			}
			return result;
		}
		int endnoteCount = EndnoteEntries.Count;
		for (int j = 0; j < endnoteCount; j++)
		{
			DictionaryEntry entry = EndnoteEntries[j];
			if (entry.Key.ToString() == key)
			{
				result = (Footnote)EndnoteEntries[j].Value;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// 解析自定义脚注标记
	/// </summary>
	/// <param name="reader">脚注引用节点</param>
	/// <param name="footnote">一个Footnote对象</param>
	private void ReadNoteProperties(XmlReader reader, Footnote footnote)
	{
		footnote.IsAutoNumbered = false;
		// Moves to the first named, non-whitespace node after the reference, where the font and
		// symbol attributes are read.
		SkipWhitespaceNodes(reader);
		SkipToElement(reader);
		string fontName = reader.GetAttribute(WelriTec.BookmarkStart.b("", 9), attributeNames[WelriTec.BookmarkStart.b("", 9)]);
		string symbolCode = reader.GetAttribute(WelriTec.BookmarkStart.b("", 9), attributeNames[WelriTec.BookmarkStart.b("", 9)]);
		// ReadString takes the text content of that element, which is used as the custom marker
		// when no symbol is given.
		string marker = reader.ReadString();
		// A symbol needs both the font and the code; when both are present, the symbol wins over
		// the text marker.
		if (fontName != null && symbolCode != null)
		{
			footnote.SymbolFontName = fontName;
			// After a substring is removed, the rest is parsed as hex, so "F0" becomes 240; a
			// value above FF does not fit a byte and byte.Parse throws.
			symbolCode = symbolCode.Replace(WelriTec.BookmarkStart.b("", 9), string.Empty);
			byte code = byte.Parse(symbolCode, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			footnote.SymbolCode = code;
			return;
		}
		if (marker != null)
		{
			footnote.CustomMarker = marker;
		}
	}

	/// <summary>
	/// 跳过没有名称的节点和空白节点
	/// </summary>
	/// <param name="reader">当前节点</param>
	private void SkipToElement(XmlReader reader)
	{
		// Read() is always called at least once, so the current node is always left behind.
		while (true)
		{
			reader.Read();
			if (reader.LocalName == string.Empty)
			{
				continue;
			}
			if (reader.NodeType == XmlNodeType.Whitespace)
			{
				continue;
			}
			break;
		}
	}

	/// <summary>
	/// 创建脚注标记的TextRange
	/// </summary>
	/// <returns>一个TextRange对象</returns>
	private TextRange CreateNoteMarkerRange()
	{
		// The range holds a single U+0002 character, and the reader's current characterFormat is
		// applied when one is set.
		TextRange textRange = new TextRange(document);
		TextRange textRange2 = textRange;
		char c = '\u0002';
		textRange2.Text = c.ToString();
		if (characterFormat != null)
		{
			textRange.ApplyCharacterFormat(characterFormat);
		}
		return textRange;
	}

	/// <summary>
	/// 解析Pict节点
	/// </summary>
	/// <param name="reader">Pict节点</param>
	/// <returns>一个ParagraphBase对象</returns>
	private ParagraphBase ParseParagraph(XmlReader reader)
	{
		// The node is captured into a stream, which ParseStream inspects.
		Stream stream = CaptureNodeToStream(reader);
		return ParseStream(stream);
	}

	/// <summary>
	/// 解析PictureNode节点
	/// </summary>
	/// <param name="stream">PictureNode节点的流</param>
	/// <returns>一个ParagraphBase对象</returns>
	private ParagraphBase ParseStream(Stream stream)
	{
		// Both checks look at the stream's root; the object check wins, and null is returned when
		// neither one matches.
		bool hasShape = HasRootElement(stream, WelriTec.BookmarkStart.b("", 5));
		bool hasObject = HasRootElement(stream, WelriTec.BookmarkStart.b("", 5));
		if (hasObject)
		{
			return ParseOleObject(stream);
		}
		if (hasShape)
		{
			// The stream is rewound so that ReadBody parses it from the start.
			stream.Position = 0L;
			return ReadBody(stream);
		}
		return null;
	}

	/// <summary>
	/// 解析节点流，OLE对象以其预览图片的形式返回
	/// </summary>
	/// <param name="stream">节点的流</param>
	/// <returns>一个ParagraphBase对象</returns>
	private ParagraphBase ParseEmbeddedPicture(Stream stream)
	{
		// For an OLE result, a clone of its preview picture is returned with EmbedOleObject
		// pointing back to the object; any other result, null included, is returned unchanged.
		ParagraphBase paragraphBase = ParseStream(stream);
		if (paragraphBase is DocOleObject)
		{
			DocOleObject docOleObject = paragraphBase as DocOleObject;
			DocPicture docPicture = (DocPicture)docOleObject.OlePicture.Clone();
			docPicture.EmbedOleObject = docOleObject;
			return docPicture;
		}
		return paragraphBase;
	}

	/// <summary>
	/// 解析object节点的流
	/// </summary>
	/// <param name="stream">object节点的流</param>
	/// <returns>一个ParagraphBase对象</returns>
	private ParagraphBase ParseOleObject(Stream stream)
	{
		XmlReader xmlReader = XmlReaderFactory.Create(stream);
		// An empty object element yields null.
		if (xmlReader.IsEmptyElement)
		{
			return null;
		}
		// The inner node is captured and rewound, then ShapeImporter reads it, and the shape's
		// OleFormat is returned.
		MemoryStream shapeStream = CaptureNodeToStream(xmlReader);
		shapeStream.Position = 0L;
		ShapeBase shapeBase = ShapeImporter.ReadShapeReference(new DocumentPartImporter(shapeStream, document, this));
		DocOleObject docOleObject = (shapeBase as ShapeObject).OleFormat;
		return docOleObject;
	}

	/// <summary>
	/// 解析OLE对象的预览图片
	/// </summary>
	/// <param name="reader">object节点</param>
	/// <param name="docOleObject">一个DocOleObject对象</param>
	private void ReadOlePicture(XmlReader reader, DocOleObject docOleObject)
	{
		// Throws unless the reader is on one of the two accepted element names.
		if (reader.LocalName != WelriTec.BookmarkStart.b("", 9) && reader.LocalName != WelriTec.BookmarkStart.b("", 9))
		{
			throw new XmlException(WelriTec.BookmarkStart.b("", 9));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		// Whether the current part counts as glossary is decided only from the ValuePrefix set by
		// the part reader, and is passed to LoadPictureImage.
		bool isGlossary = ValuePrefix.StartsWith(WelriTec.BookmarkStart.b("", 9)) || ValuePrefix.StartsWith(WelriTec.BookmarkStart.b("", 9));
		// The style is read before FindElement moves the reader off this element.
		string style = reader.GetAttribute(WelriTec.BookmarkStart.b("", 9));
		FindElement(reader, WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
		if (reader.LocalName != WelriTec.BookmarkStart.b("", 9))
		{
			return;
		}
		string imageId = reader.GetAttribute(WelriTec.BookmarkStart.b("", 9), attributeNames[WelriTec.BookmarkStart.b("", 9)]);
		DocPicture docPicture = new DocPicture(document);
		// The picture is attached to the object only when an image id exists; the style size is
		// still applied to an unattached picture.
		if (imageId != null)
		{
			docPicture.SetOwner(docOleObject);
			LoadPictureImage(docPicture, imageId, isGlossary, false);
			docOleObject.SetOlePicture(docPicture);
		}
		if (style != null)
		{
			ApplyPictureSize(docPicture, style);
			docPicture.IsShape = true;
		}
	}

	/// <summary>
	/// 解析OLE对象的属性和数据
	/// </summary>
	/// <param name="reader">object节点</param>
	/// <param name="docOleObject">一个DocOleObject对象</param>
	private void ReadOleObjectAttributes(XmlReader reader, DocOleObject docOleObject)
	{
		if (reader.LocalName != WelriTec.BookmarkStart.b("", 4))
		{
			throw new XmlException(WelriTec.BookmarkStart.b("", 4));
		}
		string linkType = reader.GetAttribute(WelriTec.BookmarkStart.b("", 4));
		// Any link type other than the one matched value counts as Embed.
		if (linkType != null)
		{
			if (linkType == WelriTec.BookmarkStart.b("", 4))
			{
				docOleObject.SetLinkType(OleLinkType.Link);
			}
			else
			{
				docOleObject.SetLinkType(OleLinkType.Embed);
			}
		}
		string objectType = reader.GetAttribute(WelriTec.BookmarkStart.b("", 4));
		if (objectType != null)
		{
			docOleObject.ProgId = objectType;
		}
		string storageName = reader.GetAttribute(WelriTec.BookmarkStart.b("", 4));
		if (storageName != null)
		{
			docOleObject.OleStorageName = storageName.Replace(WelriTec.BookmarkStart.b("", 4), string.Empty);
		}
		string drawAspect = reader.GetAttribute(WelriTec.BookmarkStart.b("", 4));
		// DisplayAsIcon is only ever cleared here, and any other value leaves it unchanged.
		if (drawAspect != null && drawAspect == WelriTec.BookmarkStart.b("", 4))
		{
			docOleObject.DisplayAsIcon = false;
		}
		string relationId = reader.GetAttribute(WelriTec.BookmarkStart.b("", 4), attributeNames[WelriTec.BookmarkStart.b("", 4)]);
		// A linked object only stores a path taken from the relation id and stops here.
		if (docOleObject.LinkType != OleLinkType.Embed)
		{
			docOleObject.LinkPath = ExtractValue(relationId);
			return;
		}
		AltChunkPart part = ResolveField(relationId);
		if (part == null)
		{
			return;
		}
		byte[] nativeData = null;
		// The part stream is rewound before it is shared as OleStream and read.
		part.GetStream().Position = 0L;
		docOleObject.OleStream = part.GetStream();
		// For these types the whole part is the native data; otherwise it is opened as a compound
		// file and the data comes from its root storage.
		if (IsEmbeddedOleType(docOleObject.OleObjectType))
		{
			nativeData = new byte[part.GetStream().Length];
			part.GetStream().Read(nativeData, 0, nativeData.Length);
		}
		else
		{
			OleCompoundFile calculator = new OleCompoundFile(part.GetStream());
			OleObjectData writer = new OleObjectData();
			writer.LoadFromStorage(calculator.GetRootStorage());
			nativeData = writer.Data();
			// Package objects also record the display name and file path from the storage.
			if (docOleObject.OleObjectType == OleObjectType.Package)
			{
				docOleObject.SetPackageInfo(writer.DisplayName(), writer.FilePath());
			}
		}
		// The stream is rewound again so that later readers of OleStream start at the beginning.
		part.GetStream().Position = 0L;
		docOleObject.NativeData = nativeData;
		docOleObject.ParseNativeData(nativeData, string.Empty);
	}
}
