using System.IO;

/// <summary>
/// ReaderBuilder2's converter for its Full read mode (RTF -> text extraction; the HTML side's twin, ExtractionOptions'
/// Full mode, returns TextFormatWriter, the plain text writer that keeps no formatting or header/footer). No copy holds it;
/// written from that one caller in the plainest form (assumed: nothing sets Full - ReaderBuilder2's
/// constructor taking the mode is private and unused): the RTF -> text converter UrlRequestWriter with the builder's
/// default options and no header/footer resource.
/// </summary>
internal class DocumentWriter : UrlRequestWriter
{
	internal DocumentWriter(BlockDecoder decoder, MarkupWriterBase writer, Stream output, bool trimWhitespace, int bufferSize)
		: base(decoder, new ConnectionOptions2(writer, false, false, 72, 78, null, true, false, false, null), null, false, output, trimWhitespace, bufferSize)
	{
	}
}
