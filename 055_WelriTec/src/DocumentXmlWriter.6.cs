/*
 * Serializes a document's built-in properties and single custom properties as XML through the
 * shared xmlWriter field. WriteProperties points that field at a new writer over an in-memory
 * stream, writes one root element, and adds a child element for each property that is set. It then
 * flushes the writer and passes the stream to archive.ᜁ. WriteCustomProperty writes to whatever
 * writer the field holds when it is called, so its output lands in the stream of the last
 * CreateWriter call.
 */
using WelriTec;
using System;
using System.IO;
using System.Xml;

internal partial class DocumentXmlWriter : IDisposable
{
	private void WriteCustomProperty(Stream stream, string name, string type, string value)
	{
		XmlWriter writer = this.xmlWriter;
		char c;
		writer.WriteStartElement("");
		writer.WriteAttributeString("", name);
		writer.WriteAttributeString("", type);
		writer.WriteAttributeString("", value.Replace("", "").Replace((c = '\u000b').ToString(), string.Empty).Replace("\u0005", "\\u0005")
			.Replace("", ""));
		// The closing attribute is written only for the listed type or value prefixes; other
		// custom properties end after their three attributes.
		if (type == "" || value.StartsWith("") || value.StartsWith(""))
		{
			writer.WriteAttributeString("", "");
		}
		writer.WriteEndElement();
	}

	private void WriteProperties()
	{
		MemoryStream memoryStream = new MemoryStream();
		// Replaces the shared writer field, so any later call that uses xmlWriter, including
		// WriteCustomProperty, writes into this memory stream.
		xmlWriter = CreateWriter(memoryStream);
		WelriTec.BuiltinDocumentProperties builtinDocumentProperties = document.BuiltinDocumentProperties;
		xmlWriter.WriteStartElement("", "", "");
		xmlWriter.WriteAttributeString("", "", null, "");
		xmlWriter.WriteAttributeString("", "", null, "");
		xmlWriter.WriteAttributeString("", "", null, "");
		xmlWriter.WriteAttributeString("", "", null, "");
		xmlWriter.WriteAttributeString("", "", null, "");
		// With no built-in properties object, only the root element and its attributes are
		// written.
		if (builtinDocumentProperties != null)
		{
			if (builtinDocumentProperties.Title != null)
			{
				xmlWriter.WriteStartElement("", "", "");
				xmlWriter.WriteString(ᜂ(builtinDocumentProperties.Title));
				xmlWriter.WriteEndElement();
			}
			if (builtinDocumentProperties.Subject != null)
			{
				xmlWriter.WriteStartElement("", "", "");
				xmlWriter.WriteString(ᜂ(builtinDocumentProperties.Subject));
				xmlWriter.WriteEndElement();
			}
			if (builtinDocumentProperties.Author != null)
			{
				xmlWriter.WriteStartElement("", "", "");
				xmlWriter.WriteString(ᜂ(builtinDocumentProperties.Author));
				xmlWriter.WriteEndElement();
			}
			if (builtinDocumentProperties.Keywords != null)
			{
				xmlWriter.WriteStartElement("", "");
				// Keywords, Comments and LastAuthor are written as given, while Title, Subject,
				// Author and Category first pass through ᜂ.
				xmlWriter.WriteString(builtinDocumentProperties.Keywords);
				xmlWriter.WriteEndElement();
			}
			if (builtinDocumentProperties.Comments != null)
			{
				xmlWriter.WriteStartElement("", "", "");
				xmlWriter.WriteString(builtinDocumentProperties.Comments);
				xmlWriter.WriteEndElement();
			}
			if (builtinDocumentProperties.LastAuthor != null)
			{
				xmlWriter.WriteStartElement("", "");
				xmlWriter.WriteString(builtinDocumentProperties.LastAuthor);
				xmlWriter.WriteEndElement();
			}
			// DateTime.MinValue counts as never printed, so no element is written for it.
			if (builtinDocumentProperties.LastPrinted != DateTime.MinValue)
			{
				xmlWriter.WriteStartElement("", "");
				string value = XmlConvert.ToString(builtinDocumentProperties.LastPrinted, XmlDateTimeSerializationMode.Utc);
				xmlWriter.WriteString(value);
				xmlWriter.WriteEndElement();
			}
			if (builtinDocumentProperties.RevisionNumber != null)
			{
				xmlWriter.WriteStartElement("", "");
				// Starts at 1 and keeps 1 if parsing fails: "7" writes 7, while "abc" or an
				// overflowing "99999999999" writes 1 because the exception is swallowed.
				int val = 1;
				if (builtinDocumentProperties.RevisionNumber != "")
				{
					try
					{
						val = int.Parse(builtinDocumentProperties.RevisionNumber);
					}
					catch
					{
					}
				}
				xmlWriter.WriteString(val.ToString());
				xmlWriter.WriteEndElement();
			}
			if (builtinDocumentProperties.CreateDate != DateTime.Now)
			{
				xmlWriter.WriteStartElement("", "", "");
				xmlWriter.WriteAttributeString("", "", "", "");
				// XmlConvert with Utc mode turns the stored date into UTC before formatting it.
				string value2 = XmlConvert.ToString(builtinDocumentProperties.CreateDate, XmlDateTimeSerializationMode.Utc);
				xmlWriter.WriteString(value2);
				xmlWriter.WriteEndElement();
			}
			if (builtinDocumentProperties.LastSaveDate != DateTime.Now)
			{
				xmlWriter.WriteStartElement("", "", "");
				xmlWriter.WriteAttributeString("", "", "", "");
				string value3 = XmlConvert.ToString(builtinDocumentProperties.LastSaveDate, XmlDateTimeSerializationMode.Utc);
				xmlWriter.WriteString(value3);
				xmlWriter.WriteEndElement();
			}
			if (builtinDocumentProperties.Category != null)
			{
				xmlWriter.WriteStartElement("", "");
				xmlWriter.WriteString(ᜂ(builtinDocumentProperties.Category));
				xmlWriter.WriteEndElement();
			}
		}
		xmlWriter.WriteEndElement();
		// The flush moves buffered XML into memoryStream before it is passed on; without it the
		// archived entry could be cut short.
		xmlWriter.Flush();
		archive.ᜁ("", memoryStream, false, FileAttributes.Archive);
	}
}
