/*
 * Holds two byte arrays and moves them to and from one XML element, with each array stored as a
 * base64 attribute. ReadXml decodes attributes from a reader into the fields, and WriteXml encodes
 * the fields onto a writer.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class EncryptionDataElement
{
	private byte[] hmacKey;

	private byte[] hmacValue;

	internal byte[] HmacKey
	{
		get
		{
			return hmacKey;
		}
		set
		{
			hmacKey = value;
		}
	}

	internal byte[] HmacValue
	{
		get
		{
			return hmacValue;
		}
		set
		{
			hmacValue = value;
		}
	}

	/// <summary>
	/// The reader must already be on the element. A different local name throws XmlException, and a
	/// missing attribute leaves its field as it was.
	/// </summary>
	internal void ReadXml(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("ajgvu", 18));
		}
		if (reader.LocalName != RecordTableEnumerator.b("ajgvu", 18))
		{
			throw new XmlException();
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("gmkvmu", 18)))
		{
			hmacKey = Convert.FromBase64String(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("gmkvmu", 18)))
		{
			hmacValue = Convert.FromBase64String(reader.Value);
		}
	}

	internal void WriteXml(XmlWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("timd", 13));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("timd", 13));
		// Both arrays must be set first, because Convert.ToBase64String throws
		// ArgumentNullException on null.
		writer.WriteAttributeString(RecordTableEnumerator.b("season", 13), Convert.ToBase64String(hmacKey));
		writer.WriteAttributeString(RecordTableEnumerator.b("beavers", 13), Convert.ToBase64String(hmacValue));
		writer.WriteEndElement();
	}
}
