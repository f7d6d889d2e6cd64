// Written from its callers: the factory of the XML writer ArchiveStreamWriter(stream, encoding, flag) wraps. Its
// twin, 055 XmlContentWriter.cs:24 (the same constructor: UTF-7 preamble, then the writer, then the 2048 buffer), names it
// WriterFactory.Create(stream, encoding) returning a MarkupWriter (= XmlContentWriter here, MarkupWriter.cs): an XML
// writer over the stream in the given encoding, set up as XmlReaderFactory.Create(stream, encoding) sets up its XmlWriter.
using System.IO;
using System.Text;
using System.Xml;

internal static class WriterFactory
{
	internal static XmlContentWriter Create(Stream stream, Encoding encoding)
	{
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Encoding = encoding;
		return new XmlContentWriter(stream, settings);
	}
}
