/*
 * Writes record 16, two nested length-prefixed sections of numbered string fields from the
 * built-in properties. It uses the same placeholder-then-back-patch scheme as the summary record.
 * Null properties become empty strings, and dates are passed through DateFormatter first. Several
 * field numbers always get an empty string.
 */
using System.Xml;
using WelriTec;

internal class SummaryInformationWriter : WriterBase
{
	internal SummaryInformationWriter(DocumentFormatWriter context, ref Document document, byte recordType = 16)
		: base(ref context, ref document, recordType)
	{
	}

	internal void WriteSummaryInformation(BuiltinDocumentProperties properties)
	{
		Writer.method_54(16);
		long position = Writer.method_117();
		Writer.method_48(0);
		Writer.method_91(1L);
		Writer.method_79(0, StringUtil.OrEmpty(properties.Title));
		Writer.method_79(1, StringUtil.OrEmpty(properties.Author));
		Writer.method_79(2, StringUtil.OrEmpty(properties.LastAuthor));
		Writer.method_79(3, StringUtil.OrEmpty(properties.RevisionNumber));
		Writer.method_79(4, StringUtil.OrEmpty(DateFormatter.smethod_0(properties.CreateDate)));
		Writer.method_79(5, StringUtil.OrEmpty(DateFormatter.smethod_0(properties.LastSaveDate)));
		Writer.method_54(251);
		Writer.method_54(0);
		long positionPICTFULLCOLORINFO = Writer.method_117();
		Writer.method_48(0);
		Writer.method_91(1L);
		// XmlConvert.EncodeName escapes characters that are not allowed in XML names, so "My Cat"
		// is stored as "My_x0020_Cat". Subject is encoded the same way.
		Writer.method_79(6, StringUtil.OrEmpty(XmlConvert.EncodeName(properties.Category)));
		Writer.method_79(7, "");
		Writer.method_79(8, StringUtil.OrEmpty(properties.Comments));
		Writer.method_79(9, "");
		Writer.method_79(10, StringUtil.OrEmpty(properties.Keywords));
		Writer.method_79(11, "");
		Writer.method_79(12, StringUtil.OrEmpty(DateFormatter.smethod_0(properties.LastPrinted)));
		Writer.method_79(13, StringUtil.OrEmpty(XmlConvert.EncodeName(properties.Subject)));
		Writer.method_79(14, "");
		long position2 = Writer.method_117();
		// Both lengths run to the same end position minus the 4-byte placeholder, so the first
		// also covers the second section.
		int remaining = (int)(position2 - position - 4);
		int remaining2 = (int)(position2 - positionPICTFULLCOLORINFO - 4);
		Writer.method_89(position);
		Writer.method_48(remaining);
		Writer.method_89(positionPICTFULLCOLORINFO);
		Writer.method_48(remaining2);
		Writer.method_89(position2);
		Writer.method_54(251);
	}
}
