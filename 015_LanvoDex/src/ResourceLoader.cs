using System;
using System.IO;
using System.Text;

internal class ResourceLoader : StreamProcessor
{
	public override void Process()
	{
		ObservedPdfFont observedFont = Owner as ObservedPdfFont;
		if (observedFont == null)
		{
			return;
		}
		using (BigEndianWriter4 writer = new BigEndianWriter4(Source, false))
		{
			PdfFont2 pdfFont = (PdfFont2)observedFont.GetSourceState();
			if (!observedFont.GetSubscribers().Contains(NameValue.Empty))
			{
				observedFont.GetSubscribers().Add(NameValue.Empty);
			}
			using (MemoryStream memoryStream = new MemoryStream())
			{
				using (SubStreamReader input = new SubStreamReader(Owner.Encoding().GetFragments()[0].GetContent(), 0L))
				{
					Counters output = new Counters();
					byte[] buffer = input.ReadBytes(pdfFont.GetCharMap().GetHeader().GetLength());
					memoryStream.Write(buffer, 0, buffer.Length);
					buffer = input.ReadBytes((int)(pdfFont.GetCharMap().GetTable().End() - pdfFont.GetCharMap().GetTable().Start() + 1L));
					memoryStream.Write(buffer, 0, buffer.Length);
					OperandWriter operandWriter = new OperandWriter(input);
					SearchableTable table = new SearchableTable();
					operandWriter.WriteOperands(table);
#if LANVODEX_STREAM_COPIER // StreamCopier, which fills the counters from the table, is held by no folder; its result (output) is not read
					new StreamCopier().Copy(output, table);
#endif
				}
			}
			byte[] data;
			using (BinaryReader binaryReader = new BinaryReader(Owner.Encoding().GetFragments()[0].GetContent().GetStream()))
			{
				data = binaryReader.ReadBytes((int)Owner.Encoding().GetFragments()[0].GetContent().GetStream()
					.Length);
			}
			writer.WriteBytes(data);
		}
	}
}
