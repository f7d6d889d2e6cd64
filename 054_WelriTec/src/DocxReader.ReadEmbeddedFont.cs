// Written from its callers (the docx font-table reader DocxReader.PackageParts): the read of one embedded
// font file (w:embedRegular/Bold/Italic/BoldItalic) into the font's data, as its twins do it for FontInfo (DocxReader.ReadFontEntry
// ReadFontFile, built; TextBoxParser.6 ReadEmbeddedFont, out of the build): the part is looked up by its relationship
// id, de-obfuscated with the font key and stored as OpenType data of the given style.
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class DocxReader
{
	private void ReadEmbeddedFont(XmlReader xmlReader, FontInfo font, EmbeddedFontStyle style)
	{
		int key = 3;
		string id = xmlReader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
		if (!string.IsNullOrEmpty(id))
		{
			ValuePrefix = BookmarkStart.b("", key);
		}
		string fontKey = xmlReader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
		string subsetted = xmlReader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
		bool isSubsetted = !string.IsNullOrEmpty(subsetted) && IsKnownTableAttribute(subsetted);
		byte[] data = ToFontBytes(id);
		if (!string.IsNullOrEmpty(fontKey))
		{
			FontKeyDecoder.ᜀ(data, fontKey);
		}
		font.AddEmbeddedFont(data, EmbeddedFontFormat.OpenType, style, isSubsetted);
		if (!string.IsNullOrEmpty(id))
		{
			ValuePrefix = string.Empty;
		}
	}
}
