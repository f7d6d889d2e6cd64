// Written from its callers (the docx section writer DocxPackageWriter.GetFieldCode and the docx readers
// DocxReader.ReadParagraph, CharacterFormatReader.20, DocxReader.11.3): whether a header carries the document's watermark. The readers
// skip a second watermark of such a header; the writer writes the header's reference when it has items or the watermark.
using WelriTec.Documents;

namespace WelriTec
{
	public partial class HeaderFooter
	{
		/// <summary>
		/// True when this is the header the document's watermark was read from (WriteWatermark) and the document has one.
		/// </summary>
		internal bool HasWatermark
		{
			get { return WriteWatermark && Watermark != null && Watermark.Type != WatermarkType.NoWatermark; }
		}
	}
}
