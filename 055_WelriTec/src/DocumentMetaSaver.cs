/*
 * Serializes a document's built-in and custom property sets into two XML parts, each built in its
 * own MemoryStream and then passed, with a BookmarkStart.b result and a flag, to archive.ᜁ. Each
 * writer method replaces the shared xmlWriter field with a new writer over its own stream, so
 * after it returns that field refers to the writer of the part just built. Each method writes a
 * root element with attributes, adds one child per property that is set, closes the root, flushes,
 * and hands the stream on. Text from several properties passes through ToXmlNameToken first.
 */
using System;
using System.IO;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec;

internal partial class DocumentMetaSaver : IDisposable
{
	private void WriteCoreProperties()
	{
		// Every element name, attribute and compared string in this method comes from
		// BookmarkStart.b with this one key.
		int key = 3;
		MemoryStream stream = new MemoryStream();
		// Replaces the shared writer, so everything below lands in stream.
		xmlWriter = CreateXmlWriter((Stream)stream);
		BuiltinDocumentProperties properties = document.BuiltinDocumentProperties;
		xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
		xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), null, BookmarkStart.b("", key));
		xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), null, BookmarkStart.b("", key));
		xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), null, BookmarkStart.b("", key));
		xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), null, BookmarkStart.b("", key));
		xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), null, BookmarkStart.b("", key));

		// With no built-in property set, only the root element and its attributes are written.
		if (properties != null)
		{
			// A null property writes no element at all. Title, Subject, Author and Category go
			// through ToXmlNameToken, while Keywords, Comments and LastAuthor are written as
			// given.
			if (properties.Title != null)
			{
				xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
				xmlWriter.WriteString(ToXmlNameToken(properties.Title));
				xmlWriter.WriteEndElement();
			}
			if (properties.Subject != null)
			{
				xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
				xmlWriter.WriteString(ToXmlNameToken(properties.Subject));
				xmlWriter.WriteEndElement();
			}
			if (properties.Author != null)
			{
				xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
				xmlWriter.WriteString(ToXmlNameToken(properties.Author));
				xmlWriter.WriteEndElement();
			}
			if (properties.Keywords != null)
			{
				xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
				xmlWriter.WriteString(properties.Keywords);
				xmlWriter.WriteEndElement();
			}
			if (properties.Comments != null)
			{
				xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
				xmlWriter.WriteString(properties.Comments);
				xmlWriter.WriteEndElement();
			}
			if (properties.LastAuthor != null)
			{
				xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
				xmlWriter.WriteString(properties.LastAuthor);
				xmlWriter.WriteEndElement();
			}
			// DateTime.MinValue stands for a document that was never printed, so no element is
			// written for it.
			if (properties.LastPrinted != DateTime.MinValue)
			{
				xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
				// Utc mode converts a local time before formatting, e.g. 10:00 local at UTC+2 is
				// written as 08:00 with a Z suffix.
				string printed = XmlConvert.ToString(properties.LastPrinted, XmlDateTimeSerializationMode.Utc);
				xmlWriter.WriteString(printed);
				xmlWriter.WriteEndElement();
			}
			if (properties.RevisionNumber != null)
			{
				xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
				// Stays 1 when the stored text equals the BookmarkStart.b string or when int.Parse
				// throws and the empty catch swallows it; e.g. "7" writes 7 and "abc" writes 1.
				int revision = 1;
				if (properties.RevisionNumber != BookmarkStart.b("", key))
				{
					try
					{
						revision = int.Parse(properties.RevisionNumber);
					}
					catch
					{
					}
				}
				xmlWriter.WriteString(revision.ToString());
				xmlWriter.WriteEndElement();
			}
			string date;
			if (properties.CreateDate != DateTime.Now)
			{
				// Unlike the other children, each date element carries one extra attribute, and
				// its value is formatted in UTC as LastPrinted is.
				xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
				xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
				date = XmlConvert.ToString(properties.CreateDate, XmlDateTimeSerializationMode.Utc);
				xmlWriter.WriteString(date);
				xmlWriter.WriteEndElement();
			}
			if (properties.LastSaveDate != DateTime.Now)
			{
				xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
				xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
				date = XmlConvert.ToString(properties.LastSaveDate, XmlDateTimeSerializationMode.Utc);
				xmlWriter.WriteString(date);
				xmlWriter.WriteEndElement();
			}
			if (properties.Category != null)
			{
				xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
				xmlWriter.WriteString(ToXmlNameToken(properties.Category));
				xmlWriter.WriteEndElement();
			}
		}

		// Closes the root element. Flush must run before the stream is handed on, or output still
		// buffered in the writer would be missing from it.
		xmlWriter.WriteEndElement();
		xmlWriter.Flush();
		// The third argument is false here and true for the custom part.
		archive.ᜁ(BookmarkStart.b("", key), (Stream)stream, false, FileAttributes.Archive);
	}

	private void WriteCustomProperties()
	{
		int key = 4;
		MemoryStream stream = new MemoryStream();
		xmlWriter = CreateXmlWriter((Stream)stream);
		CustomDocumentProperties properties = document.CustomDocumentProperties;
		xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
		xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), null, BookmarkStart.b("", key));
		// id is incremented before it is written, so the first property written gets 2 and the
		// next 3; skipped names use up no number.
		int id = 1;

		if (properties != null)
		{
			// Names equal to either of two BookmarkStart.b strings are skipped; every other key in
			// CustomHash gets one element.
			foreach (string name in properties.CustomHash.Keys)
			{
				if (name == BookmarkStart.b("", key) || name == BookmarkStart.b("", key))
				{
					continue;
				}

				xmlWriter.WriteStartElement(BookmarkStart.b("", key));
				xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
				xmlWriter.WriteAttributeString(BookmarkStart.b("", key), name);
				id = id + 1;
				xmlWriter.WriteAttributeString(BookmarkStart.b("", key), id.ToString());
				// The value child depends on PropertyType. A type not listed in the switch leaves
				// the property element with its attributes but no value child.
				DocumentProperty property = properties.ᜀ(name);

				switch (property.PropertyType)
				{
					case PropertyType.Int32:
						xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
						xmlWriter.WriteString(XmlConvert.ToString(property.Int32));
						xmlWriter.WriteEndElement();
						break;
					case PropertyType.Double:
						xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
						// XmlConvert formats without regard to the current culture, so 1.5 is
						// written as "1.5" even where the comma is the decimal separator.
						xmlWriter.WriteString(XmlConvert.ToString(property.Double));
						xmlWriter.WriteEndElement();
						break;
					case PropertyType.Bool:
						xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
						// Written as lowercase "true" or "false".
						xmlWriter.WriteString(XmlConvert.ToString(property.Boolean));
						xmlWriter.WriteEndElement();
						break;
					case PropertyType.Int:
						xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
						xmlWriter.WriteString(XmlConvert.ToString(property.Integer));
						xmlWriter.WriteEndElement();
						break;
					case PropertyType.AsciiString:
						xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
						// Both string kinds are encoded, unlike Keywords and Comments in the core
						// part.
						xmlWriter.WriteString(ToXmlNameToken(property.Text));
						xmlWriter.WriteEndElement();
						break;
					case PropertyType.String:
						xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
						xmlWriter.WriteString(ToXmlNameToken(property.Text));
						xmlWriter.WriteEndElement();
						break;
					case PropertyType.DateTime:
						xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
						// Converted to UTC as in the core part.
						string date = XmlConvert.ToString(property.ToDateTime(), XmlDateTimeSerializationMode.Utc);
						xmlWriter.WriteString(date);
						xmlWriter.WriteEndElement();
						break;
				}

				// Closes the per-property element opened before the switch.
				xmlWriter.WriteEndElement();
			}
		}

		xmlWriter.WriteEndElement();
		xmlWriter.Flush();
		archive.ᜁ(BookmarkStart.b("", key), (Stream)stream, true, FileAttributes.Archive);
	}

	private string ToXmlNameToken(string text)
	{
		int key = 8;
		string token;
		// Null or empty text becomes an empty string. Otherwise EncodeNmToken escapes each
		// character not allowed in a name token as _xHHHH_, e.g. "Q1 Report" becomes
		// "Q1_x0020_Report".
		if (!string.IsNullOrEmpty(text))
		{
			token = XmlConvert.EncodeNmToken(text);
		}
		else
		{
			token = string.Empty;
		}
		text = token;
		// Runs after encoding, so it sees the _xHHHH_ escapes rather than the original characters.
		text = text.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		return text;
	}
}
