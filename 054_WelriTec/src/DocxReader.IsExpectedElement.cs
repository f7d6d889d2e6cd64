// Written from its callers: the member the docx picture reader DocxXmlReader.2 (a DocxReader
// half) calls that no built file holds, after its twin in the other renderings: IsExpectedElement (WordXmlImporter.31
// HasMatchingAttribute). TryReadParagraphItem, ReadChromaKey (DocxReader.ReadPictureEffects) and ImportPicture (DocxReader.ImportDocument) are the
// originals, built as DocxReader halves.
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class DocxReader
{
	// Whether the graphic is a picture (its graphic data names the picture namespace); else it is read as a shape.
	private bool IsExpectedElement(XmlReader reader)
	{
		int key = 8;
		string name;
		FindElement(reader, BookmarkStart.b("", key), BookmarkStart.b("", key));
		if (reader.LocalName != BookmarkStart.b("", key))
		{
			return false;
		}
		name = reader.GetAttribute(BookmarkStart.b("", key));
		FindElement(reader, BookmarkStart.b("", key), BookmarkStart.b("", key));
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
}
