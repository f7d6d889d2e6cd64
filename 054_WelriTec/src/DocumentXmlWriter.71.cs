/*
 * Writes two sibling element trees at the writer's current position: a Word 2012 namespace element
 * holding empty docId and conflictMode children, then an mc:AlternateContent element holding
 * alternating sl and Fallback children. Each start is paired with an end, so the writer's element
 * depth is unchanged on return.
 */
using System;


partial class DocumentXmlWriter : IDisposable
{
	void WriteElementTree2()
	{
		xmlWriter.WriteStartElement("w15", "w15", "http://schemas.microsoft.com/office/word/2012/wordml");
		// Attributes in the xmlns namespace become namespace declarations such as xmlns:w15, and
		// must be written before any child element starts.
		xmlWriter.WriteAttributeString("w15", "http://www.w3.org/2000/xmlns/", "http://schemas.microsoft.com/office/word/2012/wordml");
		xmlWriter.WriteAttributeString("w16cid", "http://www.w3.org/2000/xmlns/", "http://schemas.microsoft.com/office/word/2016/wordml/cid");
		xmlWriter.WriteAttributeString("w16se", "http://www.w3.org/2000/xmlns/", "http://schemas.microsoft.com/office/word/2015/wordml/symex");
		// With no prefix given, the writer reuses the prefix bound to this namespace in scope,
		// here w15.
		xmlWriter.WriteStartElement("docId", "http://schemas.microsoft.com/office/word/2012/wordml");
		xmlWriter.WriteAttributeString("w15", "http://www.w3.org/2000/xmlns/", "http://schemas.microsoft.com/office/word/2012/wordml");
		xmlWriter.WriteEndElement();
		xmlWriter.WriteStartElement("conflictMode", "http://schemas.microsoft.com/office/word/2012/wordml");
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();

		xmlWriter.WriteStartElement("mc", "AlternateContent", "http://schemas.openxmlformats.org/markup-compatibility/2006");
		xmlWriter.WriteAttributeString("mc", "http://www.w3.org/2000/xmlns/", "http://schemas.openxmlformats.org/markup-compatibility/2006");
		xmlWriter.WriteAttributeString("w14", "http://www.w3.org/2000/xmlns/", "http://schemas.microsoft.com/office/word/2010/wordml");
		xmlWriter.WriteAttributeString("mv", "http://www.w3.org/2000/xmlns/", "urn:schemas-microsoft-com:mac:vml");
		// Resolves to the mc prefix declared on AlternateContent; the xmlns:sl declaration that
		// follows binds sl only within this element.
		xmlWriter.WriteStartElement("sl", "http://schemas.openxmlformats.org/markup-compatibility/2006");
		xmlWriter.WriteAttributeString("sl", "http://www.w3.org/2000/xmlns/", "http://schemas.openxmlformats.org/schemaLibrary/2006/main");
		xmlWriter.WriteEndElement();
		xmlWriter.WriteStartElement("Fallback", "http://schemas.openxmlformats.org/markup-compatibility/2006");
		xmlWriter.WriteAttributeString("sl", "http://www.w3.org/2000/xmlns/", "http://schemas.openxmlformats.org/schemaLibrary/2006/main");
		xmlWriter.WriteEndElement();
		xmlWriter.WriteStartElement("sl", "http://schemas.openxmlformats.org/markup-compatibility/2006");
		xmlWriter.WriteEndElement();
		xmlWriter.WriteStartElement("Fallback", "http://schemas.openxmlformats.org/markup-compatibility/2006");
		xmlWriter.WriteEndElement();
		// Closes AlternateContent, matching its four child start calls.
		xmlWriter.WriteEndElement();
	}
}
