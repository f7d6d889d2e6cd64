/*
 * Fills a fixed 68-byte payload for record 45 from a format's fill style. The pattern code goes at
 * offset 0. The foreground colour goes at 4 unless the pattern is None, and the background at 12
 * only for patterns other than None and Solid. Unwritten bytes stay zero.
 */
using System;

internal class SeriesSerializer : BiffRecord
{
	protected Workbook2 Context;

	internal SeriesSerializer(Workbook2 A_0)
	{
		recordId = 45;
		Context = A_0;
	}

	internal void SerializeSeries(FormatRecord4 A_0)
	{
		data = new byte[68];
		Array.Copy(BitConverter.GetBytes(ContentTypeCatalog.NumberFormatIdToCode(EnumTextConverter2.ParseFieldKind(A_0.Style.Pattern))), 0, data, 0, 4);
		if (EnumTextConverter2.ParseFieldKind(A_0.Style.Pattern) != FillPattern3.None)
		{
			WriteCellValue(data, 4, A_0.Style.ForegroundColor, 64, Context);
			if (EnumTextConverter2.ParseFieldKind(A_0.Style.Pattern) != FillPattern3.Solid)
			{
				WriteCellValue(data, 12, A_0.Style.BackgroundColor, 64, Context);
			}
		}
	}
}
