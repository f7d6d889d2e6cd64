/*
 * Writes record 15, which holds two nested length-prefixed sections of numbered fields taken from
 * the built-in document properties. Each section starts with a zero length placeholder whose
 * position is saved, then the fields, and then the real lengths are written back. Some counts are
 * written only when they are positive, so their field numbers can be missing. The order of the
 * section starts is fixed, because the back-patch step needs both saved positions.
 */
using WelriTec;

internal class DocumentSummaryWriter : WriterBase
{
	internal DocumentSummaryWriter(DocumentFormatWriter context, ref Document document, byte recordType = 15)
		: base(ref context, ref document, recordType)
	{
	}

	internal void WriteDocumentSummary(BuiltinDocumentProperties properties)
	{
		Writer.method_54(15);
		// Saved position of the outer length placeholder, patched once all fields are written.
		long position = Writer.method_117();
		Writer.method_48(0);
		Writer.method_91(1L);
		Writer.method_79(0, StringUtil.OrEmpty(properties.Template));
		Writer.method_79(1, StringUtil.OrEmpty(properties.ApplicationName));
		Writer.method_79(2, "");
		Writer.method_79(3, StringUtil.OrEmpty(properties.Company));
		Writer.method_79(4, "");
		// The minutes are truncated, not rounded: 90.9 minutes is written as 90.
		Writer.method_85(5, (int)properties.TotalEditingTime.TotalMinutes);
		if (properties.WordCount > 0)
		{
			Writer.method_85(6, (int)((SummaryDocumentProperties)properties)[spr㖓.const_13].Value);
		}
		// Field 7 also needs key 6 in DocumentHash, not only a positive page count.
		if (properties.PageCount > 0 && properties.DocumentHash.ContainsKey(6))
		{
			Writer.method_85(7, (int)properties[spr㖔.const_4].Value);
		}
		Writer.method_85(8, 0);
		Writer.method_85(9, 0);
		Writer.method_85(10, 0);
		Writer.method_85(11, 0);
		Writer.method_82(12, value: false);
		Writer.method_82(13, value: false);
		Writer.method_82(14, value: false);
		Writer.method_82(15, value: false);
		Writer.method_54(251);
		Writer.method_54(0);
		long positionPICTFULLCOLORINFO = Writer.method_117();
		Writer.method_48(0);
		Writer.method_91(1L);
		if (properties.CharCount > 0)
		{
			Writer.method_85(16, (int)((SummaryDocumentProperties)properties)[spr㖓.const_14].Value);
		}
		Writer.method_85(17, properties.WordCount);
		Writer.method_85(18, properties.DocSecurity);
		Writer.method_79(19, "");
		if (properties.LinesCount > 0)
		{
			Writer.method_85(20, (int)properties[spr㖔.const_3].Value);
		}
		Writer.method_79(21, StringUtil.OrEmpty(properties.Manager));
		if (properties.PageCount > 0)
		{
			Writer.method_85(22, (int)((SummaryDocumentProperties)properties)[spr㖓.const_12].Value);
		}
		long position2 = Writer.method_117();
		// Lengths exclude the 4-byte placeholder itself. With position 10, inner start 200 and end
		// 300, the outer length is 286 and the inner is 96. The outer length therefore spans the
		// inner section too.
		int remaining = (int)(position2 - position - 4);
		int remaining2 = (int)(position2 - positionPICTFULLCOLORINFO - 4);
		Writer.method_89(position);
		Writer.method_48(remaining);
		Writer.method_89(positionPICTFULLCOLORINFO);
		Writer.method_48(remaining2);
		// Returns to the end position so the closing token follows the content.
		Writer.method_89(position2);
		Writer.method_54(251);
	}
}
