// Written from its callers (the docx reader's content-control reader WordXmlReader.11): the on/off
// attribute read of a check box's default state, taken from the twin reader WordDocumentReader.2 (out of the build; DocxReader.25 holds
// the same pair as HasAttributeValue/TryGetAttribute, with its strings lost).
using System.Xml;
using WelriTec;

internal partial class DocxReader
{
	private bool ReadNamedFlag(XmlReader reader, string namespaceUri)
	{
		return this.ReadFlagAttribute(reader, namespaceUri, BookmarkStart.b("ᬀᬊᬂᬏᬃᬋᬐᬄᬗᬅᬑ", 14));
	}

	private bool ReadFlagAttribute(XmlReader reader, string namespaceUri, string attributeName)
	{
		bool result = true;
		if (reader.AttributeCount > 0)
		{
			string attribute = reader.GetAttribute(attributeName, namespaceUri);
			if (attribute == BookmarkStart.b("᥾", 15) || attribute == BookmarkStart.b("᥾", 15) || attribute == BookmarkStart.b("᥾", 15))
			{
				result = false;
			}
		}
		return result;
	}
}
