/*
 * Holds preview and thumbnail bytes and stores them as two Base64 attributes on one XML element;
 * ReadFrom decodes them from the element the reader is on without moving it.
 */
using System;
using System.Xml;

[CLSCompliant(false)]
internal class ImageData2
{
	private byte[] preview;

	private byte[] thumbnail;

	internal byte[] Preview
	{
		get { return this.preview; }
		set { this.preview = value; }
	}

	internal byte[] Thumbnail
	{
		get { return this.thumbnail; }
		set { this.thumbnail = value; }
	}

	internal void ReadFrom(XmlReader reader)
	{
		int num = 17;
		// Both attributes must be present and valid Base64 or FromBase64String throws; if only the
		// second fails, preview has already been replaced.
		this.preview = Convert.FromBase64String(reader.GetAttribute(global::WelriTec.BookmarkStart.b("", num)));
		this.thumbnail = Convert.FromBase64String(reader.GetAttribute(global::WelriTec.BookmarkStart.b("", num)));
	}

	internal void WriteTo(XmlWriter writer)
	{
		int num = 12;
		writer.WriteStartElement(global::WelriTec.BookmarkStart.b("", num));
		// Both arrays must be non-null here, since ToBase64String rejects null.
		writer.WriteAttributeString(global::WelriTec.BookmarkStart.b("", num), Convert.ToBase64String(this.preview));
		writer.WriteAttributeString(global::WelriTec.BookmarkStart.b("", num), Convert.ToBase64String(this.thumbnail));
		writer.WriteEndElement();
	}
}
