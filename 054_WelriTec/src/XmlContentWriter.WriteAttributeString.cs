// Written from its callers (the WordML writer WordMlWriter): OLE data, the custom data block and a
// form field's data as base64 text (WriteBinaryData in its plain rendering WordMlWriter.2), and a boolean attribute (as
// WelriTec/ContentWriter.cs WriteBoolValue: footnote suppressed numbering, list level legal flag, field dirty/locked).
using System.IO;

internal partial class XmlContentWriter
{
	internal void ᜀ(Stream data)
	{
		byte[] buffer = new byte[data.Length];
		data.Position = 0;
		int read = 0;
		while (read < buffer.Length)
		{
			int count = data.Read(buffer, read, buffer.Length - read);
			if (count <= 0)
			{
				break;
			}
			read += count;
		}
		WriteBase64(buffer, 0, read);
	}

	internal void WriteAttributeString(string localName, bool value)
	{
		WriteAttributeString(localName, value ? WelriTec.BookmarkStart.b("", 12) : WelriTec.BookmarkStart.b("", 12));
	}
}
