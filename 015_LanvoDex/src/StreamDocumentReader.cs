/*
 * Filter whose reader is a DocumentParser over the given stream. Name decodes its text with
 * PdfNamedAction.Decode and key 11.
 */
using LanvoDex.Actions;
using System.IO;
internal class StreamDocumentReader : ImageFilter
{
	protected override FilterStream CreateReader(Stream stream)
	{
		return new DocumentParser(stream);
	}
	[System.Runtime.CompilerServices.SpecialName]
	protected override string Name()
	{
		int num = 11;
		return PdfNamedAction.Decode("踢踣睑睲脰脱眜", num);
	}
}
