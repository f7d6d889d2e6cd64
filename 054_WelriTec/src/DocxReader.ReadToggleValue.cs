using System.Collections.Generic;
using System.IO;
using System.Xml;

/// <summary>
/// The names some pieces of the package reader call its helpers by: the other pieces hold them under another name.
/// </summary>
internal partial class DocxReader
{
	/// <summary>
	/// The prefix map of the part being read (the pieces of DocxReader.ReadDropDownList keep it in attributeNames).
	/// </summary>
	private Dictionary<string, string> namespaceUris
	{
		get { return attributeNames; }
	}

	/// <summary>
	/// An on/off property: ParseBoolValue (DocxReader.LoadImage).
	/// </summary>
	private bool ReadToggleValue(XmlReader reader)
	{
		return ParseBoolValue(reader);
	}

	private bool ReadBoolValue(XmlReader reader)
	{
		return ParseBoolValue(reader);
	}

	// The document settings the settings reader (ReadSettings, DocxReader.ReadSettings) keeps until ApplyPageSetup
	// (DocxReader.ProcessSettingsPackage) hands them to every section, and the fldLock flag (DocxReader.ReadRubyContainer), are the own DocxReader.Fields
	// fields (HasSectionsLoaded, ShouldSkipSection, HasPendingNode, IsCompatibilityMode, ThemeFontName,
	// HasHeaderFooterSection; isFieldEnd), as the twins DocxReader.22/.3.2 and DocxReader.ReadParagraphBody name them.

	/// <summary>
	/// Enters the prefix map of a part: PushNamespace (DocxReader.ReadDropDownList), by the name DocxReader.ProcessSettingsPackage/.LoadTheme/.12 call.
	/// </summary>
	private void EnterNamespace(XmlReader reader, string tag)
	{
		PushNamespace(reader, tag);
	}

	/// <summary>
	/// Reads the settings part: its root element's children through ReadSettings (DocxReader.ReadSettings), inside the
	/// part's prefix map (the twin rendering's ReadFromStream, CharacterFormatReader.54).
	/// </summary>
	private void LoadSettings(Stream stream)
	{
		stream.Position = 0L;
		XmlReader reader = XmlReaderFactory.Create(stream);
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		string rootName = reader.LocalName;
		PushNamespace(reader, rootName);
		reader.Read();
		ReadSettings(reader, rootName);
		PopNamespace();
	}

	// The field being read and the open fields: the field block's CurrentField/FieldStack (DocxReader.Fields), by the
	// method names DocxReader.ReadField/.ReadWidthPercent.x call.
	private WelriTec.Fields.Field GetCurrentField() { return CurrentField; }
	// DocxReader.11.2's name for it (CharacterFormatReader.17 calls CurrentField() at the same spot).
	private WelriTec.Fields.Field fka() { return CurrentField; }
	private Stack<WelriTec.Fields.Field> GetFieldStack() { return FieldStack; }

	/// <summary>
	/// The current element with its subtree, copied to a stream: CaptureNodeToStream (DocxReader.ParseScaledValue).
	/// </summary>
	private System.IO.MemoryStream CaptureNode(XmlReader reader) { return CaptureNodeToStream(reader); }

	/// <summary>
	/// A font signature field (usb0..3, csb0..1) as bytes: WriteHexBytesReversed (DocxReader.ReadFontEntry).
	/// </summary>
	private void HexToBytesReversed(string hex, byte[] buffer, int offset) { WriteHexBytesReversed(hex, buffer, offset); }
	/// <summary>
	/// An attribute in the namespace given (or without one), null when the element has no attributes (the twin
	/// renderings' ReadAttributeValue, CharacterFormatReader.10, and GetAttributeOrDefault, WordXmlImporter.11).
	/// </summary>
	private string ReadAttributeValue(XmlReader reader, string localName, string namespaceUri)
	{
		if (reader.AttributeCount == 0)
		{
			return null;
		}
		if (namespaceUri != null)
		{
			return reader.GetAttribute(localName, namespaceUri);
		}
		return reader.GetAttribute(localName);
	}

	private string GetAttributeOrDefault(XmlReader reader, string localName, string namespaceUri)
	{
		return ReadAttributeValue(reader, localName, namespaceUri);
	}
	// The paragraph-item steps of DocxReader.ReadVariables under the names DocxReader.ReadField/.ReadRun call (the twin rendering
	// TextBoxParser.60 names the plain add AddParagraphItem(item, items) and the full one AppendParagraphItem).
	private void AppendParagraph(WelriTec.Fields.ParagraphBase item, WelriTec.Collections.ParagraphItemCollection items) { AddItem(item, items); }
	private void AddParagraphItem(WelriTec.Fields.ParagraphBase item, WelriTec.Collections.ParagraphItemCollection items) { AppendItem(item, items); }

	/// <summary>
	/// An item read inside an open comment's range also goes to the comment (the twin's AddParagraphItem,
	/// TextBoxParser.9).
	/// </summary>
	private void AddParagraphItem(WelriTec.Fields.ParagraphBase item)
	{
		if (CurrentComment != null)
		{
			CurrentComment.Items.Add(item);
		}
	}

	private Dictionary<string, WelriTec.BookmarkStart> GetBookmarkStarts() { return BookmarkStarts; }

	/// <summary>
	/// Image key -> index of the image among the document's images, so each image part is added once: the field block's
	/// Counters (DocxReader.Fields; the twin block, CharacterFormatReader.cs, names the same field NameIndexes), by the
	/// method name DocxReader.ReadBackground/.ReadVariables and DocumentPartImporter call.
	/// </summary>
	internal Dictionary<string, int> NameIndexes() { return Counters; }

}
