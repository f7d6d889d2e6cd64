// Written from its callers for WT131 (session 25): the members the docx picture reader DocxXmlReader.2 (a DocxReader half
// since WT131) calls that no built file holds, after their twins in the other renderings: TryReadParagraphItem
// (TextBoxParser.30), IsExpectedElement (WordXmlImporter.31 HasMatchingAttribute), ReadChromaKey (TextBoxParser.29) and
// ImportPicture (WordXmlReader.10.3 ImportPicture, TextBoxParser.31 ApplyPictureFormat).
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class DocxReader
{
	// A picture that carries a hyperlink: the link is read as a hyperlink field round the picture; true when one was read.
	private bool TryReadParagraphItem(XmlReader reader, ParagraphItemCollection items)
	{
		int key = 9;
		SeekElement(reader, BookmarkStart.b("Xtq|{tvxL~|tBuver|rA", key), BookmarkStart.b("uvwy\\vyz", key));
		if (reader.LocalName == BookmarkStart.b("uvwy\\vyz", key))
		{
			ReadHyperlinkField(reader, items);
			return true;
		}
		return false;
	}

	// Whether the graphic is a picture (its graphic data names the picture namespace); else it is read as a shape.
	private bool IsExpectedElement(XmlReader reader)
	{
		int key = 8;
		string name;
		SeekElement(reader, BookmarkStart.b("", key), BookmarkStart.b("", key));
		if (reader.LocalName != BookmarkStart.b("", key))
		{
			return false;
		}
		name = reader.GetAttribute(BookmarkStart.b("", key));
		SeekElement(reader, BookmarkStart.b("", key), BookmarkStart.b("", key));
		if (name == null)
		{
			return false;
		}
		if (name == attributeNames[BookmarkStart.b("", key)])
		{
			return true;
		}
		return false;
	}

	private void ReadChromaKey(MemoryStream stream, IDocumentObject owner)
	{
		XmlReader xmlReader = XmlReaderFactory.Create(stream);
		if (owner is DocPicture && SeekElement(xmlReader, "", "") && SeekElement(xmlReader, "", ""))
		{
			string colorValue = xmlReader.GetAttribute("");
			(owner as DocPicture).ChromaKey = ParseColor(colorValue);
		}
	}

	// The picture takes the run's character format, then its drawing anchor (size, position, wrapping). The anchor reader
	// of this rendering, ReadPictureAnchor, is TextBoxParser.32 (a DocxReader half since WT137).
	private ParagraphBase ImportPicture(XmlReader reader, DocPicture picture)
	{
		if (characterFormat != null)
		{
			picture.CharacterFormat.ImportContainer(characterFormat);
		}
		characterFormat = null;
		ReadPictureAnchor(reader, picture);
		return picture;
	}
}
