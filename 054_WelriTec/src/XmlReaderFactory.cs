using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

/// <summary>
/// The XML reader and writer factory the package readers and writers call (its reader is
/// XmlUtilities.CreateXmlReader): a reader over a part's stream, a writer into a stream in the given encoding.
/// </summary>
internal static class XmlReaderFactory
{
	internal static XmlReader Create(Stream stream)
	{
		return XmlUtilities.CreateXmlReader(stream);
	}

	internal static XmlWriter Create(Stream stream, Encoding encoding)
	{
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Encoding = encoding;
		return XmlWriter.Create(stream, settings);
	}

	internal static XmlWriter CreateWriter(Stream stream, Encoding encoding)
	{
		return Create(stream, encoding);
	}

	// The other names the callers use for the two.
	internal static XmlReader CreateReader(Stream stream) { return Create(stream); }
	internal static XmlReader cmi(Stream stream) { return Create(stream); }
	internal static XmlReader cnm(Stream stream) { return Create(stream); }
	internal static XmlReader pdc(Stream stream) { return Create(stream); }
	internal static XmlReader ᜀ(Stream stream) { return Create(stream); }
	// XmlReaderAdapter (ContentReaderBase): over a part's stream, or over XML text with its prefix table.
	internal static XmlReader vao(Stream stream) { return Create(stream); }
	internal static XmlReader vao(string text, Hashtable namespaces) { return XmlUtilities.CreateXmlTextReader(text, namespaces); }
	// The part's bytes (DocxReader.PackageParts; the twins' ToArray): read from the start, the stream left where it was.
	internal static byte[] ᜂ(Stream stream) { long position = stream.Position; byte[] data = Utilities.ReadAllBytesFromStream(stream); stream.Position = position; return data; }
	internal static XmlWriter cmi(Stream stream, Encoding encoding) { return Create(stream, encoding); }
	internal static XmlWriter cnm(Stream stream, Encoding encoding) { return Create(stream, encoding); }
}
